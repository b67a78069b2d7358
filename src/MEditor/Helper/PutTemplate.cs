/*
 * Serializable editor data: a list of object and count pairs, with a channel string, grouped in
 * PutTemplates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MEditor.Helper
{
    [System.Serializable]
    public class PutTemplates
    {
        public List<PutTemplate> templates;
        public string Channel = string.Empty;
    }

    [System.Serializable]
    public class PutTemplate
    {
        public GameObject Object;
        public int Count = 1;
    }
}
