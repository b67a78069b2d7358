/*
 * Shows one quest icon on the main screen: the quest sprite, a state indicator or a live
 * countdown, and it opens the quest panel on tap. The scroll adapter fills its public fields
 * (ImagePath, Index, Scroll, Obritra, IndicatorState) when it builds or reuses the view. Start
 * then registers the box in Scroll.QuestBoxesList and subscribes ProcessIndicators to
 * IndicatorState. A tap recomputes the indicator and opens the repeat panel, the add-time panel or
 * the quest canvas, and the apple quest tutorial advances at its matching steps.
 */
namespace Survival.Obritra
{
	using UnityEngine;
	using UnityEngine.UI;
	using UniRx;
	using UniRx.Triggers;
	using System;
	using System.Collections.Generic;
	using frame8.Logic.Misc.Visual.UI;
	using Survival.Interface.Game.Tutorial;

	public class MainScreenQuestBox : MonoBehaviour {
		public Image QuestImage;
		public int Index;
		public Image Indicator;
		public GameObject TimerBack;
		public Text TimerText;
		public Obritra Obritra;
		public TimerAlarm Alarm;

		/// <summary>
		/// Holds at most the one per-second countdown made by ProcessIndicators.
		/// </summary>
		CompositeDisposable _disposables = new CompositeDisposable();

		[HideInInspector]
		public StringReactiveProperty ImagePath;
		[HideInInspector]
		public ReactiveProperty<QuestIndicatorState> IndicatorState;
		[HideInInspector]
		public MainScreenQuestScroll Scroll;
		public BoolReactiveProperty Selected;
		[HideInInspector]
		public StringReactiveProperty Name;
		ObservablePointerClickTrigger _clickTrigger;


		void Awake() {

			// Subscribed in Awake so the sprite follows each later ImagePath value the adapter
			// assigns; a value x loads the sprite at "icon/" + x.
			ImagePath
				.Subscribe((string x) => {
					QuestImage.sprite = MyLoad.sprite("icon/" + x);
				});

			Name = new StringReactiveProperty();

			// Select
			GetComponent<ObservablePointerClickTrigger>()
				.OnPointerClickAsObservable()
				.Subscribe((x) => {
					// Deselect every registered box first, so only this box can end up selected.
					foreach (var item in Scroll.QuestBoxesList) {
						item.Selected.Value = false;
					}
					Obritra.Quest.Looked = true;
					// Force-notify reruns ProcessIndicators through the Start subscription even
					// when the recomputed state equals the current one, which restarts the
					// countdown for a Time state.
					IndicatorState.SetValueAndForceNotify(QuestPresenter.CheckIndicator(Obritra, Scroll.QuestPanel.TimerCheck));
					// Repeat and Question states open their own panels instead of selecting the
					// box or switching canvas.
					if (IndicatorState.Value == QuestIndicatorState.Repeat)
						Scroll.QuestPanel.RepeatPanel.Show(Obritra);
					else if (IndicatorState.Value == QuestIndicatorState.Question)
						Scroll.QuestPanel.AddTimePanel.Show(Obritra);
					else {
						Selected.Value = true;

						// Switches to the canvas that owns the quest panel, passing ShowObritra as
						// the callback and this box's Obritra as its argument.
						CanvasSwitcher.SwitchOnCanvas(Scroll.QuestPanel.PanelQuest.transform.root.GetComponent<Canvas>(), ShowObritra, Obritra);
					}

					// Runs after whichever branch was taken, so a tap at the PressArrow step
					// advances the tutorial no matter which panel opened.
					if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressArrow) {
						SceneTutorial.instance.tutorialController.NextStepQuest();
					}
				});

			
		}

