/*
 * Shows equipment on the character model through arrays of slots, one array per body part. Each
 * slot is tied to one item name and one display method: a pooled prefab parented under anchor
 * objects, GameObjects switched on, or a material placed on skinned meshes. Each Set method first
 * clears the slot groups that conflict with its part. Then, unless the name is empty, it enables
 * only the slots whose itemName equals that name. An empty name leaves the part bare, except for
 * legs.
 */
using UnityEngine;

public class EquipmentController : MonoBehaviour {
    public SlotForEquipment[] RightArm;
    public SlotForEquipment[] LeftArm;
    public SlotForEquipment[] BothArm;
    public SlotForEquipment[] Quiver;
    public SlotForEquipment[] Head;
    public SlotForEquipment[] HeadSpecial;
    public SlotForEquipment[] Body;
    public SlotForEquipment[] HightLeg;
    public SlotForEquipment[] BottomLeg;

    /// <summary>
    /// Setting either hand clears the two-handed group, so a one-handed and a two-handed item never
    /// show together.
    /// </summary>
    public void SetLeftHand (string itemName = "") {
        ClearSlot (LeftArm);
        ClearSlot(BothArm);
        if (itemName.CompareTo(string.Empty) == 0) {
            return;
        }
        SetSlot (LeftArm, itemName);
    }

    public void SetRightHand (string itemName = "") {
        ClearSlot(RightArm);
        ClearSlot(BothArm);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot (RightArm, itemName);
    }

    public void SetBothHand (string itemName = "") {
        ClearSlot (RightArm);
        ClearSlot (LeftArm);
        ClearSlot(BothArm);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot (BothArm, itemName);
    }

    public void SetQuiver (string itemName = "") {
        ClearSlot (Quiver);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot (Quiver, itemName);
    }

    public void SetHead (string itemName = "") {
        ClearSlot (Head);
        ClearSlot(HeadSpecial);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot (Head, itemName);
    }

    /// <summary>
    /// Head and HeadSpecial clear each other, so at most one head group is visible.
    /// </summary>
    public void SetHead2(string itemName = "")
    {
        ClearSlot(Head);
        ClearSlot(HeadSpecial);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot(HeadSpecial, itemName);
    }

    public void SetTorso (string itemName = "") {
        ClearSlot (Body);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot (Body, itemName);
    }

    public void SetLegs (string itemName = "") {
        ClearSlot(HightLeg);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            // Bare legs fall back to the slot named DefaultPants instead of staying empty.
            SetSlot(HightLeg, "DefaultPants");
            return;
        }
        SetSlot (HightLeg, itemName);
    }

    public void SetFoots (string itemName = "") {
        ClearSlot(BottomLeg);
        if (itemName.CompareTo(string.Empty) == 0)
        {
            return;
        }
        SetSlot (BottomLeg, itemName);
    }

    /// <summary>
    /// Undoes each slot by its type: prefab children go back to the pool, toggled objects are
    /// hidden, and skinned meshes are hidden and stripped.
    /// </summary>
    void ClearSlot (SlotForEquipment[] slots) {
        foreach (SlotForEquipment slot in slots) {
            switch (slot.type) {
            case EquipmentWeaponSlotType.Prefab:
                DeleteChild(slot.parents);
                break;
            case EquipmentWeaponSlotType.Active:
                SetActive (slot.parents, false);
                break;
            case EquipmentWeaponSlotType.Material:
                CleatMaterial (slot.skinnes);
                break;
            }
        }
    }

    public void ClearWeapons () {
        ClearSlot(RightArm);
        ClearSlot(LeftArm);
        ClearSlot(BothArm);
    }

    public void ReEquipWeapons () {
        MyPlayer.instance.ReEquipWeapons();
    }

    public void ReEquipWeaponsNoAnimation()
    {
        MyPlayer.instance.ReEquipWeaponsNoAnimation();
    }

    public void SetSlot (SlotForEquipment[] slots, string itemName) {
        foreach (SlotForEquipment slot in slots) {
            // The comparison is exact and case-sensitive; several slots may match, and each of
            // them is applied.
            if (slot.itemName.CompareTo (itemName) == 0) {
                switch (slot.type) {
                case EquipmentWeaponSlotType.Prefab:
                    SetChild (slot.parents, itemName);
                    // Here continue acts like break, since nothing follows the switch in the loop
                    // body.
                    continue;
                case EquipmentWeaponSlotType.Active:
                    SetActive (slot.parents, true);
                    break;
                case EquipmentWeaponSlotType.Material:
                    // The material is loaded by path from the slot's materialName every time the
                    // slot is set.
                    Material m = MyLoad.material ("prefab/Weapon/Materials/" + slot.materialName);
                    SetMaterial(slot.skinnes, m);
                    break;
                }
            }
        }
    }

    #region Prefab

    void DeleteChild (GameObject[] parents) {
        foreach (GameObject parent in parents) {
            if (parent == null) {
                continue;
            }

            // Counts down from the last child so that, if returning a child detaches it, the
            // indices still to visit stay valid.
            for (int i = parent.transform.childCount; i > 0; i--) {
                PullObjects.Return(parent.transform.GetChild(i - 1).gameObject);
            }
        }
    }

    void SetChild (GameObject[] parents, string objName) {
        foreach (GameObject parent in parents) {
            if (parent == null) {
                continue;
            }

            // Each parent gets its own pooled object; a null result leaves that parent empty.
            SetChild(parent, PullObjects.Get (objName));
        }
    }

    void SetChild (GameObject parent, GameObject newObj) {
        if (parent == null || newObj == null) {
            return;
        }

        newObj.transform.SetParent (parent.transform);
        newObj.transform.localPosition = Vector3.zero;
        newObj.transform.localScale = Vector3.one;
        // Resetting the local transform lines the pooled object up with its anchor, whatever its
        // previous parent was.
        newObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        newObj.SetActive (true);
    }

    #endregion

    #region Mesh

    void SetActive (GameObject[] parents, bool value) {
        foreach (GameObject parent in parents) {
            if (parent == null) {
                continue;
            }

            parent.SetActive (value);
        }
    }

    void CleatMaterial (SkinnedMeshRenderer[] skins) {
        for(int i = 0; i < skins.Length; i++) {
            skins[i].gameObject.SetActive(false);
            // On low quality, renderers are only hidden and keep their materials; SetMaterial
            // likewise leaves them as they are.
            if(!QualityManager.isLow)
                skins[i].sharedMaterials = new Material[0];
        }
    }

    void SetMaterial (SkinnedMeshRenderer[] skins, Material mat) {
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i].gameObject.SetActive(true);
            if(!QualityManager.isLow)
                skins[i].sharedMaterial = mat;
        }
    }

    #endregion
}
