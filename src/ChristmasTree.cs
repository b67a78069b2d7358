/*
 * Holds the interval and restore amount that ChristmasTreeTrigger reads.
 */
using UnityEngine;

public class ChristmasTree : MonoBehaviour 
{
	public float TIME = 2f;
	public float restore = 5;
}
