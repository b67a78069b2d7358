/*
 * Drives the player HP, food and pet HP bars on the HUD, setting each bar's fill to the current
 * value divided by its maximum, once on enable and again whenever the matching update event
 * arrives while enabled. When a ratio drops below half an add button appears. Pressing it uses an
 * inventory item with that stat if one exists; otherwise it sets timeScale to 0 and opens a panel
 * offering a rewarded video. The panel remembers which bar was pressed, so BtnAddStatYes depends
 * on ShowPanelAddStatFromReward having run first. The RewardVideoAdd methods fill the chosen stat
 * to its maximum and set timeScale back to 1.
 */
using Survival;
using UnityEngine;
using UnityEngine.UI;

public class SlidersController : MonoBehaviour 
{
    /// <summary>
    /// Fill ratio below which the add buttons are shown; e.g. 40 of 100 HP gives 0.4 and shows the
    /// button, while exactly 50 of 100 gives 0.5 and hides it.
    /// </summary>
    const float CRITICAL_VALUE = 0.5f;
    const float TIME_WAIT = 0.25f;

    /// <summary>
    /// Added to panelBtnAboveSlider's recorded anchored y while the pet bar is hidden, shifting the
    /// panel by one slider's height.
    /// </summary>
    public float sliderHight;

    public Image HPBar;
    public Image FoodBar;
    public Image petHPBar;

    public GameObject HPAddButton;
    public GameObject FoodAddButton;
    public GameObject petHPAddButton;
    public GameObject petHPPad;

    public GameObject panelAddStat;
    /// <summary>
    /// Records which stat the reward panel was opened for; ShowPanelAddStatFromReward sets it and
    /// BtnAddStatYes reads it.
    /// </summary>
    enum enumSelectSlider { HP, FOOD, DINO_HP };
    enumSelectSlider selectSlider;
    public RectTransform panelBtnAboveSlider;
    /// <summary>
    /// Anchored position captured on the first UpdatePetHP call and used as the fixed base, so
    /// repeated calls never add the offset twice.
    /// </summary>
    Vector2 BtnAboveSliderPos = Vector2.zero;
    bool BtnAboveSliderPosIsInit = false;

    /// <summary>
    /// Holds whichever instance ran Awake last; a later one replaces it.
    /// </summary>
    public static SlidersController Instance;

    void Awake()
    {
        Instance = this;    
    }

    void OnEnable()
    {
        // Listening only between OnEnable and OnDisable means a disabled HUD misses updates, so
        // the three refresh calls below bring the bars back in line with the current stats.
        Events.instance.AddListener<EventUpdateHP>(UpdateHPListener);
        Events.instance.AddListener<EventUpdateFood>(UpdateFoodListener);
        Events.instance.AddListener<EventTamePetUpdateHP>(TamePetUpdateHPListener);
       
        UpdateHP();
        UpdateFood();
        UpdatePetHP();
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EventUpdateHP>(UpdateHPListener);
        Events.instance.RemoveListener<EventUpdateFood>(UpdateFoodListener);
        Events.instance.RemoveListener<EventTamePetUpdateHP>(TamePetUpdateHPListener);
    }

    private void UpdateHPListener(EventUpdateHP arg)
    {
        UpdateHP();
    }

    private void UpdateFoodListener(EventUpdateFood arg)
    {
        UpdateFood();
    }
    private void TamePetUpdateHPListener(EventTamePetUpdateHP arg)
    {
        UpdatePetHP();
    }

    void UpdateHP()
    {
        // Ratio of current to maximum HP; e.g. 30 of 120 gives 0.25, a quarter-filled bar with the
        // add button shown.
        float val = MyPlayer.instance.stats.GetStatValue(StatEnum.HP) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
        HPBar.fillAmount = val;
        
        HPAddButton.SetActive(val < CRITICAL_VALUE);
    }

    void UpdateFood()
    {
        float food = MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD);
        FoodBar.fillAmount = food;
       
