/*
 * Serializable per-slot record grouping a slot type with its parent objects, skinned meshes and
 * item and material names.
 */
using UnityEngine;

[System.Serializable]
public class SlotForEquipment
{
    public EquipmentWeaponSlotType type;
    public GameObject[] parents;
    public SkinnedMeshRenderer[] skinnes;
    public string itemName = string.Empty;
    public string materialName = string.Empty;
}
