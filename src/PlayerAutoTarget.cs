/*
 * Keeps a list of nearby interactable transforms, fed by trigger enter and exit, and returns the
 * closest one in front of the player on request. Only the listed tags qualify, and "House" objects
 * qualify only when they carry a PlayerChest or CraftPlace.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAutoTarget : MonoBehaviour
{
	public List<Transform> Resources = new List<Transform>();

	private ResourcesTemplate resource;

	private Transform thisTransform;

	private void Awake()
	{
		thisTransform = base.transform;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Untagged")
		{
			return;
		}

		Transform transform = col.transform;
		// col.transform belongs to the collider's own GameObject, so its tag is the same tag
		// checked above.
		if (transform.tag == "Resources")
		{
			if (!Resources.Contains(transform))
			{
				Resources.Add(transform);
			}
		} else if (transform.tag == "Animals"){
			if (!Resources.Contains(transform))
			{
				Resources.Add(transform);
			}
		} else if (transform.tag == "DropboxController") {
			if (!Resources.Contains(transform))
			{
				Resources.Add(transform);
			}
		} else if (transform.tag == "SavePoint") {
			if (!Resources.Contains(transform))
			{
				Resources.Add(transform);
			}
		} else if (transform.tag == "House" && !Resources.Contains(transform) && (bool)transform.GetComponent<PlayerChest>()) {
			Resources.Add(transform);
		} else if (transform.tag == "House" && !Resources.Contains(transform) && (bool)transform.GetComponent<CraftPlace>()) {
			Resources.Add(transform);
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag == "Untagged")
		{
			return;
		}
		Transform transform = col.transform;
		if (Resources.Contains(transform))
		{
			Resources.Remove(transform);
		}
	}

	public Transform GetResource()
	{
		if (Resources.Count <= 0)
		{
			return null;
		}

		float num = float.MaxValue;
		int result = -1;
		for (int i = 0; i < Resources.Count; i++)
		{
			// Destroyed or self-deactivated entries are pruned here. The i-- re-checks the element
			// that shifted into slot i.
			if (Resources[i] == null || !Resources[i].gameObject.activeSelf)
			{
				Resources.RemoveAt(i);
				i--;
            }
            else
            {
				Vector3 position = Resources[i].position;
				// Squared distances keep the same order as real distances without needing a square
				// root. Example: a target 3 units away at 30 degrees beats one 2 units away at 90
				// degrees, because the closer one fails the angle test.
				float sqrMagnitude = (thisTransform.position - position).sqrMagnitude;
				// Only targets within 60 degrees of forward qualify. If none qualify, result stays
				// -1 and null is returned.
				if (sqrMagnitude < num && Vector3.Angle(thisTransform.forward, position - thisTransform.position) <= 60f)
				{
					result = i;
					num = sqrMagnitude;
				}
			}
		}

		if (result < 0)
        {
			return null;
		}
		return Resources[result];
	}

	/// <summary>
	/// A null argument is ignored, and removing a transform that is not in the list does nothing.
	/// </summary>
	public void RemoveResource(Transform resource)
	{
		if (resource != null)
		{
			Resources.Remove(resource);
		}
	}
}
