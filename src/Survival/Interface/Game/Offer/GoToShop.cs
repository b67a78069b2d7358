/*
 * Shows a "not enough currency" prompt and, on confirmation, sends the player to the shop tab for
 * that currency. PanelShow has to run before SwitchToShop, because it stores the currency that
 * SwitchToShop later reads to choose the shop category.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    public class GoToShop : MonoBehaviour
    {
        public UnityEngine.UI.Text MsgText;
        public GameObject PanelOffer;
        
        private Currency _currentCurr;
        
        public void PanelShow(Currency curr)
        {
            _currentCurr = curr;
            // Any currency other than GOLD or CRYSTAL_EGG leaves the previous message text in
            // place, but the panel still opens.
            switch (curr)
            {
                case Currency.GOLD:
                    MsgText.text = Localization.GetText("#NotEnoughGold");
                    break;
                case Currency.CRYSTAL_EGG:
                    MsgText.text = Localization.GetText("#NotEnoughCrystalEggs");
                    break;
            }
            gameObject.SetActive(true);
        }

        public void SwitchToShop()
        {
            switch (_currentCurr)
            {
                case Currency.GOLD:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                    break;
                case Currency.CRYSTAL_EGG:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.EGG);
                    break;
            }
            // The prompt and the offer panel are both hidden before the shop group is shown, so
            // the shop is not drawn under them.
            PanelOffer.SetActive(false);
            gameObject.SetActive(false);
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        }

        public void PanelHide()
        {
            gameObject.SetActive(false);
            // Forces the canvas to rebuild its layout now rather than at the end of the frame.
            Canvas.ForceUpdateCanvases();
        }
    }
}
