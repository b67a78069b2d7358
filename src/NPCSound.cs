/*
 * Plays an animal's sounds: each event method plays a random clip from its MySound slot when one
 * is assigned, and a coroutine repeats footstep sounds while the animal moves.
 */
using System.Collections;
using UnityEngine;

public class NPCSound : MonoBehaviour
{
	public MySound attack;
	public MySound stand;
	public MySound death;
	public MySound wings;
	public MySound findTarget;
	public MySound getDamage;
	public MySound step;

	public float step_walk = 1.0f;
	public float step_run = 0.5f;

	bool isMove = false;
	bool isFly = false;
	bool isRun = false;

	public void Attack()
	{
		if(attack != null)
			attack.playRandom();
	}

	public void GetDamage()
	{
		if(getDamage != null)
			getDamage.playRandom();
	}

	public void Stand()
	{
		if(stand != null)
			stand.playRandom();
	}

	public void Death()
	{
		if(death != null)
			death.playRandom();
	}

	public void Wings()
	{
		if(wings != null)
			wings.playRandom();
	}
	
	public void FindTarget()
	{
		if(findTarget != null)
			findTarget.playRandom();
	}
	

	public void SetFly(bool isFly)
	{
		this.isFly = isFly;
	}
	
	public void SetMove(bool isMove)
	{
		// Repeated calls with the same value return early, so at most one step coroutine runs.
		if(this.isMove == isMove)
			return;
		this.isMove = isMove;
		if(step == null)
			return;
		if(isMove)
			StartCoroutine(MoveWait());
		else StopAllCoroutines();
	}

	public void SetRun(bool isRun)
	{
		this.isRun = isRun;
	}

	public void SetRunMove(bool isMove, bool isRun)
	{
		SetMove(isMove);
		SetRun(isRun);
	}

	IEnumerator MoveWait()
	{
		while(true)
		{
			if(!isFly)
				step.playRandom();
			// The interval is read on every step, so SetRun takes effect from the next footstep;
			// no steps sound while flying.
			yield return new WaitForSeconds(isRun? step_run : step_walk);
		}
	}
}
