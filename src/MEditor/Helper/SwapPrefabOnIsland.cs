/*
 * Scatters template prefabs over the part of a rectangle that lies inside a polygon. PointLD and
 * PointRU span the rectangle, which is split into cellCount by cellCount cells. For each cell
 * whose centre is inside the polygon, up to itemInCell random points in that cell are tried. A
 * point is used only if it is also inside the polygon and lies over a collider tagged Map. Its
 * colour's strongest channel picks a PutTemplates entry, and a weighted random prefab from that
 * entry is placed under newTestParent. The coroutine does all its work before its single yield.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelnoFen.Utility;

namespace MEditor.Helper
{
    public class SwapPrefabOnIsland : MonoBehaviour
    {
        [ContextMenu("SwapPrefabOnIsland")]
        public void SwapAround()
        {
            StartCoroutine(SetPrefab());
        }

        public bool use_color_map = false;
        public int cellCount = 3;
        public int itemInCell = 3;
        public Transform newTestParent;
        public Transform PoligonParent;
        public Transform PointLD;
        public Transform PointRU;
        public List<PutTemplates> Templates;



        public IEnumerator SetPrefab()
        {
            Debug.Log("SwapPrefabOnIsland Start");
            Vector3 ld = PointLD.transform.position;
            Vector3 ru = PointRU.transform.position;
            // Example: ld.x 0, ru.x 90 and cellCount 3 give cell.x 30, so the loops below put cell
            // centres at x 15, 45 and 75.
            Vector3 cell = (ru - ld);
            cell.x = cell.x / cellCount;
            cell.z = cell.z / cellCount;
            // The polygon's vertices are the world positions of PoligonParent's children, taken in
            // child order.
            Vector3[] poliginPoints = new Vector3[PoligonParent.childCount];
            for (int r = 0; r < poliginPoints.Length; r++)
            {
                poliginPoints[r] = PoligonParent.GetChild(r).position;
            }
            for (int i = 0; i < cellCount; i++)
                for (int j = 0; j < cellCount; j++)
                {
                    Vector3 position = new Vector3();
                    position.x = ld.x + cell.x * i + cell.x / 2;
                    position.z = ld.z + cell.z * j + cell.z / 2;
                    // Height is zeroed for the polygon test.
                    position.y = 0;
                    if (MyUtils.PointInPoligon(position, poliginPoints))
                    {
                        int items = 0;
                        // items counts attempts, not placed objects. A try that falls outside the
                        // polygon, has no Map colour or finds no template still uses one of the
                        // itemInCell tries, so a cell can end up with fewer objects.
                        while (items < itemInCell)
                        {
                            items++;
                            Vector3 rposition = position;
                            // Each offset is within half a cell on x and on z, so the point stays
                            // inside its own cell.
                            rposition.x += Random.Range( - cell.x/ 2, cell.x / 2);
                            rposition.z += Random.Range(-cell.z / 2, cell.z / 2);
                            if (MyUtils.PointInPoligon(rposition, poliginPoints))
                            {
                                Color color = GetTerrainColor(rposition);
                                if (color == Color.clear)
                                    continue;
                                GameObject template = GetObject(color);
                                if (template == null)
                                    continue;
                                GameObject new_piont = GameObject.Instantiate(template);
                                new_piont.name = template.name;
                                new_piont.transform.parent = newTestParent;
                                // The scale is set after parenting, so the copy keeps the
                                // template's local scale relative to newTestParent.
                                new_piont.transform.localScale = template.transform.localScale;
                                new_piont.transform.position = rposition;
                                SetOnTerrain.Set(new_piont.transform, 1000);
                                // The copy is activated even if the template is stored inactive.
                                new_piont.SetActive(true);
                            }
                        }
                    }
                }
            
            Debug.Log("SwapPrefabOnIsland End");
            yield return null;
        }

        /// <summary>
        /// Casts a ray down from 1000 units above the point. Only a hit on a collider tagged Map
        /// gives a colour; any other result returns Color.clear, which skips the point. With
        /// use_color_map the colour is read from the hit renderer's _Control texture at the hit's
        /// UV scaled to pixels, so u 0.5 on a 512-wide texture reads x 256. Without it, every Map
        /// hit returns red, so only the R templates are used.
        /// </summary>
        Color GetTerrainColor(Vector3 position)
        {
            RaycastHit hit;
            if (Physics.Raycast(position + Vector3.up * 1000, Vector3.down, out hit))
                if (hit.collider.tag == "Map")
                {
                    Renderer TerrainRenderer = hit.transform.GetComponent<Renderer>();
                    Texture2D ColorTexture;
                    ColorTexture = (Texture2D)TerrainRenderer.sharedMaterial.GetTexture("_Control");
                    int x = (int)(ColorTexture.width * hit.textureCoord.x);
                    int z = (int)(ColorTexture.height *  hit.textureCoord.y);
                    if (use_color_map)
                        return ColorTexture.GetPixel(x, z);
                    else
                        return Color.red;
            }
            return Color.clear;
        }
        GameObject GetObject(Color color)
        {
            string result = GetMaxChannel(color);
            // Find returns the first entry for that channel, or null, in which case nothing is
            // placed.
            PutTemplates template = Templates.Find(r => r.Channel == result);
            if (template != null)
            {
                return GetRandomObject(template);
            }
            return null;
        }

        /// <summary>
        /// Returns the first of R, G and B that is at least as large as every other channel, alpha
        /// included, so ties favour R, then G. If alpha alone is largest, the default R is kept.
        /// For example, (0.2, 0.5, 0.5, 0) gives G.
        /// </summary>
        string GetMaxChannel(Color color)
        {
            string result = "R";
            if (color.r >= color.g && color.r >= color.b && color.r >= color.a)
                result = "R";
            else 
            if (color.g >= color.r && color.g >= color.b && color.g >= color.a)
                result = "G";
            else 
            if (color.b >= color.r && color.b >= color.g && color.b >= color.a)
                result = "B";
            return result;
        }

        /// <summary>
        /// Weighted pick: Max is the sum of the Counts and rnd falls in [0, Max). Each Count is
        /// subtracted in order, and the entry that makes rnd negative is returned. With Counts 2
        /// and 1, rnd 0 or 1 picks the first entry and rnd 2 the second. A total of zero returns
        /// null.
        /// </summary>
        GameObject GetRandomObject(PutTemplates putTemplate)
        {
            int Max = 0;
            putTemplate.templates.ForEach(r => { Max += r.Count; });
            int rnd = UnityEngine.Random.Range(0, Max);
            foreach (PutTemplate element in putTemplate.templates)
            {
                rnd -= element.Count;
                if (rnd < 0)
                    return element.Object;
            }
            return null;
        }
    }
}
