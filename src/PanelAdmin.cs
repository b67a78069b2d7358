/*
 * Debug-only cheat panel that reads and writes live game state: items, skills, stats, currency,
 * bag size, time of day, weather, overlays, pets, teleport points and ad flags. Show fills the
 * item, pet and position dropdowns, activates the panel, and then copies current game values into
 * most toggles, sliders and input fields. Each control's handler writes its value straight back to
 * the game singletons. Dropdown values are used directly as list indexes, so each fill method must
 * order its options the same way its handler reads them. In non-debug builds the panel destroys
 * itself on Start, and Show does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using static AttackAnimal;
using DG.Tweening;
using System;
using Survival.Obritra;
#pragma warning disable

public class PanelAdmin : MonoBehaviour
{
    /// <summary>
    /// Activated and deactivated in step with the panel itself by Show and Hide.
    /// </summary>
    public GameObject Back;

    [Header("Items")]
    public Dropdown itemDropDown;
    public InputField itemInputField;

    [Header("Skills")]
    static public bool InfinitySkill; 
    public Toggle ToggleInfinitySkill;
    public Toggle ToggleSkillFireboll;
    public Toggle ToggleSkillHeal;
    public Toggle ToggleSkillSpeed;

    [Header("Stats")]
    static public bool InfinityStat;
    public Toggle ToggleInfinityStat;
    public Slider sliderHP;
    public Slider sliderFood;
    public Slider sliderEnergy;

	[Header("Set gold")]
	public InputField goldInputField;
    public InputField eggInputField;

    [Header("Bag size")]
    public InputField bagSizeInputField;

    [Header("Time")]
    public InputField timeInputField;

	[Header("Weather")]
    public Toggle ToggleUseCustomWeather;
	public Toggle ToggleRainNow;
	public Dropdown weatherDropDown;
	public Dropdown cloudDropDown;

    [Header("Console")]
    public Toggle ToggleUseConsole;

	[Header("MemoryLoad")]
	public Toggle ToggleMemoryLoad;

    [Header("FPS")]
    public Toggle ToggleUseFPS;

    [Header("Pets")]
    public Dropdown petDropDown;
    /// <summary>
    /// Set after the first fill, so the item and pet lists are built once per panel instance and
    /// later Show calls keep the existing options.
    /// </summary>
    bool FillItemDropDownIsinit;
    bool FillPetDropDownIsinit;


    [Header("Teleport")]
    const string ARRAY_NAME = "AdminPlayerPosition";
    public Text textPosition;
    public Dropdown positionDropDown;
    /// <summary>
    /// Fixed teleport targets. They occupy dropdown indexes 0 to points.Length - 1 and are never
    /// deleted by BtnDeletePosition.
    /// </summary>
    public Transform[] points;

    [Header("NoAds")]
    public Toggle ToggleNoAds;
    public Toggle ToggleNoAdsAB;

    public void Show()
    {
        if (!BuildSettings.isDebug)
            return;

        FillItemDropDown();
        FillPetDropDown();
        FillPositionDropDown();
        Back.SetActive(true);
        gameObject.SetActive(true);
        // Runs after activation and the fills, so the controls reflect the current game state each
        // time the panel opens.
        UpdateAll();
    }

    public void Hide()
    {
        Back.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Start()
    {
        if(!BuildSettings.isDebug)
            Destroy(gameObject);
    }

    void UpdateAll()
    {
        UpdateToggleSkill();
        UpdateSliderStat();
        UpdateGold();
        UpdateBag();
        UpdateTime();
        UpdateToggleUseCustomWeather();
        UpdateToggleRainNow();
        UpdateToggleConsole();
        UpdateToggleFPS();
        UpdateToggleNoAds();
        UpdateToggleNoAdsAB();
        UpdateToggleInfinitySkill();
        UpdateToggleInfinityStat();
    }

    void FillItemDropDown()
    {
        if (FillItemDropDownIsinit)
            return;
        FillItemDropDownIsinit = true;
        // Option i corresponds to Items[i], because ItemDropDownOnValueChanged and BtnAddItem
        // index Items with the dropdown value directly.
        itemDropDown.ClearOptions();

        foreach (var item in ParseObjects.instance.items.Items)
        {
            var data = new Dropdown.OptionData();
            data.text = item.GetNameLocalization();
            data.image = item.GetIcon();

            itemDropDown.options.Add(data);
        }

        itemDropDown.value = 0;
        itemDropDown.RefreshShownValue();
    }

    public void ItemDropDownOnValueChanged()
    {
        // Prefills the count field with the selected item's max_stack, so one click adds a full
        // stack.
        var isMax = ParseObjects.instance.items.Items[itemDropDown.value].max_stack;
        itemInputField.text = $"{isMax}";
    }

    public void BtnAddItem()
    {
        var itemName = ParseObjects.instance.items.Items[itemDropDown.value].itemName;
        // int.Parse throws on empty or non-numeric text before anything is added.
        int count = int.Parse(itemInputField.text);
        MyPlayer.instance.AddItem(PlayerItemsColection.ItemFoSave(itemName, count), false);

        var item = MyPlayer.instance.items.GetItemWithName(itemName);
        // Auto-equips the added item only when it is equippable and its slot is empty, so an item
        // already equipped in that slot is not replaced.
        if (item != null && item.itemInfo.is_for_equip && MyPlayer.instance.items.GetItemInSlotEqiped(item.itemInfo.slot) == null)
            MyPlayer.instance.EquipItem(item);
    }

    public void BtnDropAll()
    {
        MyPlayer.instance.DropAll();
    }

    public void BtnRemoveAll()
    {
        MyPlayer.instance.DeleteItems();
    }

    void UpdateToggleSkill()
    {
        ToggleSkillFireboll.isOn = MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Fireboll);
        ToggleSkillHeal.isOn = MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Heal);
        ToggleSkillSpeed.isOn = MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Speed);
    }

    void UpdateToggleInfinitySkill()
    {
        ToggleInfinitySkill.isOn = InfinitySkill;
    }

    public void ToggleInfinitySkillOnValueChanged()
    {
        InfinitySkill = ToggleInfinitySkill.isOn;
    }

    public void ToggleSkillFirebollOnValueChanged()
    {
        // NewSkill is raised whether the toggle was turned on or off.
        MyPlayer.instance.skills.SetSkillActive(SkillsEnum.Fireboll, ToggleSkillFireboll.isOn);
        WorldEvents.NewSkill(SkillsEnum.Fireboll);
    }

    public void ToggleSkillHealOnValueChanged()
    {
        MyPlayer.instance.skills.SetSkillActive(SkillsEnum.Heal, ToggleSkillHeal.isOn);
        WorldEvents.NewSkill(SkillsEnum.Heal);
    }

    public void ToggleSkillSpeedOnValueChanged()
    {
        MyPlayer.instance.skills.SetSkillActive(SkillsEnum.Speed, ToggleSkillSpeed.isOn);
        WorldEvents.NewSkill(SkillsEnum.Speed);
    }


    public void ResetSkillCD()
    {
        var skill = SkillsEnum.Fireboll;
        var time = MyPlayer.instance.skills.GetSkillCoolDown(skill);
        MyPlayer.instance.skills.SetSkillTime(skill, time);

        skill = SkillsEnum.Heal;
        time = MyPlayer.instance.skills.GetSkillCoolDown(skill);
        MyPlayer.instance.skills.SetSkillTime(skill, time);

        skill = SkillsEnum.Speed;
        time = MyPlayer.instance.skills.GetSkillCoolDown(skill);
        MyPlayer.instance.skills.SetSkillTime(skill, time);
    }


    void UpdateSliderStat()
    {
        // Sliders hold fractions of the maximum: HP 50 with MAX_HP 200 gives 0.25. The slider
        // handlers multiply back, so 0.25 × 200 = 50.
        var hp = MyPlayer.instance.stats.GetStatValue(StatEnum.HP) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
        sliderHP.value = hp;

        var food = MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD);
        sliderFood.value = food;

        // The energy slider shows the pet's HP fraction. It is left unchanged when pet id is 0,
        // and SliderEnergyOnValueChanged applies the same check.
        if (MyPlayer.instance.pet.id != 0)
        {
            var energy = MyPlayer.instance.pet.HP / MyPlayer.instance.pet.MAX_HP;
            sliderEnergy.value = energy;
        }
    }

    void UpdateToggleInfinityStat()
    {
        ToggleInfinityStat.isOn = InfinityStat;
    }

    public void ToggleInfinityStatOnValueChanged()
    {
        InfinityStat = ToggleInfinityStat.isOn;
    }

    public void SliderHPOnValueChanged()
    {
        var hp = sliderHP.value * MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
        MyPlayer.instance.stats.SetStatValue(StatEnum.HP, hp);
        // AddHP is called with an amount of 0, so any processing it does runs on the value just
        // set.
        MyPlayer.instance.AddHP(0);
    }

    public void SliderFoodOnValueChanged()
    {
        var food = sliderFood.value * MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD);
        MyPlayer.instance.stats.SetStatValue(StatEnum.FOOD, food);
        MyPlayer.instance.AddFood(0);
    }

    public void SliderEnergyOnValueChanged()
    {
        if (MyPlayer.instance.pet.id != 0)
        {
            var energy = sliderEnergy.value * MyPlayer.instance.pet.MAX_HP;
            MyPlayer.instance.pet.HP = energy;
            MyPlayer.instance.pet.AddHP(0);
        }
    }

    void UpdateGold()
    {
        goldInputField.text = $"{Balance.golds}";
        eggInputField.text = $"{Balance.crystalEgg}";
    }

    public void BtnSetGold()
    {
        // int.Parse throws on non-integer text, so the balance stays unchanged in that case.
        Balance.golds = int.Parse(goldInputField.text);
    }

    public void BtnSetEgg()
    {
        Balance.crystalEgg = int.Parse(eggInputField.text);
    }

    void UpdateBag()
    {
        bagSizeInputField.text = $"{MyPlayer.instance.bag.size}";
    }

    public void BtnBagSize()
    {
        int val = int.Parse(bagSizeInputField.text);
        MyPlayer.instance.bag.size = val;
    }

    void UpdateTime()
    {
        timeInputField.text = $"{TOD_Sky.Instance.Cycle.Hour}";
    }

    public void BtnSetTime()
    {
        // A comma is turned into a dot, so "13,5" is parsed as "13.5"; the result becomes the
        // TOD_Sky cycle hour.
        float time = float.Parse(timeInputField.text.Replace(",", "."));
        TOD_Sky.Instance.Cycle.Hour = time;
    }

    void UpdateToggleUseCustomWeather()
    {
        ToggleUseCustomWeather.isOn = SceneIsland.instance.weatherUpdater.use;
    }

    void UpdateToggleRainNow()
    {
        ToggleRainNow.isOn = SceneIsland.instance.weatherUpdater.isRainNow;
    }

    public void ToggleUseCustomWeatherOnValueChanged()
    {
        SceneIsland.instance.weatherUpdater.use = ToggleUseCustomWeather.isOn;
        // When custom weather is switched on, the current rain toggle and both dropdown selections
        // are pushed at once. The updater then starts from what the panel shows rather than
        // waiting for each control to change.
        if (SceneIsland.instance.weatherUpdater.use)
        {
            ToggleRainNowOnValueChanged();
            WeatherDropDownOnValueChanged();
            CloudDropDownOnValueChanged();
        }
    }

    public void ToggleRainNowOnValueChanged()
    {
        SceneIsland.instance.weatherUpdater.isRainNow = ToggleRainNow.isOn;
    }

    public void WeatherDropDownOnValueChanged()
    {
        // The dropdown value is used directly as an index into TOD_Weather.weathers, so options
        // must be listed in that array's order.
        SceneIsland.instance.weatherUpdater.Weather = TOD_Weather.weathers[weatherDropDown.value].Weather;
    }

    public void CloudDropDownOnValueChanged()
    {
        // Offset by one: dropdown index 0 maps to TOD_CloudType value 1 and index 2 to value 3, so
        // enum value 0 is never picked here.
        SceneIsland.instance.weatherUpdater.Clouds = (TOD_CloudType)(cloudDropDown.value + 1);
    }

    void UpdateToggleConsole()
    {
        ToggleUseConsole.isOn = SceneIsland.instance.consoleObj.activeSelf;
    }

    public void ToggleConsoleOnValueChanged()
    {
        SceneIsland.instance.consoleObj.SetActive(ToggleUseConsole.isOn);
    }

    void UpdateToggleFPS()
    {
        ToggleUseFPS.isOn = SceneIsland.instance.fpsObj.activeSelf;
    }

    public void ToggleFPSOnValueChanged()
    {
        SceneIsland.instance.fpsObj.SetActive(ToggleUseFPS.isOn);
    }

    void FillPetDropDown()
    {
        if (FillPetDropDownIsinit)
            return;
        FillPetDropDownIsinit = true;
        petDropDown.ClearOptions();

        // Only tameable NPCs (GetTame) are listed; BtnAddPet must take the same list to keep
        // indexes aligned.
        foreach(var npc in ParseObjects.instance.npcs.GetTame())
            if (npc.tame != null)
            {
                var data = new Dropdown.OptionData();
                data.text = npc.GetNameLocalization();
                data.image = npc.GetIcon();

                petDropDown.options.Add(data);
            }

        petDropDown.value = 0;
        petDropDown.RefreshShownValue();
    }

    public void BtnAddPet()
    {
        // ElementAtOrDefault yields null for an index past the end of GetTame(), which ends the
        // method with no changes.
        NPCTemplate npc = ParseObjects.instance.npcs.GetTame().ElementAtOrDefault(petDropDown.value);

        if (npc == null)
            return;

        // A dead pet is resurrected before BuyPet and CallPet, and the pet is always bought and
        // called with NORMAL color.
        if(MyPlayer.instance.petCollection.isDie(npc.name))
            MyPlayer.instance.petCollection.Resurrect(npc);

        MyPlayer.instance.petCollection.BuyPet(npc, NPCColorEnum.NORMAL);
        MyPlayer.instance.petCollection.CallPet(npc.name, NPCColorEnum.NORMAL);
    }


    void FillPositionDropDown()
    {
        // Not guarded by a flag like the item and pet lists: it is rebuilt on every Show and after
        // each add or delete, and it also shows the player's current position.
        textPosition.text = $"{UserControlPerson.instance.transform.position.ToString()}";
        positionDropDown.ClearOptions();
        
        // Fixed points are listed first, then saved positions; BtnDeletePosition and
        // BtnTeleportPosition depend on this order.
        foreach (var point in points)
        {
            var data = new Dropdown.OptionData();
            data.text = $"{point.position.ToString()}";
            positionDropDown.options.Add(data);
        }

        foreach (var position in new List<Vector3>(PlayerPrefsX.GetVector3Array(ARRAY_NAME)))
        {
            var data = new Dropdown.OptionData();
            data.text = $"{position.ToString()}";
            positionDropDown.options.Add(data);
        }

        // Selection returns to index 0 after every rebuild, including the rebuild after a delete.
        positionDropDown.value = 0;
        positionDropDown.RefreshShownValue();
    }

    public void BtnAddPosition()
    {
        var positions = PlayerPrefsX.GetVector3Array(ARRAY_NAME);
        var newListPositions = new List<Vector3>(positions);
        // Reads the whole saved array, appends the player's current position, and writes it back
        // under the same key.
        newListPositions.Add(UserControlPerson.instance.transform.position);
        PlayerPrefsX.SetVector3Array(ARRAY_NAME, newListPositions.ToArray());
        FillPositionDropDown();
    }

    public void BtnDeletePosition()
    {
        var index = positionDropDown.value;
        // Indexes below points.Length are fixed points, so nothing is removed and only the list is
        // refreshed. With 3 points, index 4 removes saved entry 1.
        if (index >= points.Length)
        {
            index -= points.Length;
            var positions = PlayerPrefsX.GetVector3Array(ARRAY_NAME);
            var newListPositions = new List<Vector3>(positions);
            newListPositions.RemoveAt(index);
            PlayerPrefsX.SetVector3Array(ARRAY_NAME, newListPositions.ToArray());
        }

        FillPositionDropDown();
    }

    public void BtnTeleportPosition()
    {
        var index = positionDropDown.value;
        Vector3 position = UserControlPerson.instance.position;
        // Uses the same index scheme as BtnDeletePosition: an index below points.Length picks a
        // fixed point, otherwise index - points.Length picks a saved position. For example, 3
        // points and index 3 give saved entry 0.
        if (index < points.Length)
        {
            position = points[index].transform.position;
        }
        else
        {
            index -= points.Length;
            position = PlayerPrefsX.GetVector3Array(ARRAY_NAME)[index];
        }

        UserControlPerson.instance.position = position;
        WorldEvents.PlayerTP();
    }

    void UpdateToggleNoAds()
    {
        ToggleNoAds.isOn = Balance.noAds;
    }

    public void ToggleNoAdsOnValueChanged()
    {
        Balance.noAds = ToggleNoAds.isOn;
        // Both ad toggles raise BuyItemEnd after changing their Balance flag.
        WorldEvents.BuyItemEnd();
    }

    void UpdateToggleNoAdsAB()
    {
        ToggleNoAdsAB.isOn = Balance.noAdsTestAB;
    }

    public void ToggleNoAdsABOnValueChanged()
    {
        Balance.noAdsTestAB = ToggleNoAdsAB.isOn;
        WorldEvents.BuyItemEnd();
    }

    public void GenerateTestPush()
    {
        var fireDate = 10;
        var titlePush = "Test Title";
        var msgPush = "Test message";

        titlePush += Regex.Unescape("\u2764"); //❤
        msgPush += Regex.Unescape("\uD83D\uDE0A");// 😊

        PushController.ScheduleLocalNotification(4, titlePush, msgPush, fireDate);
    }

    public void GenerateTestEvent()
    {
        Analytics.TestEvent();
    }

    /// <summary>
    /// Holds every texture LoadMemory creates, so they stay referenced while the panel exists;
    /// nothing here clears the list.
    /// </summary>
    List<Texture> textureToLoad = new List<Texture>();
    public void ToggleMemoryLoadOnValueChanged()
    {
        if (ToggleMemoryLoad.isOn)
        {
            // Each switch-on starts a new LoadMemory run.
            StartCoroutine(LoadMemory());
        }
        else
        {
            StopCoroutine(LoadMemory());
        }
    }

    /// <summary>
    /// While ToggleMemoryLoad is on, allocates one 1024×1024 Texture2D per frame and keeps it in
    /// textureToLoad. The loop ends at the first end-of-frame check after the toggle goes off.
    /// </summary>
    IEnumerator LoadMemory()
    {
        while (ToggleMemoryLoad.isOn)
        {
            textureToLoad.Add(new Texture2D(1024, 1024));
            yield return new WaitForEndOfFrame();
        }
    }
}
