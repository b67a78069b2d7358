/*
 * Keeps a button facing the main camera by turning it toward the camera every 0.1 s while enabled.
 */
using UnityEngine;

public class AnimalsBtnTame : MonoBehaviour {

	private void OnEnable() {
		InvokeRepeating("RotateRepeating", 0.1f, 0.1f);
	}

	private void OnDisable() {
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	private void RotateRepeating() {
		if (Camera.main) {
			transform.LookAt(Camera.main.transform.position);
		}
	}
}
