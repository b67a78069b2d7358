/*
 * Lets the player pick a nearby object, by tapping it or by auto-targeting, and turns
 * action-button presses into gathering, attacking, shooting, looting or opening buildings. A tap
 * or auto-target sets selectObject, and CheckAll classifies it into checkResult and the button
 * icon. BtnActionClick then chooses an action from checkResult and stores its type and duration
 * through ActionStartInit. ActionStart runs the cooldown, ActionEvent applies the effect and
 * ActionEnd frees the button. Repeating timers and world-event listeners, set up in OnEnable and
 * removed in OnDisable, drop the selection when it despawns or goes out of reach.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PanelInteraction : MonoBehaviour
{
    /// <summary>
    /// Used both as the interval of every repeating timer here and as the step UpdateActionCD adds
    /// to the elapsed time, so the cooldown fill tracks real time only while the two stay equal.
    /// </summary>
    private const float WAIT_TIME = 0.1f;

    [SerializeField] public GameObject[] SwimmingActive;

    [SerializeField] public GameObject[] GroundAvtive;

    public bool isShow;
    /// <summary>
    /// Held state of the action button; while true, AutoTargetRepeating calls BtnActionClick every
    /// WAIT_TIME.
    /// </summary>
    public bool btnActionIsDown = false;
    /// <summary>
    /// Set by ActionStart and cleared by ActionEnd; BtnActionClick ignores presses in between.
    /// </summary>
    public bool isBusy;
    public JoystickController joystick;
    public Button btnAction;
    public Sprite spHand;
    public Sprite spAxe;
    public Sprite spKirk;
    public Sprite spSword;
    public Sprite spSwordAttack;
    public Sprite spBowShoot;
    public Sprite spDropbox;
    public Sprite spSavePoint;
    public Sprite spPlayerChest;
    public Sprite spCraftPlaceFire;
    public Image imgActionCD;//动作图标CD时间显示
    private Image imgAction;//动作图标
    private Transform player;//玩家对象
    /// <summary>
    /// Transform the next action targets; the typed references below are derived from it by
    /// CheckAll and reset together by ClearSelectObject.
    /// </summary>
    private Transform selectObject;//选中对象
    private UniqueObject _uniqueObject;//资源对象
    private ResourcesTemplate _selectResource;//资源对象
    private SavePoint savePoint;
    private PlayerChest playerChest;
    private CraftPlace craftPlace;

    private DropboxController dropboxController;

    /// <summary>
    /// Duration of the current action in seconds, set by ActionStartInit and read by ActionStart
    /// and UpdateActionCD.
    /// </summary>
    private float delay;
    private float time;
    /// <summary>
    /// Category found by CheckAll; BtnActionClick dispatches on it first, so typed references left
    /// over from an earlier selection are not acted on.
    /// </summary>
    private CheckResult checkResult;

    /// <summary>
    /// Each listener, timer and virtual axis set up here is torn down in OnDisable, so keep the two
    /// methods matched when adding one.
    /// </summary>
    private void OnEnable()
    {
        isShow = true;
        // InRange returns false and CheckDistanceRepeating does nothing while this cached player
        // is null.
        player = SceneIsland.instance.player;
        InvokeRepeating("AutoTargetRepeating", WAIT_TIME, WAIT_TIME);
        InvokeRepeating("CheckDistanceRepeating", WAIT_TIME, WAIT_TIME);
        Events.instance.AddListener<EventResourceDespawn>(ActionResourceDespawn);
        Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.AddListener<EventItemEqip>(ActionEqipItem);
        Events.instance.AddListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.AddListener<EventBuildingDespawn>(BuildingDespawnListener);
        Events.instance.AddListener<EventDropItemDestroy>(DropItemDestroyEventListener);
        CreateVirtualAxes();
    }

    private void OnDisable() {
        isShow = false;
        CancelInvoke("AutoTargetRepeating");
        CancelInvoke("CheckDistanceRepeating");
        Events.instance.RemoveListener<EventResourceDespawn>(ActionResourceDespawn);
        Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.RemoveListener<EventItemEqip>(ActionEqipItem);
        Events.instance.RemoveListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.RemoveListener<EventBuildingDespawn>(BuildingDespawnListener);
        Events.instance.RemoveListener<EventDropItemDestroy>(DropItemDestroyEventListener);
        DestroyVirtualAxes();
    }

    /// <summary>
    /// Reacts only when the despawned object is the selected one, matched by uniqueId; removing it
    /// from the auto-target list keeps AutoTargetRepeating from choosing it again.
    /// </summary>
    private void ActionResourceDespawn(EventResourceDespawn res) {
        if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId) {
            SceneIsland.instance.playerAutoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
    }

    private void ActionAnimalDespawn(EventAnimalDespawn res) {
        if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId) {
            SceneIsland.instance.playerAutoTarget.RemoveResource(selectObject);
            ClearSelectObject();
            // After ClearSelectObject the selection is null, so CheckAll only clears again and
            // returns false.
            CheckAll();
        }
    }

    private void ActionEqipItem(EventItemEqip arg) {
        CheckAll();
    }

    void DropItemDestroyEventListener(EventDropItemDestroy arg) {
        // A destroyed drop matters only if it is the selected dropbox, compared by id.
        if(dropboxController!=null && arg.id == dropboxController.id) {
            ClearSelectObject();
            CheckAll();
        }
    }

    void BuildingSpawnListener(EventBuildingSpawn arg) {
        // Any building change drops the selection, whichever building it was.
        ClearSelectObject();
        CheckAll();
    }

    void BuildingDespawnListener(EventBuildingDespawn arg) {
        ClearSelectObject();
        CheckAll();
    }
    
    //点击
    public void OnPointerDown(PointerEventData eventData) {
        // In build mode the tap is forwarded to the build script and never selects anything.
        if (joystick.isBuild) {
            joystick.buildScript.OnPointerDown(eventData);
        }
        else {
            RaycastHit hit = new RaycastHit();
            // A tap that hits no collider leaves the current selection untouched.
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(eventData.position), out hit)) {
                return; //射线没有选中3d对象
            }
            // A tapped object that fails InRange also clears the previous selection.
            if (!InRange(hit.transform)) {
                ClearSelectObject();
                return;
            }
            // Tapping the already selected object performs its action; tapping anything else only
            // selects and classifies it.
            if (this.selectObject != null && this.selectObject.Equals(hit.transform)) {
                this.BtnActionClick();
            }
            else {
                this.selectObject = hit.transform;
                CheckAll();

            }
        }
    }

    /// <summary>
    /// Tries each check in a fixed order (animal, resource, dropbox, save point, chest, craft
    /// place), and the first match wins. A successful check sets checkResult and the icon; if none
    /// matches, the selection is dropped and false is returned.
    /// </summary>
    public bool CheckAll() {
        if (this.selectObject == null) {
            ClearSelectObject();
            return false;
        }
        // Cleared before the checks because the resource branch of BtnActionClick requires
        // dropboxController to be null.
        this.dropboxController = null;
        if (CheckAnimal()) {
            return true;
        }
        if (CheckResource()) {
            return true;
        }
        if (CheckDropboxObject()) {
            return true;
        }
        if (CheckSavePoint()) {
            return true;
        }
        if (CheckPlayerChest()) {
            return true;
        }
        if (CheckCraftPlace()) {
            return true;
        }
        ClearSelectObject();
        return false;
    }

    //检查资源：植物  可采集的其它资源 
    private bool CheckResource() {
        // Needs the Resources tag, a ResourceObject and a template for its typeId, whose weapon
        // type picks the icon. Any other weapon type returns false; the later checks need other
        // tags, so CheckAll then clears the selection.
        if (!this.selectObject.CompareTag("Resources")) {
            return false;
        }
        _uniqueObject = this.selectObject.GetComponent<ResourceObject>();
        if (_uniqueObject == null) {
            return false;
        }
        _selectResource = ParseObjects.instance.resources.GetResource(_uniqueObject.typeId);
        if (_selectResource == null) {
            return false;
        }
        if (_selectResource.type == WeaponType.Hand) {
            checkResult = CheckResult.Resource;
            this.SetActionImage(this.spHand);
            return true;
        }
        else if (_selectResource.type == WeaponType.Pick) {
            checkResult = CheckResult.Resource;
            this.SetActionImage(this.spKirk);
            return true;
        }

        else if (_selectResource.type == WeaponType.Axe) {
            checkResult = CheckResult.Resource;
            this.SetActionImage(this.spAxe);
            return true;
        }
        return false;
    }
    //检查动物：Enemy 
    private bool CheckAnimal() {
        // _selectResource is nulled because BtnActionClick takes the animal branch only when it is
        // null and _uniqueObject is set.
        if (!this.selectObject.CompareTag("Animals")) {
            return false;
        }
        _uniqueObject = this.selectObject.GetComponent<AnimalObject>();
        if (_uniqueObject == null) {
            return false;
        }
        _selectResource = null;
        checkResult = CheckResult.Animal;
        this.SetActionImage(this.spSwordAttack);
        return true;
    }

    //检查可交互的drop物体
    private bool CheckDropboxObject() {
        // Requires both the tag and the component; the component's id later looks up the loot in
        // MyPlayer.instance.dropBox.
        if (!this.selectObject.CompareTag("DropboxController")) {
            return false;
        }
        dropboxController = this.selectObject.GetComponent<DropboxController>();
        if (dropboxController == null) {
            return false;
        }

        checkResult = CheckResult.DropboxObject;
        this.SetActionImage(this.spDropbox);
        return true;
    }

    //可设置保存点
    private bool CheckSavePoint() {
        // Save point, chest and craft place share the House tag and are told apart by component.
        // CheckAll tries the save point first, so a House carrying several of these acts as a save
        // point.
        if (!this.selectObject.CompareTag("House")) {
            return false;
        }
        savePoint = this.selectObject.GetComponent<SavePoint>();
        if (savePoint == null) {
            return false;
        }

        checkResult = CheckResult.SavePoint;
        this.SetActionImage(this.spSavePoint);
        return true;

    }

    private bool CheckPlayerChest() {
        if (!this.selectObject.CompareTag("House")) {
            return false;
        }
        playerChest = this.selectObject.GetComponent<PlayerChest>();
        if (playerChest == null) {
            return false;
        }

        checkResult = CheckResult.PlayerChest;
        this.SetActionImage(this.spPlayerChest);
        return true;

    }

    private bool CheckCraftPlace() {
        if (!this.selectObject.CompareTag("House")) {
            return false;
        }
        craftPlace = this.selectObject.GetComponent<CraftPlace>();
        if (craftPlace == null) {
            return false;
        }

        checkResult = CheckResult.CraftPlace;
        this.SetActionImage(this.spCraftPlaceFire);
        return true;

    }

    //按下按钮 
    public void BtnActionDown() {
        this.btnActionIsDown = true;
    }
    //抬起按钮
    public void BtnActionUp() {
        this.btnActionIsDown = false;
    }
    //按键  
    public void BtnActionClick() {
        // Presses are dropped while an action runs, in build mode, during a weapon switch, at the
        // MountUp tutorial step, or while the character is neither grounded, in water nor on
        // water.
        if (this.isBusy) {
            return;
        }
        if (joystick.isBuild) {
            return;
        }
        if (SceneIsland.instance.thirdPersonCharacter.isSwitchingWeapon) {
            return;
        }

        if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == Survival.Interface.Game.Tutorial.DinoQuestTutorialStep.MountUp) {
            return;
        }

        if (!SceneIsland.instance.thirdPersonCharacter.isGrounded &&
            !SceneIsland.instance.thirdPersonCharacter.inWater &&
            !SceneIsland.instance.thirdPersonCharacter.onWater) {
            return;
        }

        if (this.checkResult == CheckResult.Animal &&
            this._selectResource == null &&
            this._uniqueObject != null) {
            // Animal attacks last for the ATTACK_SPEED stat, which ActionStartInit reads as
            // milliseconds.
            this.ActionStartInit(EnumInteractionAction.ANIMAL_ATTACK, MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_SPEED));
            UserControlPerson.instance.m_Character.AttackButtonClick();
            return;
        }
        if (this.checkResult == CheckResult.Resource &&
            this.dropboxController == null &&
            this._selectResource != null &&
            this._uniqueObject != null) {
            // Tool resources play an attack at collect speed if the player can gather them with
            // the current weapon, otherwise RESOURCE_ATTACK_OTHER at attack speed. Hand resources
            // are taken with the action animation and a pickup sound.
            if (this._selectResource.type != WeaponType.Hand) {
                if (MyPlayer.instance.CanGatherWithWeapon(this._selectResource)) {
                    this.ActionStartInit(EnumInteractionAction.RESOURCE_ATTACK, ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED);
                }
                else {
                    this.ActionStartInit(EnumInteractionAction.RESOURCE_ATTACK_OTHER, MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_SPEED));
                }
                UserControlPerson.instance.m_Character.AttackButtonClick();
                return;
            }
            else {
                this.ActionStartInit(EnumInteractionAction.RESOURCE_TAKE, ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED);
                PlayerSound.PlayerResourcesTake();
                UserControlPerson.instance.m_Character.ActionButtonClick();
                return;
            }
        }
        if (this.checkResult == CheckResult.DropboxObject &&
            this.dropboxController != null) {
            // Opens the loot for the selected drop's id; this and the building branches below
            // start no cooldown.
            WorldEvents.LootOpenBox(MyPlayer.instance.dropBox.Get(this.dropboxController.id));
            return;
        }
        if (this.checkResult == CheckResult.PlayerChest &&
           this.playerChest != null) {
            this.playerChest.Open();
            return;
        }
        
        if (this.checkResult == CheckResult.SavePoint &&
            this.savePoint != null) {
            WorldEvents.SaveBedPosition();
            return;
        }
        if (this.checkResult == CheckResult.CraftPlace &&
            this.craftPlace != null) {
            this.craftPlace.Open();
            return;
        }
        ActionEmpty();//全未获取到对应type 则使用当前武器攻击
    }

    //未获取到对象时，使用当前武器攻击
    private void ActionEmpty() {
        // Shoots only when a shooting weapon is equipped and ShootController allows an attack;
        // otherwise it swings ATTACK_FREE at collect speed. ClearSelectObject uses the same test
        // to choose the icon.
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped() || !ShootController.instance.CanAttack()) {
            this.ActionStartInit(EnumInteractionAction.ATTACK_FREE, ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED);
            UserControlPerson.instance.m_Character.AttackButtonClick();
            return;
        }
        else {
            this.ActionStartInit(EnumInteractionAction.SHOOT, MyPlayer.instance.GetShootingWeaponStat(StatEnum.ATTACK_SPEED));
            UserControlPerson.instance.m_Character.AttackDistanceButtonClick();
        }
    }

    //行为初始化
    private void ActionStartInit(EnumInteractionAction actionType, float delayMsec) {
        // Only records the action; the cooldown starts in ActionStart. delayMsec is in
        // milliseconds, so 800 becomes a delay of 0.8 seconds.
        MyPlayer.instance.actionType = actionType;
        this.delay = delayMsec / 1000.0f;
    }

    //行为开始
    public void ActionStart() {
        // Relies on ActionStartInit having stored the delay and action type for this action. It
        // locks the button, fills the cooldown image and schedules ActionEnd after the delay.
        this.isBusy = true;
        EnumInteractionAction actionType = MyPlayer.instance.actionType;
        this.time = 0.0f;
        this.imgActionCD.fillAmount = 1.0f;
        this.Invoke("ActionEnd", this.delay);
        this.InvokeRepeating("UpdateActionCD", WAIT_TIME, WAIT_TIME);
        if (actionType == EnumInteractionAction.ANIMAL_ATTACK ||
            actionType == EnumInteractionAction.RESOURCE_ATTACK ||
            actionType == EnumInteractionAction.RESOURCE_ATTACK_OTHER ||
            actionType == EnumInteractionAction.ATTACK_FREE) {
            // Only melee-style actions flag the attack animation; RESOURCE_TAKE and SHOOT leave it
            // unset.
            UserControlPerson.instance.m_Character.SetInAttackAnim(true, this.delay);
        }
    }


    public void ActionEvent() {
        // Applies the stored action's effect, then resets the type to NONE so a repeated call for
        // the same action does nothing. For SHOOT and ATTACK_FREE only the reset happens here.
        EnumInteractionAction actionType = MyPlayer.instance.actionType;
        if (actionType == EnumInteractionAction.ANIMAL_ATTACK) {
            this.AttackAnimal();
        }
        else if (actionType == EnumInteractionAction.RESOURCE_ATTACK
            || actionType == EnumInteractionAction.RESOURCE_ATTACK_OTHER
            || actionType == EnumInteractionAction.RESOURCE_TAKE) {
            this.ResourceGather();
        }
        MyPlayer.instance.actionType = EnumInteractionAction.NONE;
    }

    //行为结束
    private void ActionEnd() {
        // The fill is forced to 0 because ticks land on multiples of WAIT_TIME. With a delay of
        // 0.25, the ticks at 0.1 and 0.2 leave the fill at about 0.2 when this runs.
        this.CancelInvoke("UpdateActionCD");
        this.isBusy = false;
        this.imgActionCD.fillAmount = 0.0f;
    }

    //资源采集
    private void ResourceGather() {
        // Does nothing if the selection was cleared between the press and this call, for example
        // by a despawn event.
        if (this._uniqueObject == null || this._selectResource == null) {
            return;
        }
        WeaponType res = this._selectResource.type;
        // Only axe and pick resources play a per-hit sound; hand resources already played their
        // take sound at the press.
        if (res == WeaponType.Axe || res == WeaponType.Pick) {
            PlayerSound.PlayerResourcesAction(this._selectResource.type);
        }        
        MyPlayer.instance.ResourceGather(this._uniqueObject, this._selectResource);
    }

    //攻击动物
    private void AttackAnimal() {
        // Switches the music to battle mode on every hit, then passes the selected object to
        // MyPlayer.PlayerAttackAnimals.
        PlayerSound.PlayerAttackAnimal();
        MusicController.instance.SetMusicTypeBATTLE();
        MyPlayer.instance.PlayerAttackAnimals(this._uniqueObject);
    }

    //辅助-设置行为图标
    private void SetActionImage(Sprite sp) {
        // The button's Image is looked up once and cached; if the button has no Image, the icon
        // stays unchanged.
        if (this.imgAction == null) {
            this.imgAction = this.btnAction.GetComponent<Image>();
        }
        if (this.imgAction != null) {
            this.imgAction.sprite = sp;
        }
    }

    //辅助-清理选中的Object数据
    private void ClearSelectObject() {
        // Resets every reference derived from the selection, so no branch of BtnActionClick can
        // act on it.
        this.checkResult = CheckResult.None;
        this.selectObject = null;
        this._selectResource = null;
        this._uniqueObject = null;
        this.dropboxController = null;
        this.savePoint = null;
        this.playerChest = null;
        this.craftPlace = null;

        // With no target, the icon shows what an empty press would do: bow when a shooting weapon
        // can fire, sword otherwise.
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped() || !ShootController.instance.CanAttack()) {
            this.SetActionImage(this.spSword);
        }
        else {
            this.SetActionImage(this.spBowShoot);
        }
    }

    //远程检查选中对象是否在范围内
    private void CheckDistanceRepeating() {
        // Runs every WAIT_TIME and drops the selection as soon as it fails InRange, for example
        // when the player walks away or the line of sight is blocked.
        if (this.selectObject != null && this.player != null) {
            if (!InRange(this.selectObject)) {
                this.ClearSelectObject();
            }
        }
    }
    /// <summary>
    /// Kind of object CheckAll found; None means no selection, and BtnActionClick then falls back
    /// to ActionEmpty.
    /// </summary>
    public enum CheckResult
    {
        None,
        Animal,
        Resource,
        DropboxObject,
        SavePoint,
        PlayerChest,
        CraftPlace
    }

    /// <summary>
    /// 射线检测List可射线点
    /// </summary>
    /// <param name="targetObj">射线目标</param>
    /// <param name="selectTransform">选中的点</param>
    /// <param name="mult">沿选中点up方向的偏移量，0为脚下</param>
    private RaycastHit[] RayToTarget(Transform targetObj, Transform selectTransform, int mult)
    {
        // The ray starts 10 units above the player along its up axis and ends at the target point,
        // raised by mult along the selected object's up axis.
        Vector3 start = this.player.position + this.player.up * 10.0f;
        Vector3 end = targetObj.position + selectTransform.transform.up * mult ;
        float len = Vector3.Distance(start, end);
        // The cast is capped at the ATTACK_RANGE stat. With the start at (0,10,0) and a target at
        // (0,0,20), the distance is about 22.4; with a range of 5 only 5 units are cast, so the
        // target gets no hits.
        len = Mathf.Min(Vector3.Distance(start, end), MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_RANGE));
        // Becomes the ray's direction; its length is carried separately by len.
        end = end - start;
        Debug.DrawRay(start, end, Color.red);
        // Colliders on layers outside this list neither count as the target nor block it.
        int layermask = LayerMask.GetMask("Terrain", "NPC", "Buildings", "Resources", "StaticBig", "StaticSmall", "Default");
        RaycastHit[] ret = Physics.RaycastAll(new Ray(start, end), len, layermask);
        return ret;
    }
    //远程可被选中判断
    private bool InRange(Transform selectTransform)
    {
        // An object is reachable when a probe from above the player hits something with its tag,
        // and nothing but the player or that tag lies on the upper probe.
        if (selectTransform == null || this.player == null)
        {
            return false;
        }
        // A child named TargetObject, if present, is the aim point; otherwise the object's own
        // position is used.
        Transform selectTransformCenter = selectTransform.Find("TargetObject");
        if (selectTransformCenter == null) {
            selectTransformCenter = selectTransform;
        }
        float distance = Vector3.Distance(selectTransformCenter.position, this.player.position);
        // Two probes: one to the aim point itself and one 10 units higher along the object's up
        // axis.
        RaycastHit[] hitBottom = RayToTarget(selectTransformCenter, selectTransform, 0);
        RaycastHit[] hitTop = RayToTarget(selectTransformCenter, selectTransform, 10);
        //判断是否有前置对象 包含tag则 射线首对象
        if (!hitBottom.AsEnumerable().Where(q2 => { RaycastHit q = q2; return q.collider.CompareTag(selectTransform.tag); }).Any() && !hitTop.AsEnumerable().Where(q2 => { RaycastHit q = q2; return q.collider.CompareTag(selectTransform.tag); }).Any()) {
            // Neither probe hit a collider with the selected object's tag; any collider with that
            // tag satisfies the test, not only the selected one.
            return false;
        }
        // Only the upper probe is checked for blockers. Any hit that is neither the player nor
        // tagged like the target rejects it, whatever its order along the ray.
        foreach (var hit in hitTop) {
            if (!hit.collider.CompareTag("Player") && !hit.collider.CompareTag(selectTransform.tag)) {
                return false;
            }
        }
        return true;
    }

    private void UpdateActionCD() {
        // Example: with a delay of 0.5, the third tick sets time to about 0.3 and the fill to
        // about 0.4; ActionEnd at 0.5 resets it to 0.
        this.time += WAIT_TIME;
        this.imgActionCD.fillAmount = 1.0f - (this.time / this.delay);
    }

    private void AutoTargetRepeating() {
        // Holding the button repeats the press every WAIT_TIME. BtnActionClick returns while
        // isBusy, so a new action starts only after the previous one ends.
        if (this.btnActionIsDown)
        {
            this.BtnActionClick();
        }

        //自动目标 ：首先是选中的obj 靠近时发现此对象不攻击 而换其它对象 是不合理的

        if (MyGameManager.autoTarget) {
            Transform _t = null;
            // When something is already selected, the target only switches to the first reachable
            // animal in the auto-target list. If no entry is reachable, the method returns and the
            // selection stays.
            if (this.selectObject != null || (this._uniqueObject != null && this._selectResource != null)) {
                //判断可到达的resources,如果可打动物优先动物，否则暂不做切换
                var resourcesCanArraive = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(SceneIsland.instance.playerAutoTarget.Resources,i=> {
                    return InRange(i);
                }));
                if (resourcesCanArraive.Count <= 0)
                {
                    return;
                }

                foreach (var item in resourcesCanArraive)
                {
                    if (item.CompareTag("Animals"))
                    {
                        _t = item;
                        break;
                    }
                }
            }
            else {
                // With nothing selected, whatever the auto-target component returns becomes the
                // candidate.
                _t = SceneIsland.instance.playerAutoTarget.GetResource();
            }
            if (_t != null) {
                selectObject = _t;
                // CheckAll may still reject the candidate and clear it if it matches no check.
                CheckAll();
            }
        }
    }

    /// <summary>
    /// Water and ground modes toggle the same two object lists in opposite directions.
    /// </summary>
    public void OnWaterEnter()
    {
        foreach (var item in SwimmingActive)
        {
            item.SetActive(true);
        }
        foreach (var item in GroundAvtive)
        {
            item.SetActive(false);
        }
    }

    public void OnGroundEnter() {
        foreach (var item in SwimmingActive) {
            item.SetActive(false);
        }
        foreach (var item in GroundAvtive) {
            item.SetActive(true);
        }
    }

    public void OnWaterSwimming() {        
        // Acts on the first swimming control only, and First throws InvalidOperationException if
        // SwimmingActive is empty. The control becomes invisible and ignores pointer events until
        // UnderWaterSwimming restores it.
        SwimmingActive.First().GetComponent<EventTrigger>().enabled = false;
        SwimmingActive.First().GetComponent<Image>().color = Color.clear;
    }

    public void UnderWaterSwimming() {
        SwimmingActive.First().GetComponent<EventTrigger>().enabled = true;
        SwimmingActive.First().GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Created on each enable and removed on each disable; the move buttons write -1, 0 or 1 to it.
    /// </summary>
    CrossPlatformInputManager.VirtualAxis m_swimmingVirtualAxis;
    public const string SWIMMING_AXIS_NAME = "SwimmingVirtualAxis";

    private void CreateVirtualAxes() {
        m_swimmingVirtualAxis = new CrossPlatformInputManager.VirtualAxis(SWIMMING_AXIS_NAME);
        // Registered under SWIMMING_AXIS_NAME so other input code can read the value through
        // CrossPlatformInputManager.
        CrossPlatformInputManager.RegisterVirtualAxis(m_swimmingVirtualAxis);
    }

    private void DestroyVirtualAxes() {
        CrossPlatformInputManager.UnRegisterVirtualAxis(SWIMMING_AXIS_NAME);
        m_swimmingVirtualAxis.Remove();
    }

    public void BtnMoveUpPointerDown() {
        // Updates the local axis and pushes the same value to CrossPlatformInputManager; the
        // pointer-up handler writes 0 so the input stops on release.
        this.m_swimmingVirtualAxis.Update(1);
        CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, this.m_swimmingVirtualAxis.GetValue);
    }

    public void BtnMoveDownPointerDown() {
        this.m_swimmingVirtualAxis.Update(-1);
        CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, this.m_swimmingVirtualAxis.GetValue);
    }

    public void BtnMovePointerUp() {
        this.m_swimmingVirtualAxis.Update(0);
        CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, this.m_swimmingVirtualAxis.GetValue);
    }

    void OnApplicationFocus(bool focusStatus) {
        // Losing focus releases the held action button, so AutoTargetRepeating stops repeating
        // presses.
        if(!focusStatus)
            this.btnActionIsDown = false;
    }
}
