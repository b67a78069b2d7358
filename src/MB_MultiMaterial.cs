/*
 * Pairs one combined material with its list of source materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MB_MultiMaterial
{
    public Material combinedMaterial;
    public List<Material> sourceMaterials = new List<Material>();
}
