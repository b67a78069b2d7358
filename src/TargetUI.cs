using UnityEngine;

// The tutorial's pointer: a marker above the thing to go to, with the icon of what to do there.
// When the player comes within MIN_DIST of it, EventTargetFind is raised (once per target).
public class TargetUI : MonoBehaviour
{
	public enum TargetAnimationType
	{
		Axe,
		Spear,
		Leaf
	}

	public const float MIN_DIST = 15f;

	public Transform marker;
	// One icon per TargetAnimationType, in its order.
	public GameObject[] icons = new GameObject[0];

	private Vector3 target;
	private bool active;
	private bool found;

	public void SetTargetPosition(Vector3 position, TargetAnimationType type)
	{
		if (!active || (position - target).sqrMagnitude > 0.01f)
			found = false;
		target = position;
		active = true;
		if (marker != null)
		{
			marker.gameObject.SetActive(true);
			marker.position = position;
		}
		for (int i = 0; i < icons.Length; i++)
			if (icons[i] != null)
				icons[i].SetActive(i == (int)type);
	}

	public void Disable()
	{
		active = false;
		found = false;
		if (marker != null)
			marker.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!active || found || SceneIsland.instance == null || SceneIsland.instance.player == null)
			return;
		if (Vector3.Distance(SceneIsland.instance.player.position, target) <= MIN_DIST)
		{
			found = true;
			Events.instance.Raise(new EventTargetFind());
		}
	}
}
