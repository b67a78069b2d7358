/*
 * Tracks whether any camera is currently rendering this object's renderer.
 */
using UnityEngine;

public class WaterPlusChildScript : MonoBehaviour
{

    private bool isVisible = false;

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
