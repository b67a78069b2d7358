/*
 * Each frame puts the object at (5,5,5), with the chosen axis swinging between -5 and 5.
 */
using UnityEngine;

public class MB_ExampleMover : MonoBehaviour
{

    public int axis;

    void Update()
    {
        Vector3 pos = new Vector3(5f,5f,5f);
        pos[axis] = pos[axis] * Mathf.Sin(Time.time);
        transform.position = pos;
    }
}
