/*
 * Holds the offer panels and checker, and routes shop purchases to the reward popup. On
 * EventUILoaded it gives the checker the offer button objects from SceneController, hides the
 * checker and initialises both panels and the checker. Start sets the static Instance and also
 * initialises both panels.
 */
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    public class SceneOffer : MonoBehaviour {
        public PanelOfferBuy PanelOffer;
        public RewardPanel RewardPanel;
        public OfferChecker Checker;

        public RewardItemInfo RewardItemInfo;

        private OfferInstaller _installer;

        public static SceneOffer Instance;

        private void GetRef(EventUILoaded arg) {
            Checker.OfferIndicatorObject = SceneController.instance.OfferButtonIndicatorObject;
            Checker.OfferButtonObject = SceneController.instance.OfferButton.gameObject;
            Checker.gameObject.SetActive(false);
            RewardPanel.Init();
            PanelOffer.Init();
            Checker.Init();
        }

        private void Start() {
            Instance = this;
            RewardPanel.Init();
            PanelOffer.Init();
        }

        private void Awake() {
            OnEnable();
        }

        private void OnEnable() {
            Events.instance.AddListener<EventUILoaded>(GetRef);
        }

        private void OnDisable() {
            Events.instance.RemoveListener<EventUILoaded>(GetRef);
        }


        public void Buy(ShopTemplate template) {
            // Space is checked using only the first item's name, with the number of item entries
            // as the count. If the inventory is full, a message is shown and nothing else happens.
            if (template.items != null && template.items.Length > 0 && !MyPlayer.instance.CheckAddItem(template.items[0].name, template.items.Length)) {
                WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
                return;
            }
            // The bonus manager may return a different bundle. The popup shows that bundle and
            // later grants it, with GOLD as the currency and a null source.
            ShopTemplate rew = EssencesBonusManager.Instance.CheckForBonus(template.items, template.money, template.pet, EssenceSourceEnum.shop);

            RewardPanel.Instance.Show(rew.items, rew.money, rew.pet, Currency.GOLD, null);
        }
    }
}
