/*
 * Forwards Unity's immediate-mode GUI pass to the Reporter on the same GameObject, which does the
 * drawing.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {
	private Reporter reporter;

	void Awake() {
		// Cached once, so a Reporter component must already be on this GameObject by Awake, or
		// OnGUI will fail.
		reporter = gameObject.GetComponent<Reporter>();
	}

	void OnGUI() {
		reporter.OnGUIDraw();
	}
}