		void ShowObritra(Obritra obritra) {
			Scroll.QuestPanel.PanelQuestShow();

			// Fires once, about three frames after subscribing, then completes, so the panel has
			// those frames before its index is set.
			Observable.First(Observable.SampleFrame(Observable.EveryUpdate(), 3))
				.Subscribe(x => {
					// Force-notify so the panel reacts even when it already holds this Index.
					Scroll.QuestPanel.PanelQuest.QuestIndex.SetValueAndForceNotify(Index);


					if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressQuestIcon && obritra.Name == "quest_001") {
						SceneTutorial.instance.tutorialController.NextStepQuest();
					}
				});
		}

		/// <summary>
		/// Draws the visuals for one state. Called from the IndicatorState subscription and
		/// directly from OnEnable; the direct call leaves IndicatorState.Value unchanged.
		/// </summary>
		void ProcessIndicators(QuestIndicatorState x) {
			_disposables.Clear();
			switch (x) {
				case QuestIndicatorState.Time:
					Indicator.gameObject.SetActive(false);
					TimerBack.SetActive(true);
					// Fill the text at once so it is not stale for the first second before the
					// interval ticks.
					TimerText.text = Scroll.QuestPanel.ObritraChecker.ParseTimer(Obritra);

					// Each Time notification adds a one-second subscription; any previous one is
					// cleared on every state change and on destroy.
					Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
					.Subscribe(y => {
						// MainThreadIgnoreTimeScale keeps this countdown ticking while
						// Time.timeScale is 0.
						float remSeconds;
						TimerText.text = Scroll.QuestPanel.ObritraChecker.ParseTimer(Obritra, out remSeconds);



						// Thresholds are checked smallest first: with CriticalTime 60 and
						// AttentionTime 300, 30 seconds left gives FFFUUUUUUUU, 120 gives Alarm
						// and 400 gives Normal.
						if (remSeconds < ParseObjects.instance.obritra.CriticalTime) {
							Alarm.State.Value = TimerAlarm.AlarmState.FFFUUUUUUUU;
						} else if (remSeconds < ParseObjects.instance.obritra.AttentionTime) {
							Alarm.State.Value = TimerAlarm.AlarmState.Alarm;
						} else {
							Alarm.State.Value = TimerAlarm.AlarmState.Normal;
						}

						// On expiry the state is recomputed and force-notified, which reenters
						// ProcessIndicators and clears this very interval.
						if (remSeconds <= 0)
							IndicatorState.SetValueAndForceNotify(QuestPresenter.CheckIndicator(Obritra, Scroll.QuestPanel.TimerCheck));
					})
					.AddTo(_disposables);
					break;
				case QuestIndicatorState.Alert:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-attention");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.Question:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-question");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.Repeat:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-repeat");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.Complete:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-done");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.None:
					Indicator.gameObject.SetActive(false);
					TimerBack.SetActive(false);
					break;
				// Unlisted states leave the previous indicator and timer visuals in place.
				default:
					break;
			}
		}

		void Start() {
			// Scroll must already be set here; the adapter assigns it right after instantiating
			// the prefab, before Start runs.
			Scroll.QuestBoxesList.Add(this);

			// The adapter may already have created it; reusing that instance keeps the value it
			// set.
			if (IndicatorState == null)
				IndicatorState = new ReactiveProperty<QuestIndicatorState>();

			// A ReactiveProperty pushes its current value on subscribe, so the first indicator is
			// drawn right away.
			IndicatorState.Subscribe(ProcessIndicators);
		}

		void OnApplicationQuit() {
			_disposables.Clear();
		}

		/// <summary>
		/// Delays three frames so Obritra and Scroll are set by the adapter before the indicator
		/// is computed.
		/// </summary>
		private void OnEnable() {
			Observable.First(Observable.SampleFrame(Observable.EveryUpdate(), 3))
				.Subscribe(x => {
					ProcessIndicators(QuestPresenter.CheckIndicator(Obritra, Scroll.QuestPanel.TimerCheck));
				});
		}

		private void OnDisable() {
		}

		void OnDestroy() {
			_disposables.Clear();
			// Unregisters so FindQuestBoxTransforn and tap deselection no longer see this box.
			Scroll.QuestBoxesList.Remove(this);
		}
	}
}
