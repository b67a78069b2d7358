// The building prefabs (prefab/Buildings/<name>) beyond their block: tagged "House" on the buildings layer, so that a tap
// selects one and the build preview snaps to it, with a collider standing on the ground; the chest, the bed and the
// firecamp carry what they are used for (PlayerChest and its animator, the SavePoint, the CraftPlace and its fire).
using Survival.Building;
using UnityEngine;

public static partial class PrefabTable
{
    static void BuildingParts(GameObject go, string name)
    {
        go.tag = "House";
        go.layer = LayerMask.NameToLayer("Buildings");
        go.Set<BoxCollider>(c => { c.center = new Vector3(0, 0.5f, 0); c.size = Vector3.one; });
        if (name.Contains("Chest")) go.AddComponents(typeof(Animator), typeof(PlayerChest));
        if (name.Contains("Bed")) go.AddComponents(typeof(SavePoint));
        if (name == "Firecamp") go.AddComponents(typeof(CraftPlace), typeof(FireObject));
    }
}
