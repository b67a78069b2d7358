/*
 * Holds the serializable snapshot of a game session. SaveGameDifficult wraps a Difficult value so
 * it can be stored and turned back into a GameDifficult. SaveLoad gathers player, world, quest,
 * tutorial and statistics state. Its Set methods turn live objects such as item lists, weather and
 * time into plain stored fields. GetStatistic rebuilds a statistics object from the flat counters
 * when playerStatistic is null.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveGameDifficult
{
    private Difficult difficult;

    /// <summary>
    /// A parameterless construction defaults to EASY.
    /// </summary>
    public SaveGameDifficult()
    {
        difficult = Difficult.EASY;
    }

    public SaveGameDifficult(GameDifficult dif)
    {
        difficult = dif.difficult;
    }

    /// <summary>
    /// Returns a new GameDifficult on each call, so changing the result does not alter this object.
    /// </summary>
    public GameDifficult GetGameDifficult()
    {
        return new GameDifficult { difficult = difficult };
    }
}

[Serializable]
public class SaveLoad
{
    public bool IsPixelMod;
    public System.Collections.Generic.List<SavePlayerItems> PlayerItems;
    public int[] fastItems;
    public PlayerSkill[] playerSkills;
    /// <summary>
    /// Marked NonSerialized, so its contents do not survive a serialize round trip.
    /// </summary>
    [NonSerialized] public float[] playerStats;
    public int BagSize;
    public long time;
    public long Cycle;
    public SaveWeather Weather;
    public bool isFirst;
    public int Deads;
    public int Kills;
    public int Builds;
    public int DaysCount;
    public int CraftItem;
    public SerializableVector3 bedPosition;
    public bool QuestFirstLook = false;
    public SerializableVector3 playerPosition;
    /// <summary>
    /// Vector3 and Quaternion values are stored through the serializable wrapper types; this
    /// initializer and SetPlayer rely on implicit conversions into them.
    /// </summary>
    public SerializableVector3 diePosition = Vector3.zero;
    public SerializableQuaternion playerRotation;
    public System.Collections.Generic.List<Survival.Interface.Game.Quests.QuestProgress> questProgress;
    public System.Collections.Generic.List<ResourceDespawed> despawnResource;
    public System.Collections.Generic.List<ResourceDespawed> despawnAnimals;
    public System.Collections.Generic.List<ResourceDespawed> despawnBuilding;
    public System.Collections.Generic.List<ResourceDespawed> despawnChest;
    public System.Collections.Generic.Dictionary<int, ChestInteract> interactChest;
    public System.Collections.Generic.Dictionary<int, Survival.Building.BuildingTemplate> buildings;
    public System.Collections.Generic.Dictionary<int, DropBox> boxs;
    public System.Collections.Generic.Dictionary<int, DropBox> chests;

    public bool TutorialQuest = true;
    public int TutorialStep = -1;

    public Survival.Interface.Game.Tutorial.AppleQuestTutorialStep AppleQuestTutorialStep =
            Survival.Interface.Game.Tutorial.AppleQuestTutorialStep.None;
    
    public Survival.Interface.Game.Tutorial.EnergyQuestTutorialStep EnergyQuestTutorialStep =
            Survival.Interface.Game.Tutorial.EnergyQuestTutorialStep.None;

    public Survival.Interface.Game.Tutorial.RopeQuestTutorialStep RopeQuestTutorialStep =
            Survival.Interface.Game.Tutorial.RopeQuestTutorialStep.None;
    
    public Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep BonfireQuestTutorialStep =
            Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.None;
    
    public Survival.Interface.Game.Tutorial.HuntQuestTutorialStep HuntQuestTutorialStep =
            Survival.Interface.Game.Tutorial.HuntQuestTutorialStep.None;
    
    public Survival.Interface.Game.Tutorial.DinoQuestTutorialStep DinoQuestTutorialStep =
            Survival.Interface.Game.Tutorial.DinoQuestTutorialStep.None;
    
    public SaveGameDifficult gameDifficult;
    public SavePlayerPet playerPet = new SavePlayerPet();
    public SavePlayerPetCollection petCollection = new SavePlayerPetCollection();
    public SavePlayerStatistic playerStatistic = new SavePlayerStatistic();
    public SavePlayerStats playerStatsArray = new SavePlayerStats();

    public void SetPlayer(Vector3 pos, Quaternion rotat)
    {
        playerPosition = pos;
        playerRotation = rotat;
    }

    /// <summary>
    /// Replaces PlayerItems with a new list, discarding earlier saved items. It adds one
    /// SavePlayerItems per entry, in order, and stores the template id from itemInfo rather than
    /// the template itself.
    /// </summary>
    public void SetPlayerItems(System.Collections.Generic.List<PlayerItemsTemplate> Items)
    {
        PlayerItems = new System.Collections.Generic.List<SavePlayerItems>();
        foreach (var itm in Items)
        {
            var sItm = new SavePlayerItems();
            sItm.itemTemplateId = itm.itemInfo.itemId;
            sItm.itemObjectId = itm.itemObjectId;
            sItm.itemCount = itm.itemCount;
            sItm.itemDurability = itm.itemDurability;
            sItm.isEquipped = itm.isEquipped;
            PlayerItems.Add(sItm);
        }
    }

    /// <summary>
    /// Stores the DateTime as a long via ToBinary, which DateTime.FromBinary turns back into the
    /// same value, including its Kind.
    /// </summary>
    public void SetCycle(System.DateTime cycle)
    {
        Cycle = cycle.ToBinary();
    }

    /// <summary>
    /// Copies the weather's current values, plus three values read from its rainController, into a
    /// new SaveWeather.
    /// </summary>
    public void SetWeather(TOD_Weather weather)
    {
        Weather = new SaveWeather()
        {
            Clouds = weather.Clouds,
            Weather = weather.Weather,
            timer = weather.timer,
            isRainNow = weather.isRainNow,
            changeWeather = weather.changeWeather,
            countWeather = weather.countWeather,
            rainRangeIntensity = weather.rainController.Intensity,
            rainintensity = weather.rainController.intensity,
            rainFogRange = weather.rainController.FogRange
        };
    }

    /// <summary>
    /// Keeps the given dictionary by reference, so later changes the caller makes to it show up in
    /// this save.
    /// </summary>
    public void SetBuildings(System.Collections.Generic.Dictionary<int, Survival.Building.BuildingTemplate> buildings)
    {
        this.buildings = buildings;
    }

    /// <summary>
    /// Prefers the stored playerStatistic. When it is null, a new one is built from the flat fields
    /// time, DaysCount, Deads, Kills, Builds and CraftItem and kept in the field, so later calls
    /// take the first branch.
    /// </summary>
    public PlayerStatistic GetStatistic()
    {
        if (playerStatistic != null)
        {
            return playerStatistic.GetStatistic();
        }
        else
        {
            playerStatistic = new SavePlayerStatistic();
            playerStatistic.time = time;
            playerStatistic.daysCount = DaysCount;
            playerStatistic.Deads = Deads;
            playerStatistic.Kills = Kills;
            playerStatistic.Builds = Builds;
            playerStatistic.CraftItem = CraftItem;

            return playerStatistic.GetStatistic();
        }

    }

    /// <summary>
    /// Goes through GetStatistic, so the time comes from playerStatistic when present and otherwise
    /// from the flat time field.
    /// </summary>
    public long GetStatisticTime()
    {
        var statistic = GetStatistic();        
        return statistic.time;
    }
}
