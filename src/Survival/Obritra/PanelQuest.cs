/*
 * Runs the full-screen quest panel: folder tabs, a scrolling quest list, previous/next navigation,
 * a detail panel, and reward claiming. The injected Init builds two reactive indices. ToggleIndex
 * restyles and reparents the folder tabs. QuestIndex is a position in PresentedQuest, with -1
 * meaning none; it scrolls to and selects that quest's box and fills InfoPanel. Show and Hide
 * animate the window's scale on unscaled time and set MApplication.pause. UpdateQuestScroll turns
 * each presented quest into a model with its progress, indicator and up to eight reward names.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Timer;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Obritra
{
    public class PanelQuest : QuestPresenter
    {
        public GameObject Background;
        public QuestMainScroll MainScroll;
        /// <summary>
        /// The window scales itself, and _startY records its y position at injection.
        /// </summary>
        private Transform MainWindowTransform;
        private float _startY;
        public QuestInfoPanel InfoPanel;
        public MenuQuestContainer MenuQuestContainer;

        public RepeatPanel RepeatPanel;
        public AddTimePanel AddTimePanel;

        public AnimationCurve InCurve;
        public AnimationCurve OutCurve;

        public Button BtnNext;
        public Button BtnPrev;

        public Sprite ButtonToggleInActiveSprite;
        public Sprite ButtonToggleActiveSprite;
        public List<Sprite> ButtonIconInActiveSprites;
        public List<Sprite> ButtonIconActiveSprites;
        public List<Image> ButtonFolderToggles;
        public List<Image> ButtonFolderIcons;

        public Transform AboveScroller;
        public Transform BelowScroller;

        public IntReactiveProperty ToggleIndex;

        [Inject]
        public void Init(ObritraChecker checker, TimerChecker timerChecker, MenuQuestContainer menuQuestContainer,
            QuestInfoPanel infoPanel)
        {
            base.Init(checker, timerChecker);
            InfoPanel = infoPanel;
            this.MenuQuestContainer = menuQuestContainer;
            MainWindowTransform = transform;
            _startY = MainWindowTransform.position.y;

            ToggleIndex = new IntReactiveProperty();
            // ButtonFolderToggles, ButtonFolderIcons and both icon-sprite lists are parallel lists
            // read by the same index, so each needs an entry for every tab.
            ToggleIndex.Subscribe(x =>
            {
                for (var i = 0; i < ButtonFolderToggles.Count; i++)
                {
                    if (i != x)
                    {
                        ButtonFolderToggles[i].sprite = ButtonToggleInActiveSprite;
                        ButtonFolderIcons[i].sprite = ButtonIconInActiveSprites[i];
                        // Inactive tabs go under BelowScroller and the selected tab under
                        // AboveScroller. SetParent keeps the world transform by default, so
                        // localScale is reset to one after each move.
                        ButtonFolderToggles[i].transform.SetParent(BelowScroller);
                        ButtonFolderToggles[i].transform.localScale = Vector3.one;
                    }
                }

                ButtonFolderToggles[x].sprite = ButtonToggleActiveSprite;
                ButtonFolderIcons[x].sprite = ButtonIconActiveSprites[x];
                ButtonFolderToggles[x].transform.SetParent(AboveScroller);
                ButtonFolderToggles[x].transform.localScale = Vector3.one;
                // Tabs 1 and 2 fall back to tab 0 about three frames after being chosen, so only
                // tab 0 stays selected.
                if (x == 1 || x == 2)
                {
                    Observable.EveryUpdate()
                        .SampleFrame(3, FrameCountType.Update)
                        .First()

                        .Subscribe((y) => { ToggleIndex.Value = 0; });
                }
            });

            QuestIndex = new IntReactiveProperty();
            QuestIndex.Value = -1;
            QuestIndex.Subscribe((x) =>
            {
                // Out-of-range values are ignored without being corrected. PrevButton and
                // NextButton can still move the value past the ends, but the buttons are disabled
                // at the first and last positions.
                if (PresentedQuest == null || PresentedQuest.Count < 1 || PresentedQuest.Count <= x || x < 0)
                    return;
                BtnNext.interactable = true;
                BtnPrev.interactable = true;
                if (x == PresentedQuest.Count - 1) BtnNext.interactable = false;
                if (x == 0) BtnPrev.interactable = false;

                // The scroll data is searched by each model's Index, the position assigned in
                // UpdateQuestScroll. The box is selected after the same 0.05 s the scroll takes,
                // once the box is in view.
                MainScroll.ScrollTo(MainScroll.adapterParams.data.FindIndex(y => y.Index == x), 0.05f);

                Observable.Timer(TimeSpan.FromSeconds(0.05f), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe((z) =>
                    {
                        var q = MainScroll.QuestBoxesList.Find((y) => y.Index == x);
                        if (q != null)
                            q.Selection();
                    });

                InfoPanel.Show(PresentedQuest[x]);
            });
            ToggleIndex.Value = 0;
        }

        public void ButtonToggle(int i)
        {
            ToggleIndex.Value = i;
        }

        public void ButtonAchievement()
        {
            if (MyPlayer.instance.tutorial.tutorialQuest)
                GPGSLogin.ShowAchivmentUI();
        }

        public void ButtonLeaderBoard()
        {
            if (MyPlayer.instance.tutorial.tutorialQuest)
                GPGSLogin.ShowLeaderboardUI();
        }

        public void PrevButton()
        {
            QuestIndex.Value--;
        }

        public void NextButton()
        {
            QuestIndex.Value++;
        }


        /// <summary>
        /// From() animates from a quarter of the current scale up to the current scale over 1 s.
        /// This relies on Hide having reset the scale to one.
        /// </summary>
        public void Show()
        {
            MainWindowTransform
                .DOScale(Vector3.one / 4, 1)
                .From()
                .SetUpdate(true)
                .SetEase(Ease.OutExpo);
            
            Background.SetActive(true);
            // The game is paused while the panel is open. Both tweens here use unscaled time, so
            // they still play.
            MApplication.pause = true;
            UpdateQuestScroll();
            ClickSound.instance.PlayClick1();
            UnityCallSDK.Instance.OpenQuestPannel();
        }

        /// <summary>
        /// Shrinks the window to zero over 0.35 s. Only after that finishes does it unpause,
        /// restore the scale for the next Show, and switch off the root canvas.
        /// </summary>
        public void Hide()
        {
            MainWindowTransform
                .DOScale(Vector3.zero, 0.35f)
                .SetEase(Ease.OutExpo)
                .SetUpdate(true)
                .OnComplete((() =>
                {
                    Background.SetActive(false);
                    MApplication.pause = false;
                    MainWindowTransform.localScale = Vector3.one;
                    
                    CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
                }));
            
            UpdateQuestScroll();
            ClickSound.instance.PlayClick1();
        }

        /// <summary>
        /// Setting QuestIndex to -1 hits the early return in its subscription, so InfoPanel keeps
        /// its last content.
        /// </summary>
        public void DeselectQuest()
        {
            foreach (var questBox in MainScroll.QuestBoxesList)
            {
                questBox.Selected.Value = false;
            }

            QuestIndex.Value =
                -1;
        }

        /// <summary>
        /// The container strip is refreshed as well as this panel, so both lists and the summary
        /// indicator reflect the claim.
        /// </summary>
        public void ClaimReward(Obritra obritra)
        {
            ObritraChecker.ClaimReward(obritra);
            MenuQuestContainer.UpdateQuestScroll();
            UpdateQuestScroll();
        }

        public override void UpdateQuestScroll()
        {
            if (!MainScroll.isActiveAndEnabled)
                return;
            // MApplication.fullMenu is set only while the scroll is active, because the early
            // return above skips it otherwise.
            MApplication.fullMenu = true;
            CheckPresentedQuests();
            var models = new List<QuestMainScroll.QuestModel>();
            var i = 0;
            foreach (var q in PresentedQuest)
            {
                var obritra = q;
                var model = new QuestMainScroll.QuestModel
                {
                    ImagePath = obritra.Quest.Properties.Icon,
                    Caption = obritra.Name,
                    Name = obritra.Name,
                    Index = i,
                    Progress =
                        this.ObritraChecker
                            .ComputeCompletionPercentage(obritra),
                };

                model.RewardImages = new List<string>();

                // Rewards are gathered across all aftermaths as items first, then money, then
                // pets.
                var aftermaths = new List<ShopTemplateAction>();
                foreach (var item in q.Aftermaths)
                {
                    foreach (var T in item.Items)
                    {
                        aftermaths.Add(T);
                    }
                }

                foreach (var item in q.Aftermaths)
                {
                    foreach (var T in item.Money)
                    {
                        aftermaths.Add(T);
                    }
                }

                foreach (var item in q.Aftermaths)
                {
                    foreach (var T in item.Pet)
                    {
                        aftermaths.Add(T);
                    }
                }

                // Pads or truncates the names to exactly eight slots. For example, 2 items and 1
                // money give three names followed by five empty strings, while 10 rewards keep
                // only the first eight.
                for (var z = 0; z < 8; z++)
                {
                    if (z < aftermaths.Count)
                    {
                        model.RewardImages.Add(aftermaths[z].name);
                    }
                    else
                    {
                        model.RewardImages.Add(string.Empty);
                    }
                }

                model.Obritra = obritra;
                model.IndicatorState = QuestPresenter.CheckIndicator(obritra, TimerCheck);
                models.Add(model);
                i++;
            }

            // The scroll receives the models after a 20 ms unscaled delay rather than in this
            // call.
            Observable.Timer(TimeSpan.FromMilliseconds(20f), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => { MainScroll.UpdateQuests(models); });
        }
    }
}
