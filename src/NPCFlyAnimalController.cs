/*
 * Flying variant of the NPC controller whose random action adds flight: integer Range(1, 5) yields
 * 1 to 4, so idle, eat, fly and walk each have a one-quarter chance.
 */
using UnityEngine;

public class NPCFlyAnimalController : NPCAnimalController 
{
	void SetFly()
	{
		// Flight is handled by enabling the AnimalFlying component.
		GetComponent<AnimalFlying> ().enabled = true;
	}

	public override void SelectRandomAction ()
	{
		int rand = Random.Range (1, 5);
		switch (rand)
		{
		case 1: 
			SetIdle ();
			break;
		case 2: 
			SetEat ();
			break;
		case 3: 
			SetFly();
			break;
		default:
			if (componentManager != null)
				componentManager.snd.SetRun (false);
			navAget.speed = template.stats.walk_speed;
			MoveToRandomPoint (SpawnPoint, animalObject.uniqueId);
			break;
		}
	}
}
