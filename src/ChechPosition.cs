/*
 * Editor tool that destroys every child lying within 1 unit of an earlier sibling, then logs how
 * many were removed.
 */
using UnityEngine;

public class ChechPosition : MonoBehaviour
{
    [ContextMenu("Check")]
    public void Check()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Vector3 t1 = transform.GetChild(i).position;
            for (int j = i+1; j < transform.childCount; j++)
            {
                Transform transform1 = transform.GetChild(j);
                Vector3 t2 = transform1.position;
                if (Vector3.Distance(t1, t2) < 1f)
                {   
                    count ++;
                    DestroyImmediate(transform1.gameObject);
                    // DestroyImmediate removes child j at once, so the next sibling shifts into
                    // index j. The decrement makes that sibling get checked instead of skipped.
                    j--;
                }
            }
        }
        Debug.Log("Check end. Destroy: " + count);
    }
}
