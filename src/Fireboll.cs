/*
 * Moves a projectile forward at speed each frame and deactivates it after ten seconds; a sphere
 * cast of radius 1 over twice this frame's travel detects a hit, which attacks the hit transform
 * with power truncated to int, plays the explosion just ahead and deactivates the projectile.
 */
using UnityEngine;

public class Fireboll : MonoBehaviour
{
	public float speed = 10f;

	private float timer = 10f;

	public float power;

	private RaycastHit hit;

	public ParticleSystem Explosion;

	private void OnEnable()
	{
		// Re-enabling restarts the ten-second lifetime.
		timer = 10f;
	}

	private void Disable()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			Disable();
		}
		base.transform.Translate(base.transform.forward * Time.deltaTime * speed, Space.World);
		if (Physics.SphereCast(base.transform.position, 1f, base.transform.forward, out hit, Time.deltaTime * speed * 2f))
		{
			Debug.Log("popali: " + hit.transform.name);
			MyPlayer.instance.Attack(hit.transform, (int)power, string.Empty, string.Empty);
			Explosion.transform.position = base.transform.position + base.transform.forward * Time.deltaTime * speed;
			Explosion.Play();
			Disable();
		}
	}
}
