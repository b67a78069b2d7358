/*
 * Remembers the height of the last trigger tagged Water this object entered, taken from that
 * trigger's transform.
 */
using UnityEngine;

public class WaterCollision : MonoBehaviour
{
    public LayerMask LayerMask;

    private float _waterLine;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Water")
        {
            // The water line is the trigger's pivot height, not the top of its bounds.
            _waterLine = other.transform.position.y;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Water")
        {
            float waterLine = _waterLine;
            float myPos = transform.position.y;
        }
    }
}
