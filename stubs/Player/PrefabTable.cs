// The prefab table: the prefabs src loads by path through Resources.Load<GameObject>, as the Resources folder held them.
// GDPRCanvas; and PullObjects' prefab/<folder>/<name> objects, one for each name the game's data gives (buildings,
// ammunition and weapons from data/items, pets and wild animals from data/npcs, resources from data/resources).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using NORBENIA.GDPR;
using Survival.Building;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class PrefabTable
{
    public static void Register()
    {
        var p = EngineHost.Prefabs;
        p.Clear();
        p["GDPRCanvas"] = Build.Prefab(b =>
        {
            var canvas = b.Root("GDPRCanvas", typeof(Canvas), typeof(GDPRCanvas));
            canvas.Add("Text", typeof(Text));
            var accept = canvas.Add("BtnAccept", typeof(Image), typeof(Button));
            var ok = canvas.Add("BtnOk", typeof(Image), typeof(Button));
            var link = canvas.Add("BtnHref", typeof(Image), typeof(Button));
            // The tick on the accept button, and the OK button, shown only while consent is on; the buttons' calls; the privacy
            // text that the link button opens (the one AboutUI downloads).
            canvas.Set<GDPRCanvas>(g =>
            {
                g.href = "https://downloads.example/apk/raw/None/yszc.txt";
                g.imageAccept = accept.Add("ImageAccept", typeof(Image));
                g.btnOkEnable = ok;
                InspectorCall.On(accept, g, nameof(GDPRCanvas.ClickBtnAccept));
                InspectorCall.On(ok, g, nameof(GDPRCanvas.ClickBtnOk));
                InspectorCall.On(link, g, nameof(GDPRCanvas.OpenHref));
            });
        });
        Try(() =>
        {
            var items = ParseObjects.instance.items;
            foreach (var item in items.Items)
            {
                string name = item.itemName;
                if (item.type.ToString().StartsWith("Buildings"))
                    p["prefab/Buildings/" + name] = Build.Prefab(b => Building(b, name));
                else if (item.type == WeaponType.Ammunition)
                    p["prefab/Bullet/" + name] = Build.Prefab(b => b.Root(name, typeof(Rigidbody), typeof(BoxCollider), typeof(Bullet)).Set<Bullet>(x => x.itemName = name)
                        .Set<Rigidbody>(r => r.isKinematic = true));
                else if (items.Properties.ContainsInList(ItemGlobalPropertiesListType.weapon, item.type))
                    p["prefab/Weapon/" + name] = Build.Prefab(b => b.Root(name, typeof(MeshRenderer)));
            }
        });
        Try(() =>
        {
            foreach (var npc in ParseObjects.instance.npcs.NPCs)
            {
                p["prefab/Dinos/" + npc.name] = Build.Prefab(b => Animal(b, npc));
            }
        });
        Try(() =>
        {
            foreach (var res in ParseObjects.instance.resources.Resources)
            {
                p["prefab/Resources/" + res.name] = Build.Prefab(b => Resource(b, res));
            }
        });
    }

    static void Try(Action register)
    {
        try { register(); }
        catch (Exception e) { Debug.LogWarning("PrefabTable: data not readable, its prefabs are left out: " + (e.InnerException ?? e).Message); }
    }

    // BuildScript's own mapping from a building's name to its block type (0 foundation, 1 wall, 2 window, 3 floor, 4 roof, 5-7 interiors).
    static readonly MethodInfo FindBuildType = typeof(BuildScript).GetMethod("FindBuildType", BindingFlags.Instance | BindingFlags.NonPublic);

    static void Building(Build b, string name)
    {
        byte kind = (byte)FindBuildType.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(BuildScript)), new object[] { name });
        var block = Type.GetType("Survival.Building.BuildBlockType" + kind + ", Assembly-CSharp") ?? typeof(BuildBlock);
        BuildingParts(b.Root(name, typeof(BoxCollider), typeof(MeshRenderer), typeof(NavMeshObstacle), block), name);
    }
}
