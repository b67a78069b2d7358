// The prefab table: the prefabs src loads by path through Resources.Load<GameObject>, as the Resources folder held them.
using System;
using NORBENIA.GDPR;
using UnityEngine;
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
            canvas.Add("Text", typeof(Text)).Set<Text>(t => t.text = "#GDPR");
            canvas.Add("BtnAccept", typeof(Button));
            canvas.Add("BtnOk", typeof(Button));
        });
    }
}
