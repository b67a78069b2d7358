/*
 * Base for world objects identified by a type id and a unique id, whose subclasses override
 * spawning and despawning. Show and Hide stop running coroutines before toggling the object, and
 * Show also re-enables every collider on the object and its children. CheckOnBuilding sphere-casts
 * straight down from high above to see whether something tagged House is nearby.
 */
using UnityEngine;

public class UniqueObject : MonoBehaviour
{
	public int typeId;
	public int uniqueId;
	
	public const float TIME_DELTA = 0.1f;

	public virtual void SpawnObject()
	{
		gameObject.SetActive(true);
	}

	public virtual void DespawnObject(){}

	public virtual void DespawnObjectAfter(float time){}

	public virtual void Hide()
	{
		if (gameObject == null)
		{
			return;
		}
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	public virtual void Show()
	{
		StopAllCoroutines();
		gameObject.SetActive(true);
		SetCollider(true);
	}

	protected void SetCollider(bool value)
	{
		var components = GetComponents<Collider>();
		foreach (Collider collider in components)
		{
			collider.enabled = value;
		}
		// GetComponentsInChildren also returns the object's own colliders, so those are set a
		// second time with the same value.
		var children = GetComponentsInChildren<Collider>();
		foreach (Collider collider in children)
		{
			collider.enabled = value;
		}
	}

	protected bool CheckOnBuilding()
	{
		// Starting 1000 units up with a 10-unit radius catches houses above or around the object,
		// not only ground directly beneath it.
		var ray = new Ray(transform.position + Vector3.up * 1000f, Vector3.down);
		RaycastHit[] raycastHits = Physics.SphereCastAll(ray, 10f);
		foreach (RaycastHit hit in raycastHits)
		{
			try
			{
				if (hit.collider.CompareTag("House"))
				{
					return true;
				}
			}
			catch
			{
				// A hit that throws is logged by collider name and skipped so the remaining hits
				// are still checked.
				Debug.Log(hit.collider.name);
				continue;
			}
		}
		return false;
	}
}
