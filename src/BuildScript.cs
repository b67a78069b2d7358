/*
 * Drives in-game construction placement. A byte BuildType chosen from button names selects
 * placing, moving or destroying. For placement, a pooled BuildBlock "ghost" follows the point
 * under the screen centre each frame, snapped by the block itself. Accept sends the final position
 * and rotation to MyPlayer and returns the ghost to the pool. In destroy mode, clicks raycast for
 * tagged "House" blocks and toggle their selection. The ghost and clicked block are shared state:
 * raycast helpers write clickObject, and FindPointOnMap also writes validity flags on the ghost.
 */
using System;
using Survival.Building;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Tutorial;

public class BuildScript : MonoBehaviour {
    
    const float RAY_DIST = 100;

    public Button btnAccept;
    public Button btnRotate;
    public Button btnDelete;

    /// <summary>
    /// The pooled ghost being placed; null when no placement is in progress.
    /// </summary>
    private BuildBlock moveObjects;
    /// <summary>
    /// Block under the cursor or pointer: the parent for a window or the target for deletion.
    /// FindPointOnMap and FindDestroyObj both overwrite it.
    /// </summary>
    private BuildBlock clickObject;
    private byte BuildType = 1; // 0 - foundation, 1 - wall, 2 - window, 3 - floor, 4 - roof, 254 - move, 255 - destroy
    private string selectItemName = String.Empty;

    void OnEnable() {
        SetBuildTypeMove();
    }

    void OnDisable() {
        SetBuildTypeMove();
    }

