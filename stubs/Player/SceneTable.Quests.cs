// The scene table's quest parts (SceneQuest): the quest window, its info page, the repeat and add-time dialogs, and the
// quest strip of the main screen, with the scroll lists' row prefabs and the inspector arrays their code indexes.
using System;
using Survival.Obritra;
using Survival.Quest;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static readonly Type[] DragTriggers = { typeof(ObservableBeginDragTrigger), typeof(ObservableDragTrigger), typeof(ObservableEndDragTrigger) };

    // The quest window stays active; its Background holds what shows while the window is open (the list, the info page, the
    // buttons), so the list refreshes only while it is seen. The row prefabs wait under an inactive holder, active
    // themselves as prefab assets are.
    static void QuestPanels(GameObject root, GameObject panel)
    {
        panel.SetActive(true);
        var prefabs = root.Add("Prefabs").Inactive();
        var quest = panel.GetComponent<PanelQuest>();
        var back = panel.Add("Background").Inactive();
        quest.Background = back;
        quest.AboveScroller = back.Add("AboveScroller").transform;
        quest.BelowScroller = back.Add("BelowScroller").transform;
        quest.BtnNext = ClickButton(back, "BtnNext", quest.NextButton);
        quest.BtnPrev = ClickButton(back, "BtnPrev", quest.PrevButton);
        ClickButton(back, "BtnClose", quest.Hide);
        ClickButton(back, "BtnAchievement", quest.ButtonAchievement);
        ClickButton(back, "BtnLeaderBoard", quest.ButtonLeaderBoard);

        var list = back.Add("MainScroll", DragTriggers).AddComponents(typeof(QuestMainScroll));
        var scroll = list.Add("ScrollRect", typeof(ScrollRect)).GetComponent<ScrollRect>();
        list.Set<QuestMainScroll>(s => s.adapterParams = new QuestMainScroll.MyParams { scrollRect = scroll, prefab = (RectTransform)QuestBoxPrefab(prefabs).transform });
        quest.MainScroll = list.GetComponent<QuestMainScroll>();
        quest.RepeatPanel = CostDialog<RepeatPanel>(back, "RepeatPanel");
        quest.AddTimePanel = CostDialog<AddTimePanel>(back, "AddTimePanel");
        quest.InfoPanel = QuestInfo(back, prefabs);
        root.Field<ObritraInstaller>("_questInfoPanel", quest.InfoPanel);
        root.Field<ObritraInstaller>("_panelQuest", quest);

        var strip = root.Add("MenuQuest", typeof(MenuQuestContainer));
        var menu = strip.GetComponent<MenuQuestContainer>();
        menu.OpenScrollButton = Trigger(strip, "OpenScrollButton");
        menu.CloseScrollButton = Trigger(strip, "CloseScrollButton");
        menu.OpenMenuButton = Trigger(strip, "OpenMenuButton");
        var stripList = strip.Add("MainScroll", DragTriggers).AddComponents(typeof(MainScreenQuestScroll));
        var stripScroll = stripList.Add("ScrollRect", typeof(ScrollRect)).GetComponent<ScrollRect>();
        stripList.Set<MainScreenQuestScroll>(s => s.adapterParams = new MainScreenQuestScroll.MyParams { scrollRect = stripScroll, prefab = (RectTransform)StripBoxPrefab(prefabs).transform });
        menu.MainScroll = stripList.GetComponent<MainScreenQuestScroll>();
        menu.RepeatPanel = CostDialog<RepeatPanel>(root, "StripRepeatPanel");
        menu.AddTimePanel = CostDialog<AddTimePanel>(root, "StripAddTimePanel");
        root.Field<ObritraInstaller>("_menuQuestContainer", menu);
        root.Set<SceneQuest>(s => { s.Panel = quest; s.MenuQuest = menu; });
    }

    // A dialog that shows a cost in one of two currencies (CurrencySprites: [0] gold or element, [1] crystal egg).
    static T CostDialog<T>(GameObject parent, string name) where T : Component
    {
        var go = parent.Add(name, typeof(Image), typeof(T)).Inactive();
        go.Field<T>("RepeatCostText", go.Add("RepeatCostText", typeof(Text)).GetComponent<Text>());
        go.Field<T>("CurrencyImage", go.Add("CurrencyImage", typeof(Image)).GetComponent<Image>());
        go.Field<T>("CurrencySprites", Sprites(2).ToArray());
        var t = go.GetComponent<T>();
        if (t is RepeatPanel r) { ClickButton(go, "BtnRepeat", r.RepeatQuest); ClickButton(go, "BtnClose", r.Hide); }
        if (t is AddTimePanel a) { ClickButton(go, "BtnAddTime", a.AddTime); ClickButton(go, "BtnFail", a.Fail); ClickButton(go, "BtnClose", a.Hide); }
        return t;
    }

    // A tap area (a click trigger of its own: the scene's other triggers are not it).
    static ObservablePointerClickTrigger Trigger(GameObject parent, string name)
        => parent.Add(name, typeof(Image), typeof(ObservablePointerClickTrigger)).GetComponent<ObservablePointerClickTrigger>();

    static Image[] FramedImages(GameObject parent, string prefix, int n)
    {
        var r = new Image[n];
        for (int i = 0; i < n; i++) r[i] = parent.Add(prefix + "Frame" + (i + 1), typeof(Image)).Add(prefix + (i + 1), typeof(Image)).GetComponent<Image>();
        return r;
    }

    // A row of the quest window's list: icon, name, progress or the claim button, the timer, eight reward icons in frames.
    static GameObject QuestBoxPrefab(GameObject prefabs)
    {
        var box = prefabs.Add("QuestBox", typeof(Image), typeof(ObservablePointerClickTrigger), typeof(QuestBox));
        ((RectTransform)box.transform).sizeDelta = new Vector2(600, 120);
        box.Set<QuestBox>(q =>
        {
            q.RewardImages = FramedImages(box, "Reward", 8);
            q.Alarm = box.Add("Alarm", typeof(TimerAlarm)).GetComponent<TimerAlarm>();
            q.Alarm.GlowSprites = Sprites(2).ToArray();
            q.ClaimButton = Trigger(box, "ClaimButton");
            q.ClaimButton.gameObject.SetActive(false);
            q.ImageClickTrigger = Trigger(box, "ImageClickTrigger");
            q.ProgressClickTrigger = Trigger(box, "ProgressClickTrigger");
            // The bar and its percentage, hidden together once the quest is done.
            q.ProgressContainer = box.Add("ProgressContainer");
            q.ProgressBar = q.ProgressContainer.Add("ProgressBar", typeof(Image)).GetComponent<Image>();
            q.ProgressPercent = q.ProgressContainer.Add("ProgressPercent", typeof(Text)).GetComponent<Text>();
        });
        return box;
    }

    // A quest of the main screen's strip: its icon, state marker and timer; a tap opens the quest.
    static GameObject StripBoxPrefab(GameObject prefabs)
    {
        var box = prefabs.Add("StripQuestBox", typeof(Image), typeof(ObservablePointerClickTrigger), typeof(MainScreenQuestBox));
        ((RectTransform)box.transform).sizeDelta = new Vector2(100, 100);
        box.Set<MainScreenQuestBox>(q =>
        {
            q.Alarm = box.Add("Alarm", typeof(TimerAlarm)).GetComponent<TimerAlarm>();
            q.Alarm.GlowSprites = Sprites(2).ToArray();
        });
        return box;
    }

    // The info page of one quest: caption, description, progress, the claim button (in its frame), six reward icons with
    // their counts, the timer, and the list of the quest's conditions (a row per action, with its skip button).
    static QuestInfoPanel QuestInfo(GameObject parent, GameObject prefabs)
    {
        var go = parent.Add("QuestInfoPanel", typeof(Image), typeof(QuestInfoPanel)).Inactive();
        var info = go.GetComponent<QuestInfoPanel>();
        var rewards = go.Add("RewardContainer");
        info.RewardContainer = rewards.transform;
        info.RewardImages = FramedImages(rewards, "Reward", 6);
        info.RewardCountText = new Text[6];
        for (int i = 0; i < 6; i++) info.RewardCountText[i] = rewards.Add("RewardCount" + (i + 1), typeof(Text)).GetComponent<Text>();
        info.ClaimButton = go.Add("ClaimFrame", typeof(Image)).Add("ClaimButton", typeof(Image), typeof(Button)).GetComponent<Button>();
        info.Alarm = go.Add("Alarm", typeof(TimerAlarm)).GetComponent<TimerAlarm>();
        info.Alarm.GlowSprites = Sprites(2).ToArray();
        var glow = go.Add("Glow", typeof(ChestGlow));
        glow.Set<ChestGlow>(g =>
        {
            g.GlowEffect = glow.Add("GlowEffect", typeof(Image)).GetComponent<Image>();
            g.Stars = new System.Collections.Generic.List<Image>(glow.Many<Image>("Star", 3));
        });
        ClickButton(go, "BtnClose", info.Hide);

        var conditions = go.Add("ConditonScroll", DragTriggers).AddComponents(typeof(QuestConditionsScroll));
        var scroll = conditions.Add("ScrollRect", typeof(ScrollRect)).GetComponent<ScrollRect>();
        var row = prefabs.Add("ConditionBox", typeof(Image), typeof(ConditionBox));
        ((RectTransform)row.transform).sizeDelta = new Vector2(500, 60);
        row.Set<ConditionBox>(c =>
        {
            c.SkipButton = Trigger(row.Add("SkipFrame", typeof(Image)), "SkipButton");
            c.CheckImage = row.Add("CheckFrame", typeof(Image)).Add("CheckImage", typeof(Image)).GetComponent<Image>();
        });
        conditions.Set<QuestConditionsScroll>(s => s.adapterParams = new QuestConditionsScroll.MyParams { scrollRect = scroll, prefab = (RectTransform)row.transform });
        info.ConditonScroll = conditions.GetComponent<QuestConditionsScroll>();
        return info;
    }

    // The tutorial's dim overlay (Back: its hole follows the step's target, and it fades in as an Image).
    static void TutorialParts(GameObject tutorial)
    {
        tutorial.Set<Survival.Interface.Game.Tutorial.TutorialController>(t => t.Back = (RectTransform)tutorial.Add("Back", typeof(Image)).Inactive().transform);
    }
}
