using UnityEngine;

// Puts the player's tamed pet on the island: when a pet is tamed, called or loaded it is taken from
// the pool of its kind at the pet's position and switched to pet mode; when it dies it goes back.
public class TameManager : MonoBehaviour
{
	public GameObject Pet;
	public PetController petController;

	private void OnEnable()
	{
		Events.instance.AddListener<EventTameNewPet>(TameNewPetListener);
	}

	private void OnDisable()
	{
		Events.instance.RemoveListener<EventTameNewPet>(TameNewPetListener);
	}

	private void TameNewPetListener(EventTameNewPet arg)
	{
		SpawnPet();
	}

	public void SpawnPet()
	{
		var pet = MyPlayer.instance.pet;
		if (!pet.IsInit || pet.template == null)
			return;
		RemovePet();

		GameObject obj = PullObjects.Get(pet.template.name);
		if (obj == null)
			return;
		obj.transform.position = pet.position;
		obj.transform.rotation = pet.rotation;
		var components = obj.GetComponent<AnimalComponentManager>();
		if (components == null)
		{
			PullObjects.Return(obj, true);
			return;
		}
		var animal = obj.GetComponent<AnimalObject>();
		if (animal != null)
			animal.typeId = pet.template.npc_id;

		Pet = obj;
		petController = components.SetPet();
		petController.player = SceneIsland.instance != null ? SceneIsland.instance.player : UserControlPerson.instance.transform;
		obj.SetActive(true);
		petController.SetTemplate(pet.template);
		petController.UpdateColor();
	}

	// The ridden pet attacks its target.
	public void AttackButtonClick()
	{
		if (petController == null || petController.isBusy)
			return;
		petController.SetAttack();
	}

	public void PetDie()
	{
		RemovePet();
	}

	private void RemovePet()
	{
		if (Pet != null)
			PullObjects.Return(Pet, false);
		Pet = null;
		petController = null;
	}
}
