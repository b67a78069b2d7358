/*
 * Editor helper that places a copy of newTemplate at each child, with that child's parent, scale
 * and rotation.
 */
using UnityEngine;

namespace MEditor.Helper
{
    public class SwapAndCorrectPrefab : MonoBehaviour
    {
        public GameObject newTemplate;

        public GameObject oldTemplate;

        [ContextMenu("Swap")]
        public void Swap()
        {
            // The offset between the two templates shifts each copy: with the old template at y 1
            // and the new one at y 0, an item at y 3 gets its copy at y 2.
            Vector3 correct = oldTemplate.transform.position - newTemplate.transform.position;
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform oldItem = transform.GetChild(i);
                GameObject newItem = Instantiate(newTemplate);
                newItem.transform.parent = oldItem.transform.parent;
                newItem.transform.localScale = oldItem.transform.localScale;
                newItem.transform.position = oldItem.transform.position - correct;
                newItem.transform.rotation = oldItem.transform.rotation;
            }
        }
    }
}
