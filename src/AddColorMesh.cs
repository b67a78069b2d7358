/*
 * Editor context-menu action that finds or creates a ColorMesh child and fits it as a box around
 * the combined world bounds of every renderer and collider on the object and its children.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddColorMesh : MonoBehaviour {

	public GameObject prefabColorMesh;

	[ContextMenu("CreateColorMesh")]
	public void CreateColorMesh(){
		Transform colorMesh = null;
		for(int i = 0; i < transform.childCount; i++){
			Transform child = transform.GetChild(i);
			// The first child whose name contains the substring is reused; a prefab instance is
			// created only when none matches.
			if(child.name.Contains("ColorMesh")){
				colorMesh = child;
				break;
			}
		}

		if(colorMesh == null){
			colorMesh = Instantiate(prefabColorMesh).transform;
		}
		colorMesh.transform.name = "ColorMesh";
		// Bounds are measured before parenting, so a new instance is not counted, while a reused
		// ColorMesh, already a child, is.
		Bounds bounds = GetBounds(transform);
		
		colorMesh.parent = transform;
		colorMesh.SetAsFirstSibling();
		colorMesh.position = bounds.center;
		colorMesh.localScale = bounds.size;
	}

	private Bounds GetBounds(Transform obj)
	{
		List<Bounds> boundsList = new List<Bounds>();

		foreach(MeshRenderer mesh in obj.GetComponents<MeshRenderer>()){
			boundsList.Add(mesh.bounds);
		}

		foreach(Collider mesh in obj.GetComponents<Collider>()){
			boundsList.Add(mesh.bounds);
		}

		// GetComponentsInChildren also returns the object's own components, so those appear twice;
		// duplicates do not change the min and max.
		foreach(MeshRenderer mesh in obj.GetComponentsInChildren<MeshRenderer>()){
			boundsList.Add(mesh.bounds);
		}

		foreach(Collider mesh in obj.GetComponentsInChildren<Collider>()){
			boundsList.Add(mesh.bounds);
		}

		// With no renderer or collider anywhere, the list is empty and this index throws.
		Bounds b = boundsList[0];
		Vector3 max = b.max;
		Vector3 min = b.min;
		for (int i = 1; i < boundsList.Count; i++)
		{
			// Per-axis union: boxes spanning x 0..2 and 1..5 merge to x 0..5.
			max.x = Mathf.Max(max.x, boundsList[i].max.x);
			max.y = Mathf.Max(max.y, boundsList[i].max.y);
			max.z = Mathf.Max(max.z, boundsList[i].max.z);
			
			min.x = Mathf.Min(min.x, boundsList[i].min.x);
			min.y = Mathf.Min(min.y, boundsList[i].min.y);
			min.z = Mathf.Min(min.z, boundsList[i].min.z);
		}
		b.SetMinMax(min, max);
		return b;
	}
}
