/*
 * Leaves a temporary bones copy at the animal's position and rotation when it is disabled while in
 * its die state.
 */
using UnityEngine;

public class Skeleton : MonoBehaviour

{

	AnimalAnimator aa;
	public GameObject bones;

	// Use this for initialization
	void Start()
	{
		aa = GetComponent<AnimalAnimator>();
	}

	private void OnDisable()
	{
		if (aa != null && aa.animState == AnimalAnimator.AnimState.DIE)
		{
			GameObject res = (GameObject) Instantiate(bones, transform.position, transform.rotation);
			res.SetActive(true);
			// Only the object named SkeletonTwo switches to the second sword and hides the first
			// sword and the shield.
			if (transform.name == "SkeletonTwo")
			{
				res.transform.Find("Sword2").gameObject.SetActive(true);
				res.transform.Find("Sword1").gameObject.SetActive(false);
				res.transform.Find("Shield").gameObject.SetActive(false);
			}

			Destroy(res, 3);
		}
	}
}
