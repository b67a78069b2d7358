/*
 * Spins the object around its Y axis at 100 degrees per second, keeping its starting X and Z
 * angles.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	Vector3 angle;

    void Start()
	{
		angle = transform.eulerAngles;

	}

	void Update()
	{
		angle.y = (angle.y + Time.deltaTime * 100f);

		transform.eulerAngles = angle;
	}

}
