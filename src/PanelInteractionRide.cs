/*
 * Runs the control panel shown while the player rides a tamed pet. A tap on the screen is raycast
 * into the world, and a hit is kept as the selected target only if it is tagged "Animals", has an
 * AnimalObject and is within the pet's stopping distance. Tapping the same target again, or
 * holding the action button, asks the tame manager to attack. Three 0.1 s repeating jobs, started
 * in OnEnable and cancelled in OnDisable, pick auto-targets, refresh the movement buttons and drop
 * targets that leave range. ActionAttackStart and ActionEnd share the pet controller's isBusy flag
 * with BtnActionClick, so a new attack is refused until the cooldown ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Tutorial;
using UnityStandardAssets.CrossPlatformInput;

public class PanelInteractionRide : MonoBehaviour
{
    /// <summary>
    /// Set true in OnEnable and false in OnDisable.
    /// </summary>
    [HideInInspector]
    public bool isShow = false;
    /// <summary>
    /// Set and cleared by the action button's down and up handlers, and cleared when the app loses
    /// focus; while true, AutoTargetRepeating clicks the action button every 0.1 s.
    /// </summary>
    [HideInInspector]
    public bool btnActionIsDown = false;
    public GameObject btnMoveUp;
    public GameObject btnMoveDown;
    public GameObject btnRun;
    public Button btnUnSaddle;
    public Button btnAction;
    public Sprite spSword;
    public Sprite spSwordAttack;
    public Image imgActionCD;
    /// <summary>
    /// Cached from btnAction the first time SetActionImage runs.
    /// </summary>
    private Image imgAction;
    /// <summary>
    /// The transform chosen by a tap or by auto-targeting; null means no target, and the action
    /// button then shows spSword.
    /// </summary>
    private Transform selectObject = null;
    private UniqueObject _uniqueObject;

    /// <summary>
    /// Length of the current attack cooldown, and the time left in it, both in seconds; their ratio
    /// drives the cooldown fill image.
    /// </summary>
    private float delay;
    private float time = 0;

    /// <summary>
    /// Period of every repeating job in this panel, and the step by which the cooldown time is
    /// reduced.
    /// </summary>
    private const float WAIT_TIME = 0.1f;

    /// <summary>
    /// Name under which the up and down buttons publish a vertical movement axis to
    /// CrossPlatformInputManager.
    /// </summary>
    public const string FLYING_AXIS_NAME = "FlyingVirtualAxis";

    private CrossPlatformInputManager.VirtualAxis m_flyingVirtualAxis;
    #region UNITY FUNCTIONS
    void OnEnable()
    {
        isShow = true;
        // The axis has to be registered before the move buttons can write to it;
        // DestroyVirtualAxes unregisters it again on disable.
        CreateVirtualAxes();

        InvokeRepeating("AutoTargetRepeating", WAIT_TIME, WAIT_TIME);
        InvokeRepeating("UpdateBtnsStatus", WAIT_TIME, WAIT_TIME);
        InvokeRepeating("CheckDistance", WAIT_TIME, WAIT_TIME);

        // Listeners are added here and removed in OnDisable, so events reach this panel only while
        // it is shown.
        Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.AddListener<EventTamePetDie>(TamePetDieListener);
        
        UpdateBtnsStatus();
    }
    void OnDisable()
    {
        isShow = false;
        DestroyVirtualAxes();
        CancelInvoke("AutoTargetRepeating");
        CancelInvoke("UpdateBtnsStatus");
        CancelInvoke("CheckDistance");

        UpdateBtnsStatus();

        Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.RemoveListener<EventTamePetDie>(TamePetDieListener);
    }
    #endregion
    #region Events
    /// <summary>
    /// If the despawned animal is the current target, it is removed from the pet's auto-target list
    /// and the selection is cleared, so the pet is not left attacking an object that has gone.
    /// </summary>
    void ActionAnimalDespawn(EventAnimalDespawn res)
    {
        if (_uniqueObject != null)
            if (_uniqueObject.uniqueId == res.objectUniqueId)
            {
                SceneIsland.instance.tameManager.petController.componentManager.autoTarget.Remove(selectObject);
                ClearSelectObject();
            }
    }

    void TamePetDieListener(EventTamePetDie arg)
    {
        SceneController.instance.panelInteractionTame.PetDie();
    }
    #endregion  
    /// <summary>
    /// Runs every 0.1 s during a cooldown. With delay 1, fill drops 1, 0.9, 0.8 and so on, until
    /// ActionEnd sets it to 0.
    /// </summary>
    void UpdateActionCD()
    {
        time -= WAIT_TIME;
        imgActionCD.fillAmount = time / delay;
    }
    /// <summary>
    /// Raycasts the tap into the scene; a miss does nothing. A hit that is out of range clears the
    /// selection. A hit on the current target triggers an attack. Any other hit becomes the new
    /// target and is checked by CheckAll.
    /// </summary>
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        RaycastHit hit = new RaycastHit();

        if (!Physics.Raycast(Camera.main.ScreenPointToRay(eventData.position), out hit))
            return;

        if (!InRange(hit.transform))
        {
            ClearSelectObject();
            return;
        }

        if (selectObject != null)
        {
            if (selectObject.Equals(hit.transform))
            {
                BtnActionClick();
                return;
            }
        }
        selectObject = hit.transform;

        CheckAll();
    }
    /// <summary>
    /// Keeps selectObject only if it is a valid animal; otherwise the selection and its animal
    /// reference are reset.
    /// </summary>
    void CheckAll()
    {
        if (selectObject == null)
        {
            ClearSelectObject();
            return;
        }
        if (!CheckAnimal())
        {
            ClearSelectObject();
            return;
        }
    }

    /// <summary>
    /// On success, _uniqueObject holds the animal and the action button shows the attack sprite.
    /// </summary>
    bool CheckAnimal()
    {
        if (selectObject.tag.CompareTo("Animals") != 0)
            return false;
        _uniqueObject = selectObject.GetComponent<AnimalObject>();
        if (_uniqueObject == null)
            return false;
        SetActionImage(spSwordAttack);
        return true;
    }

    public void BtnActionDown()
    {
        btnActionIsDown = true;
    }
    public void BtnActionUp()
    {
        btnActionIsDown = false;
    }

    /// <summary>
    /// Does nothing while the previous attack's cooldown has the pet controller marked busy.
    /// </summary>
    public void BtnActionClick()
    {
        if (SceneIsland.instance.tameManager.petController.isBusy)
            return;

        SceneIsland.instance.tameManager.AttackButtonClick();
    }

    /// <summary>
    /// Aims the pet at the selected animal, or at nothing, and marks it busy for delay seconds.
    /// Earlier ActionEnd and UpdateActionCD calls are cancelled first, so a restarted attack gets a
    /// full, single cooldown.
    /// </summary>
    public void ActionAttackStart(float delay)
    {
        ActionEvent();
        SceneIsland.instance.tameManager.petController.isBusy = true;
        imgActionCD.fillAmount = 1;
        time = delay;
        this.delay = delay;
        CancelInvoke("ActionEnd");
        Invoke("ActionEnd", delay);
        CancelInvoke("UpdateActionCD");
        InvokeRepeating("UpdateActionCD", WAIT_TIME, WAIT_TIME);
    }

    void ActionEvent()
    {
        if (_uniqueObject != null)
        {
            SceneIsland.instance.tameManager.petController.SetTarget(_uniqueObject.transform);
        }
        else
        {
            SceneIsland.instance.tameManager.petController.SetTarget(null);
        }
    }
    /// <summary>
    /// Stops the fill updates and frees the pet controller for the next attack; the null check
    /// covers a controller that no longer exists.
    /// </summary>
    void ActionEnd()
    {
        CancelInvoke("UpdateActionCD");
        if (SceneIsland.instance.tameManager.petController != null)
            SceneIsland.instance.tameManager.petController.isBusy = false;
        imgActionCD.fillAmount = 0;
    }
    void SetActionImage(Sprite sp)
    {
        if (imgAction == null)
            imgAction = btnAction.GetComponent<Image>();
        if (imgAction != null)
            imgAction.sprite = sp;
    }
    void ClearSelectObject()
    {
        selectObject = null;
        _uniqueObject = null;
        SetActionImage(spSword);
    }
    /// <summary>
    /// Clears the target once it moves beyond the pet's stopping distance.
    /// </summary>
    void CheckDistance()
    {
        if (MyPlayer.instance.pet.IsInit && selectObject != null)
        {
            if (!InRange(selectObject))
            {
                ClearSelectObject();
            }
        }
    }
    /// <summary>
    /// Compares squared distances against the controller's stoppingDistanceSqr, which avoids a
    /// square root; it returns false when the pet is not initialised or the transform is null.
    /// </summary>
    bool InRange(Transform selectTransform)
    {
        if (!MyPlayer.instance.pet.IsInit || selectTransform == null)
            return false;
        return (selectTransform.transform.position - SceneIsland.instance.tameManager.Pet.transform.position).sqrMagnitude <= SceneIsland.instance.tameManager.petController.stoppingDistanceSqr;
    }
    /// <summary>
    /// When auto-targeting is on and nothing is selected, the pet is given the auto-target list's
    /// pick, and that pick becomes the selection only if it is in range.
    /// </summary>
    void AutoTargetRepeating()
    {
        if (btnActionIsDown)
            BtnActionClick();
        if (MyGameManager.autoTarget && selectObject == null)
        {
            SceneIsland.instance.tameManager.petController.SetTarget(SceneIsland.instance.tameManager.petController.componentManager.autoTarget.GetTaret());
            if (InRange(SceneIsland.instance.tameManager.petController.TargetObject))
            {
                selectObject = SceneIsland.instance.tameManager.petController.TargetObject;
                CheckAll();
            }
        }
    }
    /// <summary>
    /// Losing focus can swallow the button-up event, so the held state is cleared here to stop
    /// repeated attacks.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            btnActionIsDown = false;
        }
    }

    /// <summary>
    /// With canBottom set, both up and down are hidden and run is shown. Otherwise up is shown for
    /// fliers or in water, and down is shown when flying, when on water with underwater ability, or
    /// when in water. Run is hidden while a flier is flying, or in or on water. Unsaddling is
    /// blocked while flying.
    /// </summary>
    private void UpdateBtnsStatus()
    {
        bool canFly = MyPlayer.instance.pet.isRiding && MyPlayer.instance.pet.template != null && MyPlayer.instance.pet.template.tame.can_fly;
        bool canSwimInWater = MyPlayer.instance.pet.isRiding && (MyPlayer.instance.pet.template != null && MyPlayer.instance.pet.template.tame.canSwim);
        bool canSwimUnderWater = MyPlayer.instance.pet.isRiding && MyPlayer.instance.pet.template != null && MyPlayer.instance.pet.template.tame.canUnderwater;
        bool canBottom = MyPlayer.instance.pet.isRiding && MyPlayer.instance.pet.template != null && MyPlayer.instance.pet.template.tame.canBottom;
        bool isFly = MyPlayer.instance.pet.isRiding && SceneIsland.instance.tameManager.petController != null && SceneIsland.instance.tameManager.petController.isFly;
        bool inWater = MyPlayer.instance.pet.isRiding && SceneIsland.instance.tameManager.petController != null && SceneIsland.instance.tameManager.petController.inWater;
        bool onWater = MyPlayer.instance.pet.isRiding && SceneIsland.instance.tameManager.petController != null && SceneIsland.instance.tameManager.petController.onWater;

        if (canBottom)
        {
            btnMoveUp.SetActive(false);
            btnMoveDown.SetActive(false);
        }
        else
        {
            btnMoveUp.SetActive(canFly || inWater);
            btnMoveDown.SetActive(isFly && canFly || onWater && canSwimUnderWater || inWater);
        }

        if (!isFly || !canFly)
        {
            if (onWater || inWater)
            {
                btnRun.SetActive(false);
            }
            else
            {
                btnRun.SetActive(true);
            }

            if (canBottom)
                btnRun.SetActive(true);
        }
        else
        {
            btnRun.SetActive(false);
        }

        btnUnSaddle.interactable = !isFly;
    }

    #region Move
    /// <summary>
    /// The up, down and release buttons set the axis to 1, -1 and 0 and push that value to
    /// CrossPlatformInputManager under FLYING_AXIS_NAME.
    /// </summary>
    public void BtnMoveUpPointerDown()
    {
        m_flyingVirtualAxis.Update(1);
        CrossPlatformInputManager.SetAxis(FLYING_AXIS_NAME, m_flyingVirtualAxis.GetValue);
    }
    public void BtnMoveDownPointerDown()
    {
        m_flyingVirtualAxis.Update(-1);
        CrossPlatformInputManager.SetAxis(FLYING_AXIS_NAME, m_flyingVirtualAxis.GetValue);
    }
    public void BtnMovePointerUp()
    {
        m_flyingVirtualAxis.Update(0);
        CrossPlatformInputManager.SetAxis(FLYING_AXIS_NAME, m_flyingVirtualAxis.GetValue);
    }

    private void CreateVirtualAxes()
    {
        m_flyingVirtualAxis = new CrossPlatformInputManager.VirtualAxis(FLYING_AXIS_NAME);
        CrossPlatformInputManager.RegisterVirtualAxis(m_flyingVirtualAxis);
    }
    private void DestroyVirtualAxes()
    {
        CrossPlatformInputManager.UnRegisterVirtualAxis(FLYING_AXIS_NAME);
        m_flyingVirtualAxis.Remove();
    }
    #endregion

    /// <summary>
    /// Each of these movement-state callbacks refreshes the buttons at once, instead of waiting for
    /// the next 0.1 s update.
    /// </summary>
    public void OnWaterEnter()
    {
        UpdateBtnsStatus();
    }

    public void OnGroundEnter()
    {
        UpdateBtnsStatus();
    }

    public void OnWaterSwimming()
    {
        UpdateBtnsStatus();
    }

    public void UnderWaterSwimming()
    {
        UpdateBtnsStatus();
    }
}
