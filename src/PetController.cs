/*
 * Drives a tamed pet. When it is not ridden and a player is set, each physics step warps or kills
 * a pet that is too far away, or else picks following, attacking or fleeing from the player's pet
 * mode and battle state. When ridden, the player's axis input moves a CharacterController on land,
 * in flight or in water. Attack events subscribed in OnEnable set the battle state, and it clears
 * when the tracked object despawns. Upward raycasts from a water-line transform set
 * inWater/onWater, which choose between Swim and UpdateVelocity and the speeds and rotations those
 * use.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PetController : AnimalController {
    /// <summary>
    /// Horizontal (XZ) distance from the player at or beyond which FixedUpdate warps the pet back
    /// or kills it.
    /// </summary>
    const float MAX_DIST = 100000; //100km
    /// <summary>
    /// Doubles ground and water speeds while ridden; flight speed from the template is not
    /// multiplied.
    /// </summary>
    const float SPEED_RIDE_MUL = 2;

    /// <summary>
    /// Passed to every WalkToTarget call in this class.
    /// </summary>
    const float WALK_TARGET_MUL = 1;

    [HideInInspector]
    public Transform player;
    /// <summary>
    /// Cleared in FixedUpdate once actionTime drops below zero; while set, Movement returns at
    /// once, so ridden input is ignored.
    /// </summary>
    public bool isBusy = false;

    /// <summary>
    /// Pitch limit in degrees reached at full FlyingVirtualAxis input; FLY_ANGLE_SPEED is the
    /// easing rate for pitch and roll.
    /// </summary>
    public float FLY_ANGLE_MAX = 40;
    public float SPEED_FLY = 2;
    public float FLY_ANGLE_SPEED = 3;

    /// <summary>
    /// Set by either attack event and cleared only when the tracked object despawns; Guard and Shy
    /// branch on it.
    /// </summary>
    public bool inBattle = false;

    /// <summary>
    /// Loads the pet's material by name from Resources and shares it across all renderers; low
    /// quality keeps the existing materials.
    /// </summary>
    public void UpdateColor() {
		if (!QualityManager.isLow) {
			_warpped = false;
			Material material = Resources.Load<Material> (MyPlayer.instance.pet.GetMaterialName ());
			foreach (Renderer renderer in componentManager.renderers) {
				renderer.sharedMaterial = material;
			}
		}
    }

    /// <summary>
    /// Auto-target radius is twice the danger distance; pets able to swim, dive or walk the bottom
    /// get a smaller controller radius.
    /// </summary>
    public override void SetTemplate(NPCTemplate template) {
        base.SetTemplate(template);
        componentManager.autoTarget.SetRadius(template.properties.danger_distance * 2);
        if(template.tame.canUnderwater || template.tame.canSwim || template.tame.canBottom) {
            componentManager.DecreaseCharacterControllerRadius(4);
        }
        _waterLine = 0;
        componentManager.AnimalIndicators.gameObject.SetActive(false);
    }

    /// <summary>
    /// Listeners are removed in OnDisable, so a disabled pet ignores battle events; cc and r are
    /// cached before the first water check.
    /// </summary>
    public override void OnEnable() {
        base.OnEnable();
        Events.instance.AddListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
        Events.instance.AddListener<EventPlayerAttacked>(PlayerAttackedListener);
        Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawnListener);
        cc = GetComponent<CharacterController>();
        r = GetComponent<Rigidbody>();
        CheckWaterStatus();
    }

    public override void OnDisable() {
        base.OnDisable();
        Events.instance.RemoveListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
        Events.instance.RemoveListener<EventPlayerAttacked>(PlayerAttackedListener);
        Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawnListener);
    }

    void FixedUpdate() {
        if(state == AnimalState.DIE) {
            return;
        }
        // actionTime counts down per physics step (Time.deltaTime is the fixed step here); once
        // below zero the pet stops being busy.
        if (actionTime < 0) {
            isBusy = false;
        } else {
            actionTime -= Time.deltaTime;
        }
        // The AI runs only for an unridden pet with a known player; riding, or a missing player,
        // falls through to input-driven Movement.
        if (MyPlayer.instance.pet.isRiding == false && player != null) {
            if (BelnoFen.Utility.MyUtils.getDistanceXZ(transform, player.transform) >= MAX_DIST) {
                // Far-away rule: water-capable pets die if the player is out of water, land pets
                // die if the player is in water unless they can walk the bottom, and every other
                // case warps.
                if(template.tame.canUnderwater || template.tame.canSwim) {
                    if (!(UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater)) {
                        MyPlayer.instance.pet.PetDie();
                        return;
                    }
                } else if(UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater) {
                    if(!template.tame.canBottom) {
                        MyPlayer.instance.pet.PetDie();
                        return;
                    }
                }
                Warp();
                return;
            }
            animator.inDanger = true;
            // Pets that cannot attack skip the mode switch and use Shy.
            if (template.tame.can_attack == false) {
                Shy();
                return;
            }
            // A pet type not listed here leaves the pet without an action this step.
            switch (MyPlayer.instance.pet.type) {
                case PlayerPetType.INDIFFERENT:
                    Indifferent();
                    break;
                case PlayerPetType.AGGRESSIVE:
                    Aggressive();
                    break;
                case PlayerPetType.GUARD:
                    Guard();
                    break;
            }
        } else {
            Movement();
        }
    }

	bool _warpped = false;

    /// <summary>
    /// Aims STOPPING_DISTANCE behind and to the left of the player (against the right+forward
    /// diagonal), then re-warps onto the nearest NavMesh point within spawn_radius if one is found.
    /// </summary>
    public void Warp() {
        Vector3 dir = (player.transform.right + player.transform.forward).normalized;
        Vector3 pos = player.transform.position - dir * STOPPING_DISTANCE;
        navAget.Warp(pos);
        
        UnityEngine.AI.NavMeshHit hit;
        if (template != null && UnityEngine.AI.NavMesh.SamplePosition(pos, out hit, template.properties.spawn_radius, UnityEngine.AI.NavMesh.AllAreas) && hit.hit) {
            navAget.Warp(hit.position);
        }
    }

    void Indifferent() {
        TargetObject = player;
        WalkToTarget(WALK_TARGET_MUL);
    }

    /// <summary>
    /// Uses the auto-target's pick; with none, it follows the player instead of idling.
    /// </summary>
    void Aggressive() {
        if (componentManager.autoTarget != null) {
            TargetObject = componentManager.autoTarget.GetTaret();
        }
        if (TargetObject == null) {
            TargetObject = player;
            WalkToTarget(WALK_TARGET_MUL);
            return;
        }

        // Squared distances are compared. Doubling the squared stopping distance for underwater
        // pets gives about 1.41 times the linear reach.
        dist = (TargetObject.transform.position - transform.position).sqrMagnitude;
        float distance = stoppingDistanceSqr;
        if(template.tame.canUnderwater) {
            distance *= 2;
        }
        if (dist <= distance) {
            AttackTarget();
            return;
        }
        // A walking pet that has lost its nav path goes idle this step, so a later step issues a
        // fresh walk.
        if (state == AnimalState.WALKING && !navAget.hasPath) {
            SetIdle();
            return;
        }
            WalkToTarget(WALK_TARGET_MUL);
    }

    void Guard() {
        if (inBattle) {
            Aggressive();
            return;
        }
        Indifferent();
    }

    /// <summary>
    /// TargetObject is set to the player first, so in battle the pet moves away from the player's
    /// position.
    /// </summary>
    void Shy() {
        TargetObject = player;
        if (inBattle) {
            WalkFromTarget(TargetObject.position, 0);
            return;
        }
        Indifferent();
    }

    public override bool SetAttack() {
        return base.SetAttack();
    }

    /// <summary>
    /// Damage of attack stat times ATTACK_SPEED is applied only if the target still passes the same
    /// range test as Aggressive when the attack lands; battle music starts then.
    /// </summary>
    public override void OnAttack() {
        base.OnAttack();
        if (CheckCanAttack() == false) {
            return;
        }
        if (TargetObject != null) {
            dist = (TargetObject.transform.position - transform.position).sqrMagnitude;
            if (dist <= (template.tame.canUnderwater ? stoppingDistanceSqr * 2 : stoppingDistanceSqr)) {
                MusicController.instance.SetMusicTypeBATTLE();
                MyPlayer.instance.Attack(TargetObject, template.stats.attack * ATTACK_SPEED, string.Empty, template.name);
            }
        }
    }

    public override void OnAttackStart() {
        base.OnAttackStart();
        if (MyPlayer.instance.pet.isRiding) {
            SceneController.instance.panelInteractionRide.ActionAttackStart(actionTime);
        }
    }

    /// <summary>
    /// Only the most recent attacked or attacking object is tracked; despawns of earlier ones do
    /// not end the battle.
    /// </summary>
    UniqueObject _uniqueObject;

    void AttackUniqueObjectListener(EventAttackUniqueObject arg) {
        inBattle = true;
        _uniqueObject = arg.u_obj;
    }

    void PlayerAttackedListener(EventPlayerAttacked arg) {
        inBattle = true;
        _uniqueObject = arg.u_obj;
    }

    void ActionAnimalDespawnListener(EventAnimalDespawn arg) {
        if (_uniqueObject != null && _uniqueObject.uniqueId == arg.objectUniqueId) {
            _uniqueObject = null;
            inBattle = false;
        }
    }

    #region riding
    /// <summary>
    /// Riding hands movement to the CharacterController and disables the nav agent, and unriding
    /// reverses this; pets with canSwim start on water so Movement enters Swim.
    /// </summary>
    public void UpdateRiding() {
        cc.enabled = MyPlayer.instance.pet.isRiding;
        navAget.enabled = !MyPlayer.instance.pet.isRiding;
        if(template.tame.canSwim) {
            onWater = true;
        }
    }
    #endregion

    #region movement
    public bool isMovig;
    public bool isFly;
    public CharacterController cc;
    Rigidbody r;
    Vector3 vel;
    float flyAngle;
    float swimAngle;

    public bool inWater = false;
    public bool onWater = false;
    /// <summary>
    /// Fixed 256-slot buffers let OverlapCapsuleNonAlloc run without allocation; hits beyond 256
    /// are dropped.
    /// </summary>
    Collider[] overlappingColliders = new Collider[256];
    List<Collider> ignoredColliders = new List<Collider>(256);

    void Movement() {
        if (isBusy)
            return;
        //Check water state ------
        CheckWaterStatus();        
        // _waterLine is 0 when out of water, so the effect also turns on whenever the camera is
        // below y = 0.
        if (Camera.main.transform.position.y < _waterLine) {
            UserControlPerson.instance.m_Character.AddUnderwaterEffect();
        } else {
            UserControlPerson.instance.m_Character.RemoveUnderwaterEffect();
        }
        int npcLayer = LayerMask.NameToLayer("NPC");
        // In water, NPC–NPC collisions are ignored and the auto-target moves to layer 0; both are
        // restored on land.
        if ((inWater || onWater) && !template.tame.canBottom) {
            Swim();
            componentManager.autoTarget.gameObject.layer = 0;
            Physics.IgnoreLayerCollision(npcLayer, npcLayer, true);
            MyPlayer.instance.UnEquipTorch();
        } else {
            Physics.IgnoreLayerCollision(npcLayer, npcLayer, false);
            componentManager.autoTarget.gameObject.layer = npcLayer;
            UpdateVelocity();
            if (template.tame.canBottom) {
                MyPlayer.instance.UnEquipTorch();
            }
        }
        if(UserControlPerson.instance.m_Character.CheckUnderwater()) {
            SceneController.instance.UnderwaterPanel.Show();
        } else {
            SceneController.instance.UnderwaterPanel.Hide();
        }



        // Running pace on land follows the player's run state; in water the pet never shows
        // running.
        if (isMovig) {
            if (inWater || onWater) {
                animator.inDanger = false;
            } else {
                animator.inDanger = UserControlPerson.instance.isRunning;
            }
            animator.SetWalk();
            componentManager.snd.SetRun(animator.inDanger);

        } else {
            animator.SetIdle();
        }
        componentManager.snd.SetMove(isMovig);
        animator.UpdateAnimator();
    }

    /// <summary>
    /// Builds a camera-relative direction from the input axes. A lone vertical input of 0.3 gives a
    /// squared length of 0.09, under 0.1, so it does not count as moving.
    /// </summary>
    void UpdateVelocity() {
        float v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");
        float h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
        Vector3 velocity = Camera.main.transform.forward * v + Camera.main.transform.right * h;
        isMovig = velocity.sqrMagnitude > 0.1f;

        if (template != null) {
            if(template.tame.can_fly) {
                float k = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("FlyingVirtualAxis");
                velocity += Vector3.up * k;
                // isFly follows being airborne, but ascending input (k > 0) forces flight even
                // while grounded so take-off can start.
                isFly = cc.isGrounded == false;
                animator.SetFly(isFly);
                if (!isFly && k > 0) {
                    isFly = true;
                }
                // flyAngle eases toward -k times FLY_ANGLE_MAX, so full upward input approaches
                // -40 degrees, nose up.
                flyAngle = Mathf.Lerp(flyAngle, -k * FLY_ANGLE_MAX, Time.deltaTime * FLY_ANGLE_SPEED);
            }
        }

        componentManager.snd.SetFly(isFly);

        // Normalised after the vertical part is added, so the direction carries no speed;
        // UpdateSpeed supplies the magnitude.
        velocity.Normalize();
        UpdateSpeed(velocity);
        UpdateRotation(velocity);
    }

    /// <summary>
    /// Gravity is turned off and the rigidbody velocity zeroed, so only cc.Move moves the pet while
    /// swimming.
    /// </summary>
    void Swim() {
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        SceneController.instance.panelInteractionRide.OnWaterEnter();
        float v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");
        float h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
        Vector3 velocity = Camera.main.transform.forward * v + Camera.main.transform.right * h;
        isMovig = velocity.sqrMagnitude > 0.1f;
        float k = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("FlyingVirtualAxis");
        velocity += Vector3.up * k;
        swimAngle = Mathf.Lerp(swimAngle, -k * 40f, Time.deltaTime * 5f);
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        if (onWater) {
            if (!template.tame.canSwim) {
                WorldEvents.SystemMsg(Localization.GetText("#DinoCannotSwim"));
                MyPlayer.instance.pet.PetDie();
                return;
            }
            // Diving tweens the pet 3 units down over 0.5 s. Setting toNextWaterCheck to 0.5 keeps
            // CheckWaterStatus from flipping the state back during the tween.
            if (k < 0) {
                toNextWaterCheck = 0.5f;
                // Stops running transform tweens without completing them, so a surfacing tween
                // cannot fight the dive.
                this.transform.DOKill(false);
                this.transform.DOBlendableLocalMoveBy(-Vector3.up * 3f, 0.5f).Play();
                SceneController.instance.panelInteractionRide.UnderWaterSwimming();
                inWater = true;
                onWater = false;
            } else {
                // On the surface without dive input the vertical part is dropped, keeping the pet
                // level at the water line.
                velocity = new Vector3(velocity.x, 0, velocity.z);
                swimAngle = 0f;
            }
        } else { //we are undetwater
            if (!template.tame.canUnderwater) {
                WorldEvents.SystemMsg(Localization.GetText("#DinoCannotSwimUnderwater"));
                MyPlayer.instance.pet.PetDie();
                return;
            }
        }
        UpdateSwimmingRotation(velocity);
        UpdateSpeed(velocity.normalized);
    }

    /// <summary>
    /// Flight uses the template's fly_speed; water always uses run speed; land picks run or walk
    /// from the player. If SPEED_RUN were 5, a ridden pet in water would move 10 units/s.
    /// </summary>
    void UpdateSpeed(Vector3 velocity) {
        float k;
        if (isFly) {
            k = template.stats.fly_speed;
        } else {
            if(inWater || onWater) {
                k = SPEED_RUN;
            } else { 
                k = UserControlPerson.instance.isRunning ? SPEED_RUN : SPEED_WALK;
            }
            k *= SPEED_RIDE_MUL;
        }
        // && binds tighter than ||, so the downward push applies on land when not flying, and for
        // bottom walkers even in water. Added after normalising, it outweighs the unit input.
        if (!isFly && !inWater && !onWater || template.tame.canBottom)
            velocity += Vector3.down * 10f;
        velocity *= k * Time.deltaTime;
        cc.Move(velocity);
    }

    /// <summary>
    /// Turns off collision between the controller and every non-static collider overlapping its
    /// capsule. Each stays ignored until PostCharacterControllerUpdate re-enables it and empties
    /// the list.
    /// </summary>
    private void PreCharacterControllerUpdate() {
        Vector3 bodyCenter = this.transform.TransformPoint(cc.center);
        Vector3 halfPoint = (0.5f * cc.height - cc.radius) * Vector3.up;
        Vector3 bottomPoint = bodyCenter - halfPoint;
        Vector3 topPoint = bottomPoint + halfPoint;
        overlappingCollidersCount = Physics.OverlapCapsuleNonAlloc(bottomPoint, topPoint, cc.radius, overlappingColliders);
        for(int i = 0; i < overlappingCollidersCount; i++) {
            Collider col = overlappingColliders[i];
            if(col.gameObject.isStatic)
                continue;
            ignoredColliders.Add(col);
            Physics.IgnoreCollision(cc, col, true);
        }
    }

    private void PostCharacterControllerUpdate() {
        for(int i = 0; i < ignoredColliders.Count; i++) {
            Collider col = ignoredColliders[i];
            Physics.IgnoreCollision(cc, col, false);
        }
        ignoredColliders.Clear();
    }

    float _waterLine;
    int overlappingCollidersCount;

    /// <summary>
    /// Both water rays reach 100 units upward.
    /// </summary>
    float m_waterCheckDistance = 100;
    /// <summary>
    /// While not below zero, CheckWaterStatus only counts this down and skips classification.
    /// </summary>
    float toNextWaterCheck = 0;

    /// <summary>
    /// Casts two upward rays on the Water layer, one from the water-line marker and one from 2
    /// units above it. Both hitting means underwater; only the lower hitting means the surface is
    /// within 2 units; neither means out of water.
    /// </summary>
    void CheckWaterStatus() {
        if(componentManager.SwimWaterLine == null) {
            return;
        }
        int mask = LayerMask.GetMask(new string[] { "Water" });
        Vector3 pos = componentManager.SwimWaterLine.position;
        RaycastHit hit;
        bool underwater = Physics.Raycast(new Ray(pos + Vector3.up * 2, Vector3.up), out hit, m_waterCheckDistance, mask);
        Debug.DrawRay(pos + Vector3.up * 2, Vector3.up * m_waterCheckDistance, Color.green);
        // This second cast overwrites hit, so _waterLine below comes from the lower ray.
        bool onwater = Physics.Raycast(new Ray(pos, Vector3.up), out hit, m_waterCheckDistance, mask);
        if(toNextWaterCheck < 0) {
            if (onwater) {
                _waterLine = hit.transform.position.y;
                if (underwater) {
                    if(!template.tame.canBottom) {
                        SceneController.instance.panelInteractionRide.UnderWaterSwimming();
                    }
                    inWater = true;
                    onWater = false;
                }
                else //we are on water
                {
                    if (inWater && !template.tame.canBottom) {            
                        this.transform.DOMoveY(_waterLine - componentManager.SwimWaterLine.localPosition.y * this.transform.localScale.y - 1, 1f).Play();
                        SceneController.instance.panelInteractionRide.OnWaterSwimming();
                    }
                    inWater = false;
                    onWater = true;
                }
            }
            else //no water at at all
            {
                // Leaving water kills pets with canSwim; others clear both flags, reset _waterLine
                // to 0 and mirror the flags onto the player's character.
                if (onWater) {
                    if(template.tame.canSwim) {
                        WorldEvents.SystemMsg(Localization.GetText("#DinoCannotWalk"));
                        MyPlayer.instance.pet.PetDie();
                        return;
                    }
                    Physics.Raycast(new Ray(pos + Vector3.up * (-1), Vector3.up), out hit, m_waterCheckDistance, mask);
                    onWater = false;
                    inWater = false;
                    _waterLine = 0;
                    UserControlPerson.instance.m_Character.inWater = inWater;
                    UserControlPerson.instance.m_Character.onWater = onWater;
                    SceneController.instance.panelInteractionRide.OnGroundEnter();
                }
            }
        } else {
            toNextWaterCheck -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Euler angles are wrapped into -180..180 so the clamps work on signed values. Out of first
    /// person, yaw turns by a deltaTime fraction of the remaining angle, tripled. Pitch is clamped
    /// to ±|swimAngle|, so it flattens as swimAngle eases to 0.
    /// </summary>
    void UpdateSwimmingRotation(Vector3 velocity) {
        Vector3 angles = transform.rotation.eulerAngles;
        if (angles.x > 180)
            angles.x -= 360;
        if (angles.y > 180)
            angles.y -= 360;
        if (angles.z > 180)
            angles.z -= 360;
        if (UserControlPerson.instance.isFirst) {
            Vector3 to = new Vector3(0, UserControlPerson.instance.m_CameraController.m_cam.rotation.eulerAngles.y, 0);
            angles.y = to.y;
        } else if (isMovig) {
            float toAngle = BelnoFen.Utility.MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);
            float aap = Mathf.Lerp(0, toAngle, Time.deltaTime);
            angles.y += aap * 3;
        }
        angles.x += Time.deltaTime * 50 * swimAngle;
        angles.x = Mathf.Clamp(angles.x, -Mathf.Abs(swimAngle), Mathf.Abs(swimAngle));
        transform.rotation = Quaternion.Euler(angles);
    }

    /// <summary>
    /// Roll banks against the turn only while flying and turning at 0.05 degrees or more per step;
    /// otherwise it eases back to 0, and it is capped at ±30. Pitch is clamped to ±|flyAngle|, so a
    /// pet that never flies stays level.
    /// </summary>
    void UpdateRotation(Vector3 velocity) {
        Vector3 angles = transform.rotation.eulerAngles;
        if (angles.x > 180)
            angles.x -= 360;
        if (angles.y > 180)
            angles.y -= 360;
        if (angles.z > 180)
            angles.z -= 360;

        float aap = 0;
        
        if(UserControlPerson.instance.isFirst) {
            Vector3 to = new Vector3(0, UserControlPerson.instance.m_CameraController.m_cam.rotation.eulerAngles.y, 0);
            angles.y = to.y;
        } else if (isMovig) {
            float toAngle = BelnoFen.Utility.MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);
            aap = Mathf.Lerp(0, toAngle, Time.deltaTime);
            angles.y += aap;
        }
        if (!isMovig || !isFly || Mathf.Abs(aap) < 0.05f) {
            angles.z = Mathf.Lerp(angles.z, 0, Time.deltaTime * FLY_ANGLE_SPEED);
        } else if(isFly) {
            angles.z -= aap;
        }
        if (isFly) {
            angles.x += Time.deltaTime * FLY_ANGLE_SPEED * flyAngle;
        }
        angles.x = Mathf.Clamp(angles.x, -Mathf.Abs(flyAngle), Mathf.Abs(flyAngle));
        angles.z = Mathf.Clamp(angles.z, -30, 30);
        transform.rotation = Quaternion.Euler(angles);
    }

    /// <summary>
    /// Keeps yaw and zeroes pitch and roll.
    /// </summary>
    public void ResetRotationX() {
        Vector3 angles = transform.rotation.eulerAngles;
        angles.x = 0;
        angles.z = 0;
        transform.rotation = Quaternion.Euler(angles);
    }

    public void FlyingEnd() {
    }
#endregion
}
