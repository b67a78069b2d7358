/*
 * Shows the detail view for one quest and keeps it up to date while it is open. Show stores the
 * quest and fills the static content through UpdateInfo. It then recomputes progress at once and
 * every second on a main-thread timer that ignores time scale. If the panel was hidden, Show also
 * slides it in from the right with a DOTween sequence. Progress is a weighted average over
 * completions and their actions: at 100% the claim button is enabled, and below that a running
 * quest timer can replace the button with a countdown. The interval and claim-button subscriptions
 * share _disposables, which both Show and Hide clear before another quest takes over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using Survival;
using System.Reflection;
using DG.Tweening;
using UniRx;
using DG.Tweening.Plugins.Options;
using System.Text.RegularExpressions;
using Zenject;
using System.Text;
using Survival.Interface.Game.Tutorial;
using Survival.Timer;
using Survival.Quest;

namespace Survival.Obritra
{
    /// <summary>
    /// Detail panel for one quest (Obritra): fills picture, caption, description, condition list,
    /// progress, timer and up to six rewards, and wires the claim button. Subscriptions live in
    /// _disposables and are cleared by Hide.
    /// </summary>
    public class QuestInfoPanel : MonoBehaviour
    {
        public QuestConditionsScroll ConditonScroll;
        public Obritra CurrentObritra;
        public Image QuestImage;
        public Text QuestCaptionText;
        public Text QuestDescriptionText;
        public Image ProgressBar;
        /// <summary>
        /// Parallel to RewardCountText. UpdateInfo indexes both from 0 to 5, so each needs at least
        /// six entries, and each image's parent must carry an Image whose alpha marks the slot as
        /// used or empty.
        /// </summary>
        public Image[] RewardImages;
        public Text[] RewardCountText;
        public TimerAlarm Alarm;
        public GameObject ProgressContainer;
        public Button ClaimButton;

        public Text ProgressPercent;
        public Text TimerText;

        public GameObject TimerBack;
        public GameObject ActiveClaimText;
        public GameObject InActiveClaimText;

        public ObritraChecker ObritraChecker;

        private PanelQuest _panelQuest;
        private TimerChecker _timerChecker;


        /// <summary>
        /// Show's entry animation moves these, and RewardCaptionImage is reparented between
        /// CaptionContainer and RewardContainer while it runs.
        /// </summary>
        public Transform RewardContainer, GrayBack, RewardCaptionImage, CaptionContainer;

        public ChestGlow Glow;

        /// <summary>
        /// Easing for the 0.8-second horizontal slide-in in Show.
        /// </summary>
        public AnimationCurve InCurve;

        /// <summary>
        /// Placeholders in the localized description that CheckPlacers replaces with text the
        /// checker builds from the quest's actions.
        /// </summary>
        const string WHAT_PLACER = "&what&";
        const string FROM_PLACER = "&from&";
        const string WITH_PLACER = "&wherewith&";

        /// <summary>
        /// Zenject method injection supplies these before Show can run; progress, claiming and the
        /// timer logic all depend on them.
        /// </summary>
        [Inject]
        public void Init(ObritraChecker checker, PanelQuest panel, TimerChecker timerChecker)
        {
            ObritraChecker = checker;
            _panelQuest = panel;
            _timerChecker = timerChecker;
        }
        /// <summary>
        /// Each call clears the previous subscriptions, then adds a one-second progress
        /// subscription and a claim-button subscription (via UpdateInfo); Hide clears them too.
        /// </summary>
        public void Show(Obritra obritra)
        {
            ClickSound.instance.PlayClick5();
            // Drops the previous quest's interval and claim handler so they stop acting on it
            // before CurrentObritra is replaced.
            _disposables.Clear();
            CurrentObritra = obritra;
            UpdateInfo();
            UpdatePercentage();
            // MainThreadIgnoreTimeScale keeps progress and the countdown ticking even when
            // Time.timeScale is zero.
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
            {
                UpdatePercentage();
            }).AddTo(_disposables);
            // The entry animation runs only when the panel was inactive; showing another quest
            // while the panel is open just refreshes its content.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);

                // The sliding parts start this far above their resting place. Example: caption y
                // 900, reward y 300 and screen height 1000 give 900 - 300 - 200 = 400.
                var offset = CaptionContainer.position.y - RewardContainer.position.y - Screen.height / 5;

                var curPos = transform.position.x;
                // The panel starts one screen width to the right and is tweened back to curPos.
                transform.position = new Vector3(transform.position.x + Screen.width, transform.position.y);

                var contPos = RewardContainer.position.y;
                RewardContainer.position = new Vector3(RewardContainer.position.x, RewardContainer.position.y + offset);

                var grayPos = GrayBack.position.y;
                GrayBack.position = new Vector3(GrayBack.position.x, GrayBack.position.y + offset);

                var scrollPos = ConditonScroll.transform.position.y;
                ConditonScroll.transform.position = new Vector3(ConditonScroll.transform.position.x, ConditonScroll.transform.position.y + offset);

                var captionPos = RewardCaptionImage.position.y;
                // SetParent keeps the world position, so the caption stays put while
                // RewardContainer is shifted and tweened; GrayBack's completion callback moves it
                // back under RewardContainer.
                RewardCaptionImage.SetParent(CaptionContainer);


                var sequence = DOTween.Sequence();

                // Append returns the sequence, so SetUpdate(true) makes the whole sequence run on
                // unscaled time.
                sequence.Append(transform.DOMoveX(curPos, 0.8f).SetEase(InCurve)).SetUpdate(true);

                // At 0.7 s, just before the 0.8 s slide ends, every shifted part drops back by
                // offset over 0.2 s.
                sequence.Insert(0.7f, RewardContainer.DOMoveY(contPos, 0.2f).SetEase(Ease.InQuad));

                sequence.Insert(0.7f, GrayBack.DOMoveY(grayPos, 0.2f).SetEase(Ease.InQuad).OnComplete(new TweenCallback(() =>
                {
                    RewardCaptionImage.SetParent(RewardContainer);
                })));

                // The target removes the same offset that was added to the containers.
                sequence.Insert(0.7f, RewardCaptionImage.DOMoveY(captionPos - offset, 0.2f).SetEase(Ease.InQuad));

                sequence.Insert(0.7f, ConditonScroll.transform.DOMoveY(scrollPos, 0.2f).SetEase(Ease.InQuad));
            }
            // Advances the energy tutorial only when the quest named "quest_002" is opened at the
            // OpenQuest step.
            if (obritra.Name == "quest_002" && MyPlayer.instance.tutorial.EnergyQuestTutorialStep == EnergyQuestTutorialStep.OpenQuest)
            {
                SceneTutorial.instance.tutorialController.NextStepEnergy ();
            }
        }
        public void Hide()
        {
            // Closing the panel at the CloseQuest step advances the apple-quest tutorial.
            if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.CloseQuest)
            {
                SceneTutorial.instance.tutorialController.NextStepQuest();
            }
            gameObject.SetActive(false);
            _panelQuest.DeselectQuest();
            // Stops the one-second progress refresh and removes the claim handler, so a closed
            // panel no longer updates or claims.
            _disposables.Clear();
            ClickSound.instance.PlayClick1();
        }
        /// <summary>
        /// Each completion weighs 1/Count, split evenly among its actions. Example: completions
        /// with 2 and 1 actions give weights 0.25, 0.25 and 0.5; with states done, 40% and 0% the
        /// result is 0.25 + 0.1 + 0 = 0.35. With no completions, or a completion with no actions,
        /// the loops add nothing.
        /// </summary>
        private float ComputeCompletionPercentage()
        {
            float percent = 0;
            float conditionCost = 1f / CurrentObritra.Completes.Count;

            foreach (var c in CurrentObritra.Completes)
            {
                var actionCost = conditionCost / c.Actions.Count;

                foreach (var act in c.Actions)
                {
                    float actPercent;

                    if (act.Check)
                    {
                        actPercent = 1f;
                    }
                    else
                    {
                        // The clamp keeps an overshooting action from taking more than its own
                        // share.
                        actPercent = Mathf.Clamp(ObritraChecker.PercentEntities(act, CurrentObritra), 0f, 1);
                    }

                    percent += actPercent * actionCost;
                }
            }
            return percent;
        }

        /// <summary>
        /// Localizes the description key, fills placeholders from the checker's per-action texts,
        /// and writes the unescaped result into QuestDescriptionText.
        /// </summary>
        private void CheckPlacers(string x)
        {
            string descriptionLocalized = Localization.GetText(x);
            if (descriptionLocalized.Contains(WHAT_PLACER) || descriptionLocalized.Contains(FROM_PLACER) || descriptionLocalized.Contains(WITH_PLACER))
            {
                StringBuilder what = new StringBuilder();
                StringBuilder from = new StringBuilder();
                StringBuilder with = new StringBuilder();
                // CheckSinglePlacer appends each action's parts to the three builders, so the
                // texts gather across actions.
                foreach (var c in CurrentObritra.Completes)
                {
                    foreach (var action in c.Actions)
                    {
                        ObritraChecker.CheckSinglePlacer(action, what, from, with);
                    }
                    // Replace changes every occurrence, so what was gathered by the end of the
                    // first completion fills every placeholder, and later iterations find none
                    // left.
                    descriptionLocalized = descriptionLocalized.Replace(WHAT_PLACER, what.ToString());
                    descriptionLocalized = descriptionLocalized.Replace(FROM_PLACER, from.ToString());
                    descriptionLocalized = descriptionLocalized.Replace(WITH_PLACER, with.ToString());
                }
            }

            if (descriptionLocalized.Contains("\n"))
            {
                descriptionLocalized = descriptionLocalized.Replace("\n", "\n");
                Debug.Log(descriptionLocalized);
            }

            // Regex.Unescape turns escape sequences written as text, such as a backslash followed
            // by n, into real characters.
            QuestDescriptionText.text = Regex.Unescape(descriptionLocalized);
        }
        /// <summary>
        /// Returns the checker's fraction and passes back, through sum, the raw progress amount
        /// used for the "sum/target" text.
        /// </summary>
        private float ComputeActionPercentage(Action action, out float sum)
        {
            return ObritraChecker.PercentEntities(action, CurrentObritra, out sum);
        }

        /// <summary>
        /// A non-null action Icon wins. Otherwise the icon name comes from the first entry of a
        /// non-public "Whats" field, read through reflection; if neither exists, ImagePath is left
        /// unset.
        /// </summary>
        private void SetImage<T>(T action, QuestConditionsScroll.ConditionModel newModel) where T : Action
        {
            if (action.Icon != null)
            {
                newModel.ImagePath = action.Icon;
                return;
            }

            // DeclaredOnly limits the search to fields declared on the action's runtime type
            // itself, not on its base classes.
            var iconPropList = action.GetType().GetFields(BindingFlags.DeclaredOnly |
                                BindingFlags.Instance |
                                BindingFlags.NonPublic).AsEnumerable().Where(q => q.Name == "Whats").ToList();


            if (iconPropList.Any())
            {
                var objsProp = iconPropList.First().GetValue(action) as ActionEntityWhat[];

                if (objsProp != null)
                {
                    newModel.ImagePath = objsProp[0].Name;
                }
            }
        }

        /// <summary>
        /// Tries each concrete action type in turn and hands every successful cast to the checker's
        /// matching SkipAction overload, then rebuilds the condition list so the new state shows.
        /// </summary>
        public void SkipAction(ref Action act)
        {
            Get getAction;
            if (act.Cast(out getAction))
            {
                ObritraChecker.SkipAction(ref getAction, CurrentObritra);
            }
            Time timeAction;
            if (act.Cast(out timeAction))
            {
                ObritraChecker.SkipAction(ref timeAction, CurrentObritra);
            }
            Use useAction;
            if (act.Cast(out useAction))
            {
                ObritraChecker.SkipAction(ref useAction, CurrentObritra);
            }
            Destruction destructionAction;
            if (act.Cast(out destructionAction))
            {
                ObritraChecker.SkipAction(ref destructionAction, CurrentObritra);
            }
            Accustom accustomAction;
            if (act.Cast(out accustomAction))
            {
                ObritraChecker.SkipAction(ref accustomAction, CurrentObritra);
            }
            Spend spendAction;
            if (act.Cast(out spendAction))
            {
                ObritraChecker.SkipAction(ref spendAction, CurrentObritra);
            }
            Implement implementAction;
            if (act.Cast(out implementAction))
            {
                ObritraChecker.SkipAction(ref implementAction, CurrentObritra);
            }
            Resurrect resurrectAction;
            if (act.Cast(out resurrectAction))
            {
                ObritraChecker.SkipAction(ref resurrectAction, CurrentObritra);
            }
            CallPet callPetAction;
            if (act.Cast(out callPetAction))
            {
                ObritraChecker.SkipAction(ref callPetAction, CurrentObritra);
            }

            UpdateConditionScroll();
        }

        public void UpdateConditionScroll()
        {
            // Nothing is built while the scroll is hidden; UpdateInfo also schedules a call about
            // five frames after the panel's content is set.
            if (!ConditonScroll.isActiveAndEnabled)
            {
                return;
            }

            MApplication.fullMenu= true;

            var models = new List<QuestConditionsScroll.ConditionModel>();
            var index = 0;


            // Actions from all completions are flattened into one list, so the scroll shows one
            // row per action regardless of grouping.
            var actions = new List<Action>();
            foreach (var c in CurrentObritra.Completes)
            {
                foreach (var act in c.Actions)
                {
                    actions.Add(act);
                }
            }

            // Index follows the ActionSorter order, not the order in which the actions were
            // declared.
            actions.Sort(new ActionSorter());

            foreach (var act in actions)
            {
                var newModel = new QuestConditionsScroll.ConditionModel();
                newModel.Index = index;

                SetImage(act, newModel);

                float currPerc;
                if (act.Check)
                {
                    newModel.CheckState = CheckConditionVisualState.Check;
                }
                else
                {
                    // An unfinished action with a CurrencySkip value shows its skip price; without
                    // one it shows no check or cost.
                    if (act.CurrencySkip != null)
                    {
                        newModel.CheckState = CheckConditionVisualState.Cost;
                        newModel.Currency = act.CurrencySkip.Value;
                        newModel.Cost = (int)act.Cost;
                    }
                    else
                    {
                        newModel.CheckState = CheckConditionVisualState.None;
                    }
                }

                newModel.Action = act;

                ComputeActionPercentage(act, out currPerc);
                // currPerc is the raw progress sum from the checker, shown as "sum/target"; the
                // returned percentage is ignored.
                newModel.ConditionCount = currPerc + "/" + ObritraChecker.RequiredAmount(act);

                newModel.MainText = act.Text;

                models.Add(newModel);

                index++;
            }

            ConditonScroll.UpdateQuests(models);
        }

        /// <summary>
        /// Drives the progress bar, claim button, glow and countdown from the current completion
        /// fraction; Show calls it once and then every second.
        /// </summary>
        private void UpdatePercentage()
        {
            var percent = ComputeCompletionPercentage();

            // The fraction has reached 1 or more: the quest is complete and can be claimed.
            if (percent - 1 >= 0)
            {
                ClaimButton.transform.parent.gameObject.SetActive(true);
                    ClaimButton.interactable = true;
                    InActiveClaimText.SetActive(false);
                    ActiveClaimText.SetActive(true);

                TimerBack.SetActive(false);
                // Capped so the bar and the text never go past 100%.
                percent = 1f;
                ProgressBar.fillAmount = percent;
                ProgressPercent.text = Mathf.RoundToInt(percent * 100) + "%";
                Glow.CompleteGlow();
            }
            else
            {
                Glow.Stop();
                ProgressContainer.SetActive(true);
                ProgressBar.fillAmount = percent;
                ProgressPercent.text = Mathf.RoundToInt(percent * 100) + "%";

                if (CurrentObritra.Properties != null && CurrentObritra.Properties.Timer != null)
                {
                    // The checker's nullable result selects the branch: false shows the countdown
                    // and hides the claim button, while null or true shows a disabled claim
                    // button.
                    var timeStatus = _timerChecker.CheckTimer(CurrentObritra.Properties.Timer.TimerGuid, CurrentObritra.Properties.Timer.Timer);
                    if (timeStatus != null && timeStatus.Value == false)
                    {
                        ClaimButton.transform.parent.gameObject.SetActive(false);

                        TimerBack.SetActive(true);

                        if (Alarm.State != null)
                        {
                            float fullSeconds;
                            TimerText.text = ObritraChecker.ParseTimer(CurrentObritra, out fullSeconds);

                            // Critical is tested before attention. Example: if CriticalTime were
                            // 60 and AttentionTime 300, then 45 s gives the critical state, 120 s
                            // gives Alarm and 600 s gives Normal.
                            if (fullSeconds < ParseObjects.instance.obritra.CriticalTime)
                            {
                                Alarm.State.Value = TimerAlarm.AlarmState.FFFUUUUUUUU;
                            }
                            else if (fullSeconds < ParseObjects.instance.obritra.AttentionTime)
                            {
                                Alarm.State.Value = TimerAlarm.AlarmState.Alarm;
                            }
                            else
                            {
                                Alarm.State.Value = TimerAlarm.AlarmState.Normal;
                            }
                        }
                    }
                    else
                    {
                        TimerBack.SetActive(false);

                        ClaimButton.transform.parent.gameObject.SetActive(true);
                        ClaimButton.interactable = false;
                        InActiveClaimText.SetActive(true);
                        ActiveClaimText.SetActive(false);
                    }

                }
                else
                {
                    TimerBack.SetActive(false);

                    ClaimButton.transform.parent.gameObject.SetActive(true);
                    ClaimButton.interactable = false;
                    InActiveClaimText.SetActive(true);
                    ActiveClaimText.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the picture, caption, description and up to six reward slots, and registers the
        /// claim handler in _disposables, so it must run after Show has cleared them.
        /// </summary>
        public void UpdateInfo()
        {
            // SampleFrame(5) with First runs UpdateConditionScroll once, about five frames later,
            // after the panel has had time to become active. This one-shot subscription is not
            // added to _disposables.
            Observable.EveryUpdate()
                      .SampleFrame(5, FrameCountType.Update)
                      .First()
                      .Subscribe(x =>
                                 {
                                     UpdateConditionScroll();
                                 });

            QuestImage.sprite = MyLoad.sprite("icon/" + CurrentObritra.Quest.Properties.Icon, false);
            QuestCaptionText.text = Localization.GetText(CurrentObritra.Name);
            CheckPlacers(CurrentObritra.Quest.Properties.Description);
            // Hide runs first and clears _disposables, which disposes this handler too;
            // CurrentObritra stays set, so ClaimReward still gets the shown quest.
            ClaimButton.onClick.AsObservable().Subscribe(x =>
            {
                Hide();
                _panelQuest.Hide();
                _panelQuest.MenuQuestContainer.CloseScroller();
                ObritraChecker.ClaimReward(CurrentObritra);
                if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.ClaimReward)
                {
                    SceneTutorial.instance.tutorialController.NextStepQuest();
                }
            }).AddTo(_disposables);

            // Rewards are ordered as all items from every aftermath, then all money, then all
            // pets; this order decides which slot each one takes.
            var reward = new List<ShopTemplateAction>();

            foreach (var af in CurrentObritra.Aftermaths)
            {
                foreach (var afItem in af.Items)
                {
                    reward.Add(afItem);
                }
            }
            foreach (var af in CurrentObritra.Aftermaths)
            {
                foreach (var afMoney in af.Money)
                {
                    reward.Add(afMoney);
                }
            }
            foreach (var af in CurrentObritra.Aftermaths)
            {
                foreach (var afPet in af.Pet)
                {
                    reward.Add(afPet);
                }
            }

            // Only six slots exist, so rewards after the sixth are not shown. Unused slots are
            // hidden, their frame made transparent and their count cleared.
            for (int i = 0; i < 6; i++)
            {
                if (i < reward.Count)
                {
                    RewardImages[i].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    RewardImages[i].gameObject.SetActive(true);
                    RewardImages[i].sprite = MyLoad.sprite("icon/" + reward.ElementAt(i).name, false);
                    var i1 = reward.ElementAt(i) as ShopTemplateActionsItems;
                    if (i1 != null)
                    {
                        RewardCountText[i].text = i1.amount.ToString();
                    }
                    var m = reward.ElementAt(i) as ShopTemplateActionsMoney;
                    if (m != null)
                    {
                        RewardCountText[i].text = m.amount.ToString();
                    }
                    if (reward.ElementAt(i) as ShopTemplateActionsPet != null)
                    {
                        // A pet reward always shows a count of 1.
                        RewardCountText[i].text = "1";
                    }
                }
                else
                {
                    RewardImages[i].gameObject.SetActive(false);
                    RewardImages[i].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
                    RewardCountText[i].text = string.Empty;
                }
            }
        }
        /// <summary>
        /// Holds the one-second progress interval and the claim-button subscription; Show and Hide
        /// clear it, and UpdateInfo adds to it.
        /// </summary>
        CompositeDisposable _disposables = new CompositeDisposable();
    }
}
