// Stand-in for UnityEngine.LayerMask (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        int m_Mask;

        // Layer names: Unity's built-in ones; EngineHost.LayerNames lets the host name the user layers 8..31.
        internal static readonly string[] s_Names = new string[32];
        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
            // User layers the game names in code (the numbers are this stand-in's choice).
            s_Names[8] = "Terrain"; s_Names[9] = "NPC"; s_Names[10] = "Buildings"; s_Names[11] = "Resources"; s_Names[12] = "StaticBig"; s_Names[13] = "StaticSmall";
        }

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? (s_Names[layer] ?? "") : "";
        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }

    public static partial class EngineHost
    {
        // Names the user layer `layer` (8..31) as the project's tag manager would.
    }
}
