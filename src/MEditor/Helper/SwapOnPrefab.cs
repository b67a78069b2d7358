/*
 * Editor helper that replaces each child of this object with a fresh copy of Template. The copy
 * takes the child's parent, world position, rotation and local scale, and keeps the child's
 * UniqueObject ids when both objects have that component. A second action logs the average local
 * scale of the children. Both actions run from the component's context menu.
 */
using UnityEngine;
using BelnoFen.Utility;

namespace MEditor.Helper
{
    public class SwapOnPrefab : MonoBehaviour
    {
        public GameObject Template;

        [ContextMenu("Swap")]
        public void Swap()
        {
            // Copies are parented to this transform and added after the existing children.
            // Counting down from the original last index therefore never reaches them, and
            // removing the current child never shifts an index still to be visited.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform element_transform = transform.GetChild(i);
                GameObject new_object = GameObject.Instantiate(Template);
                new_object.transform.parent = element_transform.transform.parent;
                new_object.transform.position = element_transform.transform.position;
                new_object.transform.rotation = element_transform.transform.rotation;
                new_object.transform.localScale = element_transform.transform.localScale;
                UniqueObject element_unique = element_transform.GetComponent<UniqueObject>();
                UniqueObject new_unique = new_object.GetComponent<UniqueObject>();
                if (element_unique != null && new_unique != null)
                {
                    new_unique.typeId = element_unique.typeId;
                    new_unique.uniqueId = element_unique.uniqueId;
                }
                // Instantiate gives the copy a "(Clone)" suffix, so the template's plain name is
                // set back here.
                new_object.name = Template.name;
                // Destroy only removes the object at the end of the frame and is meant for play
                // mode. In edit mode DestroyImmediate is used to remove it at once.
                if (Application.isPlaying)
                {
                    Destroy(element_transform.gameObject);
                }
                else
                {
                    DestroyImmediate(element_transform.gameObject);
                }
            }
        }

        [ContextMenu("Delta Scale")]
        public void DeltaScale()
        {
            int count = transform.childCount;
            Vector3 result = Vector3.zero;
            for (int i = count - 1; i >= 0; i--)
            {
                Transform element_transform = transform.GetChild(i);
                result += element_transform.transform.localScale;
            }
            // Average of the children's local scales: scales (1,1,1) and (3,3,3) give a count of 2
            // and a result of (2,2,2).
            result /= count;
            Debug.Log(name + " " + count + " " + result);
        }
    }
}
