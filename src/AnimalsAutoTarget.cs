/*
 * Keeps a list of nearby transforms whose tag is in Targets, fed by the trigger sphere that
 * SetRadius sizes, and hands out the closest live one through GetTaret. The list is pruned lazily.
 * GetTaret drops null, inactive or dead entries while scanning. A player teleport drops any entry
 * farther than 100 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalsAutoTarget : MonoBehaviour {

	public List<Transform> Resources = new List<Transform>();
	public string[] Targets = new[] { "Player" };

	private ResourcesTemplate resource;
	private Transform thisTransform;

	private void Start() {
		thisTransform = transform;
        
        Events.instance.AddListener<EventPlayerTeleport>(ActionPlayerTP);
    }

    void OnDestroy() {
        Events.instance.RemoveListener<EventPlayerTeleport>(ActionPlayerTP);
    }

    private void ActionPlayerTP(EventPlayerTeleport res) {
        // Iterating backwards keeps RemoveAt from shifting unvisited entries. Destroyed entries
        // count as 100000, above the 10000 (100 squared) limit, so they go too.
        for (int i = Resources.Count; i > 0;  i--) {
            float sqrDistance = Resources[i - 1] ? (transform.position - Resources[i - 1].position).sqrMagnitude : 100000;
            if (sqrDistance > 10000) {
                Resources.RemoveAt(i-1);
            }
        }
    }

    void OnTriggerEnter(Collider col) {
		if (col.tag.CompareTo("Untagged") == 0) return;
		var transform = col.transform;
		for (int j = 0; j < Targets.Length; j++) {
			if (transform.tag.CompareTo(Targets[j]) == 0) {
				// The Contains check stops a collider that enters twice from being listed twice.
				if (!Resources.Contains(transform))
					Resources.Add(transform);
				return;
			}
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.tag == "Untagged") return;
		var transform = col.transform;
		if (Resources.Contains(transform)) {
			Resources.Remove(transform);
		}
	}

	public Transform GetTaret() {
		if (Resources.Count <= 0) return null;
		float closestSqrDist = float.MaxValue;
		int index = 0;

		for (int i = 0; i < Resources.Count; i++) {
			if (Resources[i] == null || !Resources[i].gameObject.activeSelf) {
				Resources.RemoveAt(i);
				// Stepping back re-checks slot i, which now holds the entry that followed the
				// removed one.
				i--;
            }
            else {
                var animalController = Resources[i].gameObject.GetComponent<AnimalController>();
                if (animalController != null && animalController.isDie) {
                    Resources.RemoveAt(i);
                    i--;
                    continue;
                }

                var resPosition = Resources[i].position;
                float sqrDistance = (thisTransform.position - resPosition).sqrMagnitude;
				if (sqrDistance < closestSqrDist) {
					index = i;
					closestSqrDist = sqrDistance;
				}
			}
		}
		// The scan can remove every entry, so the list is checked again before indexing.
		if (Resources.Count <= 0) return null;
		return Resources[index];
	}

    public void Remove(Transform resource) {
        if (resource != null) {
            Resources.Remove(resource);
        }
    }

	public void SetRadius(float r) {
		var bc = GetComponent<SphereCollider>();
		if (bc != null) {
			bc.radius = r;
		}
	}
}
