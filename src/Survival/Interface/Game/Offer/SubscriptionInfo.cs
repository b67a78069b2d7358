/*
 * Panel whose show and hide methods only switch its GameObject on and off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    public class SubscriptionInfo : MonoBehaviour {
        private Currency _currentCurr;

        public void PanelShow() {
            gameObject.SetActive(true);
        }

        public void PanelHide() {
            gameObject.SetActive(false);
        }
    }
}
