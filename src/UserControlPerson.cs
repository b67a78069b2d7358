/*
 * Turns player input into character movement, jumping, running and camera-mode changes, and
 * handles mounting and dismounting a pet. Update reads button presses and, while riding, pins the
 * character to the mount point; FixedUpdate returns a fallen player to bed, then, unless riding,
 * reads the move axes, moves the character and checks the two-part tutorial progress. SetRide and
 * SetUnRide switch the character between parented, kinematic riding and free physics, keeping
 * sound, camera offset and the pet's state in step.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class UserControlPerson : MonoBehaviour
{

	private static UserControlPerson _instance;
	public static UserControlPerson instance
	{
		get
		{
			// The lookup result is cached; if no instance exists it stays null and the scene is
			// searched again on the next access.
			if (_instance == null)
			{
				_instance = FindObjectOfType<UserControlPerson>();
			}
			return _instance;
		}
	}

	public bool isMovig
	{
		get
		{
			return m_Character.isMovig;
		}
	}

	public bool isRotate
	{
		get
		{
			return m_CameraController.nowRotate;
		}
	}

	public Vector3 position
	{
		get
		{
			return transform.position;
		}
		set
		{
			transform.position = value;
		}
	}

	public Quaternion rotation
	{
		get
		{
			return transform.rotation;
		}
		set
		{
			transform.rotation = value;
		}
	}

	private bool _isFirstRide = true;

	public ParticleSystem MountUpParticles;
	
	public Transform groundPlane;

	public ThirdPersonCharacter m_Character;
	public ThirdPersonCameraController m_CameraController;
	public PlayerMoveSound snd;

	public bool isFirst = false;
	public bool isRunning = false;

	private bool StepOne = false, StepTwo = false;
	private float minGroundY;

	private void Start()
	{
		// For a ground plane at y = 0 the threshold is -10, and falling below it sends the player
		// back to bed.
		minGroundY = groundPlane.position.y - 10;
	}

	private void Update()
	{
		if (Input.GetButtonDown("Jump"))
		{
			JumpClick();
		}
		if (Input.GetKeyDown(KeyCode.LeftShift))
		{
			RunClick();
		}
		if (MyPlayer.instance.pet.isRiding)
		{
			// Resetting the local pose every frame keeps the rider fixed on the pet's ride point.
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
		
	}
	
	// Fixed update is called in sync with physics
	protected virtual void FixedUpdate()
	{
		// This check runs before the riding early return, so it applies whether or not the player
		// is mounted.
		if (transform.position.y < minGroundY)
		{
			//spawn to bed
			SceneIsland.instance.saveManager.BtnMoveToBedClick();
		}
		if (MyPlayer.instance.pet.isRiding)
		{
			return;
		}
		// read inputs
		float h = CrossPlatformInputManager.GetAxis("Horizontal");
		float v = CrossPlatformInputManager.GetAxis("Vertical");

		Vector2 stick = new Vector2(h, v);
		// Only over-length input is normalised: a diagonal (1, 1) of length about 1.414 becomes
		// about (0.707, 0.707), while a partial tilt keeps its smaller magnitude.
		if (stick.sqrMagnitude > 1)
			stick.Normalize();

		// pass all parameters to the character control script
		m_Character.Move(stick, isRunning);

		CheckTutorStep();
	}

	public void ResetSteps()
	{
		StepOne = false;
		StepTwo = false;
	}

	public void CheckTutorStep()
	{
		if (MyPlayer.instance.tutorial.isEnable)
		{
			// The tutorial expects a camera rotation first and then movement; the flags make each
			// step fire only once until ResetSteps clears them, and each advance is delayed 0.3
			// seconds.
			if (isRotate && !StepOne)
			{
				StepOne = true;
				Invoke("GoToStepOne", 0.3f);
			}

			if (isMovig && StepOne && !StepTwo)
			{
				StepTwo = true;
				Invoke("GoToStepTwo", 0.3f);
			}
		}
	}

	private void GoToStepOne()
	{
		SceneTutorial.instance.tutorialController.NextStep();
	}

	private void GoToStepTwo()
	{
		SceneTutorial.instance.tutorialController.NextStep();
	}

	public void RunClick()
	{
		// With FOOD at zero or below the toggle is ignored in both directions.
		if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) <= 0) return;
		isRunning = !isRunning;
		PlayerMoveSound.instance.SetIsWalk(!isRunning);
		WorldEvents.UpdateSpeedBtn();
	}

	public void JumpClick()
	{
		m_Character.Jump();
	}

	public void SwitchAnimator()
	{
		SetAnimator(!isFirst);
	}
	
	public void SetAnimator(bool value)
	{
		// Requesting the current mode does nothing, so the camera is not reconfigured needlessly.
		if (isFirst == value) return;

		isFirst = value;

		m_Character.SetAnimator(value);
		if (isFirst)
		{
			m_CameraController.SetRotationSpace(m_Character.CameraPaviotFirst);
			m_CameraController.SetCameraOffset(new Vector3(0, -1f, 0));
		}
		else
		{
			m_CameraController.SetRotationSpace(m_Character.CameraPaviotThird);
			m_CameraController.ResetCameraOffset();
		}
	}

	public void SetRide(GameObject pet)
	{
		// The ride sound plays only on a change from not riding to riding.
		if(!MyPlayer.instance.pet.isRiding)
		PlayerSound.SetRide(true);

		// Making the character kinematic stops physics from fighting the parenting to the pet.
		m_Character.SetKinematic(true);
		m_Character.RemoveAllWaterEffect();

		PlayerMoveSound.instance.SetIsMove(false);

		MyPlayer.instance.pet.isRiding = true;
		m_Character.SetRiding(true);

		PetController petComp = pet.GetComponent<PetController>();
		transform.parent = petComp.componentManager.ridePositions;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		MountUpParticles.Play();
		// While strafing, the current camera offset is left unchanged.
		if (!m_Character.isStrafing)
		{
			m_CameraController.SetCameraOffset(petComp.componentManager.CameraOffset);
		}

		m_Character.inWater = false;
		m_Character.onWater = false;

		m_Character.UpdateAnimator(0);

		petComp.UpdateRiding();
	}

	public void SetUnRide(GameObject pet)
	{
		if (MyPlayer.instance.pet.isRiding)
			PlayerSound.SetRide(false);

		MyPlayer.instance.pet.isRiding = false;
		m_Character.SetRiding(false);
		
		ClearParent();
		if (!m_Character.isStrafing)
		{
			m_CameraController.ResetCameraOffset();
			m_CameraController.ResetRotationSpace();
		}

		m_Character.SetKinematic(false);

		// A null pet is allowed; the player is then only detached and restored without touching
		// any pet.
		if (pet != null)
		{
			PetController petComp = pet.GetComponent<PetController>();
			petComp.UpdateRiding();
			petComp.ResetRotationX();

			Vector3 petLeft = pet.transform.position + pet.transform.right * petComp.STOPPING_DISTANCE / 2f;
			MEditor.Helper.SetOnTerrain.Set(transform, 1000);
		}
		MountUpParticles.Play();
	}

	public void SetPosition(Vector3 pos, Quaternion rotat)
	{
		position = pos;
		rotation = rotat;
	}

	private void ClearParent()
	{
		transform.SetParent(null, true);
		// Pitch and roll are zeroed after unparenting so the character stands upright while
		// keeping the yaw it had on the mount.
		transform.localScale = Vector3.one;
		var eulerAngle = transform.rotation.eulerAngles;
		eulerAngle.x = 0;
		eulerAngle.z = 0;
		transform.rotation = Quaternion.Euler(eulerAngle);
	}

}
