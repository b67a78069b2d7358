/*
 * Editor helper that moves each direct child whose name contains strPrefix under the Groupe
 * transform.
 */
using UnityEngine;

namespace MEditor.Helper
{
    public class SortToGrope : MonoBehaviour
    {
        public string strPrefix;
        public Transform Groupe;

        [ContextMenu("Sort")]
        public void Sort()
        {
            // Counts down because reparenting removes a child from this list and shifts later
            // indices.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                Transform grop = GetParent(child);

                if (grop != null)
                {
                    child.transform.parent = grop;
                }
            }
        }

        private Transform GetParent(Transform child)
        {
            if (child.name.Contains(strPrefix))
            {
                return this.Groupe;
            }
            return null;
        }
    }
}
