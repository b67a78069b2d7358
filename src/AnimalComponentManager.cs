/*
 * Switches one animal between wild NPC mode and tamed pet mode. Controller components are added on
 * first use and kept; each switch enables only the set for the new role, and flips the tag and
 * auto-target list so wild animals and pets target each other's side.
 */
using UnityEngine;
using UnityEngine.AI;

public class AnimalComponentManager : MonoBehaviour {

	public NPCSound snd;
	public AnimalsAutoTarget autoTarget;
	public Renderer[] renderers;
	public GameObject sedloObj;
	public Transform ridePositions;
	public Vector3 CameraOffset;
	public Transform SwimWaterLine;
	public PanelAnimalIndicators AnimalIndicators;

	NPCAnimalController _npcController;
	AnimalFlying _animalFlying;
	PetController _petController;
	CharacterController _characterController;

	/// <summary>
	/// Fills references from children; renderers come only from the LOD group, if there is one.
	/// </summary>
	void FindComponent () {
		snd = GetComponentInChildren<NPCSound>();
		autoTarget = GetComponentInChildren<AnimalsAutoTarget>();
		LODGroup lodGroup = GetComponentInChildren<LODGroup>();
		if(lodGroup){
			renderers = lodGroup.GetComponentsInChildren<Renderer>();
		}
	}

	public NPCAnimalController SetNPC() {

		if(sedloObj != null) sedloObj.SetActive(false);
		// Wild animals target the player and pets, whose tag SetPet sets to "PlayerPet".
		autoTarget.Targets = new string[] { "Player", "PlayerPet" };
		gameObject.tag = "Animals";
		// Controllers are created once and reused; later calls only toggle enabled.
		if(_npcController == null) {
			//Load from model
			AnimalObject ao = gameObject.GetComponent<AnimalObject>();
			// The flying variant is chosen from the npc template for this AnimalObject's typeId;
			// AnimalFlying is added here but disabled a few lines below, in both modes.
			if(ParseObjects.instance.npcs.GetTemplateById(ao.typeId).tame.can_fly) {
				_npcController = gameObject.AddComponent<NPCFlyAnimalController>();
				_animalFlying = gameObject.AddComponent<AnimalFlying>();
			} else {
				_npcController = gameObject.AddComponent<NPCAnimalController>();
			}
			_npcController.componentManager = this;
		}
		_npcController.enabled = true;
		if(_animalFlying != null)
			_animalFlying.enabled = false;
		if(_petController != null)
			_petController.enabled = false;
		if(_characterController != null)
			_characterController.enabled = false;
		return _npcController;
	}

	public PetController SetPet() {

		if(sedloObj != null)
			sedloObj.SetActive(true);

		autoTarget.Targets = new string[] { "Animals" };
		gameObject.tag = "PlayerPet";
		if(_petController == null) {
			_petController = gameObject.AddComponent<PetController>();
			_petController.componentManager = this;
		}
		if(_characterController == null) {
			// The CharacterController copies the NavMeshAgent's size, centred at half height so
			// the capsule rests on the pivot: height 2 gives centre y 1.
			NavMeshAgent _navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
			_characterController = gameObject.AddComponent<CharacterController>();
			_characterController.radius = _navMeshAgent.radius;
			_characterController.height = _navMeshAgent.height;
			_characterController.center = new Vector3(0f, _navMeshAgent.height / 2f, 0f);
		}
		_petController.enabled = true;
		_characterController.enabled = true;
		if(_npcController != null)
			_npcController.enabled = false;
		if(_animalFlying != null)
			_animalFlying.enabled = false;
		return _petController;
	}

	/// <summary>
	/// Divides both dimensions by rate, e.g. rate 2 halves them; the centre stays put. Needs SetPet
	/// to have created the CharacterController first.
	/// </summary>
	public void DecreaseCharacterControllerRadius(float rate) {
		NavMeshAgent _navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
		_characterController.radius = _navMeshAgent.radius / rate;
		_characterController.height = _navMeshAgent.height / rate;
	}
}
