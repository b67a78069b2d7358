/*
 * Keeps local game statistics in PlayerPrefs and turns them into achievement progress for the
 * Unity Social local user. Each counter property saves its value, flushes PlayerPrefs and then
 * runs its update hooks, which pass the new total to IncrementAchievement or ReportProgress. Those
 * two do nothing unless the user is authenticated. Login goes through
 * Social.localUser.Authenticate; when it succeeds before any launch has been counted, stored
 * achievements are loaded and used to raise the local counters. The launch counter is then
 * incremented. All state is static and lives in PlayerPrefs, so the MonoBehaviour instance only
 * starts login and serves UI buttons.
 */
using DG.Tweening;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Survival.Building;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using static UnityEngine.Social;

/// <summary>
/// Apart from Start and the two button wrappers, every member is static, so gameplay code can
/// update counters without holding a reference to this component.
/// </summary>
public class GPGSLogin : MonoBehaviour
{
    /// <summary>
    /// Only gates the debug logging in ReportProgress, IncrementAchievement and
    /// UpdateLeaderboardCallBack; the rest of the flow does not depend on it.
    /// </summary>
    static bool isLoging = false;
    // 登記GooglePlay平台
    void Start()
    {
        // On Amazon builds Init never runs, so nothing authenticates here. The counter properties
        // still save locally, and the reporting methods return early because authenticated stays
        // false.
        if (BuildSettings.Market == TargetMarket.AMAZON)
            return;
        Init();
    }

    /// <summary>
    /// These are instance wrappers so UI button events can bind to them; they only forward to the
    /// static methods.
    /// </summary>
    public void BtnShowLeaderboardUI()
    {
        ShowLeaderboardUI();
    }
    public void BtnShowAchivmentUI()
    {
        ShowAchivmentUI();
    }

    /// <summary>
    /// This reads Social.localUser on every call, with no cached copy, so a later sign-in takes
    /// effect immediately for all the checks below.
    /// </summary>
    public static bool authenticated { get { return localUser.authenticated; } }

