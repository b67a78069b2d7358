/*
 * Runs an animal's behaviour as a state machine over NavMeshAgent movement, animator calls and the
 * sound calls reached through componentManager. Each Set* method writes state, sets actionTime as
 * a countdown, clears the agent's path and switches the animation. The chase methods return early
 * while actionTime is above zero, and AttackTarget fires only once it is below zero. Movement goes
 * MoveToPoint or MoveToRandomPoint, then GetDestination builds a NavMeshPath, then SetDestination
 * stores it until FadeEnd or an ongoing walk applies it through SetPath. Swimming and underwater
 * animals instead move by DOTween, with per-frame rotation subscriptions kept in _disposable.
 */
using DG.Tweening;
using BelnoFen.Utility;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class AnimalController : MonoBehaviour {

    /// <summary>
    /// WALK means a path is stored but not yet given to the agent. WALKING means SetPath has
    /// applied it, so SetDestination can swap in a new path straight away.
    /// </summary>
    public enum AnimalState {
        IDLE,
        EAT,
        SLEEP,
        WALK,
        WALKING,
        FIND_TARGET,
        ATTACK_TARGET,
        DIE,
    }

    public AnimalComponentManager componentManager;
    public Transform TargetObject;
    protected float actionTime = 1f;
    private NPCTemplate _template;
    private NavMeshAgent _navAget;
    private AnimalAnimator _animator;

    protected Transform thisTrans;
    protected AnimalState state;

    /// <summary>
    /// stopDist mirrors the agent's stoppingDistance: 0 when wandering, and STOPPING_DISTANCE +
    /// TARGET_RADIUS when heading for a point.
    /// </summary>
    protected float dist, stopDist;
    /// <summary>
    /// Path built by GetDestination and held by SetDestination until SetPath hands it to the agent.
    /// </summary>
    protected NavMeshPath path;

    public float ATTACK_SPEED;
    public float SPEED_WALK;
    public float SPEED_RUN;
    public float STOPPING_DISTANCE;
    /// <summary>
    /// Extra reach for the current target. UpdateTargetRadius takes it from the target animal's
    /// stopping_distance and leaves it at 0 for other targets.
    /// </summary>
    public float TARGET_RADIUS = 0;
        
    public bool isDie;

    CompositeDisposable _disposable = new CompositeDisposable();

    /// <summary>
    /// Filled lazily from the AnimalObject's typeId when SetTemplate has not supplied one, and
    /// stays null if neither exists. SetIdle and AttackTarget read _template directly, so they need
    /// it filled first.
    /// </summary>
    protected NPCTemplate template {
        get {
            if (_template == null) {
                var animal = GetComponent<AnimalObject>();
                if (animal != null) {
                    _template = ParseObjects.instance.npcs.GetTemplateById(animal.typeId);
                }
            }
            return _template;
        }
        set {
            _template = value;
        }
    }

    protected NavMeshAgent navAget {
        get {
            if (_navAget == null) {
                _navAget = GetComponent<NavMeshAgent>();
            }
            return _navAget;
        }
    }

    [HideInInspector]
    public AnimalAnimator animator {
        get {
            if (_animator == null) {
                _animator = GetComponent<AnimalAnimator>();
            }
            return _animator;
        }
    }

    /// <summary>
    /// Sum of squares, not the square of the sum. For example, STOPPING_DISTANCE 2 and
    /// TARGET_RADIUS 1 give 4 + 1 = 5, not 9.
    /// </summary>
    public float stoppingDistanceSqr { get { return STOPPING_DISTANCE * STOPPING_DISTANCE + TARGET_RADIUS * TARGET_RADIUS; } }

    /// <summary>
    /// Copies stopping distance and walk/run speeds from the template and sizes the autoTarget
    /// trigger sphere to danger_distance. AnimalObject.Start calls this once the template is found.
    /// </summary>
    public virtual void SetTemplate(NPCTemplate template) {
        this.template = template;
        STOPPING_DISTANCE = template.properties.stopping_distance;
        if (componentManager != null) {
            componentManager.autoTarget.SetRadius(template.properties.danger_distance);
        }
        SPEED_WALK = template.stats.walk_speed;
        SPEED_RUN = template.stats.run_speed;
    }

    /// <summary>
    /// Clearing isDie lets a re-enabled object act again. thisTrans is cached here and
    /// GetDestination reads it, so the object must have been enabled before any move.
    /// </summary>
    public virtual void OnEnable() {
        isDie = false;
        thisTrans = transform;
    }

    public virtual void OnDisable() {
        _disposable.Clear();
    }
    
    /// <summary>
    /// Agent speed is run_speed times mulSpeed, e.g. 4 × 1.5 = 6. Resetting actionTime to 1 means a
    /// new path is built only once per countdown, not on every call.
    /// </summary>
    protected virtual void WalkToTarget(float mulSpeed = 1f) {
        if (actionTime > 0) return;

        actionTime = 1;
        navAget.enabled = true;
        componentManager.snd.SetRun(true);
        navAget.speed = template.stats.run_speed * mulSpeed;
        MoveToPoint(TargetObject.transform.position);
    }

    /// <summary>
    /// Swimmers bypass the agent. Within STOPPING_DISTANCE the tween and rotation are cancelled and
    /// the animal idles, even while actionTime is still running.
    /// </summary>
    protected virtual void WalkToTargetInWater() {
        float distance = Vector3.Distance(TargetObject.position, transform.position);
        if (distance < STOPPING_DISTANCE) {
            _disposable.Clear();
            transform.DOKill();
            SetIdle();
            return;
        }

        if (actionTime > 0) return;

        // The old tween and rotation subscription are cancelled so they don't run alongside the
        // new ones.
        _disposable.Clear();
        transform.DOKill();

        actionTime = 1;
        navAget.enabled = false;
        componentManager.snd.SetRun(true);
        // Duration of distance / run_speed keeps the pace at run speed, e.g. 12 units at run_speed
        // 4 takes 3 s. The end point is captured now, so a moving target is re-aimed only on a
        // later call.
        transform.DOMove(TargetObject.position, distance / template.stats.run_speed).SetEase(Ease.Linear).Play();
        Quaternion lookRotation = Quaternion.LookRotation(TargetObject.position - transform.position);
        // Each frame this turns by a deltaTime fraction toward the direction captured above,
        // easing in rather than snapping. The subscription lives until _disposable is cleared.
        Observable.EveryUpdate().Subscribe(_ => {
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime);
        }).AddTo(_disposable);
    }

    public virtual void WalkFromTarget(Vector3 SpawnPoint, int uniqueId) {
        componentManager.snd.SetRun(true);
        navAget.speed = template.stats.run_speed;
        MoveToRandomPoint(SpawnPoint, uniqueId);
    }

    /// <summary>
    /// Attacks only when the target is within _attackAngle of facing and actionTime is below zero.
    /// Otherwise it turns toward the target over angle / _attackAngle seconds, so 90 degrees off
    /// gives a 3 s turn.
    /// </summary>
    public void AttackTarget() {
        float angle = MyUtils.AngleAroundAxisZ(transform.forward, TargetObject.transform.position - transform.position);
        angle = Math.Abs(angle);

        if (_template.tame.canUnderwater) {
            _attackAngle = 30;
        } else {
            _attackAngle = 30;
        }

        if (angle < _attackAngle) {
            if (actionTime < 0) {
                SetAttack();
            }
        } else {
            Vector3 relativePos = TargetObject.transform.position;
            // Using the animal's own height keeps the turn to yaw, so it doesn't tilt toward a
            // higher or lower target.
            relativePos.y = transform.position.y;
            transform.DOPause();
            transform.DOLookAt(relativePos, angle / _attackAngle);
        }
    }

    public void MoveToRandomPoint(Vector3 SpawnPoint, int uniqueId) {
        // A stopping distance of 0 makes the agent go all the way to the random point.
        navAget.stoppingDistance = stopDist = 0;
        var path = GetRandomDestination(SpawnPoint, uniqueId);
        SetDestination(path);
    }

    public void MoveToPoint(Vector3 targetPos) {
        // Stops short by the animal's reach plus the target's radius.
        navAget.stoppingDistance = stopDist = STOPPING_DISTANCE + TARGET_RADIUS;
        var path = GetDestination(targetPos);
        SetDestination(path);
    }

    /// <summary>
    /// A null path (target already close or no reachable point) or an off-mesh agent sends the
    /// animal to idle. When not yet WALKING, the path waits in this.path until FadeEnd applies it.
    /// </summary>
    public void SetDestination(NavMeshPath newPath) {
        if (!navAget.isOnNavMesh || newPath == null) {
            SetIdle();
            return;
        }

        this.path = newPath;

        if (state == AnimalState.WALKING) { 
            SetPath();
        }else{
            state = AnimalState.WALK;
            animator.SetWalk();
            animator.UpdateAnimator();
        }
    }
   
    public void SetSleep() {
        componentManager.snd.SetMove(false);
        state = AnimalState.SLEEP;
        // Random.Range with int arguments excludes the maximum, so this gives a whole number from
        // 5 to 9.
        actionTime = Random.Range(5, 10);
        ResetPath();
        animator.SetSleep();
        animator.UpdateAnimator();
    }

    public void SetEat() {
        if (componentManager != null) {
            componentManager.snd.SetMove(false);
        }
        state = AnimalState.EAT;
        actionTime = Random.Range(5, 10);
        ResetPath();
        animator.SetEat();
        animator.UpdateAnimator();
    }
    
    public void SetFindTarget() {
        if (componentManager.snd != null) {
            componentManager.snd.FindTarget();
            componentManager.snd.SetMove(false);
        }
        state = AnimalState.FIND_TARGET;
        // Int range with exclusive maximum: 3 or 4 seconds.
        actionTime = Random.Range(3, 5);
        ResetPath();
        animator.SetFindTarget();
        animator.UpdateAnimator();
    }
    
    /// <summary>
    /// Returns false without changing state when there is no line of sight. The cooldown is set
    /// later in OnAttackStart, not here.
    /// </summary>
    public virtual bool SetAttack() {
        if (!CheckCanAttack()) {
            Debug.Log("不再攻击了");
            return false;
        }
        state = AnimalState.ATTACK_TARGET;
        ResetPath();
        animator.SetAttack();
        animator.UpdateAnimator();
        return true;
    }

    private float _attackAngle;

    /// <summary>
    /// The cooldown comes from the current clip length, so the next attack waits at least that
    /// long.
    /// </summary>
    public virtual void OnAttackStart() {
        ATTACK_SPEED = animator.GetClipLenght();
        actionTime = GetAttackDelay();
        if (componentManager.snd != null) {
            componentManager.snd.Attack();
            componentManager.snd.SetMove(false);
        }
    }

    /// <summary>
    /// Skipped once dead so the death animation is not replaced by idle.
    /// </summary>
    public virtual void OnAttack() {
        if (!isDie) {
            animator.SetIdle();
            animator.UpdateAnimator();
        }
    }

    //Проверка, можно ли попасть во врага из текущей позиции преследования
    public bool CheckCanAttack() {
        if (TargetObject == null)
            return false;

        // Underwater animals skip the line-of-sight test.
        if (template.tame.canUnderwater) {
            return true;
        }

        // Both ends are raised by half STOPPING_DISTANCE along each object's up axis. Any hit
        // along the segment that is not Player, the target's tag or Water blocks the attack.
        Vector3 from = transform.position + transform.up * STOPPING_DISTANCE / 2;
        Vector3 to = TargetObject.transform.position + TargetObject.transform.up * STOPPING_DISTANCE / 2;
        float dist = Vector3.Distance(from, to);
        Vector3 diff = to - from;
        RaycastHit[] hits = Physics.RaycastAll(from, diff, dist);
        foreach (var hit in hits) {
            if (!hit.collider.CompareTag("Player") && !hit.collider.CompareTag(TargetObject.tag) && !hit.collider.CompareTag("Water")) {
                Debug.Log("停止攻击的距离：" + STOPPING_DISTANCE + "范围内没有目标");
                return false;
            }
        }
        return true;
    }

    public void SetIdle() {
        if (componentManager != null && componentManager.snd != null) {
            componentManager.snd.Stand();
            componentManager.snd.SetMove(false);
        }
        state = AnimalState.IDLE;

        // Swimmers get only a 0.1 s idle. Their tweens and subscriptions are cancelled and the
        // agent, which WalkToTargetInWater turned off, is re-enabled. Other animals idle 5 to 9 s.
        if (_template.tame.canUnderwater || _template.tame.canSwim) {
            transform.DOKill();
            _disposable.Clear();
            actionTime = 0.1F;
            navAget.enabled = true;
        }
        else {
            actionTime = Random.Range(5, 10);
        }

        ResetPath();
        animator.SetIdle();
        animator.UpdateAnimator();
    }
    

    /// <summary>
    /// Sets isDie so OnAttack and AnimalsAutoTarget.GetTaret treat the animal as dead. DOPause
    /// pauses running tweens rather than killing them.
    /// </summary>
    public virtual void SetDie() {
        if (componentManager.snd != null) {
            componentManager.snd.Death();
            componentManager.snd.SetMove(false);
        }
        
        isDie = true;
        state = AnimalState.DIE;
        _disposable.Clear();
        transform.DOPause();
        ResetPath();
        animator.SetDie();
        animator.UpdateAnimator();

        if (template.tame.canUnderwater || template.tame.canSwim) {
            navAget.enabled = false;
            // Water animals sink 50 units over 5 s after a 2 s delay, with the agent disabled
            // first.
            transform.DOMoveY(transform.position.y - 50, 5).SetDelay(2).SetEase(Ease.Linear).Play();
        }
    }
    
    /// <summary>
    /// Applies the path stored by SetDestination; in any state other than WALK it does nothing.
    /// </summary>
    public void FadeEnd() {
        if (state == AnimalState.WALK) {
            state = AnimalState.WALKING;
            SetPath();
        }
    }

    public void PlayWingSND() {
        if (componentManager.snd != null)
            componentManager.snd.Wings();
    }

    public void SetTarget(Transform targ) {
        TargetObject = targ;
        UpdateTargetRadius();
    }

    /// <summary>
    /// Recomputed on every target change so MoveToPoint and stoppingDistanceSqr use the new
    /// target's size.
    /// </summary>
    public void UpdateTargetRadius() {
        TARGET_RADIUS = 0;
        if (TargetObject != null) {
            var animal = TargetObject.GetComponent<AnimalObject>();
            if (animal) {
                TARGET_RADIUS = animal.template.properties.stopping_distance;
            }
        }
    }

    protected void SetPath() {
        // If the agent is off the mesh or rejects the path, the animal falls back to idle.
        if (navAget.isOnNavMesh && navAget.SetPath(path)) {
            componentManager.snd.SetMove(true);
            navAget.Resume();
        }
        else {
            SetIdle();
        }
    }

    protected void ResetPath() {
        // The agent can reset a path only while it is on a NavMesh.
        if (navAget.isOnNavMesh) {
            navAget.ResetPath();
        }
    }

    protected NavMeshPath GetDestination(Vector3 targetPos) {
        // Too close to the target returns null, which SetDestination treats as arrival and turns
        // into idle.
        if (MyUtils.getDistanceXZ(targetPos, thisTrans.position) < stoppingDistanceSqr) {
            return null;            
        }
        
        NavMeshPath path = new NavMeshPath();

        // -1 allows every area. canBottom overrides canSwim when both are set, and 1 << index
        // turns the area number into the bit mask SamplePosition expects.
        int mask = -1;
        if (template.tame.canUnderwater) {
            mask = 1 << NavMesh.GetAreaFromName("Water");
        }
        else {
            if (template.tame.canSwim) {
                mask = 1 << NavMesh.GetAreaFromName("OnWater");
            }
            if (template.tame.canBottom) {
                mask = 1 << NavMesh.GetAreaFromName("Dno");
            }
        }
        // Snaps the target to the nearest allowed NavMesh point within spawn_radius before asking
        // the agent for a path to it.
        if (NavMesh.SamplePosition(targetPos, out var hit, template.properties.spawn_radius, mask) &&
            navAget.isOnNavMesh && navAget.CalculatePath(hit.position, path)) {
            return path;
        }
        return null;
    }
    
    public float GetAttackDelay() {
        // Clip length plus NPC_ATTACK_DELAY / 1000, rounded up to whole seconds. A 1.2 s clip with
        // 500 gives ceil(1.7) = 2.
        return Mathf.Ceil(ATTACK_SPEED + ParseObjects.instance.defaultValue.NPC_ATTACK_DELAY / 1000f);
    }

    /// <summary>
    /// Tries up to 10 random points within spawn_radius of SpawnPoint. After that it tries the
    /// target's position (only when already near spawn and holding a target), then SpawnPoint
    /// itself. Last, it logs a warning and returns null so SetDestination idles.
    /// </summary>
    public NavMeshPath GetRandomDestination(Vector3 SpawnPoint, int uniqueId) {
        NavMeshPath path = new NavMeshPath();
        for (int i = 0; i < 10; i++) {
            Vector3 targetPos = SpawnPoint + Random.insideUnitSphere * template.properties.spawn_radius;
            path = GetDestination(targetPos);
            if (path != null) return path;
        }

        if (MyUtils.getDistanceXZ(SpawnPoint, thisTrans.position) < stoppingDistanceSqr && TargetObject != null) {
            path = GetDestination(TargetObject.transform.position);
            if (path != null) return path;
        }
        path = GetDestination(SpawnPoint);
        if (path != null) return path;

        Debug.LogWarning("RandomDestination not found: " + template.name + " " + uniqueId);
        return null;
    }

}