        FoodAddButton.SetActive(food < CRITICAL_VALUE);
    }

    void UpdatePetHP()
    {
        // The pet pad is shown only while pet HP is above zero, but the bar fill and button state
        // below are written either way.
        bool dinoActive = MyPlayer.instance.pet.HP > 0;
        petHPPad.SetActive(dinoActive);

        float petVal = MyPlayer.instance.pet.HP / MyPlayer.instance.pet.MAX_HP;
        petHPBar.fillAmount = petVal;

        petHPAddButton.SetActive(petVal < CRITICAL_VALUE);

        if (panelBtnAboveSlider != null)
        {
            var pos = panelBtnAboveSlider.anchoredPosition;
            if(!BtnAboveSliderPosIsInit)
            {
                BtnAboveSliderPosIsInit = true;
                BtnAboveSliderPos = pos;
            }
            // With the pet alive the panel returns to its recorded y; otherwise sliderHight is
            // added, e.g. base y 40 and sliderHight 30 give 70.
            pos.y = dinoActive ? BtnAboveSliderPos.y : (BtnAboveSliderPos.y + sliderHight);
            panelBtnAboveSlider.anchoredPosition = pos;
        }
    }

    public void AddHPButton()
    {
        // Ignores clicks while the button is hidden, that is while HP is at or above half.
        if (!HPAddButton.activeSelf)
            return;
        // An inventory item carrying the HP stat is used first; the reward panel is offered only
        // when none is found.
        PlayerItemsTemplate hp_item = MyPlayer.instance.items.GetItemWithStat(StatEnum.HP);
        if (hp_item != null)
        {
            MyPlayer.instance.UseItem(hp_item);
            return;
        }
        ShowPanelAddStatFromReward(enumSelectSlider.HP);
    }

    public void AddFoodButton()
    {
        if (!FoodAddButton.activeSelf)
            return;
        var food_item = MyPlayer.instance.items.GetItemWithStat(StatEnum.FOOD);
        if (food_item != null)
        {
            MyPlayer.instance.UseItem(food_item);
            return;
        }
        Debug.Log("没食物了呀!!!!!!!!!!!!!!!!!!!");
        ShowPanelAddStatFromReward(enumSelectSlider.FOOD);
    }

    public void AddPetHPButton()
    {
        if (!petHPAddButton.activeSelf)
            return;
        // The pet takes the same HP-stat item as the player but applies it through UseItemPet.
        PlayerItemsTemplate hp_item = MyPlayer.instance.items.GetItemWithStat(StatEnum.HP);
        if (hp_item != null)
        {
            MyPlayer.instance.UseItemPet(hp_item);
            return;
        }
        ShowPanelAddStatFromReward(enumSelectSlider.DINO_HP);
    }

    void ShowPanelAddStatFromReward(enumSelectSlider clickSlider)
    {
        // Game time stays frozen while the panel is open; BtnAddStatNo, a failed video in
        // BtnAddStatYes and each RewardVideoAdd method set it back to 1.
        Time.timeScale = 0f;
        selectSlider = clickSlider;
        panelAddStat.SetActive(true);
    }

    public void RewardVideoAddHp()
    {
        // BtnAddStatNo closes the panel and sets timeScale to 1 before HP is raised by the full
        // MAX_HP value.
        BtnAddStatNo();
        MyPlayer.instance.AddHP(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP), false);
        if (Time.timeScale != 1f)
            Time.timeScale = 1f;
    }

    public void RewardVideoAddFood()
    {
        BtnAddStatNo();
        MyPlayer.instance.AddFood(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD));
        if (Time.timeScale != 1f)
            Time.timeScale = 1f;
    }

    public void RewardVideoAddDinoHp()
    {
        BtnAddStatNo();
        // The pet gets its whole MAX_HP through its own AddHP, not the player's.
        MyPlayer.instance.pet.AddHP(MyPlayer.instance.pet.MAX_HP);
        if (Time.timeScale != 1f)
            Time.timeScale = 1f;
    }

    /// <summary>
    /// The panel is closed before the ad is requested. If showRewardedVideo returns false, timeScale
    /// is restored to 1 so the game resumes.
    /// </summary>
    public void BtnAddStatYes()
    {
        panelAddStat.SetActive(false);
        if (selectSlider == enumSelectSlider.HP)
        {
            if (MyAppodeal.showRewardedVideo("Add_HP"))
            {
                panelAddStat.SetActive(false);
                return;
            }
        }
        if (selectSlider == enumSelectSlider.FOOD)
        {
            if (MyAppodeal.showRewardedVideo("Add_Food"))
            {
                panelAddStat.SetActive(false);
                return;
            }
        }
        if (selectSlider == enumSelectSlider.DINO_HP)
        {
            if (MyAppodeal.showRewardedVideo("Add_Dino_HP"))
            {
                panelAddStat.SetActive(false);
                return;
            }
        }
        // Reached only when no branch returned, meaning the video for the selected stat was not
        // shown.
        Time.timeScale = 1f;
    }

    public void BtnAddStatNo()
    {
        panelAddStat.SetActive(false);
        Time.timeScale = 1f;
    }
}
