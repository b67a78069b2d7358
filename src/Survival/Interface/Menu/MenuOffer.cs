/*
 * Menu panel for one in-app purchase offer. BuyOffer starts the purchase through MyIAP, and the
 * EventBuyItem listener added in Start waits for the matching product. On that event it sets
 * Balance.pixelMod, shows the reward panel with a fixed bundle of one item, two currency amounts
 * and one pet, reports the purchase to analytics and hides the panel. The listener is removed
 * again in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class MenuOffer : MonoBehaviour
    {
        [SerializeField] Text OfferCost;
        [SerializeField] Game.Offer.RewardPanel rewardPanel;
        bool isInit;
        void Start()
        {
            // The menu's reward panel is the one RewardPanel.Instance shows while no island is loaded.
            rewardPanel.Init();
            Events.instance.AddListener<EventBuyItem>(BuyItemListener);
        }
        void OnDestroy()
        {
            Events.instance.RemoveListener<EventBuyItem>(BuyItemListener);
        }
       
        public void BuyOffer()
        {
           MyIAP.instance.Buy("pixelarkmode");
        }

        void BuyItemListener(EventBuyItem arg)
        {
            // Events for any other product are ignored; this id must match the one passed to Buy
            // in BuyOffer.
            if (arg.name != "pixelarkmode") return;

            Balance.pixelMod = true;
            var act1 = new ShopTemplateActionsItems[1];
            var act2 = new ShopTemplateActionsMoney[2];
            var act3 = new ShopTemplateActionsPet[1];
            act1[0] = new ShopTemplateActionsItems("CrystallSword", 1, false);
            act2[0] = new ShopTemplateActionsMoney("Gold", Currency.GOLD, 1000, false);
            act2[1] = new ShopTemplateActionsMoney("Crystall_egg", Currency.CRYSTAL_EGG, 300, false);
            act3[0] = new ShopTemplateActionsPet("Lion", NPCColorEnum.NORMAL, false);
            // Passes the product id as the reward's origin, with Currency.REAL as the cost
            // currency.
            Game.Offer.RewardPanel.Instance.Show(act1, act2, act3, Currency.REAL, new Obritra.ActionEntityWhereFromOffer() { Name = "pixelarkmode" });
            Analytics.BuyInapp("pixelarkmode");
            CloseOffer();
        }
        public void CloseOffer()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (!isInit)
            {
                // Runs every frame while isInit is false, so the cost text keeps showing the
                // localized loading string.
                OfferCost.text = Localization.GetText("#Loading");
            }
        }
    }
}
