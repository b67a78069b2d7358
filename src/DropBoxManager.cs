/*
 * Keeps every dropped-item box by id and announces boxes through WorldEvents so scene objects can
 * appear and vanish. PlayerDropItem merges dropped stacks into a box within reach or creates a new
 * one, and CheckDestroy removes a box once it is empty. pullItemId holds the ids in use and
 * mirrors the keys of boxs: Load rebuilds it from them and Clear empties both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropBoxManager {
    /// <summary>
    /// Ids currently in use; GetNewObjectId picks from gaps in it and ClearId frees an entry.
    /// </summary>
    List<int> pullItemId = new List<int>();

    public Dictionary<int, DropBox> boxs = new Dictionary<int, DropBox>();

    public void Load () {
        pullItemId.Clear();
        foreach(int key in boxs.Keys) {
            DropBox box = boxs[key];
            pullItemId.Add(box.id);
            WorldEvents.DropItem(box);
        }
    }

    public void Clear() {
        foreach(var id in pullItemId) {
            WorldEvents.DropItemDestroy(id);
        }

        pullItemId.Clear();
        boxs.Clear();
    }

    /// <summary>
    /// Stacks merge into existing partial stacks, fullest first; e.g. with max_stack 10 and stacks
    /// of 7 and 4, dropping 8 fills them to 10 and 9 and nothing is left. Counts on the passed
    /// items end at zero.
    /// </summary>
    public void PlayerDropItem (List<SavePlayerItems> items, Vector3 position) {
        DropBox box = GetNear(position);
        if(box != null) {
            foreach (SavePlayerItems item in items) {
                ItemTemplate temp = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
                var finded = box.items.FindAll(r => r.itemTemplateId == item.itemTemplateId);
                finded.Sort((v1, v2) => v2.itemCount.CompareTo(v1.itemCount));

                foreach(SavePlayerItems fitem in finded) {
                    if(fitem.itemCount < temp.max_stack) {
                        int move = Mathf.Min(item.itemCount, temp.max_stack - fitem.itemCount);
                        fitem.itemCount += move;
                        item.itemCount -= move;
                        if (item.itemCount <= 0) {
                            break;
                        }
                    }
                }

                // Whatever did not fit goes into new stacks of at most max_stack each.
                while (item.itemCount > 0) {
                    int count = Mathf.Min(item.itemCount, temp.max_stack);
                    item.itemCount -= count;
                    box.items.Add(new SavePlayerItems(item, count));
                }
            }
        } else {
            box = new DropBox();
            box.id = GetNewObjectId();
            box.position = position;

            foreach(SavePlayerItems item in items) {
                ItemTemplate temp = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
                while (item.itemCount > 0) {
                    int count = Mathf.Min(item.itemCount, temp.max_stack);
                    item.itemCount -= count;
                    box.items.Add(new SavePlayerItems(item, count));
                }
            }
            // Only a newly created box raises DropItem; merging into an existing box raises no
            // event.
            boxs.Add(box.id, box);
            WorldEvents.DropItem(box);
        }
    }

    DropBox GetNear(Vector3 position) {
        foreach(int key in boxs.Keys) {
            DropBox box = boxs[key];
            // A squared distance under 500 means within about 22.4 units; the first such box in
            // dictionary order is used, not the nearest.
            if((position - (Vector3)box.position).sqrMagnitude < 500f) {
                return box;
            }
        }
        return null;
    }

    public void CheckDestroy (DropBox box) {
        if(box.items.Count <= 0) {
            WorldEvents.DropItemDestroy(box.id);
            ClearId(box.id);
            boxs.Remove(box.id);
        }
    }

    public DropBox Get (int id) {
        // Throws KeyNotFoundException for an unknown id.
        return boxs[id];
    }

    #region Id

    /// <summary>
    /// Returns 1 for an empty list; otherwise the value after the first gap in sorted order, else
    /// one above the largest. Ids 1, 2, 5 give 3; ids 3, 4 give 5.
    /// </summary>
    int GetNewObjectId () {
        if(pullItemId.Count == 0) {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }

        pullItemId.Sort((v1, v2) => v1.CompareTo(v2));
        for (int i = 0; i < pullItemId.Count - 1; i++) {
            if (pullItemId[i + 1] - pullItemId[i] > 1) {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId[pullItemId.Count - 1];
            }
        }

        pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
        return pullItemId[pullItemId.Count - 1];
    }

    void ClearId(int id) {
        pullItemId.Remove(id);
    }

    #endregion
}
