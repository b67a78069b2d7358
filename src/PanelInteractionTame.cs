/*
 * Runs the tamed-pet panel: its mount and dismount buttons, its pet-mode switch and its healing
 * button. Every 0.5 s while enabled, it re-evaluates whether each button can be used from the
 * pet's template, its HP and its horizontal distance to the player. Mounting and dismounting go
 * through UserControlPerson and swap which groups of player, swimming and riding UI objects are
 * active. Pet death first dismounts the player, then tells the tame manager.
 */
using System;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using BelnoFen.Utility;

public class PanelInteractionTame : MonoBehaviour
{
    /// <summary>
    /// Largest horizontal (XZ) distance between pet and player at which the saddle button is
    /// enabled.
    /// </summary>
    private const Single TAME_DIST = 1500f;
    private const Single DESPAEN_AFTER = 60f;
    private const float WAIT_TIME = 0.5f;

    public PanelInteraction panelInteraction;
    public PanelInteractionRide panelInteractionRide;
    public Button btnSaddle;
    public Button btnSwichPetType;
    public Button btnNursePet;
    public Sprite[] spritePetType;
    public GameObject[] objPlayer;
    public GameObject[] objPlayerSwim;
    public GameObject[] objRide;
    void OnEnable()
    {
        InvokeRepeating("CheckSaddleDistance", WAIT_TIME, WAIT_TIME);
        Events.instance.AddListener<EventTameNewPet>(TameNewPetListener);
        Events.instance.AddListener<EventTamePetDie>(TamePetDieListener);
    }
    void OnDisable()
    {
        CancelInvoke("CheckSaddleDistance");
        Events.instance.RemoveListener<EventTameNewPet>(TameNewPetListener);
        Events.instance.RemoveListener<EventTamePetDie>(TamePetDieListener);
    }
    #region Events
    void TameNewPetListener(EventTameNewPet arg)
    {
        panelInteraction.CheckAll();
        UpdateImgSwichPetType();
    }
    void TamePetDieListener(EventTamePetDie arg)
    {
        PetDie();
    }
    #endregion
    /// <summary>
    /// The player is dismounted before the tame manager handles the death; BtnUnSaddleClick returns
    /// at once if the player is not riding.
    /// </summary>
    public void PetDie()
    {
        BtnUnSaddleClick();
        SceneIsland.instance.tameManager.PetDie();
    }
    void CheckSaddleDistance()
    {
        UpdateBtnNursePet();
        UpdateBtnSwichPetType();
        UpdateBtnSaddle();
    }
    /// <summary>
    /// Cycles the pet type 0, 1, 2 and back to 0, so spritePetType needs at least three entries.
    /// </summary>
    public void BtnSwithPetTypeClick()
    {
        var changePetMode = (int)MyPlayer.instance.pet.type;
        changePetMode = (changePetMode + 1) % 3;
        MyPlayer.instance.pet.type = (PlayerPetType)changePetMode;
        UpdateImgSwichPetType();
        PlayerSound.SwitchPlayerPetType(MyPlayer.instance.pet.type);
    }
    public void BtnSaddleClick()
    {
        UserControlPerson.instance.SetRide(SceneIsland.instance.tameManager.Pet);

        // The rate prompt is shown only the first time the player saddles a pet, because the flag
        // is set before the prompt is raised.
        if (!PanelRateUs.RateUsDinoSaddle)
        {
            PanelRateUs.RateUsDinoSaddle = true;
            WorldEvents.ShowRateUs();
        }

        if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.MountUp)
        {
            SceneTutorial.instance.tutorialController.NextStepDino();
        }

        SetActiveArray(objRide, true);
        SetActiveArray(objPlayerSwim, false);
        SetActiveArray(objPlayer, false);
    }
    public void BtnUnSaddleClick()
    {
        if (!MyPlayer.instance.pet.isRiding)
            return;
        UserControlPerson.instance.SetUnRide(SceneIsland.instance.tameManager.Pet);
        SetActiveArray(objPlayer, true); 
        SetActiveArray(objRide, false);
    }
    /// <summary>
    /// Uses the first HP-stat item from the player's items on the pet; without one, nothing
    /// happens.
    /// </summary>
    public void AddPetHPButton()
    {
        PlayerItemsTemplate pit = MyPlayer.instance.items.GetItemWithStat(StatEnum.HP);
        if (pit != null)
        {
            MyPlayer.instance.UseItemPet(pit);
        }
    }
    private void UpdateImgSwichPetType()
    {
        btnSwichPetType.GetComponent<Image>().sprite = spritePetType[(int)MyPlayer.instance.pet.type];
    }

    private void UpdateBtnSwichPetType()
    {
        btnSwichPetType.interactable = MyPlayer.instance.pet.IsInit && MyPlayer.instance.pet.template.tame != null && MyPlayer.instance.pet.template.tame.can_attack;
    }

    private void UpdateBtnSaddle()
    {
        if (SceneIsland.instance == null)
            return;
        if (MyPlayer.instance.pet.IsInit && MyPlayer.instance.pet.template.tame != null && MyPlayer.instance.pet.template.tame.can_ride && MyUtils.getDistanceXZ(SceneIsland.instance.tameManager.Pet.transform, SceneIsland.instance.player) <= TAME_DIST)
        {
            btnSaddle.interactable = true;
            return;
        }
        btnSaddle.interactable = false;
    }

    /// <summary>
    /// Enabled only when the pet is initialised, below max HP, and an HP item is held.
    /// </summary>
    void UpdateBtnNursePet()
    {
        var value = false;
        if (MyPlayer.instance.pet.IsInit && MyPlayer.instance.pet.HP < MyPlayer.instance.pet.MAX_HP)
            if (MyPlayer.instance.items.GetItemWithStat(StatEnum.HP) != null)
                value = true;
        btnNursePet.interactable = value;
    }

    void SetActiveArray(GameObject[] objs, bool value)
    {
        foreach (var item in objs)
        {
            item.SetActive(value);
        }
    }
}
