/*
 * Each LateUpdate reads the swipe delta, turns it into a yaw and a clamped pitch, and places the
 * camera on the line back from the pivot plus offset along that rotation. The Set and Reset pairs
 * swap the pivot or the offset for a while, and Start records the defaults they restore. The
 * `distance` only applies while the recorded default pivot is in use.
 */
using UnityEngine;

// The orbit camera of the player. Swipes on the screen (PanelOnPointerEvent) turn it around its
// rotation space: the character's third-person pivot at `distance` behind, or another pivot (the
// first-person head) at no distance; an offset moves the pivot (e.g. while riding).
public class ThirdPersonCameraController : MonoBehaviour
{
	public Transform m_cam;
	public Transform rotationSpace;
	public Vector3 cameraOffset;
	public float distance = 4f;
	public float rotateSpeed = 30f;
	public float minPitch = -40f;
	public float maxPitch = 75f;

	public bool nowRotate { get; private set; }

	private Transform defaultSpace;
	private Vector3 defaultOffset;
	private float yaw;
	private float pitch = 15f;

	private void Start()
	{
		if (m_cam == null)
			m_cam = Camera.main != null ? Camera.main.transform : transform;
		if (rotationSpace == null && UserControlPerson.instance != null && UserControlPerson.instance.m_Character != null)
			rotationSpace = UserControlPerson.instance.m_Character.CameraPaviotThird;
		if (rotationSpace == null)
			rotationSpace = transform;
		defaultSpace = rotationSpace;
		defaultOffset = cameraOffset;
		// The yaw starts at the pivot's heading, so the first frame looks the way the character
		// faces; the pitch starts at 15 degrees.
		yaw = rotationSpace.eulerAngles.y;
	}

	public void SetRotationSpace(Transform space)
	{
		// If Start has not yet recorded a default, the current pivot is kept as the default so
		// that ResetRotationSpace has something to return to.
		if (defaultSpace == null)
			defaultSpace = rotationSpace;
		rotationSpace = space;
	}

	public void ResetRotationSpace()
	{
		if (defaultSpace != null)
			rotationSpace = defaultSpace;
	}

	public void SetCameraOffset(Vector3 offset)
	{
		cameraOffset = offset;
	}

	public void ResetCameraOffset()
	{
		cameraOffset = defaultOffset;
	}

	private void LateUpdate()
	{
		if (m_cam == null || rotationSpace == null)
			return;
		Vector2 delta = ReadDelta();
		nowRotate = delta != Vector2.zero;
		yaw += delta.x * rotateSpeed;
		// Example: with rotateSpeed 30, a swipe with delta.y of 1 lowers the pitch by 30 degrees,
		// from 15 to -15; a second one would reach -45 but is held at minPitch, -40.
		pitch = Mathf.Clamp(pitch - delta.y * rotateSpeed, minPitch, maxPitch);

		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
		// Any pivot other than the default puts the camera on the pivot itself, which gives the
		// first-person view.
		float dist = rotationSpace == defaultSpace ? distance : 0f;
		m_cam.rotation = rotation;
		// Example: with pitch 0 and yaw 0, the rotation of forward is (0,0,1), so the camera sits
		// 4 units behind the pivot plus offset on z.
		m_cam.position = rotationSpace.position + cameraOffset - rotation * Vector3.forward * dist;
	}

	private static Vector2 ReadDelta()
	{
		var scene = SceneController.instance;
		if (scene == null || scene.panelOnPointerEvent == null || scene.panelOnPointerEvent.toucheInputDeltaMy == null)
			return Vector2.zero;
		return scene.panelOnPointerEvent.toucheInputDeltaMy.GetTouchDelta();
	}
}
