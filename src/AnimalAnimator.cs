/*
 * Drives an animal's Animator. FixedUpdate turns the change in yaw between physics steps into a
 * smoothed WalkAngle, UpdateAnimator pushes walk speed and the state integer, and the setters
 * change animState, some also acting on the Animator at once.
 */
using UnityEngine;

public class AnimalAnimator : MonoBehaviour
{
	public enum AnimState
	{
		/// <summary>
		/// Integer values are what UpdateAnimator writes to the Animator's "State" parameter.
		/// </summary>
		IDLE = 0,
		SLEEP = 1,
		EAT = 2,
		WALK = 3,
		FIND_TARGET = 4,
		ATTACK = 5,
		DIE = 6,
	};

	bool animIsInit;
	Animator _animator;
	Animator animator
	{
		get
		{
			// The flag makes the lookup run once, so even a missing Animator is not searched for
			// again.
			if (!animIsInit)
			{
				animIsInit = true;
				_animator = GetComponent<Animator>();
			}
			return _animator;
		}
	}

	public bool inDanger;
	public float walkAngle;
	public AnimState animState;

	float rotatY;

	void FixedUpdate() 
	{

		// Yaw change since the last physics step; on the first step rotatY is 0, so the full yaw
		// counts as change.
		float angle = transform.rotation.eulerAngles.y - rotatY;
		rotatY = transform.rotation.eulerAngles.y;
		SetWalkAngle(angle);
    }

	public void UpdateAnimator() {

		// Walk speed is 2 in danger and 1 otherwise, damped over 0.1 seconds.
		animator.SetFloat("WalkSpeed", inDanger ? 2 : 1, 0.1f, Time.deltaTime);
		// Writes the state only when it differs from the Animator's current value.
		if (animator.GetInteger("State") != (int)animState)
		{
			animator.SetInteger("State", (int)animState);
		}
	}

	public void SetWalkAngle(float angle) {
		// Wraps into -180..180: turning from 350 to 10 gives -340, which becomes +20.
		if (angle > 180) angle -= 360;
		if (angle < -180) angle += 360;
		float time = Time.deltaTime * 2;
		walkAngle = Mathf.Lerp(walkAngle, angle, time);
		animator.SetFloat("WalkAngle", walkAngle, 0.1f, time);
	}

	public void SetWalk()
	{
		animState = AnimState.WALK;
	}
	public void SetSleep()
	{
		animState = AnimState.SLEEP;
	}
	public void SetEat()
	{
		animState = AnimState.EAT;
	}
	public void SetIdle()
	{
		animState = AnimState.IDLE;
	}
	public void SetFindTarget()
	{
		animState = AnimState.FIND_TARGET;
	}
	public void SetAttack()
	{
		animState = AnimState.ATTACK;
		// Integer Random.Range excludes the upper bound, so AttackType is 0 or 1.
		animator.SetFloat("AttackType", Random.Range(0, 2));
	}
	public void SetDie()
	{
		animState = AnimState.DIE;
		animator.CrossFade("Die", 0.2f);
	}
	public void SetFly(bool value)
	{
		animator.SetBool("Fly", value);
	}
	public float GetClipLenght()
	{
		AnimatorClipInfo[] clipInfo;
		clipInfo = animator.GetNextAnimatorClipInfo(0);
		// Reads the clip of the state being transitioned to, so it needs a transition in progress,
		// as right after SetDie's CrossFade; otherwise the array is empty and this index throws.
		return clipInfo[0].clip.length;
	}
}
