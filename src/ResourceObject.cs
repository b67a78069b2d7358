/*
 * Harvestable world object that swaps its renderers between static and dissolving materials.
 * Showing or spawning hides the object instead when CheckOnBuilding reports true; otherwise it
 * restores static materials. Despawning disables the collider and runs a coroutine that animates
 * the dissolve slice from 0 toward 1 over two seconds, then deactivates the GameObject. The two
 * material arrays are matched by index, so entry i of one replaces entry i of the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceObject : UniqueObject
{
	public Material[] dissolvingMat;
	public Material[] staticMat;
	private List<Renderer> rendsList;

	public override void Show()
	{
		if (CheckOnBuilding())
		{
			Hide();
			return;
		}

		base.Show();
		SetStaticMaterials();
	}

	public override void SpawnObject()
	{
		if (CheckOnBuilding())
		{
			Hide();
			return;
		}

		base.SpawnObject();
		SetStaticMaterials();
		SetCollider(true);
	}

	public override void DespawnObject()
	{
		base.DespawnObject();
		SetCollider(false);
		// The coroutine deactivates the GameObject only after the dissolve animation finishes.
		StartCoroutine(Despawn());
	}

	IEnumerator Despawn()
	{
		float time = 0;
		float timeMax = 2.0f;
		SetDissolvingMaterials();
		while (true)
		{
			// Fraction of elapsed time, reaching at most timeMax/timeMax = 1 before the loop
			// exits.
			SetSliceAmount(time / timeMax);
			time += TIME_DELTA;
			if (time > timeMax)
			{
				break;
			}
			yield return new WaitForSeconds(TIME_DELTA);
		}
		gameObject.SetActive(false);
	}

	[ContextMenu("SetStaticMaterials")]
	void SetStaticMaterials()
	{
		SetMaterials(dissolvingMat, staticMat);
	}

	[ContextMenu("SetDissolvingMaterials")]
	void SetDissolvingMaterials()
	{
		SetMaterials(staticMat, dissolvingMat);
	}

	/// <summary>
	/// Replaces each material found in arrayMats1 with the same-index material in arrayMats2, so
	/// both arrays must be parallel and arrayMats2 at least as long.
	/// </summary>
	void SetMaterials(Material[] arrayMats1, Material[] arrayMats2)
	{
		FindRenderers();
		foreach (Renderer rend in rendsList)
		{
			Material[] mats = rend.sharedMaterials;

			for (int i = 0; i < mats.Length; i++)
			{
				int matId = MaterialInArray(mats[i], arrayMats1);
				if (matId >= 0)
				{
					mats[i] = arrayMats2[matId];
				}
			}
			// sharedMaterials returns a copy, so the edited array must be assigned back.
			rend.sharedMaterials = mats;
		}
		// The renderer cache is cleared after each swap, so renderers are searched again on the
		// next call.
		ClearRenderers();
	}


	void SetSliceAmount(float value)
	{
		// Writes to the material assets themselves, so every renderer sharing them dissolves in
		// step.
		foreach (Material mat in dissolvingMat)
		{
			mat.SetFloat("_SliceAmount", value);
		}
	}


	void FindRenderers()
	{
		if (rendsList != null)
		{
			return;
		}

		rendsList = new List<Renderer>();
		if (transform.childCount == 0)
		{
			Renderer[] rends = GetComponents<Renderer>();
			rendsList.AddRange(rends);
		}
		else
		{
			// GetComponentsInChildren also includes renderers on this GameObject itself.
			Renderer[] rends = GetComponentsInChildren<Renderer>();
			rendsList.AddRange(rends);
		}
	}

	void ClearRenderers()
	{
		rendsList = null;
	}

	int MaterialInArray(Material mat, Material[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Equals(mat))
			{
				return i;
			}
		}
		return -1;
	}
}
