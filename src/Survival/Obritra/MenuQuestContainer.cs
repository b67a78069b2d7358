/*
 * Drives a compact quest strip that either collapses to 50 units tall or expands to 260 to show
 * the presented quests, and opens the full quest panel when its menu button is pressed. Start
 * wires the three button click streams and starts the timers. A one-second timer refreshes the
 * presented quests and sets IndicatorState to one summary state, and a subscription to that
 * property swaps the indicator sprite. A 15-second timer repeats the shake while the summary is
 * Complete. Tutorial steps can block or advance the button handlers, and the timer subscriptions
 * are gathered in _disposables and released on destroy or quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.Interface.Game.Tutorial;
using Survival.Timer;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Obritra
{
    public class MenuQuestContainer : QuestPresenter
    {
        public ObservablePointerClickTrigger OpenScrollButton;
        public ObservablePointerClickTrigger CloseScrollButton;
        public ObservablePointerClickTrigger OpenMenuButton;

        public RepeatPanel RepeatPanel;
        public AddTimePanel AddTimePanel;
        private RectTransform _rect;
        public PanelQuest PanelQuest;
        public Image Indicator;
        [HideInInspector] public ReactiveProperty<QuestIndicatorState> IndicatorState;
        public MainScreenQuestScroll MainScroll;
        [HideInInspector] public Transform OpenScrollTransform;
        [HideInInspector] public Transform OpenMenuTransform;
        [HideInInspector] public Transform AppleQuestBoxTransform;

        private CompositeDisposable _disposables = new CompositeDisposable();

        [Inject]
        public void Init(ObritraChecker checker, PanelQuest panelQuest, TimerChecker timerChecker)
        {
            base.Init(checker, timerChecker);
            this.PanelQuest = panelQuest;
        }

        private void Awake()
        {
            _rect = GetComponent<RectTransform>();
        }


        public void PanelQuestShow()
        {
            PanelQuest.Show();
            PanelQuest.InfoPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Snaps the icon to +20 degrees, then swings it to -20 over 0.09 s as a 7-loop yoyo. An
        /// odd loop count ends at -20, so OnComplete snaps it back to 0. SetUpdate(true) runs the
        /// tweens on unscaled time.
        /// </summary>
        private void CompleteJolting()
        {
            Indicator.transform.DORotate(new Vector3(0, 0, 20), 0).SetUpdate(true);
            Indicator.transform.DORotate(new Vector3(0, 0, -20), 0.09f).SetUpdate(true).SetEase(Ease.Linear)
                .SetLoops(7, LoopType.Yoyo).OnComplete(() => { Indicator.transform.DORotate(new Vector3(0, 0, 0), 0).SetUpdate(true); });
        }
        
         
        private void Start()
        {
            OpenScrollButton.OnPointerClickAsObservable().Subscribe((x) =>
            {
                OpenScroller();
            });
            CloseScrollButton.OnPointerClickAsObservable().Subscribe((x) =>
            {
                CloseScroller();
            });
            OpenMenuButton.OnPointerClickAsObservable().Subscribe(x =>
            {
                // While the tutorial is waiting for the arrow press, the menu button does nothing.
                if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressArrow)
                    return;
                var action = new AtomicButton()
                {
                    What = new ActionEntityWhatButton()
                    {
                        Amount = 1
                    }
                };
                // The press is recorded before the obritras are checked, so a quest that counts
                // button presses can progress on this tap.
                AtomicActionChecker.AddAction(action);
                ObritraChecker.CheckObritras();
                
                // The panel's root canvas is switched on first, and the panel is shown from the
                // callback.
                CanvasSwitcher.SwitchOnCanvas(this.PanelQuest.transform.root.GetComponent<Canvas>(),
                    () => { PanelQuest.Show(); });
                CloseScroller();
                // The tutorial branches kill the repeating shake from StartMenuShakeAnimation and
                // reset the rotation before advancing. OpenMenuTransform is assigned only in that
                // method, so these branches depend on it having run.
                if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressQuestButton)
                {
                    var t = OpenMenuTransform.DOKill();
                    OpenMenuTransform.rotation = Quaternion.identity;
                    SceneTutorial.instance.tutorialController.NextStepQuest();
                }
                
                if (MyPlayer.instance.tutorial.EnergyQuestTutorialStep == EnergyQuestTutorialStep.OpenQuest)
                {
                    var t = OpenMenuTransform.DOKill();
                    OpenMenuTransform.rotation = Quaternion.identity;
                    SceneTutorial.instance.tutorialController.NextStepEnergy();
                }
            });


            // Collapses the strip once, on the first sample about three frames after Start. First
            // ends the stream after that one call.
            Observable.EveryLateUpdate()
                .SampleFrame(3, FrameCountType.Update)
                .First()

                .Subscribe((x) => { CloseScroller(); })
                .AddTo(_disposables);
            // IndicatorState is created here, so anything that reads it before Start must check it
            // for null, as UpdateQuestScroll does.
            IndicatorState = new ReactiveProperty<QuestIndicatorState>();

            // A ReactiveProperty notifies only when its value changes, so the jolt in the Complete
            // case runs once on entering that state. This interval repeats it every 15 s while the
            // state stays Complete.
            Observable.Interval(TimeSpan.FromSeconds(15), Scheduler.MainThreadIgnoreTimeScale)
                .Where(x => IndicatorState.Value == QuestIndicatorState.Complete).Subscribe(x => { CompleteJolting(); })
                .AddTo(_disposables);
            
            IndicatorState.Subscribe(x =>
            {
                switch (x) {
                    
                    // Any state not listed below leaves the indicator's sprite and visibility
                    // unchanged.
                    default:
                        break;
                    case QuestIndicatorState.Time:
                        Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-time");
                        Indicator.gameObject.SetActive(true);
                        break;
                    case QuestIndicatorState.Alert:
                        Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-attention");
                        Indicator.gameObject.SetActive(true);
                        break;
                    case QuestIndicatorState.Question:
                        Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-question");
                        Indicator.gameObject.SetActive(true);
                        break;
                    case QuestIndicatorState.Repeat:
                        Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-repeat");
                        Indicator.gameObject.SetActive(true);
                        break;
                    case QuestIndicatorState.Complete:
                        Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-done");
                        CompleteJolting();
                        Indicator.gameObject.SetActive(true);
                        break;
                    case QuestIndicatorState.None:
                        Indicator.gameObject.SetActive(false);
                        break;
                }
            });

            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
                {
                    CheckPresentedQuests();
                    // The state is reassigned every second, but the subscription above reacts only
                    // when the summary changes.
                    IndicatorState.Value = CheckIndicatorState(PresentedQuest.ToList());
                })
                .AddTo(_disposables);

            OpenScrollTransform = OpenScrollButton.GetComponent<Transform>();
        }

        public void StartMenuShakeAnimation()
        {
            // Starts a 10-degree punch around z that lasts 0.8 s, after a 2 s delay. On completion
            // it shows the attention icon, and DORestart replays the transform's tweens, delay
            // included. The shake therefore loops until DOKill is called on the transform.
            OpenMenuTransform = OpenMenuButton.GetComponent<Transform>();
            OpenMenuTransform
                .DOPunchRotation(Vector3.forward * 10, 0.8f, 5, 20)
                .SetDelay(2f)
                .Play()
                .OnComplete(() =>
                {
                    Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-attention");
                    Indicator.gameObject.SetActive(true);
                    OpenMenuTransform.DORestart();
                });
        }

        /// <summary>
        /// Expands the strip to 260 units tall and swaps the open button for the close button. It
        /// also schedules two one-shot frame-sampled actions, which First completes, so each
        /// opening adds short-lived entries to _disposables.
        /// </summary>
        public void OpenScroller()
        {
            OpenScrollButton.gameObject.SetActive(false);
            CloseScrollButton.gameObject.SetActive(true);
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, 260);
            // The list is rebuilt on the first sample, about three frames after the resize.
            Observable.EveryUpdate()
                .SampleFrame(3, FrameCountType.Update)
                .First()

                .Subscribe((x) => { UpdateQuestScroll(); })
                .AddTo(_disposables);

            // About seven frames in, the box for "quest_001" is looked up for the tutorial, and
            // the tutorial advances if it is at the arrow step.
            Observable.EveryUpdate()
                .SampleFrame(7, FrameCountType.Update)
                .First()
                .Subscribe(x =>
                {
                    
                    MainScroll.AppleQuestBoxTransfom = MainScroll.FindQuestBoxTransforn("quest_001");
                    if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressArrow)
                    {
                        SceneTutorial.instance.tutorialController.NextStepQuest();
                    }
                })
                .AddTo(_disposables);
            ClickSound.instance.PlayClick4();
        }

        /// <summary>
        /// Reverses OpenScroller: the strip goes back to 50 units tall and the open button returns.
        /// </summary>
        public void CloseScroller()
        {
            OpenScrollButton.gameObject.SetActive(true);
            CloseScrollButton.gameObject.SetActive(false);
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, 50);
            ClickSound.instance.PlayClick4();
        }

        /// <summary>
        /// Refreshes the presented quests and the summary indicator even when the scroll is hidden.
        /// The list itself is rebuilt only while MainScroll is active.
        /// </summary>
        public override void UpdateQuestScroll()
        {
            CheckPresentedQuests();
            if (IndicatorState != null)
            {
                IndicatorState.Value = CheckIndicatorState(PresentedQuest.ToList());
            }

            if (!MainScroll.isActiveAndEnabled)
                return;

            var models = new List<MainScreenQuestScroll.QuestModel>();
            var i = 0;
            if (PresentedQuest == null)
                return;
            foreach (var q in PresentedQuest)
            {
                // Index is the quest's position in PresentedQuest. The rows get the same per-quest
                // indicator that CheckIndicatorState combines into the summary.
                models.Add(new MainScreenQuestScroll.QuestModel()
                {
                    ImagePath = q.Quest.Properties.Icon,
                    Name = q.Name,
                    Index = i,
                    Obritra = q,
                    IndicatorState = QuestPresenter.CheckIndicator(q, TimerCheck),
                });
                i++;
            }

            MainScroll.UpdateQuests(models);
        }

        private bool CheckIndicatorByState(List<QuestIndicatorState> states, QuestIndicatorState state)
        {
            return states.AsEnumerable().Where(q => q == state).Any();
        }

        /// <summary>
        /// Picks one summary state by fixed priority: Time, then Alert, Question, Complete and
        /// Repeat, with None as the fallback. For example, per-quest states [Repeat, Complete,
        /// Alert] give Alert, and an empty list gives None.
        /// </summary>
        private QuestIndicatorState CheckIndicatorState(List<Obritra> obritras)
        {
            var indicators = new List<QuestIndicatorState>();
            foreach (var obritra in obritras)
            {
                indicators.Add(QuestPresenter.CheckIndicator(obritra, TimerCheck));
            }

            if (CheckIndicatorByState(indicators, QuestIndicatorState.Time))
            {
                return QuestIndicatorState.Time;
            }

            if (CheckIndicatorByState(indicators, QuestIndicatorState.Alert))
            {
                return QuestIndicatorState.Alert;
            }

            if (CheckIndicatorByState(indicators, QuestIndicatorState.Question))
            {
                return QuestIndicatorState.Question;
            }

            if (CheckIndicatorByState(indicators, QuestIndicatorState.Complete))
            {
                return QuestIndicatorState.Complete;
            }

            if (CheckIndicatorByState(indicators, QuestIndicatorState.Repeat))
            {
                return QuestIndicatorState.Repeat;
            }

            return QuestIndicatorState.None;
        }

        private void OnApplicationQuit()
        {
            // Clear disposes every timer subscription added here and empties the collection.
            _disposables.Clear();
        }

        private void OnDestroy()
        {
            _disposables.Clear();
        }
    }
}
