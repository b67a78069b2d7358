/*
 * Shows or hides the load panel; hiding also calls HideSlot on each entry in slots, so the slots
 * are reset whenever the panel closes.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class PanelLoad : MonoBehaviour
    {
        public PanelMenuSlot[] slots;
        public void Show()
        {
            gameObject.SetActive(true);
        }
        public void Hide()
        {
            gameObject.SetActive(false);
            foreach (var ch in slots)
            {
                ch.HideSlot();
            }
        }
    }
}
