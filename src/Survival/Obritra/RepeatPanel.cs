/*
 * Panel that offers to repeat one quest for a cost. Zenject injects ObritraChecker. Show fills in
 * the cost and currency icon from the quest's repeat data and opens the panel. RepeatQuest passes
 * the stored quest to AddRepeat and then hides the panel. Hide schedules a refresh of both quest
 * scrolls.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Obritra
{
    public class RepeatPanel : MonoBehaviour
    {
        private ObritraChecker _obritraChecker;
        
        private Survival.Obritra.Obritra _obritra;

        public Text RepeatCostText;

        public Image CurrencyImage;

        public Sprite[] CurrencySprites;

        private CompositeDisposable _disposables = new CompositeDisposable();
        
        [Inject]
        private void Init(ObritraChecker obritraChecker)
        {
            _obritraChecker = obritraChecker;
        }
        
        public void Show(Survival.Obritra.Obritra obritra)
        {
            _obritra = obritra;

            // Properties.Repeats must be non-null. ELEMENT activates the icon and uses sprite 0.
            // CRYSTAL_EGG uses sprite 1 but keeps the icon's current active state. Any other
            // currency leaves the text and icon as they were.
            switch (obritra.Properties.Repeats.Currency)
            {
                case Currency.ELEMENT:
                    RepeatCostText.text = obritra.Properties.Repeats.Cost.ToString();
                    CurrencyImage.gameObject.SetActive(true);
                    CurrencyImage.sprite = CurrencySprites[0];
                    break;
                case Currency.CRYSTAL_EGG:
                    RepeatCostText.text = obritra.Properties.Repeats.Cost.ToString();
                    CurrencyImage.sprite = CurrencySprites[1];
                    break;
            }
            
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false); 
            
            // The refresh is deferred by a 5-tick timer on the main-thread scheduler, which
            // ignores time scale. The subscription is held in _disposables, which is cleared only
            // on application quit.
            Observable.Timer(TimeSpan.FromTicks(5), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
                    {
                        _obritraChecker.Panel.UpdateQuestScroll();
                        
                        _obritraChecker.Panel.MenuQuestContainer.UpdateQuestScroll();
                    })
                .AddTo(_disposables);
        }
        
        /// <summary>
        /// _obritra is whatever Show last stored, so Show must run first.
        /// </summary>
        public void RepeatQuest()
        {
            _obritraChecker.AddRepeat(_obritra);
            
            Hide();
        }
        
        private void OnApplicationQuit()
        {
            _disposables.Clear();
        }
    }
}