    void Update() {
        // A byte is never below 0, so this moves the ghost whenever one exists and the mode is not
        // destroy (255).
        if (BuildType >= 0 && BuildType <= 254 && moveObjects) {
            moveObjects.transform.position = FindSetPos();
        }
    }
    #region Input
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
        if (BuildType == 255) //destroy
            FindDestroyObj(Input.mousePosition);
    }

    #endregion

    #region SetBuildType
    public void SetBuildType(string str) {
        // Pressing "delete" again while in destroy mode with a selection returns to move mode
        // instead of re-entering destroy.
        if (BuildType == 255 && str.CompareTo("delete") == 0 && clickObject) { // toggle destroy
            SetBuildTypeMove();
            return;
        }

        // The current ghost is discarded before switching modes, so a pending placement is never
        // carried over.
        CencleMoveObject();
        
        selectItemName = str;
        BuildType = FindBuildType(selectItemName);
        if (clickObject) {
            clickObject.Select(false);
            clickObject = null;
        }
        if (moveObjects)
        {
            moveObjects.Select(false);
        }

        // Values 0–7 are placement types and spawn a new ghost. Move (254) and destroy (255) only
        // leave delete enabled.
        if (BuildType >= 0 && BuildType < 254) { // built type
            btnAccept.interactable = true;
            btnDelete.interactable = true;
            btnRotate.interactable = true;
            InstantiateObject();
        } else {
            btnAccept.interactable = false;
            btnDelete.interactable = true;
            btnRotate.interactable = false;
        }
    }

    public void SetBuildTypeMove() {
        SetBuildType("move");
    }

    #endregion

    #region Object
    void InstantiateObject() {
        if (moveObjects) {
            moveObjects.Select(false);
        }
        GameObject tempgameobj = PullObjects.Get(selectItemName);
        tempgameobj.SetActive(true);
        moveObjects = tempgameobj.GetComponent<BuildBlock>();
        // Each new ghost gets a random non-negative int as its last MyInit argument.
        moveObjects.MyInit(BuildType, selectItemName, UnityEngine.Random.Range(0, int.MaxValue));
        moveObjects.transform.position = FindPointOnMap(Camera.main.transform.forward);
       
        // Set after positioning, this overrides the flag FindPointOnMap just wrote, so the ghost
        // starts invalid until Update repositions it.
        moveObjects.isInvalidPos = true;
    }

    public void AcceptMoveObject() {
        // TouchEnd must run first: it parents a window to the wall it was placed on and finalizes
        // the block before the accept step reads its position and rotation.
        TouchEnd();
        if (moveObjects) {
            AcceptMoveObjectBuild();
            BuildType = 254;
        }
    }

    private void TouchEnd() {
        if (moveObjects) {
            if (BuildType == 2 && clickObject) { // window
                moveObjects.transform.parent = clickObject.transform;
            }
            clickObject = null;
            moveObjects.BuildObject();
        }
    }

    private void AcceptMoveObjectBuild() {
        if (moveObjects.canBuild) {
            // Spawning happens only when the ghost reports canBuild. Either way the ghost is
            // returned to the pool and the mode resets to move.
            var _buildingId = ParseObjects.instance.items.GetIdByName(moveObjects.name);
            var _clickObjectId = moveObjects.GetClickObjectId();
            var _pos = moveObjects.GetRealPosition();
            // The heading sent on is the yaw truncated to whole degrees, e.g. 269.9° becomes 269.
            var _heading = (int)moveObjects.GetRotation().eulerAngles.y;
            MyPlayer.instance.BuildingSpawn(_buildingId, _clickObjectId, _pos, _heading);
            if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.FindPlace &&
                moveObjects.name == "Firecamp")
            {
                SceneTutorial.instance.tutorialController.NextStepBonFire();
            }
        }
        // The pool flag is false here and true in CencleMoveObject, which separates an accepted
        // ghost from a cancelled one.
        PullObjects.Return(moveObjects.gameObject, false);
        moveObjects = null;
        SetBuildTypeMove();
    }

    public void CencleMoveObject() {
        if (moveObjects) {
            PullObjects.Return(moveObjects.gameObject, true);
            moveObjects = null;
        }
        BuildType = 254;
    }

    public void RotateMoveObject() {
        if (moveObjects) {
            // Manual rotation clears autorotat, then adds 90° to yaw, so four presses return to
            // the start angle.
            moveObjects.autorotat = false;
            var angl = moveObjects.transform.rotation.eulerAngles;
            angl.y += 90f;
            moveObjects.transform.rotation = Quaternion.Euler(angl);
        }
    }

    /// <summary>
    /// Recreates a saved building from its template. It uses the pool like a ghost does, but takes
    /// the template's position and heading and calls LoadObject instead of MyInit. The local
    /// BuildType shadows the field and leaves the current mode unchanged.
    /// </summary>
    public BuildBlock BuildingSpawn(Survival.Building.BuildingTemplate buildTemp, Transform parent) {
        string itemName = ParseObjects.instance.items.GetNameById(buildTemp.buildingId);
        byte BuildType = FindBuildType(itemName);

        if (BuildType >= 0) {
           
            GameObject tempgameobj = PullObjects.Get(itemName);
            tempgameobj.transform.parent = parent;
            tempgameobj.transform.position = buildTemp.pos;
            tempgameobj.transform.rotation = Quaternion.Euler(0, buildTemp.heading, 0);
        
            tempgameobj.SetActive(true);
            BuildBlock block = tempgameobj.GetComponent<BuildBlock>();
            block.LoadObject(BuildType, itemName, buildTemp);
            return block;
        } else
            MyDebug.LogError("BuildingSpawn " + itemName + " " + buildTemp.buildingUniqueId + "  " + buildTemp.buildingId);
        return null;
    }

    /// <summary>
    /// Maps a name to a type by substring, testing groups in order so the first match wins.
    /// "WallWindow" contains "Wall" and becomes 1, not 2. "WallInterior" names skip the wall group
    /// and fall to 6 unless they contain "Window" or "Door". A name matching nothing, including
    /// "move" checks after "delete", returns 255.
    /// </summary>
    byte FindBuildType(string buildingName) {
        byte type = 0; // 0 - foundation
        string[] strings = new string[] { "Foundation", "Stairs", "Firecamp", "ChristmasTree" };
        if (FindInStringArray(buildingName, strings))
            return type;
        
        type = 1; // 1 - wall
        strings = new string[] { "Wall", "WallDoor", "WallWindow", "HalfWall", "Fence" };
        if (!buildingName.Contains("WallInterior") && FindInStringArray(buildingName, strings))
            return type;
        
        type = 2; // 2 - window
        strings = new string[] { "Window", "Door" };
        if (FindInStringArray(buildingName, strings))
            return type;
        
        type = 3; // 3 - floor
        strings = new string[] { "Floor" };
        if (FindInStringArray(buildingName, strings))
            return type;
        
        type = 4; // 4 - roof
        strings = new string[] { "Roof" };
        if (FindInStringArray(buildingName, strings))
            return type;

        //interior
        type = 5;
        strings = new string[] { "BigInterior" };
        if (FindInStringArray(buildingName, strings))
            return type;

        type = 6;
        strings = new string[] { "WallInterior" };
        if (FindInStringArray(buildingName, strings))
            return type;

        type = 7;
        strings = new string[] { "SmallInterior" };
        if (FindInStringArray(buildingName, strings))
            return type;

        // construction actions
        type = 255; // destroy
        strings = new string[] { "delete" };
        if (FindInStringArray(buildingName, strings))
            return type;
        
        type = 254; // move
        strings = new string[] { "move" };
        if (FindInStringArray(buildingName, strings))
            return type;

        return 255;
    }

    bool FindInStringArray(string findIn, string[] searchList) {
        foreach (string c in searchList) {
            if (findIn.Contains(c))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Find
    void FindDestroyObj(Vector3 ClickPos) {
        RaycastHit hit;
        // Only colliders tagged "House" within RAY_DIST (100 units) can be picked. A miss clears
        // the current selection.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(ClickPos), out hit, RAY_DIST) && hit.collider.CompareTag("House")) {
            if (clickObject == null) {
                // Assignment inside the condition: clickObject takes the found block, or null, and
                // the test uses that value.
                if (clickObject = GetBuildBlock(hit.collider)) {
                    clickObject.Select(true);
                }
            } else {
                if (GetBuildBlock(hit.collider).Equals(clickObject)) {
                    clickObject.Select(true);
                }
                else {
                    clickObject.Select(false);
                    clickObject = GetBuildBlock(hit.collider);
                    clickObject.Select(true);
                }
            }
        } else if (clickObject) {  // clear old
            clickObject.Select(false);
            clickObject = null;
        }
    }

    Vector3 FindSetPos() {
        // The point under the screen centre is snapped to the grid by the ghost's GetCellPos.
        Vector3 findPos = FindPointOnMap(MApplication.instance.ScreenCenter);
        BuildBlock forFind = moveObjects.GetComponent<BuildBlock>();
        if (forFind) {
           return forFind.GetCellPos(findPos);
        }
        return findPos;
    }

    /// <summary>
    /// Needs moveObjects to be non-null, since it writes the ghost's flags. A hit on a "House"
    /// collider also records that block, or its parent's BuildBlock, as clickObject and passes it
    /// to the ghost. With no usable hit, the ghost is marked invalid and the input vector is
    /// returned unchanged.
    /// </summary>
    Vector3 FindPointOnMap(Vector3 ClickPos) {
        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(ClickPos), RAY_DIST);
        RaycastHit closestHit = GetMinHit(hits);
        if (closestHit.collider != null) {
            if (closestHit.collider.tag.CompareTo("House") == 0) { // if point on object
                    clickObject = closestHit.collider.GetComponent<BuildBlock>();
                 if (clickObject == null) {
                    clickObject = closestHit.transform.parent.GetComponent<BuildBlock>();
                }
                moveObjects.SetClickObj(clickObject);
            }
            moveObjects.isInvalidPos = false;
            return closestHit.point;
        } 
        moveObjects.isInvalidPos = true;
        return ClickPos;
    }
    #endregion

    #region GetObj

    /// <summary>
    /// Returns the hit on a "House" or "Map" collider nearest the camera, skipping the ghost's own
    /// collider and anything beyond RAY_DIST. With no such hit, a default RaycastHit with a null
    /// collider is returned, which callers test for.
    /// </summary>
    RaycastHit GetMinHit(RaycastHit[] hits) {
        RaycastHit closestHit;
        closestHit = new RaycastHit();
        float distanceClosestHit = RAY_DIST;
        for (int i = 0; i < hits.Length; i++) { // find dist
            string tag = hits[i].collider.tag;
            if ((tag.CompareTo("House") == 0) || (tag.CompareTo("Map") == 0)) {
                if (!moveObjects || (moveObjects && !(hits[i].collider.gameObject.Equals(moveObjects.gameObject)))) {
                    float dist = Vector3.Distance(Camera.main.transform.position, hits[i].point);
                    if (dist < distanceClosestHit) {
                        distanceClosestHit = dist;
                        closestHit = hits[i];
                    }
                }
            }
        }
        return closestHit;
    }

    BuildBlock GetBuildBlock(Collider collider) {
        // Looks on the collider itself first, then up its parents, so blocks with colliders on
        // child objects still resolve.
        BuildBlock buildingBlock = collider.GetComponent<BuildBlock>();
        if (buildingBlock)
            return buildingBlock;

        buildingBlock = collider.GetComponentInParent<BuildBlock>();
            
        return buildingBlock;
    }
    #endregion
}
