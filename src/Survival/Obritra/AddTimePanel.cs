/*
 * Popup for extending an obritra's timer. Show fills in the cost and currency icon from
 * Properties.Timer. Fail and AddTime pass the stored obritra to the injected ObritraChecker and
 * then close the popup, and closing also refreshes both quest scroll lists.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Obritra
{
    public class AddTimePanel : MonoBehaviour
    {
        private ObritraChecker _obritraChecker;
        private Obritra _obritra;
        public Text RepeatCostText;
        public Image CurrencyImage;
        public Sprite[] CurrencySprites;

        [Inject]
        private void Init(ObritraChecker obritraChecker)
        {
            _obritraChecker = obritraChecker;
        }

        public void Show(Obritra obritra)
        {
            _obritra = obritra;
            var cur = obritra.Properties.Timer.Currency;
            // Only GOLD and CRYSTAL_EGG are handled, mapped to sprites 0 and 1. Any other currency
            // leaves the text and icon from the previous Show.
            if (cur == Currency.GOLD)
            {
                RepeatCostText.text = obritra.Properties.Timer.Cost.ToString();
                CurrencyImage.sprite = CurrencySprites[0];
            }
            else if (cur == Currency.CRYSTAL_EGG)
            {
                RepeatCostText.text = obritra.Properties.Timer.Cost.ToString();
                CurrencyImage.sprite = CurrencySprites[1];
            }
            base.gameObject.SetActive(true);
        }

        public void Fail()
        {
            _obritraChecker.FailObritra(_obritra);
            Hide();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            
            // The five-tick timer on the main-thread scheduler runs the scroll refresh after this
            // call returns rather than inline. It ignores time scale, so it still fires when time
            // scale is zero.
            Observable.Timer(System.TimeSpan.FromTicks(5), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _obritraChecker.Panel.UpdateQuestScroll();
                _obritraChecker.Panel.MenuQuestContainer.UpdateQuestScroll();
            }).AddTo(_disposables);
        }

        public void AddTime()
        {
            _obritraChecker.AddTime(_obritra);
            Hide();
        }

        /// <summary>
        /// Cleared on quit, which disposes any refresh that is still pending.
        /// </summary>
        CompositeDisposable _disposables = new CompositeDisposable();

        private void OnApplicationQuit()
        {
            _disposables.Clear();
        }
    }
}
