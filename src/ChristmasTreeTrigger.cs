/*
 * While a Player-tagged collider is inside the trigger, every tree.TIME seconds this uses the Heal
 * skill and adds tree.restore HP and food to the player. It also heals the pet when the pet id is
 * not 0. Leaving the trigger stops all coroutines on this component.
 */
using System.Collections;
using UnityEngine;

public class ChristmasTreeTrigger : MonoBehaviour
{
    public ChristmasTree tree;

	void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag ("Player"))
			return;
		StartCoroutine(Restore());
	}

	void OnTriggerExit(Collider col)
	{
		if (!col.CompareTag ("Player"))
			return;
		StopAllCoroutines();
	}

	IEnumerator Restore()
	{
		while (true)
		{
			yield return new WaitForSeconds(tree.TIME);
			WorldEvents.UseSkill (SkillsEnum.Heal);
			MyPlayer.instance.AddHP(tree.restore);
			MyPlayer.instance.AddFood(tree.restore);
			if (MyPlayer.instance.pet.id != 0)
			{
				MyPlayer.instance.pet.AddHP(tree.restore);
			}
		}
	}
}
