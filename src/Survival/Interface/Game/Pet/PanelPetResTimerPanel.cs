/*
 * Shows a countdown until a dead tamed pet is resurrected, using the time left that the injected
 * PetTimerChecker reports. Show starts a one-second interval that redraws the text. Hide disposes
 * that interval and deactivates the panel. When the countdown reaches exactly zero, the panel
 * hides itself and asks PanelPet to refresh.
 */
using System;
using System.Text;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetResTimerPanel : MonoBehaviour
    {
        public Text TimerText;
        private NPCTemplate _currenTemplate;

        private PetTimerChecker _timerChecker;
        private CompositeDisposable _disposables = new CompositeDisposable();
        public PanelPet PanelPet;

        /// <summary>
        /// Pads a value below 10 with a leading zero so each field has at least two digits.
        /// </summary>
        private void TimerAddZero(int i, ref StringBuilder sB)
        {
            if (i < 10)
            {
                sB.Append('0');
            }
        }

        /// <summary>
        /// Folds days into the hour count. For example, 1 day, 2 h, 5 min and 9 s gives 26 hours
        /// and the text "26:05:09".
        /// </summary>
        private string TimerFormat(TimeSpan span)
        {
            StringBuilder stringBuilder = new StringBuilder();
            int hours = span.Days * 24 + span.Hours;
            TimerAddZero(hours, ref stringBuilder);
            stringBuilder.Append(hours);
            stringBuilder.Append(':');
            TimerAddZero(span.Minutes, ref stringBuilder);
            stringBuilder.Append(span.Minutes);
            stringBuilder.Append(':');
            TimerAddZero(span.Seconds, ref stringBuilder);
            stringBuilder.Append(span.Seconds);
            return stringBuilder.ToString();
        }

        public void UpdateTimer(TimeSpan span)
        {
            // The text below is still written after hiding, so the last value shown is 00:00:00.
            if(span == TimeSpan.Zero)
            {
                Hide();
                PanelPet.UpdateAll();
            }

            TimerText.text = TimerFormat(span);
        }

        /// <summary>
        /// Returns early without showing anything if network time is unavailable, or if the pet has
        /// HP left or is not tamed. The template is stored first either way.
        /// </summary>
        public void Show(NPCTemplate template)
        {
            _currenTemplate = template;

            if (!MyNetworkTime.Instance.isNetworkTime)
                return;

            var isTamed = MyPlayer.instance.petCollection.isTame(_currenTemplate.name);

            if (MyPlayer.instance.petCollection.GetHP(_currenTemplate.name) > 0f || !isTamed)
                return;

            // Draws the first value immediately, so the text is correct before the first interval
            // tick.
            UpdateTimer(_timerChecker.LeftTime(_currenTemplate));

            // Ticks on the main thread and ignores Time.timeScale, so the countdown keeps running
            // while the game is paused. The subscription goes into _disposables, which Hide
            // clears.
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => UpdateTimer(_timerChecker.LeftTime(_currenTemplate))).AddTo(_disposables);
            gameObject.SetActive(true);
        }

        public void DeleteTimer()
        {
            _timerChecker.DeleteTimer(_currenTemplate.name);
        }

        public void Hide()
        {
            _disposables.Clear();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called by Zenject. PetInstaller binds the PetTimerChecker instance that arrives here.
        /// </summary>
        [Inject]
        public void Init(PetTimerChecker checker)
        {
            _timerChecker = checker;
        }

        private void Start()
        {            
        }

        private void OnApplicationQuit()
        {
            _disposables.Clear();
        }
    }
}
