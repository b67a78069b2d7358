/*
 * Drives a wild animal on each physics step: it takes a target from the component's
 * auto-targeting, then wanders, attacks, chases or flees toward its spawn point, depending on its
 * AI type and on whether the player is in water. Listeners added in OnEnable and removed in
 * OnDisable reset battle state when the player dies and mark the animal as in battle when it is
 * hit. lastInDanger carries the previous step's danger flag, so fleeing starts at once on the
 * first step of danger and afterwards waits for timers.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCAnimalController : AnimalController
{
	public Vector3 SpawnPoint;

	[HideInInspector]
	public AnimalObject animalObject;
	
	bool inDanger = false;
	bool inBattle = false;
	bool lastInDanger = false;
	
	AttackAnimal _attackAnimal;

	public override void SetTemplate (NPCTemplate template)
	{
		base.SetTemplate (template);

		inBattle = false;
		lastInDanger = false;

		// Looks up the player's stored record for this animal by its unique id and type id.
		_attackAnimal = MyPlayer.instance.animals.GetAnimal(animalObject.uniqueId, animalObject.typeId);

		// OnEnable's call does nothing while template is null, so the spawn point is computed
		// again once a template is assigned.
		UpdateSpawnPoint ();
	}
	
	public override void OnEnable()
	{
		base.OnEnable ();
		inBattle = false;
		lastInDanger = false;

		animalObject = GetComponent<AnimalObject> ();
		
		UpdateSpawnPoint ();
		Events.instance.AddListener<EventPlayerDie> (ActionPlayerDie);
		Events.instance.AddListener<EventAttackUniqueObject> (AttackUniqueObjectListener);
	}

	public override void OnDisable()
	{
		base.OnDisable ();
		Events.instance.RemoveListener<EventPlayerDie> (ActionPlayerDie);
		Events.instance.RemoveListener<EventAttackUniqueObject> (AttackUniqueObjectListener);
	}

	void AttackUniqueObjectListener(EventAttackUniqueObject arg)
	{
		// Only hits on this animal count. The damage sound plays on the first hit and then on
		// about one hit in five, since integer Random.Range(0, 5) yields 0 to 4.
		if (arg.u_obj.uniqueId == animalObject.uniqueId)
		{
			if (!inBattle || Random.Range (0, 5) == 0)
				componentManager.snd.GetDamage ();

			// inBattle is what makes an INDIFFERENT animal start reacting to its target.
			inBattle = true;

			if(state == AnimalState.WALK || state == AnimalState.SLEEP || state == AnimalState.IDLE || state == AnimalState.EAT || state == AnimalState.WALKING)
			{
				// Interrupts calm states and zeroes actionTime so the next FixedUpdate chooses a
				// reaction at once instead of finishing the current action.
				SetIdle();
				actionTime = 0f;
			}
		}
	}
	void ActionPlayerDie(EventPlayerDie res)
	{
		inBattle = false;
		lastInDanger = false;
		inDanger = false;
	}
	
	void FixedUpdate()
	{
		if (isDie)
			return;

		// With the nav agent off, only animals that can go underwater keep acting.
		if (!navAget.enabled) {
			if (!template.tame.canUnderwater)
				return;
		}

		actionTime -= Time.deltaTime;
		UpdateInDanger ();
		animator.inDanger = inDanger;

		if (!inDanger)
		{
			RandomAction();
		}
		else
		{
			// The squared distance is compared with a squared stopping distance, which avoids a
			// square root.
			dist = (TargetObject.transform.position - transform.position).sqrMagnitude;

			// SHY and RUNAWAY animals never attack, even within range.
			if (dist <= stoppingDistanceSqr && template.ai.type != NPCAIEnum.SHY && template.ai.type != NPCAIEnum.RUNAWAY) {
				AttackTarget();
			} else if (state == AnimalState.WALKING && !navAget.hasPath) {
				SetIdle ();
			} else {
				if (template.ai.type == NPCAIEnum.AGGRESSIVE || template.ai.type == NPCAIEnum.GUARD
					|| (template.ai.type == NPCAIEnum.INDIFFERENT && inBattle)) {
					// Player targets are chased only where the animal can follow. Underwater
					// animals and swimmers follow only while the player is in or on water, bottom
					// walkers always follow, and land animals give up while the player is in
					// water. Otherwise they flee toward the spawn point.
					if (TargetObject.CompareTag ("Player")) {
						if (template.tame.canUnderwater) {
							if (UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater) {
								WalkToTargetInWater ();
							} else {
								WalkFromTarget (SpawnPoint, animalObject.uniqueId);
							}
						} else if (template.tame.canSwim) {
							if (UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater) {
								WalkToTarget (1f);
							} else {
								WalkFromTarget (SpawnPoint, animalObject.uniqueId);
							}
						} else if (template.tame.canBottom) {
							WalkToTarget (1f);
						} else {
							if (UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater) {
								WalkFromTarget (SpawnPoint, animalObject.uniqueId);
							} else {
								WalkToTarget (1f);
							}
						}
					} else {
						// Non-player targets are always chased.
						WalkToTarget (1f);
					}
				} else {
					// The remaining AI types, such as SHY and RUNAWAY, run away.
					WalkFromTarget (SpawnPoint, animalObject.uniqueId);
				}
			}
		}
		// Recorded last so WalkFromTarget can tell the first step of danger from later ones.
		lastInDanger = inDanger;
	}

	public override void WalkFromTarget (Vector3 SpawnPoint, int uniqueId)
	{
		// On the first step of danger the animal starts running at once.
		if (!lastInDanger) {
			componentManager.snd.SetRun (true);
			navAget.speed = template.stats.run_speed;

			MoveToRandomPoint (SpawnPoint, uniqueId);
		} else {
			// On later steps it waits for actionTime to run out and for the current walk to come
			// within 1 unit of its end before picking a new point to flee to.
			if (actionTime > 0f)
				return;
			if (state == AnimalState.WALK
				|| (state == AnimalState.WALKING && navAget.remainingDistance > 1f))
				return;
			componentManager.snd.SetRun (true);
			navAget.speed = template.stats.run_speed;
			MoveToRandomPoint (SpawnPoint, uniqueId);
		}
	}

	public void RandomAction()
	{
		// Nothing new is chosen while walking, while more than stopDist of path remains, or while
		// actionTime is positive.
		if (state == AnimalState.WALK || ((state == AnimalState.WALKING && navAget.remainingDistance - stopDist > 0f) || actionTime > 0f))
			return;

		// Guards that cannot fly stand idle instead of wandering.
		if (template.ai.type == NPCAIEnum.GUARD && !template.tame.can_fly) {
			SetIdle ();
		}else
			SelectRandomAction ();
	}

	public virtual void SelectRandomAction()
	{
		// Integer Range(1, 4) yields 1 to 3, so idle, eat and walk each have a one-third chance.
		int rand = Random.Range (1, 4);
		switch (rand)
		{
		case 2: 
			SetEat ();
			break;
		case 1: 
			SetIdle ();
			break;
		default:
			if (componentManager != null)
				componentManager.snd.SetRun (false);
			navAget.speed = template.stats.walk_speed;
			MoveToRandomPoint (SpawnPoint, animalObject.uniqueId);
			break;
		}
	}

	public override bool SetAttack()
	{
		return base.SetAttack ();
	}
	
	public override void OnAttack()
	{
		base.OnAttack();

		// Damage goes to the player or the pet depending on the target's tag; other targets get
		// only the base attack.
		if (TargetObject.CompareTag("Player"))
		{
			MyPlayer.instance.PlayerAttacked(animalObject, template.stats.attack);
		}
		else if (TargetObject.CompareTag("PlayerPet"))
		{
			MyPlayer.instance.pet.Attacked(animalObject, template.stats.attack);
		}
	}
	
	public override void SetDie()
	{
		base.SetDie();
	}
	
	void UpdateInDanger()
	{
		// While a menu or the tutorial is open there is no danger, so animals leave the player
		// alone.
		if (MyPlayer.instance.inMenu || MyPlayer.instance.tutorial.isEnable)
		{
			inDanger = false;
			return;
		}
		
		// INDIFFERENT animals ignore targets until they are hit.
		if(template != null && template.ai.type == NPCAIEnum.INDIFFERENT && !inBattle)
		{
			inDanger = false;
			return;
		}
		
		if (componentManager.autoTarget != null)
			TargetObject = componentManager.autoTarget.GetTaret();

		// Danger simply means having a target; a null from auto-targeting ends the pursuit.
		inDanger = TargetObject != null;

		UpdateTargetRadius ();
	}

	public void UpdateDinoIndicators(Vector3 playerPosition)
	{
		if (componentManager.AnimalIndicators == null)
			return;

		_attackAnimal = MyPlayer.instance.animals.GetAnimal(animalObject.uniqueId, animalObject.typeId);
		
		// Passes the distance to the player, the current state, the AI type and the max HP to the
		// indicator UI.
		componentManager.AnimalIndicators.SetIndicatorState(Vector3.Distance(playerPosition, transform.position),
		                                                    state, template.ai.type,
		                                                    animalObject, template.stats.max_hp);
	}
	
	void UpdateSpawnPoint()
	{
		if (template == null)
			return;
		NavMeshHit nvHit;
		// Snaps the current position to the nearest NavMesh point within spawn_radius; if none is
		// found, the old SpawnPoint stays.
		if (NavMesh.SamplePosition(thisTrans.position, out nvHit, template.properties.spawn_radius, NavMesh.AllAreas)) {
			SpawnPoint = nvHit.position;
		}
	}
}
