/*
 * Drives a player character's movement, swimming, animation parameters and water transitions on a
 * Rigidbody with two Animator rigs, one per camera mode. Move is the per-step entry point: it
 * refreshes water and ground state with raycasts, then either hands control to Swim and returns,
 * or builds a ground move from the input axes and passes it through HandleMovement and
 * UpdateAnimator. Update only applies turning, using the turn and forward amounts that the last
 * Move stored. Jump and the button handlers only set flags or Animator parameters, which the next
 * Move or the animation state machine consumes. The isStrafing flag picks the active Animator, the
 * direction basis and the turning mode, so SetAnimator must be used to switch it with parameters
 * carried over.
 */
using BelnoFen.Utility;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;
using UniRx;

/// <summary>
/// Shared flags such as inWater, onWater, isGrounded and isMovig are read and written by several
/// methods in one Move call, so the order of calls inside Move matters.
/// </summary>
public class ThirdPersonCharacter : MonoBehaviour
{
    [Header("Turn Speed")]
	[SerializeField] float m_MovingTurnSpeed = 360;
    [SerializeField] float m_StationaryTurnSpeed = 180;

    
    [Header("Move Speed")]
	[SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    /// <summary>
    /// Scales the root-motion displacement that OnAnimatorMove turns into Rigidbody velocity.
    /// </summary>
    [SerializeField] float m_MoveSpeedMultiplier = 1f;
    /// <summary>
    /// Animator playback speed while moving; set only when no attack is playing.
    /// </summary>
    [SerializeField] float m_AnimSpeedMultiplier = 1f;

    [Header("Gravity")]
    [SerializeField] float m_GravityMultiplier = 1f;
    /// <summary>
    /// Multiplies the whole jump vector, so forward and sideways jump components grow with it too.
    /// </summary>
    [SerializeField] float m_JumpPower = 12f;
    [SerializeField] float m_GroundCheckRadius = 1f;
    [SerializeField] float m_WalkGroundCheckDistance = 1f;
    [SerializeField] float m_AirGroundCheckDistance = 1f;
    /// <summary>
    /// Current sphere-cast length, switched between the walk and air distances as the character
    /// lands or leaves the ground.
    /// </summary>
    float m_groundCheckDistance = 1f;
    /// <summary>
    /// Length of the upward water raycasts in CheckWaterStatus and CheckUnderwater.
    /// </summary>
    float m_waterCheckDistance = 100f;

    private Transform m_Cam;   
    
    public Animator m_AnimatorFirst;
    public Animator m_AnimatorThird;
	/// <summary>
	/// Chooses the first-person rig while strafing and the third-person rig otherwise; every
	/// Animator call in this class goes through this property.
	/// </summary>
	public Animator m_Animator
	{
		get
		{
			if(isStrafing)
				return m_AnimatorFirst;
			else
				return m_AnimatorThird;
		}
	}
    
    public GameObject modelFirst;
    public GameObject modelThird;  
    
    public Transform CameraPaviotFirst;
    public Transform CameraPaviotThird;
            
    public Transform CapsuleCollider;
    public Transform BoxCollider;

    public ParticleSystem Bubbles;
    public ParticleSystem WaterSplash;
    public ParticleSystem WaterTrail;
    public EquipmentController EquipmentController;
    
    private CapsuleCollider m_CapsuleCollider;
    private Rigidbody m_Rigidbody;
    public bool inWater ;
    public bool onWater ;
    public bool isGrounded; 
    public bool isMovig;
    public bool isStrafing;
    public bool isAttack;
    public bool jumping;
    public bool inButtle;
    public bool isSwitchingWeapon;
    private Vector3 _groundNormal;
    /// <summary>
    /// Midpoint of a normalized run cycle, used to tell which leg leads.
    /// </summary>
    const float k_Half = 0.5f;
    
    private float m_TurnAmount;
    private float m_ForwardAmount;

    /// <summary>
    /// Set at the start of each ground check so CheckGroundStatus and HandleMovement can detect
    /// landing and take-off edges.
    /// </summary>
    private bool isGroundedPrev;
    /// <summary>
    /// Captured in UpdateAnimator before isMovig is recomputed, so Move can see whether motion
    /// started or stopped this step.
    /// </summary>
    private bool isMovigPrev;
    
    private void Start()
	{       
		// Requires a camera tagged MainCamera at start; movement and turning read its transform
		// every step.
		m_Cam = Camera.main.transform;
        m_CapsuleCollider = GetComponent<CapsuleCollider>();
        m_Rigidbody = GetComponent<Rigidbody>();
        // Bit masks used to limit raycasts to the named layers.
        _waterlayer = LayerMask.GetMask("Water");
        _animalLayer = LayerMask.GetMask("NPC");
	}
    
    //прои¬игрывание анимации
    public void OnAnimatorMove()
	{
        // Root motion is converted to velocity only on the ground; in the air the Rigidbody keeps
        // its own momentum. The deltaTime check avoids dividing by zero when time is paused.
        if(isGrounded && Time.deltaTime > 0)
		{
            // Turns this frame's animation displacement into a speed, e.g. 0.05 units over 0.02 s
            // gives 2.5 units/s.
            Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;
            m_Rigidbody.ResetInertiaTensor();
            // Keeps the physics vertical speed so gravity and jumps are not overwritten by the
            // horizontal root motion.
            v.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = v;
		}
	}

    //обработкарегулярных вызовов
    public void Update()
    {
        // Turning runs every frame from values stored by the last Move, so rotation stays smooth
        // between physics steps.
        ApplyExtraTurnRotation();
    }
    
    private bool _weaponHided = false;

    private JoystickController _joystickController; 
    //при¬ычны движени¬ 
    public void Move(Vector2 InputAxis, bool isRun)
    {
        // Water is checked before ground so that the swim branch below can return before any
        // ground logic runs.
        CheckWaterStatus();
        CheckGroundStatus();
        
        // Compares the camera height with the last water surface height found; _waterLine is set
        // to 0 after leaving water.
        if (m_Cam.position.y <  _waterLine)
        {
            AddUnderwaterEffect();
        }
        else
        {
            RemoveUnderwaterEffect();
        }
        
        // While swimming, building is switched off and the torch is removed, and Swim replaces all
        // ground movement for this step.
        if (inWater || onWater)
        {
            if (_joystickController == null)
            {
                // Looked up once and cached on first water entry.
                _joystickController = SceneController.instance.panelController.GetComponent<JoystickController>();
            }
            
             _joystickController.SetBuildOff();
            
           MyPlayer.instance.UnEquipTorch();
           Swim();
           return;
        }
        else
        {
            // Restored here because Swim sets it to 0; on land extra gravity is nine times
            // Physics.gravity on top of normal gravity.
            m_GravityMultiplier = 10f;
            
            // A negative timer means no recent water transition, so leftover water effects are
            // cleared; during the cooldown after leaving water the character is treated as
            // grounded and weapons hidden for swimming come back.
            if (toNextWaterCheck < 0f ) 
            {
                RemoveAllWaterEffect();
            }
            else
            {
                isGrounded = true;
               
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
                
            }
        }
        
        // Undo Swim's gravity-off state in case this is the first land step after swimming.
        m_Rigidbody.useGravity = true;
        m_Rigidbody.isKinematic = false;

        Vector3 m_Move = GetDesiredMove(InputAxis);

        // Converts the world-space wish direction into local space so x means sideways and z means
        // forward for turning and animation.
        m_Move = transform.InverseTransformDirection(m_Move).normalized;
        // Projecting onto the ground normal tilts the move along slopes; the second Normalize
        // restores unit length after projection.
        m_Move = Vector3.ProjectOnPlane(m_Move, _groundNormal);
        m_Move.Normalize();

        //если персонаж идет - уменьшить скорость движени¬
        if (!isRun || inButtle) m_Move *= 0.5f;
        
        // Not strafing, this is the angle in radians from facing to the wish direction, e.g. local
        // (1,0,0) gives atan2(1,0) ≈ 1.57 and a forward amount of 0.
        m_TurnAmount = GetTurnAmount(m_Move);
        m_ForwardAmount = m_Move.z;
			
        // jumping is consumed here and cleared right after, so a Jump call affects only the next
        // Move.
        HandleMovement(jumping);
        UpdateAnimator(m_Move.magnitude);
        jumping = false;
        // isMovigPrev was captured inside UpdateAnimator, so this fires on the step where moving
        // starts or stops and clears leftover velocity.
        if (isMovig != isMovigPrev)
        {
            m_Rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Moves the character by direct position changes instead of forces: gravity is off, velocity
    /// is zeroed, and the camera-relative input plus the swim axis are added to the position each
    /// call.
    /// </summary>
    private void Swim()
    {
        m_Rigidbody.useGravity = false;
        m_GravityMultiplier = 0f;
        m_TurnAmount = 0f;
        
        SceneController.instance.panelInteraction.OnWaterEnter();
        _waterEffect = true;
        
        // Swimming reads input directly rather than using the axis passed to Move.
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        float h = CrossPlatformInputManager.GetAxis("Horizontal");

        Vector3 translation = Vector3.zero;
		
        if (m_Cam != null)
        {
             translation = m_Cam.transform.forward * v + m_Cam.transform.right * h;
        }
        
        // Set here for UpdateSwimmingRotation; the UpdateAnimator(0) call later in this method
        // sets isMovig back to false.
        isMovig = translation.sqrMagnitude > 0.1f;
        
        float swimAxis = CrossPlatformInputManager.GetAxis("SwimmingVirtualAxis");
        
        translation += Vector3.up * swimAxis;
        
        // Eases the pitch target toward -40 degrees at swim axis 1 and +40 at -1, at a rate of
        // five times deltaTime.
        swimAngle = Mathf.Lerp(swimAngle, -swimAxis * 40, Time.deltaTime * 5f);
        
        m_Rigidbody.velocity = Vector3.zero;
        
        if (onWater)
        {
            // Diving from the surface: a 0.5 s timer skips water checks while a tween moves the
            // character 3 units down, and oxygen is refilled to its maximum.
            if (swimAxis < 0)
            {
                toNextWaterCheck = 0.5f;
                
                // Stops running tweens such as the surface snap in CheckWaterStatus so they do not
                // fight the dive.
                transform.DOKill();
                _toWaterLineAnimation = false;
                transform.DOBlendableLocalMoveBy(-Vector3.up * 3f, 0.5f).Play();
                
                SceneController.instance.panelInteraction.UnderWaterSwimming();
                MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue (StatEnum.MAX_OXYGEN));
                PlayerSound.instance.sndSwimDown.play();
                inWater = true;
                onWater = false;
                return;       
            }

            // On the surface vertical movement is dropped and the body is kept level.
            translation = new Vector3(translation.x, 0, translation.z);
        
            swimAngle = 0;
            
            if (MyGameManager.qualityLevel > 1)
                Bubbles.gameObject.SetActive(false);
            if (translation.magnitude > 0.1f)
            {
                if (MyGameManager.qualityLevel > 1)
                {
                    WaterSplash.gameObject.SetActive(true);
                    WaterTrail.gameObject.SetActive(true);
                    var rate = WaterTrail.emission;
                    rate.rate = 15;                    
                }
                
                // Weapons are hidden while swimming unless in battle, and re-equipped once input
                // stops.
                if (!inButtle && !_weaponDisabled)
                {
                    EquipmentController.ClearWeapons();
                    _weaponDisabled = true; 
                }
            }
            else
            {
                if (MyGameManager.qualityLevel > 1)
                {
                    WaterSplash.gameObject.SetActive(false);
                    var rate = WaterTrail.emission;
                    rate.rate = 5;    
                }
                
                
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
            }

            // Keeps the character at most 13 units below the surface, the same offset
            // CheckWaterStatus snaps to.
            if (transform.position.y + 13 < _waterLine)
            {
                transform.position = new Vector3(transform.position.x, _waterLine - 13, transform.position.z);
            }
        }
        else
        {
            if (MyGameManager.qualityLevel > 1)
                Bubbles.gameObject.SetActive(true);
            else
                Bubbles.gameObject.SetActive(false);

            
            WaterSplash.gameObject.SetActive(false);
            var rate = WaterTrail.emission;
            rate.rate = 0;
            
            if (translation.magnitude > 0.1f)
            {
                if (!inButtle && !_weaponDisabled)
                {
                    EquipmentController.ClearWeapons();
                    _weaponDisabled = true; 
                }
            }
            else
            {
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
            }
        }

        // Applies half the input vector each call, so a full input moves 0.5 units per call.
        transform.position += translation / 2;
   
        UpdateSwimmingRotation(translation);
        // Forward animation follows total swim input strength, including the vertical part.
        m_ForwardAmount = translation.magnitude;
        isGrounded = true;
        
        UpdateAnimator(0);
        
        bool sndIsMove = m_ForwardAmount > 0.1f;
        
        if (onWater)
        {
            PlayerMoveSound.instance.SetInWaterSwim(false);
            PlayerMoveSound.instance.SetOnWaterSwim(sndIsMove);
        }
        else
        {
            PlayerMoveSound.instance.SetOnWaterSwim(false);
            PlayerMoveSound.instance.SetInWaterSwim(sndIsMove);
        }
    }

    public void AddUnderwaterEffect()
    {
    }
    
    /// <summary>
    /// Returns early unless fog was marked active; otherwise restores the fog settings saved in the
    /// _default fields, the camera clip layer and the underwater panel.
    /// </summary>
    public void RemoveUnderwaterEffect()
    {
        if (!isFog)
            return;
        
        isFog = false;
        if (m_Cam.GetComponent<GlobalFog>() != null)
        {
            m_Cam.GetComponent<GlobalFog>().enabled = false;
        }

        SceneIsland.instance.averageFPS.cameraClipLayer.DefaultClipLayer();
        
        RenderSettings.fogColor = _defaultFogColor;
        RenderSettings.fogDensity = _defaultFogDensity;
        RenderSettings.fogStartDistance = _defaultFogStartDistance;
        RenderSettings.fogMode = _defaultFogMode;
        
        if (SceneController.instance != null)
        {
            SceneController.instance.UnderwaterPanel.SetUnderwaterEffect(false);
        }
    }


    private bool isFog;
    private float swimAngle;
    private Color _defaultFogColor;
    private float _defaultFogDensity;
    private float _defaultFogStartDistance;
    private FogMode _defaultFogMode;

    /// <summary>
    /// Builds the swim orientation: yaw follows the camera in first person or turns toward the move
    /// direction, and pitch follows swimAngle.
    /// </summary>
    private void UpdateSwimmingRotation(Vector3 velocity)
    {
        Vector3 transformEuler = transform.rotation.eulerAngles;
        
        // Euler angles come back in 0..360; mapping to -180..180 lets the pitch clamp work, e.g.
        // 350 becomes -10.
        if (transformEuler.x > 180)
        {
            transformEuler.x -= 360;
        }
        
        if (transformEuler.y > 180)
        {
            transformEuler.y -= 360;
        }

        if (transformEuler.z > 180)
        {
            transformEuler.z -= 360;
        }
        
        float angle = 0;
    
        if (UserControlPerson.instance.isFirst)
        {
            Vector3 cameraEuler = UserControlPerson.instance.m_CameraController.m_cam.rotation.eulerAngles;
            Vector3 cameraEulerNew = new Vector3(0, cameraEuler.y, 0);
            transformEuler.y = cameraEulerNew.y;
        }
        else if (isMovig)
        {
            // Signed yaw from facing to the move direction around the up axis; only a deltaTime
            // fraction of it, tripled, is applied each call, so turning eases in.
            float angleBetween = MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);

            angle = Mathf.Lerp(0, angleBetween, Time.deltaTime);

            transformEuler.y += angle * 3;
        }

        transformEuler.x += Time.deltaTime * 50 * swimAngle;
        // Limits pitch to ±|swimAngle|, so at swimAngle -20 the pitch stays within -20..20 and
        // returns to 0 when swimAngle does.
        transformEuler.x = Mathf.Clamp(transformEuler.x, -Mathf.Abs(swimAngle), Mathf.Abs(swimAngle));

        transform.rotation = Quaternion.Euler(transformEuler);
    }

    // Jump и attack
    public void Jump()
    {
        // check whether conditions are right to allow a jump:
		if (!isAttack && !inButtle && !isSwitchingWeapon && isGrounded)
        {
            // jump!
            jumping = true;
        }
    }

    //отключение коллайдеров и физически¬ объектов
    public void SetKinematic(bool value)
    {
        // Disabling the component also stops Update, so turning stops while kinematic.
        enabled = !value;
        m_Rigidbody.isKinematic = value;
    }

    //проверка на земхе ли персонаж
    private void CheckGroundStatus()
    {
        RaycastHit hitInfo;
        // Starts one unit above the feet so a sphere touching the ground at the start is still
        // detected; triggers are ignored.
        bool result = Physics.SphereCast(new Ray(transform.position + (Vector3.up), Vector3.down), m_GroundCheckRadius, out hitInfo, m_groundCheckDistance, Physics.AllLayers, QueryTriggerInteraction.Ignore);
        
        isGroundedPrev = isGrounded;
        
        if (result)
        {
            isGrounded = true;
            _groundNormal = hitInfo.normal;
            
            // Root motion is on only while grounded, matching OnAnimatorMove, which converts root
            // motion only on the ground.
            if (m_Animator != null )
            {
                m_Animator.applyRootMotion = true;
            }
            m_groundCheckDistance = m_WalkGroundCheckDistance; // переключение дистанции, котора¬ провер¬ет персонаж на колайдеры
        }
        else
        {
            isGrounded = false; 
            _groundNormal = Vector3.up;
            if (m_Animator != null )
            {
                m_Animator.applyRootMotion = false;
            }
            m_groundCheckDistance = m_AirGroundCheckDistance;
        }
        
        // The landing sound plays only on the step where the state turns from airborne to
        // grounded.
        if (!isGroundedPrev && isGrounded)
        { 
            PlayerMoveSound.instance.PlayIsGrounded(true);
        }
    }

    private int _waterlayer;
    private int _animalLayer;
    private bool _weaponDisabled;

    /// <summary>
    /// Does nothing but count the timer down while toNextWaterCheck is not negative. Otherwise it
    /// casts up for water from 15 and 12 units above the feet: both hits mean submerged, only the
    /// 12-unit hit means on the surface, and no hit from 15 or 11 units while in water means
    /// leaving it.
    /// </summary>
    private void CheckWaterStatus()
    {
        if (toNextWaterCheck < 0f)
        {
            RaycastHit hit;
            bool res = Physics.Raycast(new Ray(transform.position + (Vector3.up) * 15, Vector3.up), out hit,
                m_waterCheckDistance, _waterlayer);

            if (Physics.Raycast(new Ray(transform.position + (Vector3.up) * 12, Vector3.up), out hit,
                m_waterCheckDistance, _waterlayer))
            {
                // The surface height is taken from the hit water object's position, not from the
                // hit point.
                _waterLine = hit.transform.position.y;

                if (res)
                {
                    // Both water states swap the capsule collider for the box collider; leaving
                    // water swaps them back.
                    CapsuleCollider.gameObject.SetActive(false);
                    BoxCollider.gameObject.SetActive(true);
                    
                    SceneController.instance.panelInteraction.UnderWaterSwimming();
                    SceneController.instance.UnderwaterPanel.Show();
                    inWater = true; 
                    onWater = false;
                }
                else
                {
                    // Surfacing from underwater: tweens to 13 units below the surface over one
                    // second, switches panels and refills oxygen.
                    if (inWater)
                    {
                        transform.DOMoveY(_waterLine - 13, 1f).Play();
                        
                        SceneController.instance.panelInteraction.OnWaterSwimming();
                        SceneController.instance.UnderwaterPanel.Hide();
                        MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue (StatEnum.MAX_OXYGEN));
                        PlayerSound.instance.sndSwimDown.play();
                    }

                    CapsuleCollider.gameObject.SetActive(false);
                    BoxCollider.gameObject.SetActive(true);
                    inWater = false;
                    onWater = true;
                }
            }
            else if ((onWater || inWater) && !res && !Physics.Raycast(new Ray(transform.position + Vector3.up*11, Vector3.up), out hit,
                m_waterCheckDistance, _waterlayer))
            {
                    // Leaving water starts a 1.5 s cooldown during which Move treats the character
                    // as grounded and no new water check runs.
                    toNextWaterCheck = 1.5f;
                    
                    onWater = false;
                    inWater = false;
                    _waterLine = 0;
                    
                    SceneController.instance.panelInteraction.OnGroundEnter();
                    
                    CapsuleCollider.gameObject.SetActive(true);
                    BoxCollider.gameObject.SetActive(false);


                    var rate = WaterTrail.emission;
                    rate.rate = 0;
                    
                    WaterSplash.gameObject.SetActive(false);
            }
        }
        else
        {
            toNextWaterCheck -= Time.deltaTime;
        }
    }

    
    