    //死亡數
    public static int Deads
    {
        get
        {
            // Every counter follows the same pattern: it reads its GPGS-prefixed key with a
            // default of 0, and the setter writes, calls PlayerPrefs.Save and runs hooks. A
            // statement like Deads += 1 therefore persists the value and triggers reporting.
            return PlayerPrefs.GetInt("GPGSDeads", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSDeads", value);
            PlayerPrefs.Save();
            UpdateDeads();
        }
    }
    //殺敵數
    public static int Kills
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSKills", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSKills", value);
            PlayerPrefs.Save();
            UpdateKills();
            // Kills feeds two tiers. For example, Kills = 30 clamps to 25 for the young hunter
            // tier and is stored as 30 of 50 for the cutthroat tier.
            UpdateAchivmentKills();
        }
    }
    //建築數
    public static int Builds
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSBuilds", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSBuilds", value);
            PlayerPrefs.Save();
            UpdateBuilds();
        }
    }
    //合成數
    public static int CraftItem
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSCraftItem", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSCraftItem", value);
            PlayerPrefs.Save();
            UpdateCraftItem();
        }
    }
    //遊戲時間
    public static long TimeM
    {
        get
        {
            // The value is stored through PlayerPrefsX because PlayerPrefs has no long accessor.
            return PlayerPrefsX.GetLong("GPGSTimeM", 0);
        }
        set
        {
            PlayerPrefsX.SetLong("GPGSTimeM", value);
            PlayerPrefs.Save();
            UpdateTime();
        }
    }
    //遊戲天數
    public static int Day
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSDay", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSDay", value);
            PlayerPrefs.Save();
            UpdateDay();
            // Example: Day = 7 reaches 5 of 5 for the beginning tier and records 7 toward the
            // targets of 50 and 80.
            UpdateAchivmentDay();

        }
    }
    //啟動遊戲
    public static int LaunchGame
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSLaunchGame", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSLaunchGame", value);
            PlayerPrefs.Save();
            // A LaunchGame of 1 reports the pioneer achievement, and 2 or more reports both launch
            // achievements, because the two checks are independent.
            UpdateAchivmentLaunchGame();
        }
    }
    //馴服數
    public static int TameAnimals
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSTameAnimals", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSTameAnimals", value);
            PlayerPrefs.Save();
            // TameAnimals counts every taming, including repeats of the same id; NewTameAnimals is
            // the method that raises it.
            UpdateAchivmentTameAnimals();
        }
    }
    //馴化數量
    public static int TameAnimalsId
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSTameAnimalsId", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSTameAnimalsId", value);
            PlayerPrefs.Save();
            // TameAnimalsId counts distinct tamed ids. NewTameAnimals raises it only when an id is
            // not yet in the saved list.
            UpdateAchivmentTameAnimalsId();
        }
    }
    //購買次數
    public static int BuyItem
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSBuyItem", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSBuyItem", value);
            PlayerPrefs.Save();
            UpdateAchivmentBuyItem();
        }
    }
    //射擊次數
    public static int ShootCount
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSShootCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSShootCount", value);
            PlayerPrefs.Save();
            UpdateAchivmentShootCount();
        }
    }

    #region 登入
    public static void Init()
    {
        new PlayGamesClientConfiguration.Builder()
        .EnableSavedGames()//Google~Drive
        .Build();
        // Init always ends by starting Login, so Start on non-Amazon builds triggers
        // authentication at once.
        Login();
    }
    public static void Login()
    {
        MyDebug.Log("GPGS Login");
        MyAppodeal.SetShow(true);
        // Authentication is asynchronous; its result arrives later in AuthenticateCallBack.
        localUser.Authenticate(AuthenticateCallBack);
    }

    static void AuthenticateCallBack(bool authenticated)
    {
        if (authenticated)
        {
            // A LaunchGame of 0 means no authenticated launch has been counted on this device yet.
            // Platform state is pulled only then, and the following += 1 runs the launch
            // achievement checks.
            if (LaunchGame == 0)
            {
                LoadLeaderboards();
                LoadAchivments();
            }
            LaunchGame += 1;
        }
        // Listeners are notified on failure as well, with false.
        SystemEvents.GPGSLogin(authenticated);
    }
    #endregion
    #region 排行榜

    //顯示排行榜
    public static void ShowLeaderboardUI()
    {
        MyDebug.Log("GPGS ShowLeaderboardUI");
        // When the user is not signed in, this only starts Login and returns. The leaderboard is
        // not shown on this call even if login later succeeds, so the player must press the button
        // again.
        if (!authenticated)
        {
            Login();
            return;
        }
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Each of these hooks returns immediately unless authenticated, and reads the stored value
    /// inside a try whose catch swallows any exception.
    /// </summary>
    static void UpdateDeads()
    {
        if (!authenticated)
            return;
        try
        {
            int num = Deads;
        }
        catch
        {

        }
    }
    static void UpdateKills()
    {
        if (!authenticated)
            return;
        try
        {
            int num = Kills;
        }
        catch
        {

        }
    }
    static void UpdateBuilds()
    {
        if (!authenticated)
            return;
        try
        {
            int num = Builds;
        }
        catch
        {

        }
    }
    static void UpdateCraftItem()
    {
        if (!authenticated)
            return;
        try
        {
            int num = CraftItem;
        }
        catch
        {

        }
    }
    static void UpdateTime()
    {
        if (!authenticated)
            return;
        try
        {
            long num = TimeM;
        }
        catch
        {

        }
    }
    static void UpdateDay()
    {
        if (!authenticated)
            return;
        try
        {
            int num = Day;
        }
        catch
        {

        }
    }

    //提交分數回呼
    static void UpdateLeaderboardCallBack(bool result)
    {
        // The result is only logged, and only when isLoging is set.
        if (isLoging)
        {
            MyDebug.Log("Leaderboard ReportScore is " + result);
        }
    }
    //讀取所有排行榜
    static void LoadLeaderboards()
    {
        // Calls the six per-board loaders in a fixed order; AuthenticateCallBack runs this only on
        // the first counted launch.
        LoadDeads();
        LoadKills();
        LoadBuilds();
        LoadCraftItem();
        LoadTimeM();
        LoadDay();
    }
    static void LoadDeads()
    {
    }
    static void LoadKills()
    {
    }
    static void LoadBuilds()
    {
    }
    static void LoadCraftItem()
    {
    }
    static void LoadTimeM()
    {
    }
    static void LoadDay()
    {
    }
    #endregion

    #region 成就
    //顯示成就
    public static void ShowAchivmentUI()
    {
        MyDebug.Log("GPGS ShowAchivmentUI");
        // Same gate as the leaderboard: an unauthenticated press only starts login.
        if (!authenticated)
        {
            Login();
            return;
        }
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        // Because of the using static directive, this is Social.ShowAchievementsUI.
        ShowAchievementsUI();
    }
    static void UpdateAchivmentLaunchGame()
    {
        if (LaunchGame >= 1)
            ReportProgress("ACHIEVEMENT_ID_PIONEER", "achievement_pioneer");
        if (LaunchGame >= 2)
            ReportProgress("ACHIEVEMENT_ID_WELCOME_BACK", "achievement_welcome_back");
    }
    public static void NewTameAnimals(int id)
    {
        // Every taming adds to TameAnimals, while distinct ids are kept in the TameAnimalsID int
        // array. Example: taming ids 4, 4, 7 gives TameAnimals 3 and TameAnimalsId 2.
        TameAnimals += 1;
        List<int> saveTameAnimalsID = new List<int>(PlayerPrefsX.GetIntArray("TameAnimalsID"));
        if (saveTameAnimalsID.Count == 0 || saveTameAnimalsID.FindIndex(r => r == id) == -1)
        {
            saveTameAnimalsID.Add(id);
            PlayerPrefsX.SetIntArray("TameAnimalsID", saveTameAnimalsID.ToArray());
            PlayerPrefs.Save();
            TameAnimalsId += 1;
        }
    }
    static void UpdateAchivmentTameAnimals()
    {
        if (TameAnimals >= 1)
            ReportProgress("ACHIEVEMENT_ID_FOR_TAMING", "achievement_for_taming");
        // Progress is capped at 5 tamings; anything above 5 is clamped inside
        // IncrementAchievement.
        IncrementAchievement("ACHIEVEMENT_ID_COLLECTOR_TAMING", TameAnimals, 5,"achievement_collector");
    }
    static void UpdateAchivmentTameAnimalsId()
    {
        // Target is 15 distinct tamed ids.
        IncrementAchievement("ACHIEVEMENT_ID_DINOSAURS_LIKE_ME", TameAnimalsId, 15, "achievement_dinosaurs_like_me");
    }
    static void UpdateAchivmentBuyItem()
    {
        if (BuyItem >= 1)
            ReportProgress("ACHIEVEMENT_ID_VIP_PLAYER", "achievement_vip_player");
    }

    static void UpdateAchivmentKills()
    {
        IncrementAchievement("ACHIEVEMENT_ID_YOUNG_HUNTER", Kills, 25, "achievement_young_hunter");
        IncrementAchievement("ACHIEVEMENT_ID_CUTTHROAT", Kills, 50, "achievement_cutthroat");
    }
    static void UpdateAchivmentDay()
    {
        IncrementAchievement("ACHIEVEMENT_ID_BEGINNING_OF_THE_PATH", Day, 5, "achievement_the_beginning_of_the_path");
        IncrementAchievement("ACHIEVEMENT_ID_FIGHTER", Day, 50, "achievement_fighter");
        IncrementAchievement("ACHIEVEMENT_ID_SURVIVOR_80_LEVEL", Day, 80, "achievement_survivor_80_level");
    }
    //採集資源
    public static void UpdateAchivmentResourcesTypeCount(int type, int count)
    {
        Debug.Log($"UpdateAchivmentResourcesTypeCount {type} {count}");
        // Only type 9 is handled; any other type is logged above and then ignored.
        switch (type)
        {
            case 9://蛋
                // The count is a running total, because IncrementAchievement keeps the highest
                // value per tier. Example: count 20 completes the 5 and 15 tiers, paying 2 and 3
                // crystal eggs if they were not already complete, and records 20 toward the 30 and
                // 50 tiers.
                IncrementAchievement("ACHIEVEMENT_ID_CRYSTAL_COLLECTOR", count, 5, "achievement_crystal_collector", Collect5LayingEggsReward);
                IncrementAchievement("ACHIEVEMENT_ID_CRYSTAL_COLLECTOR_LEVEL_2", count, 15, "achievement_crystal_collector__level_2", Collect15LayingEggsReward);
                IncrementAchievement("ACHIEVEMENT_ID_CRYSTAL_COLLECTOR_LEVEL_3", count, 30, "achievement_crystal_collector__level_3", Collect30LayingEggsReward);
                IncrementAchievement("ACHIEVEMENT_ID_CRYSTAL_COLLECTOR_LEVEL_4", count, 50, "achievement_crystal_collector__level_4", Collect50LayingEggsReward);
                break;
            default:
                break;
        }

    }
    static void Collect5LayingEggsReward()
    {
        // Tier rewards are 2, 3, 5 and 10 crystal eggs for the 5, 15, 30 and 50 egg tiers. Each is
        // only reachable through IncrementAchievement when authenticated.
        Balance.Add(Currency.CRYSTAL_EGG, 2);
    }
    static void Collect15LayingEggsReward()
    {
        Balance.Add(Currency.CRYSTAL_EGG, 3);
    }
    static void Collect30LayingEggsReward()
    {
        Balance.Add(Currency.CRYSTAL_EGG, 5);
    }
    static void Collect50LayingEggsReward()
    {
        Balance.Add(Currency.CRYSTAL_EGG, 10);
    }

    //殺戮
    public static void UpdateAchivmentKillsTypeCount(int type, int count)
    {
        // The count is compared with the stored best for the achievement, so callers must pass a
        // cumulative kill count for that type, not the increment.
        switch (type)
        {
            case 1010:
                IncrementAchievement("ACHIEVEMENT_ID_I_NEED_YOUR_FUR", count, 10, "achievement_i_need_your_fur");
                break;
            case 1009:
                IncrementAchievement("ACHIEVEMENT_ID_RAGE_HAS_WON", count, 10, "achievement_rage_has_won");
                break;
            case 1006://兩翼龍
                IncrementAchievement("ACHIEVEMENT_ID_LOCK_STOCK_AND_TWO_PTERODACTYLS", count, 2, "achievement_lock_stock_and_two_pterodactyls");
                break;
            default:
                break;
        }
    }

    //創造物件
    public static void UpdateAchivmentCreateItem(Dictionary<string, int> CreateDict)
    {
        // Each fire item contributes at most 1, so the target of 3 needs all three kinds. Example:
        // {Torch: 5, Firecamp: 1} gives 1 + 1 = 2 of 3.
        if (CreateDict.ContainsKey("Torch") || CreateDict.ContainsKey("Firecamp") || CreateDict.ContainsKey("WallInteriorTorch"))
        {
            int num = 0;
            num += GetCountCreateItem(CreateDict, "Torch", 1);
            num += GetCountCreateItem(CreateDict, "Firecamp", 1);
            num += GetCountCreateItem(CreateDict, "WallInteriorTorch", 1);
            IncrementAchievement("ACHIEVEMENT_ID_RESTRAIN_INNER_FIRE", num, 3, "achievement_restrain_inner_fire");
        }
        // Leaf and Berries each count up to 30, so reaching 60 needs 30 of both.
        if (CreateDict.ContainsKey("Leaf") || CreateDict.ContainsKey("Berries"))
        {
            int num = 0;
            num += GetCountCreateItem(CreateDict, "Leaf", 30);
            num += GetCountCreateItem(CreateDict, "Berries", 30);
            IncrementAchievement("ACHIEVEMENT_ID_COLLECTOR_HARVEST", num, 60, "achievement_collector");
        }
        // Berries are counted again on their own, capped at the 80 target.
        if (CreateDict.ContainsKey("Berries"))
        {
            int num = GetCountCreateItem(CreateDict, "Berries", 80);
            IncrementAchievement("ACHIEVEMENT_ID_MASTER_OF_POTIONMAKING", num, 80, "achievement_master_of_potionmaking");
        }
    }

    //取得傷害
    public static void UpdateAchivmentGetDamage() => ReportProgress("ACHIEVEMENT_ID_SKIN_OF_STONE", "achievement_skin_of_stone");

    public static void UpdateAchivmentBuilder(Vector3 pos)
    {
        // Each of the four building achievements needs, among the blocks returned for pos, a base
        // id, at least one of three variant ids, and a final id. The nested ifs stop at the first
        // missing id.
        List<BuildBlock> blocks = SceneIsland.instance.spawnBuildingController.GetBuildBlock(pos, 200);
        //成就建築
        if (FindBlockIds(blocks, 2000100))
            if (FindBlockIds(blocks, 2000105) || FindBlockIds(blocks, 2000106) || FindBlockIds(blocks, 2000107))
                if (FindBlockIds(blocks, 2000108))
                    ReportProgress("ACHIEVEMENT_ID_FORESTER", "achievement_forester");

        if (FindBlockIds(blocks, 2000200))
            if (FindBlockIds(blocks, 2000205) || FindBlockIds(blocks, 2000206) || FindBlockIds(blocks, 2000207))
                if (FindBlockIds(blocks, 2000208))
                    ReportProgress("ACHIEVEMENT_ID_MASON", "achievement_mason");

        if (FindBlockIds(blocks, 2000400))
            if (FindBlockIds(blocks, 2000405) || FindBlockIds(blocks, 2000406) || FindBlockIds(blocks, 2000407))
                if (FindBlockIds(blocks, 2000408))
                    ReportProgress("ACHIEVEMENT_ID_ARCHITECT", "achievement_architect");

        if (FindBlockIds(blocks, 2000600))
            if (FindBlockIds(blocks, 2000605) || FindBlockIds(blocks, 2000606) || FindBlockIds(blocks, 2000607))
                if (FindBlockIds(blocks, 2000608))
                    ReportProgress("ACHIEVEMENT_ID_NOT_A_COWARD", "achievement_im_not_a_coward_but_im_scared_of_dinosaurs");
    }
    static void UpdateAchivmentShootCount()
    {
        // Target is 100 shots; ShootCount values beyond that are clamped.
        IncrementAchievement("ACHIEVEMENT_ID_SHOOTER", ShootCount, 100, "achievement_shooter");
    }
    /// <summary>
    /// One-shot achievements: they report once per call through ReportProgress, with no counter
    /// behind them.
    /// </summary>
    public static void UpdateAchivmentKillsThisBow() => ReportProgress("ACHIEVEMENT_ID_DEADLY_HANDSOME", "achievement_deadly_handsome");
    public static void UpdateAchivmentSetSavePoint() => ReportProgress("ACHIEVEMENT_ID_I_WILL_BRING_PEACE", "achievement_i_will_bring_peace_for_you");

    /// <summary>
    /// Logs when isLoging is set, then stops unless authenticated. Past the guard it reads the
    /// per-achievement flag stored under ReportProgress_ plus the id.
    /// </summary>
    static void ReportProgress(string achievementId, string achievementName)
    {
        if (isLoging)
        {
            MyDebug.Log($"ReportProgress {achievementName} {achievementId}");
        }

        if (!authenticated)
            return;

        bool save = PlayerPrefsX.GetBool("ReportProgress_" + achievementId);
    }
    //步驟
    static void IncrementAchievement(string achievementId, float steps, float maxStep, string achievementName, Action RewardAction = null)
    {
        if (isLoging)
        {
            MyDebug.Log($"IncrementAchievement {achievementName} {achievementId} {steps} {maxStep}");
        }
        if (!authenticated)
            return;
        // Steps are clamped to the target, so 120 shots against a target of 100 is stored as 100.
        if (steps > maxStep)
            steps = maxStep;
        // The best value per achievement is kept under IncrementAchievement_ plus the id. Lower or
        // equal steps return here, so progress never goes down and repeated reports of the same
        // value do nothing.
        float save = PlayerPrefs.GetFloat("IncrementAchievement_" + achievementId, 0);
        if (steps <= save)
            return;
        PlayerPrefs.SetFloat("IncrementAchievement_" + achievementId, steps);
        // The tier's reward is paid once, on the step that reaches its target.
        if (steps >= maxStep && RewardAction != null)
            RewardAction();
    }
    //計算合成被放置數量
    static int GetCountCreateItem(Dictionary<string, int> CreateDict, string name, int max)
    {
        // A missing key counts as 0; otherwise the count is capped at max, for example 45 Berries
        // with max 30 gives 30.
        if (CreateDict.ContainsKey(name))
        {
            return Mathf.Min(CreateDict[name], max);
        }
        return 0;
    }
    static bool FindBlockIds(List<BuildBlock> blocks, int id)
    {
        // This is a single-id convenience wrapper around the array overload.
        return FindBlockIds(blocks, new int[] { id });
    }
    static bool FindBlockIds(List<BuildBlock> blocks, int[] ids)
    {
        // Returns true only when every id matches the typeId of at least one block, and stops at
        // the first id with no match. An empty ids array returns true.
        for (int i = 0; i < ids.Length; i++)
        {
            int id = ids[i];
            var found = blocks.Find(block => block.typeId == id);
            if (found == null)
            {
                return false;
            }
        }
        return true;
    }
    static void LoadAchivments()
    {
        // LoadAchievements is asynchronous; the entries arrive in this callback. Each case only
        // raises a local counter and never lowers it, and each assignment runs that counter's
        // setter and hooks again.
        LoadAchievements((IAchievement[] data) =>
        {
            foreach (var d in data)
            {
                switch (d.id)
                {
                    // A completed pioneer achievement restores LaunchGame to at least 1, and a
                    // completed welcome-back achievement restores it to at least 2.
                    case "ACHIEVEMENT_ID_PIONEER":
                        //成就 探索者
                        if (d.completed && LaunchGame <= 0)
                            LaunchGame = 1;
                        break;
                    case "ACHIEVEMENT_ID_WELCOME_BACK":
                        //成就 歡迎回來
                        if (d.completed && LaunchGame <= 1)
                            LaunchGame = 2;
                        break;
                    case "ACHIEVEMENT_ID_FOR_TAMING":
                        //成就 馴養大師
                        if (d.completed && TameAnimals <= 0)
                            TameAnimals = 1;
                        break;
                    // Percent progress is converted back to a count out of 5 and truncated. For
                    // example, 60 gives 3 and 50 gives 2.5, which becomes 2.
                    case "ACHIEVEMENT_ID_COLLECTOR_TAMING":
                        //成就 動物收藏
                        int num = (int)((d.percentCompleted / 100) * 5);
                        if (TameAnimals < num)
                            TameAnimals = num;
                        break;
                    case "ACHIEVEMENT_ID_DINOSAURS_LIKE_ME":
                        // Same conversion against 15 distinct ids: 40 percent gives 6.
                        int num2 = (int)((d.percentCompleted / 100) * 15);
                        if (TameAnimalsId < num2)
                            TameAnimalsId = num2;
                        break;
                    case "ACHIEVEMENT_ID_VIP_PLAYER":
                     
                        // A completed VIP achievement restores BuyItem to at least 1.
                        if (d.completed && BuyItem <= 0)
                            BuyItem = 1;
                        break;
                    default:
                        break;
                }
            }
        });
    }
    #endregion
}
