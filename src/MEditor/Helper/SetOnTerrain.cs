/*
 * Editor helper that drops objects onto the surface below them. Set casts a ray straight down from
 * a point hight units above the object and keeps hits on colliders tagged Map, StaticResource or
 * House. It takes the highest of them and moves the object there, raised by UpCorrect along the
 * surface normal and, if asked, turned so its up matches that normal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MEditor.Helper
{
    public class SetOnTerrain : MonoBehaviour
    {
        public float hightRaycast = 1000;
        public bool isRotate;

        public float UpCorrect = 0;

        [ContextMenu("SetOnTerrain child")]
        public void SetChilds()
        {
            // Each direct child is placed on its own; the parent itself stays where it is.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Set(transform.GetChild(i), hightRaycast, isRotate, UpCorrect);
            }
        }

        [ContextMenu("SetOnTerrain")]
        public void Set()
        {
            Set(transform, hightRaycast, isRotate, UpCorrect);
        }

        public static void Set(Transform obj, float hight, bool isRotate = false, float UpCorrect = 0)
        {
            TerrainPoint point = GetPoint(obj, hight);

            // With no usable hit, the point is the current position and the normal its own up, so
            // a nonzero UpCorrect still moves it along that up.
            obj.position = point.point + UpCorrect * point.normal;

            if (isRotate)
            {
                obj.up = point.normal;
            }
        }

        private static TerrainPoint GetPoint(Transform obj, float hight)
        {
            return GetPoint(obj, obj.transform.position, hight);
        }

        private static TerrainPoint GetPoint(Transform obj, Vector3 pos, float hight)
        {
            List<RaycastHit> res = new List<RaycastHit>();

            res = FindPointOnMap(obj, pos, hight);
            if (res.Count > 0)
            {
                RaycastHit maxPoint = FindMaxY(res);
                return new TerrainPoint(maxPoint.point, maxPoint.normal);
            }
            return new TerrainPoint(obj.transform.position, obj.transform.up);
        }

        private static List<RaycastHit> FindPointOnMap(Transform obj, Vector3 pos, float hight)
        {
            List<RaycastHit> res = new List<RaycastHit>();
            // RaycastAll with no length runs to infinity, so every surface below the start point
            // is returned, in no set order.
            RaycastHit[] hits = Physics.RaycastAll(pos + Vector3.up * hight, Vector3.down);

            foreach (var hit in hits)
            {
                try
                {
                    if (hit.collider.CompareTag("Map") || hit.collider.CompareTag("StaticResource") || hit.collider.CompareTag("House"))
                    {
                        // The object's own colliders, including those on its children, are ignored, so it cannot land on itself.
                        if (!hit.collider.transform.IsChildOf(obj))
                        {
                            res.Add(hit);
                        }
                    }
                }
                catch
                {
                    // A failing check, such as CompareTag with a tag not defined in the project,
                    // logs the collider's name and drops only that hit.
                    Debug.Log(hit.collider.name);
                }
            }

            return res;
        }

        /// <summary>
        /// Needs a non-empty list, which GetPoint checks; the highest hit wins, so an object under
        /// a roof lands on the roof, not the ground.
        /// </summary>
        private static RaycastHit FindMaxY(List<RaycastHit> list)
        {
            int id = 0;
            float maxY = list[0].point.y;

            for (int i = 1; i < list.Count; i++)
            {
                if (list[i].point.y > maxY)
                {
                    id = i;
                    maxY = list[i].point.y;
                }
            }
            return list[id];
        }
    }
}