    private bool _toWaterLineAnimation;
    
  

    /// <summary>
    /// Single upward cast from 14 units; refills oxygen to maximum whenever no water is found
    /// above.
    /// </summary>
    public bool CheckUnderwater()
    {
        int layer = LayerMask.GetMask("Water");
        RaycastHit hit;
        bool res = Physics.Raycast(new Ray(transform.position + (Vector3.up) * 14, Vector3.up), out hit,
            m_waterCheckDistance, layer);

        Debug.DrawRay(transform.position + (Vector3.up) * 14, Vector3.up * m_waterCheckDistance, Color.red);

        if (res)
        {
            inWater = true;
            return true;
        }
        
        else
        {
            MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue (StatEnum.MAX_OXYGEN));
            inWater = false;
            return false;
        }
    }

    void ApplyExtraTurnRotation()
    {
        // Mathf.Lerp clamps the blend to 0..1, e.g. a forward amount of 0.5 gives 270 degrees per
        // second with the default speeds.
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);

        // Strafing faces the camera's yaw through the Rigidbody; otherwise the turn amount in
        // radians scales the speed, e.g. 1.57 at 270 gives about 424 degrees per second.
        if (isStrafing)
        {
            Vector3 camEuler = m_Cam.transform.rotation.eulerAngles;
            Quaternion q = Quaternion.Euler(new Vector3(0, camEuler.y, 0));
            m_Rigidbody.MoveRotation(q);
        }
        else
        {
            transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
        }
    }

    //управление анимацией  
    public void UpdateAnimator(float moveMagnitude)
    {
        if (m_Animator == null)
            return;
		
        // The 0.1 damping time smooths these parameters over several frames instead of jumping.
        m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
        m_Animator.SetBool("OnGround", isGrounded);
        m_Animator.SetBool("OnWater", onWater);
        m_Animator.SetBool("InWater", inWater);

        if (!isGrounded)
        {
            m_Animator.SetFloat("Jump", m_Rigidbody.velocity.y, 0.25f * 0.5f, Time.deltaTime);
        }
        else
        {
            // Wraps the current state's progress plus the leg offset into [0,1), e.g. 3.4 + 0.2
            // gives 0.6, so JumpLeg is -1 times the forward amount.
            float runCycle =
                Mathf.Repeat(
                    m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
                
            
            float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;
            m_Animator.SetFloat("JumpLeg", jumpLeg);
        }

        isMovigPrev = isMovig;
        // Swim passes 0 here, so isMovig ends as false after every swim step.
        isMovig = moveMagnitude > 0;
        PlayerMoveSound.instance.SetIsMove(isMovig);
        //анимации атаки переключаютс¬ по событи¬м, 
        //по этому если персонаж атакует в данный момент, то нельз¬ сбрасывать скорость кадров анимации
        if (!isAttack)
		{
            if (isMovig )
                {
            
                    m_Animator.speed = m_AnimSpeedMultiplier;
                }
            else
            {
                m_Animator.speed = 1;
            }
        }
    }
    
    /// <summary>
    /// Applies the jump impulse or extra gravity; it runs after ground detection in the same Move,
    /// so isGrounded is current.
    /// </summary>
    void HandleMovement(bool jump)
    {
        // control and velocity handling is different when grounded and airborne:
        if (isGrounded)
        {
            if (jump)
            {
                isGrounded = false;
                m_Animator.applyRootMotion = false;
                // With forward 1 and turn 0 this is (0,1,0.5) in local axes; times the default
                // power of 12 it gives 12 up and 6 forward.
                Vector3 v = (transform.forward * (m_ForwardAmount / 2)) + transform.up + (transform.right * (m_TurnAmount / 2));
                m_Rigidbody.velocity = v * m_JumpPower;

                m_groundCheckDistance = m_AirGroundCheckDistance; // переключение дистанции, проверки¬


                // The take-off sound plays only if the character was already grounded before this
                // step's ground check.
                if (isGroundedPrev) 
                {
                    PlayerMoveSound.instance.PlayIsGrounded(false);
                }
            }
            else
            {
                // While grounded, extra gravity is added only above a speed of 5, e.g. when
                // sliding or dropping.
                if (m_Rigidbody.velocity.magnitude > 5)
                {
                    RigidbodyAddGravity();
                }
            }
        }
        else
        {
            RigidbodyAddGravity();
            m_groundCheckDistance = m_AirGroundCheckDistance;// переключение дистанции, проверки¬
        }
    }

    /// <summary>
    /// Strafing moves relative to the body; otherwise relative to the camera, so forward input
    /// walks where the camera looks.
    /// </summary>
    Vector3 GetDesiredMove(Vector2 InputAxis)
    {
        if(isStrafing)
            return transform.forward * InputAxis.y + transform.right * InputAxis.x;
        else
            return m_Cam.forward * InputAxis.y + m_Cam.right * InputAxis.x;
    }

    /// <summary>
    /// Strafing uses the sideways component directly instead of an angle, since the body already
    /// faces the camera.
    /// </summary>
    float GetTurnAmount(Vector3 desiredMove)
    {
        if(isStrafing)
            return desiredMove.x;
        else
            return Mathf.Atan2(desiredMove.x, desiredMove.z);
    }

    //изменение гравитации
    void RigidbodyAddGravity()
    {
        // Subtracts normal gravity because the Rigidbody already applies it, e.g. with a
        // multiplier of 10 and gravity -9.81 the extra force is -88.29.
        Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        m_Rigidbody.AddForce(extraGravityForce);
    }

    public void SetStateSpeed(float value)
    {
        m_Animator.SetFloat("stateSpeed", value);
    }

    //анимаци¬ дл¬ атаки
    public void AttackButtonClick()
    {
        // In water, weapons come back at once without animation; timers then clear the water flags
        // after 0.5 s and the weapon-hidden flag after 1 s.
        if (isGrounded || inWater || onWater)
        {
            
            if (inWater || onWater)
            {
                EquipmentController.ReEquipWeaponsNoAnimation();

                Observable.Timer(System.TimeSpan.FromSeconds(1))
                    .Subscribe(_ => { _weaponDisabled = false; });
                Observable.Timer(System.TimeSpan.FromSeconds(0.5))
                    .Subscribe(_ => { inWater = false;
                        onWater = false;
                    });
            }
            PlayerSound.PlayerAttack();
            m_Animator.SetBool("Attack", true);
            // The integer overload of Random.Range excludes the upper bound, so this is 0 or 1.
            m_Animator.SetFloat("AttackType", Random.Range(0, 2));
         }
    }

    //анимаци¬ дл¬ атаки лучником
    public void AttackDistanceButtonClick()
    {
        if (isGrounded || inWater || onWater)
        {
            m_Animator.SetBool("AttackDistance", true); 
        }
    }

    //пребывание в анимации атаки
    public void SetInAttackAnim(bool value, float delay = 0.0f)
    {
        // Each true call cancels and reschedules the reset, so repeated hits extend the battle
        // state until delay passes without a new call.
        inButtle = value;
        m_Animator.SetFloat("InBattle", value ? 1 : 0);
        if (value)
        {
            CancelInvoke("SetInAttackAnimFalse");
            Invoke("SetInAttackAnimFalse", delay);
        }
    }

    private void SetInAttackAnimFalse()
    {
        SetInAttackAnim(false);
    }

    public void SetAttackAnimFalse()
    {
        m_Animator.SetBool("Attack", false);
    }

    public void SetAttackDistanceFalse()
    {
        m_Animator.SetBool("AttackDistance", false);
    }

    public void SetCraft(bool value)
    {
        m_Animator.SetBool("Craft", value);
    }

    //Анимаци¬ действи¬ (копать/рубить)
    public void ActionButtonClick()
    {
        if (isGrounded || inWater || onWater)
        {
            m_Animator.SetBool("Action", true);
        }
    }

    public void ActionButtonClickFalse()
    {
            m_Animator.SetBool("Action", false);
    }
    
    public void SetDeathAnim(float value)
    {
        m_Animator.SetFloat("Death", value);
        // Death clears both water flags and hides the underwater panel.
        inWater = false;
        onWater = false;
        SceneController.instance.UnderwaterPanel.Hide();
    }

    // анимаци¬ действи¬ с ближним и дальним оружием
    public void SwitchWeaponType()
    {
        // Only the right-hand slot is checked when it is filled; the both-hands slot is read only
        // when it is empty, and names that match none of the checks leave 0.
        float weaponTypeAnimation = 0;//0 - fists (кулачки)

        PlayerItemsTemplate rightHand = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);

        if (rightHand == null)
        {
            PlayerItemsTemplate bothHand = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);

            if (bothHand == null)
            {
                weaponTypeAnimation = 0;//Nothing Equiped = Fists   
                
            }
            else if (bothHand.itemInfo.itemName.Contains("Pike"))
            {
                weaponTypeAnimation = 5;//Pike   
            }
            else if (bothHand.itemInfo.itemName.Contains("Bow"))
            {
                weaponTypeAnimation = 1;//Bow
                
            }

        }
        else
        {     
            if (rightHand.itemInfo.itemName.Contains("Axe"))//Axe
            {
                weaponTypeAnimation = 2;
            }
            else if (rightHand.itemInfo.itemName.Contains("Kirk"))//Kirk
            {
                weaponTypeAnimation = 3;
            }
            else if (rightHand.itemInfo.itemName.Contains("Sword") || rightHand.itemInfo.itemName.Contains("Hammer"))//Sword
            {
                weaponTypeAnimation = 4;
            }
        }
        
        m_Animator.SetFloat("WeaponType", weaponTypeAnimation);        
    }

    //draw dual weapons or two-hand weapons
    public void SwitchMovementType()
    {        
        bool rightSlotFilled = MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.RightArm)
                               || MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.BothArm);

        bool leftSlotFilled = MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.LeftArm);

        float movementType = 0;

        // The four branches cover all combinations: both hands 1.5, right only 1, neither 0, left
        // only 2.
        if (rightSlotFilled && leftSlotFilled)
            movementType = 1.5f;
        else if (rightSlotFilled && !leftSlotFilled)
            movementType = 1;
        else if (!rightSlotFilled && !leftSlotFilled)
            movementType = 0;
        else if (leftSlotFilled && !rightSlotFilled)
            movementType = 2;
        
        m_Animator.SetFloat("MovementType", movementType);
    }

    //анимаци¬ когда сменили оружие в руках 
    public void Take(PlayerItemsTemplate item)
    {        
        // TakeSlot encodes which hand changed and TakeStatus whether the item was equipped or
        // removed.
        float takeSlot = GetTakeSlot(item);
        float takeStatus = GetTakeStatus(item);
        m_Animator.SetFloat("Take", takeStatus);
        m_Animator.SetFloat("TakeSlot", takeSlot);
    }
    
    //анимация когда сели на лошадь
    public void SetRiding(bool value)
    {
        m_Animator.SetBool("IsRiding", value);
    }

    /// <summary>
    /// Метод переключающий аниматоры. Берет параметры у активированого аниматора и присваивает ихотключенному
    /// </summary>
    /// <param name="value"></param>
    public void SetAnimator(bool value)
    {
        // Nothing happens if the mode is unchanged. The incoming model is activated before its
        // animator receives the outgoing animator's values, and the outgoing model is hidden last.
        if(isStrafing != value)
		{
            isStrafing = value;

            if (isStrafing)
            {   
                modelFirst.gameObject.SetActive(true);
                m_AnimatorFirst.SetFloat("MovementType", m_AnimatorThird.GetFloat("MovementType"));
                m_AnimatorFirst.SetFloat("WeaponType", m_AnimatorThird.GetFloat("WeaponType"));
                m_AnimatorFirst.SetFloat("InBattle", m_AnimatorThird.GetFloat("InBattle"));
                m_AnimatorFirst.SetBool("Action", m_AnimatorThird.GetBool("Action"));
                m_AnimatorFirst.SetBool("Craft", m_AnimatorThird.GetBool("Craft"));
                m_AnimatorFirst.SetFloat("Take", m_AnimatorThird.GetFloat("Take"));
                m_AnimatorFirst.SetFloat("TakeSlot", m_AnimatorThird.GetFloat("TakeSlot"));
                m_AnimatorFirst.SetBool("Attack", m_AnimatorThird.GetBool("Attack"));
                m_AnimatorFirst.SetBool("IsRiding", m_AnimatorThird.GetBool("IsRiding"));
                modelThird.gameObject.SetActive(false);
            }
            else
            {
                modelThird.gameObject.SetActive(true);
                m_AnimatorThird.SetFloat("MovementType", m_AnimatorFirst.GetFloat("MovementType"));
                m_AnimatorThird.SetFloat("WeaponType", m_AnimatorFirst.GetFloat("WeaponType"));
                m_AnimatorThird.SetFloat("InBattle", m_AnimatorFirst.GetFloat("InBattle"));
                m_AnimatorThird.SetBool("Action", m_AnimatorFirst.GetBool("Action"));
                m_AnimatorThird.SetBool("Craft", m_AnimatorFirst.GetBool("Craft"));
                m_AnimatorThird.SetFloat("Take", m_AnimatorFirst.GetFloat("Take"));
                m_AnimatorThird.SetFloat("TakeSlot", m_AnimatorFirst.GetFloat("TakeSlot"));
                m_AnimatorThird.SetBool("Attack", m_AnimatorFirst.GetBool("Attack"));
                m_AnimatorThird.SetBool("IsRiding", m_AnimatorFirst.GetBool("IsRiding"));
                modelFirst.gameObject.SetActive(false);
            }
		}
	}

    /// <summary>
    /// Maps a slot to 1 for right, 2 for left, 3 for a pike and 4 for a bow; null input and
    /// two-handed names matching neither give 0.
    /// </summary>
    public static float GetTakeSlot(PlayerItemsTemplate item)
    {
        float takeSlot = 0; //return 0 - empty
        
        if (item != null)
        {
            switch (item.itemInfo.slot)
            {
                case EquipedSlot.RightArm: takeSlot = 1; break;
                case EquipedSlot.LeftArm: takeSlot = 2; break;
                case EquipedSlot.BothArm:
                    if (item.itemInfo.itemName.Contains("Pike"))//Pike
                    {
                        takeSlot = 3;
                    }
                    else if (item.itemInfo.itemName.Contains("Bow"))//Bow
                    {
                        takeSlot = 4;
                    }

                    break;
            }
        }
        
        return takeSlot;
    }

    public static float GetTakeStatus(PlayerItemsTemplate item)
    {
        if (item != null)
        {
            // 0 means no item, 1 equipped, 2 not equipped.
            return item.isEquipped ? 1 : 2;    
        }

        return 0;
    }

    /// <summary>
    /// Set by Swim and cleared by RemoveAllWaterEffect, so the effect cleanup runs once after each
    /// swim.
    /// </summary>
    private bool _waterEffect;

    public float _waterLine;
    /// <summary>
    /// Above zero, water checks are skipped and the timer counts down; below zero, checks resume.
    /// </summary>
    private float toNextWaterCheck;//seconds

    public void RemoveAllWaterEffect()
    {
        if (_waterEffect == true)
        {
            _waterEffect = false;
           
            // Particle, collider and water-flag resets only happen when Bubbles is assigned.
            if (Bubbles != null)
            {
                Bubbles.gameObject.SetActive(false);

                WaterSplash.gameObject.SetActive(false);

                WaterTrail.gameObject.SetActive(false);

                CapsuleCollider.gameObject.SetActive(true);
                BoxCollider.gameObject.SetActive(false);
                
                inWater = false;
                onWater = false;
            }
        }
    }

    public void OnWaterEnter()
    {
        if (!inWater)
        {
            inWater = true;
            Debug.Log("InWater = " + inWater); 
        }
    }
    public void OnWaterExit()
    {
        inWater = false;
        Debug.Log("InWater = " + inWater);
    }
}

/// <summary>
/// Serializable settings holder for ambient light: a mode and a refresh interval.
/// </summary>
[System.Serializable]
public class TOD_AmbientParameters
{
    [Tooltip("Ambient light mode.")]
    public TOD_AmbientType Mode = TOD_AmbientType.Color;
    /// <summary>
    /// Seconds between ambient probe refreshes; the attribute keeps it at 0 or above.
    /// </summary>
    [Tooltip("Refresh interval of the ambient light probe in seconds.")]
    [TOD_Min(0.0f)]
    public float UpdateInterval = 1.0f;
}
