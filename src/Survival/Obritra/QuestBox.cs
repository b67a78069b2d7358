/*
 * One row of a quest list: it binds reactive values (icon path, name, progress, reward icons,
 * selection and indicator state) to Unity UI widgets and turns clicks on the row into a selection
 * of this quest. Awake sets up the reward slots, click routing, icon and Selected bindings.
 * OnEnable creates Name and Progress and schedules an indicator refresh. Start registers the box
 * in Scroll.QuestBoxesList and subscribes ProcessIndicators, and OnDestroy unregisters it.
 * Selection deselects every registered box, advances tutorial steps, recomputes the indicator
 * state, and then opens the repeat or add-time panel or selects this box. The Time state's
 * one-second countdown lives in _disposables, which is cleared each time ProcessIndicators runs
 * and on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using Survival.Obritra;
using Survival.Interface.Game.Tutorial;
using Debug = UnityEngine.Debug;

namespace Survival.Obritra {
	public class QuestBox : MonoBehaviour {
		public Image QuestImage;
		public Image QuestImageBack;
		public int Index;
		public Image Indicator;
		public Image ProgressBar;
		public Text QuestNameText;
		public Image QuestPlank;
		public Text TimerText;
		public GameObject ProgressContainer;
		public ObservablePointerClickTrigger ClaimButton;
		public ObservablePointerClickTrigger ImageClickTrigger;
		public ObservablePointerClickTrigger ProgressClickTrigger;
		public Text ProgressPercent;
		public TimerAlarm Alarm;
		public Obritra Obritra;
		/// <summary>
		/// Slot i is driven by RewardImagePaths[i], and Awake builds eight paths, so this array
		/// needs at least eight entries.
		/// </summary>
		public Image[] RewardImages;

		[HideInInspector]
		public StringReactiveProperty ImagePath;

		[HideInInspector]
		public ReactiveProperty<QuestIndicatorState> IndicatorState;

		[HideInInspector]
		public QuestMainScroll Scroll;

		public BoolReactiveProperty Selected;

		[HideInInspector]
		public StringReactiveProperty Name;

		public FloatReactiveProperty Progress;

		[HideInInspector]
		public StringReactiveProperty[] RewardImagePaths;

		public Sprite SelectedSprite;
		public Sprite NotSelectedSprite;
		public Sprite SelectedBack;
		public Sprite NotSelectedBack;
		/// <summary>
		/// Localized quest name set by the Name subscription and read by the Progress subscription
		/// to key the finish report; it stays empty until a name arrives.
		/// </summary>
		string CurrentQuestName = "";

		void Awake ()
		{
			RewardImagePaths = new StringReactiveProperty[8];
			for (int i = 0; i < RewardImagePaths.Length; i++) {
				// Copy the loop index so each lambda keeps its own slot; capturing i would make
				// every handler see 8 and index past the array.
				int o = i;
				RewardImagePaths [i] = new StringReactiveProperty ();
				RewardImagePaths [i].Subscribe (x =>
				{
					// An empty string hides the icon and makes its parent frame fully transparent;
					// any other value shows both and loads icon/ plus the value.
					if (x == string.Empty)
					{
						RewardImages [o].gameObject.SetActive (false);
						RewardImages [o].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
					}
					else
					{
						RewardImages [o].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
						RewardImages [o].gameObject.SetActive (true);
						RewardImages [o].sprite = MyLoad.sprite ("icon/" + x, false);
					}
				});
			}

			// Clicks on the box itself, the claim button, the image and the progress area all lead
			// to the same Selection.
			GetComponent<ObservablePointerClickTrigger> ().OnPointerClickAsObservable ().Subscribe (x =>
				{
					Selection ();
				});

			ClaimButton.OnPointerClickAsObservable().Subscribe(x =>
			{
				Selection();
			});

			ImageClickTrigger.OnPointerClickAsObservable().Subscribe(x =>
			{
				Selection();
			});

			ProgressClickTrigger.OnPointerClickAsObservable().Subscribe(x =>
			{
				Selection();
			});

			ImagePath.Subscribe (x =>
				{
					QuestImage.sprite = MyLoad.sprite ("icon/" + x, false);
				});
			// Selected is created here before it is subscribed, so it exists for every box that
			// Selection later clears.
			Selected = new BoolReactiveProperty ();
			Selected.Subscribe (x =>
				{
					QuestPlank.sprite = x == false ? NotSelectedSprite : SelectedSprite;
					QuestImageBack.sprite = x == false ? NotSelectedBack : SelectedBack;
				});
		}

		public void Selection (){
			// Clear every registered box first, this one included, so at most one stays selected
			// afterwards.
			foreach (var item in Scroll.QuestBoxesList) {
				item.Selected.Value = false;
			}
			var tutorial = MyPlayer.instance.tutorial;
			switch (tutorial.AppleQuestTutorialStep) {
			case AppleQuestTutorialStep.SelectQuestInfo:
			case AppleQuestTutorialStep.PressQuestIcon:
				SceneTutorial.instance.tutorialController.NextStepQuest ();
				break;
			default:
				break;
			}

			if (tutorial.EnergyQuestTutorialStep == EnergyQuestTutorialStep.SelectQuestInfo) {
				SceneTutorial.instance.tutorialController.NextStepEnergy ();
			}

			Obritra.Quest.Looked = true;

			// Force the notification so ProcessIndicators reruns even when the state is unchanged,
			// which rebuilds the indicator and restarts any countdown.
			IndicatorState.SetValueAndForceNotify (QuestPresenter.CheckIndicator (Obritra, Scroll.QuestPanel.TimerCheck));
			// Repeat and Question open their panels and leave the box unselected; all other states
			// select it and publish its Index.
			if (IndicatorState.Value == QuestIndicatorState.Repeat) {
				Scroll.QuestPanel.RepeatPanel.Show (Obritra);
			} else if (IndicatorState.Value == QuestIndicatorState.Question) {
				Scroll.QuestPanel.AddTimePanel.Show (Obritra);
			} else {
				Selected.Value = true;
				Scroll.QuestPanel.QuestIndex.Value = Index;
			}

			Scroll.QuestPanel.MenuQuestContainer.UpdateQuestScroll ();
		}

		void Start ()
		{
			Scroll.QuestBoxesList.Add (this);
			// IndicatorState is created only when nothing has assigned it yet; the subscription
			// fires at once with the current value.
			if (IndicatorState == null) {
				IndicatorState = new ReactiveProperty<QuestIndicatorState> ();
			}
			IndicatorState.Subscribe (ProcessIndicators);
		}

		void ProcessIndicators(QuestIndicatorState x){
			// Drop the previous countdown so that at most one interval runs per box.
			_disposables.Clear ();
			switch (x) {
			case QuestIndicatorState.Time:
				Indicator.gameObject.SetActive (false);
				Alarm.gameObject.SetActive (true);
				TimerText.text = Scroll.QuestPanel.ObritraChecker.ParseTimer (Obritra);
				// The interval ignores time scale, so the countdown keeps ticking while the game
				// is paused.
				Observable
					.Interval (TimeSpan.FromSeconds (1), Scheduler.MainThreadIgnoreTimeScale)
					.Subscribe (y => {
					float ct;
					TimerText.text = Scroll.QuestPanel.ObritraChecker.ParseTimer (Obritra, out ct);
					// ct is the remaining time. With CriticalTime 60 and AttentionTime 300, a ct
					// of 120 gives Alarm, 30 gives FFFUUUUUUUU and 400 gives Normal.
					if (ct < ParseObjects.instance.obritra.CriticalTime) {
						Alarm.State.Value = TimerAlarm.AlarmState.FFFUUUUUUUU;
					} else if (ct < ParseObjects.instance.obritra.AttentionTime) {
						Alarm.State.Value = TimerAlarm.AlarmState.Alarm;
					} else {
						Alarm.State.Value = TimerAlarm.AlarmState.Normal;
					}
					// At zero the state is recomputed, and the resulting ProcessIndicators call
					// clears this interval.
					if (ct <= 0) {
						IndicatorState.SetValueAndForceNotify (QuestPresenter.CheckIndicator (Obritra, Scroll.QuestPanel.TimerCheck));
					}
				})
					.AddTo (_disposables);
				break;
			case QuestIndicatorState.Alert:
				Indicator.sprite = MyLoad.sprite ("icon/quest/indicators/indicator-attention", false);
				Indicator.gameObject.SetActive (true);
				Alarm.gameObject.SetActive (false);
				break;
			case QuestIndicatorState.Question:
				Indicator.sprite = MyLoad.sprite ("icon/quest/indicators/indicator-question", false);
				Indicator.gameObject.SetActive (true);
				Alarm.gameObject.SetActive (false);
				break;
			case QuestIndicatorState.Repeat:
				Indicator.sprite = MyLoad.sprite ("icon/quest/indicators/indicator-repeat", false);
				Indicator.gameObject.SetActive (true);
				Alarm.gameObject.SetActive (false);
				break;
			case QuestIndicatorState.Complete:
				Obritra.Quest.Looked = true;
				Indicator.sprite = MyLoad.sprite ("icon/quest/indicators/indicator-done", false);
				Indicator.gameObject.SetActive (true);
				Alarm.gameObject.SetActive (false);
				break;
			case QuestIndicatorState.None:
				Indicator.gameObject.SetActive (false);
				Alarm.gameObject.SetActive (false);
				break;
			default:
				break;
			}
		}

		void OnEnable ()
		{
			// Refreshes on a later main-thread tick, calling ProcessIndicators directly rather
			// than through IndicatorState, so the stored state value is not changed.
			Observable.Timer (TimeSpan.FromTicks (3), Scheduler.MainThreadIgnoreTimeScale).Subscribe (x => {
				ProcessIndicators(QuestPresenter.CheckIndicator (Obritra, Scroll.QuestPanel.TimerCheck));
			});

			// Name and Progress are recreated on each enable, so values set before enabling are
			// replaced.
			Name = new StringReactiveProperty ();
			Name.Subscribe (z => {
				if (z != null) {
					QuestNameText.text = Localization.GetText (z);
					string QuestName = Localization.GetText (z);
					CurrentQuestName = QuestName;
					string key = "Trigger:" + QuestName;
					// PlayerPrefs returns 0 for a missing key, so the trigger event is sent once
					// per localized name on this device.
					if (PlayerPrefs.GetInt (key) == 0)
					{
						PlayerPrefs.SetInt(key, 1);
						UnityCallSDK.U3dCallSDKGameProgress ("TriggerTaskNumber",QuestName, null, null, null);	
					}
				}
			});
			Progress = new FloatReactiveProperty ();
			Progress.Subscribe (x =>
				{
					// A value of 1 or more counts as complete and shows the claim button. Below
					// that, 0.456 fills the bar to 0.456 and shows 46%.
					if(x-1f >= 0f)
					{
						ProgressContainer.SetActive(false);
						ClaimButton.gameObject.SetActive(true);
						// The finish report needs the name, so a Progress of 1 that arrives before
						// any Name only logs an error and sends nothing.
						if(!string.IsNullOrEmpty(CurrentQuestName))
						{
							string key = "Finish:" + CurrentQuestName;
							if(PlayerPrefs.GetInt(key) == 0)
							{
								Debug.Log("任务完成：" + CurrentQuestName);
								PlayerPrefs.SetInt(key, 1);
								UnityCallSDK.U3dCallSDKGameProgress ("FinishTaskNumber", CurrentQuestName, null, null, null);
							}
						}
						else {
							Debug.LogError("任务名未赋值......");
						}
					}
					else
					{
						ProgressContainer.SetActive(true);
						ClaimButton.gameObject.SetActive(false);
						ProgressBar.fillAmount = x;
						ProgressPercent.text = Mathf.RoundToInt(x * 100).ToString() + "%";
					}
				});
		}

		void OnDisable ()
		{
		}

		private CompositeDisposable _disposables = new CompositeDisposable ();

		/// <summary>
		/// Unregister first so later Selection calls skip this box, then stop any running
		/// countdown.
		/// </summary>
		void OnDestroy ()
		{
			Scroll.QuestBoxesList.Remove (this);
			_disposables.Clear ();
		}
	}

}
