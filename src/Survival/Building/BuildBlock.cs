/*
 * Base component for a placeable building piece. It covers both the preview the player moves
 * around and the finished piece restored from save data. MyInit starts a preview by attaching a
 * BuildBlockMoving, whose physics step calls ChecksCanBuild. That method combines the isInvalidPos
 * flag set by a GetCellPos override with the Checks override and tints the piece green or red.
 * Select(false) ends placement by removing that component and running DestroyObjectAction, while
 * LoadObject takes the finished path directly from a BuildingTemplate. Subclasses override the
 * snapping, the validity checks and the InitObjectAction and DestroyObjectAction hooks.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Survival.Building
{
    public class BuildBlock : UniqueObject
    {
        /// <summary>
        /// Read by BuildBlockType1, which copies or sets its own rotation while snapping only when
        /// this is true.
        /// </summary>
        public bool autorotat = true;
        /// <summary>
        /// Set by GetCellPos overrides to true when there is no clicked block to attach to; while
        /// it is true, ChecksCanBuild gives red without running Checks.
        /// </summary>
        public bool isInvalidPos = true;
        
        /// <summary>
        /// Category code: CheckCollision skips its overlap test for 2, GetPosition follows the
        /// clicked block for 1, and BuildBlockType1 refuses to attach to a 4.
        /// </summary>
        public byte buildType;
        /// <summary>
        /// Unique id of the block this one is attached to, or -1 for none; it is kept so that
        /// clickObject can be looked up again after loading.
        /// </summary>
        private int clickObjectId;

        public bool canBuild;
        private bool collFlag;
        private bool isSelect;

        /// <summary>
        /// Together with the extra 0.8 factor in CheckCollision, this sets the overlap half-extents
        /// to 0.34 of blockSize.
        /// </summary>
        private const float blockSizeScale = 0.85f;

        private Vector3 _blockSize;
        private Vector3 _blockCenter;
        private BuildBlock _clickObject;
        private Transform _colorMesh;

        /// <summary>
        /// Present only while the block is being placed; SetMoving creates and destroys it, and
        /// Select(false) uses its presence to detect an unfinished placement.
        /// </summary>
        private BuildBlockMoving Moving;

        public Vector3 blockSize
        {
            // Reads the BoxCollider size lazily. A zero vector means not cached, so a truly zero
            // size is read again on every access, and a missing BoxCollider throws here.
            get
            {
                if (_blockSize == Vector3.zero)
                {
                    var col = GetComponent<BoxCollider>();
                    _blockSize = col.size;
                }
                return _blockSize;
            }
            set { _blockSize = value; }
        }

        public Vector3 blockCenter
        {
            // Same lazy read for the collider centre; a centre at the origin looks the same as not
            // cached and is fetched again each time.
            get
            {
                if (_blockCenter == Vector3.zero)
                {
                    var col = GetComponent<BoxCollider>();
                    _blockCenter = col.center;
                }
                return _blockCenter;
            }
            set { _blockCenter = value; }
        }

        public BuildBlock clickObject
        {
            // Resolves the attached block from clickObjectId through the scene's building
            // controller on first use. While the result stays null, it asks again on every access.
            get
            {
                if (_clickObject == null)
                    _clickObject = SceneIsland.instance.spawnBuildingController.GetBuildBlock(clickObjectId);
                return _clickObject;
            }
            set { _clickObject = value; }
        }

        public Transform colorMesh
        {
            // Only the first child counts, and only if it is named exactly ColorMesh; otherwise
            // the result stays null and SetMaterialColor tints every renderer instead.
            get
            {
                if (_colorMesh == null && transform.childCount > 0)
                {
                    _colorMesh = transform.GetChild(0);
                    if (_colorMesh.name.CompareTo("ColorMesh") != 0)
                    {
                        _colorMesh = null;
                    }
                }
                return _colorMesh;
            }
            set { _colorMesh = value; }
        }

        /// <summary>
        /// Restores a finished piece from save data with colliders on and the tint cleared. When no
        /// BuildBlockMoving is attached, Select(false) skips its finishing branch, so the closing
        /// DestroyObjectAction call is what turns on nav obstacles and fire.
        /// </summary>
        public void LoadObject(byte type, string name, BuildingTemplate buildTemp)
        {
            InitObjectAction();
            SetMoving(false);
            isInvalidPos = false;
            canBuild = true;
            buildType = type;
            this.name = name;
            uniqueId = buildTemp.buildingUniqueId;
            clickObjectId = buildTemp.childId;
            typeId = buildTemp.buildingId;
            SetColliderEnable(true);
            Select(false);
            DestroyObjectAction();
        }

        /// <summary>
        /// Starts a placement preview: the moving component is attached first so validity is
        /// checked again every physics step. Nav obstacles and solid colliders are switched off,
        /// and the closing ChecksCanBuild sets the first tint, which is red because isInvalidPos is
        /// still true.
        /// </summary>
        public void MyInit(byte type, string name, int id)
        {
            SetMoving(true);
            isInvalidPos = true;
            buildType = type;
            this.name = name;
            uniqueId = id;
            clickObjectId = -1;
            SetObstacle(false);
            InitObjectAction();
            SetColliderEnable(false);
            SetCanBuild(false);
            ChecksCanBuild();
        }

        /// <summary>
        /// A null argument leaves the current attachment and id unchanged.
        /// </summary>
        public void SetClickObj(BuildBlock clickObj)
        {
            if (clickObj == null)
            {
                return;
            }
            clickObjectId = clickObj.uniqueId;
            clickObject = clickObj;
        }

        public void SetCanBuild(bool flag)
        {
            canBuild = flag;
            if (flag)
            {
                SetMaterialColor(Color.green);
            }
            else
            {
                SetMaterialColor(Color.red);
            }
        }

        /// <summary>
        /// Selecting a block that is already selected does not toggle it off; it passes its unique
        /// id to MyPlayer.instance.BuildingDespawn. Deselecting restores the plain look and the
        /// colliders, and if the block was still being placed, it finishes placement by removing
        /// the moving component and running DestroyObjectAction.
        /// </summary>
        public void Select(bool flag)
        {
            if (flag)
            {
                if (isSelect)
                {
                    MyPlayer.instance.BuildingDespawn(uniqueId);
                    return;
                }
                isSelect = true;
                SetMaterialColor(Color.blue);
            }
            else
            {
                isSelect = false;
                SetMaterialColor(Color.white);
                SetColliderEnable(true);
                if (Moving != null)
                {
                    SetMoving(false);
                    DestroyObjectAction();
                }
            }
        }

        /// <summary>
        /// Default for free placement: the position is used unchanged and always counts as valid.
        /// </summary>
        public virtual Vector3 GetCellPos(Vector3 Pos)
        {
            isInvalidPos = false;
            return Pos;
        }

        /// <summary>
        /// Reduces a direction to one signed unit axis, for example (0.2, 0.1, -0.9) gives (0, 0,
        /// -1). A vector whose largest component is not strictly x or y falls to the z branch, and
        /// an all-zero input stays zero.
        /// </summary>
        public virtual Vector3 FindMaxValue(Vector3 newPos)
        {
            if ((Mathf.Abs(newPos.x) > Mathf.Abs(newPos.y)) && (Mathf.Abs(newPos.x) > Mathf.Abs(newPos.z)))
            {
                newPos.x = newPos.x / Mathf.Abs(newPos.x);
                newPos.y = newPos.z = 0;
            }
            else
            {
                if ((Mathf.Abs(newPos.y) > Mathf.Abs(newPos.x)) && (Mathf.Abs(newPos.y) > Mathf.Abs(newPos.z)))
                {
                    newPos.y = newPos.y / Mathf.Abs(newPos.y);
                    newPos.x = newPos.z = 0;
                }
                else
                {
                    if (newPos.z != 0)
                    {
                        newPos.z = newPos.z / Mathf.Abs(newPos.z);
                    }
                    newPos.x = newPos.y = 0;
                }
            }
            return newPos;
        }

        /// <summary>
        /// Touches only solid colliders on this object and all its children; triggers are left to
        /// SetTriggerEnable.
        /// </summary>
        public virtual void SetColliderEnable(bool flag)
        {
            var colls = GetComponentsInChildren<Collider>();
            foreach (var coll in colls)
            {
                if (!coll.isTrigger)
                {
                    coll.enabled = flag;
                }
            }
        }

        public virtual void SetTriggerEnable(bool flag)
        {
            var colls = GetComponentsInChildren<Collider>();
            foreach (var coll in colls)
            {
                if (coll.isTrigger)
                {
                    coll.enabled = flag;
                }
            }
        }

        /// <summary>
        /// Destroys the piece if the last validity check failed; a valid piece is left in place.
        /// </summary>
        public void BuildObject()
        {
            if (!canBuild)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// White means no highlight, so with a color mesh the mesh is hidden rather than tinted.
        /// Other colors keep the existing _Color alpha, so a translucent overlay stays translucent.
        /// Reading Renderer.material gives each renderer its own material instance, so the tint
        /// does not reach other objects that share the material.
        /// </summary>
        private void SetMaterialColor(Color color)
        {
            if (colorMesh != null)
            {
                MeshRenderer rend = colorMesh.GetComponent<MeshRenderer>();
                if (color == Color.white)
                {
                    colorMesh.gameObject.SetActive(false);
                }
                else
                {
                    colorMesh.gameObject.SetActive(true);
                    color.a = rend.material.GetColor("_Color").a;
                    rend.material.SetColor("_Color", color);
                }
            }
            else
            {
                // Without a color mesh, every child renderer is tinted, white included, and each
                // keeps its own alpha.
                MeshRenderer[] rends = transform.GetComponentsInChildren<MeshRenderer>();
                foreach (var rend in rends)
                {
                    color.a = rend.material.GetColor("_Color").a;
                    rend.material.SetColor("_Color", color);
                }
            }
        }

        /// <summary>
        /// Switches every NavMeshObstacle on this object and its children: off while previewing, on
        /// once the piece is finished.
        /// </summary>
        private void SetObstacle(bool value)
        {
            var nvmo = transform.GetComponent<NavMeshObstacle>();
            if (nvmo != null)
            {
                nvmo.enabled = value;
            }
            var nvmos = transform.GetComponentsInChildren<NavMeshObstacle>();
            if (nvmos != null)
            {
                foreach (var nvm in nvmos)
                {
                    nvm.enabled = value;
                }
            }
        }

        protected virtual void InitObjectAction()
        {
        }

        /// <summary>
        /// Finishing hook: lights any FireObject and turns nav obstacles on. The overrides call
        /// this first and then restore their own hidden parts.
        /// </summary>
        protected virtual void DestroyObjectAction()
        {
            var fireObj = GetComponent<FireObject>();
            if (fireObj)
                fireObj.SetFireActive(true);
            SetObstacle(true);
        }

        /// <summary>
        /// The field is not reset; after Unity destroys the component, the overloaded null check
        /// treats it as null.
        /// </summary>
        public void SetMoving(bool value)
        {
            if (!value)
            {
                if (Moving != null)
                    Destroy(Moving);
            }
            else
            {
                if (Moving == null)
                {
                    Moving = gameObject.AddComponent<BuildBlockMoving>();
                }
                // Set again on every call, so the component always checks this block.
                Moving.buildBlock = this;
            }
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, Checks runs only when the position is valid, so its
        /// raycasts and overlap tests are skipped for an invalid position.
        /// </summary>
        public void ChecksCanBuild()
        {
            bool flag = !isInvalidPos;
            flag = flag && Checks();
            SetCanBuild(flag);
        }

        protected virtual bool Checks()
        {
            return true;
        }

        /// <summary>
        /// Casts down from one block height above the pivot over 1.5 heights, ending half a height
        /// below it; for height 2, the ray runs from y+2 down to y-1.
        /// </summary>
        public int CheckDown(string[] nonColName)
        {
            Vector3 pos = transform.position;
            pos.y += blockSize.y;
            float maxLnght = blockSize.y * 1.5f;
            return CheckSide(pos, -transform.up, maxLnght, nonColName);
        }

        /// <summary>
        /// Casts backward from half the depth in front of the pivot over the full depth; for depth
        /// 2, it runs from +1 to -1 along forward.
        /// </summary>
        public int CheckBack(string[] nonColName)
        {
            float bLnght = blockSize.z;
            Vector3 pos = transform.position;
            pos += transform.forward * (bLnght / 2);
            return CheckSide(pos, -transform.forward, bLnght, nonColName);
        }

        /// <summary>
        /// Returns -1 as soon as any hit collider's name contains a listed substring, 1 if
        /// something else was hit, and 0 if nothing was. Only colliders on this block's own
        /// GameObject are ignored, so colliders on its children are counted. Because -1 returns at
        /// once, the unordered RaycastAll result does not change the outcome.
        /// </summary>
        private int CheckSide(Vector3 StartPos, Vector3 StartDir, float lnght, string[] nonColName)
        {
            int res = 0;
            if (BuildSettings.isDebug)
            {
                Debug.DrawLine(StartPos, StartPos + StartDir * lnght, Color.green);

            }
            var hits = Physics.RaycastAll(new Ray(StartPos, StartDir), lnght);
            foreach (var hit in hits)
            {
                if (!hit.collider.gameObject.Equals(gameObject))
                {
                    bool used = false;
                    string n = hit.collider.name;
                    foreach (string nnc in nonColName)
                    {
                        if (n.Contains(nnc))
                        {
                            used = true;
                            break;
                        }
                    }
                    if (used)
                    {
                        return -1;
                    }
                    res = 1;
                }
            }
            return res;
        }

        /// <summary>
        /// A true result means the spot is blocked. A true CheckPosition answer from the building
        /// controller blocks at once, and buildType 2 relies on that answer alone.
        /// </summary>
        public bool CheckCollision()
        {
            if (SceneIsland.instance.spawnBuildingController.CheckPosition(buildType, transform.position))
                return true;
            if (buildType == 2)
                return false;
            try
            {
                // The oriented box is centred on position plus blockCenter; for a size of (2,2,2)
                // the half-extents are 0.68, a box 1.36 on each side.
                Vector3 box = ((blockSize * blockSizeScale) / 2) * 0.8f;
                string[] banNames = {
                    "House",
                    "Animal",
                    "StaticResource",
                    "Clay",
                    "NYGift",
                    "Iron",
                    "Sand",
                    "BigStone",
                    "BigTrees",
                    "NormTrees",
                    "Bush"
                };
                var hitColliders = Physics.OverlapBox(transform.position + blockCenter, box, transform.rotation);
                var objName = string.Empty;
                var objTag = string.Empty;
                foreach (Collider col in hitColliders)
                {
                    // Skips this block and its direct children; after that, only an exact name or
                    // tag match with the list blocks the spot.
                    if (transform.Equals(col.transform) || transform.Equals(col.transform.parent))
                        continue;
                    objName = col.name;
                    objTag = col.tag;
                    foreach (var bN in banNames)
                    {
                        if (objName.CompareTo(bN) == 0 || objTag.CompareTo(bN) == 0)
                        {
                            Debug.Log(string.Format("{0} {1}", objTag, objName));
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // Any exception, such as a missing BoxCollider in the blockSize getter, counts as
                // blocked.
                return true;
            }
            return false;
        }

        public int GetClickObjectId()
        {
            return clickObjectId;
        }

        /// <summary>
        /// Type 1 blocks report the position of what they are attached to, recursively, so a stack
        /// of type 1 blocks resolves to the first block of another type beneath it; with nothing
        /// attached, the result is Vector3.zero.
        /// </summary>
        public Vector3 GetPosition()
        {
            if (buildType == 1)
            {
                if (clickObject)
                {
                    return clickObject.GetPosition();
                }
                return Vector3.zero;
            }
            return transform.position;
        }

        public Vector3 GetRealPosition()
        {
            return transform.position;
        }

        public Quaternion GetRotation()
        {
            return transform.rotation;
        }

        /// <summary>
        /// Builds a localization key from the object name; for example, Wall gives
        /// #GameIconWallInfo.
        /// </summary>
        public string GetName()
        {
            return Localization.GetText("#GameIcon" + name + "Info");
        }
    }
}
