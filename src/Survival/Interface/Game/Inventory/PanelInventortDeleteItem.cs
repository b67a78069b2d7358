/*
 * Confirmation panel for discarding an inventory stack. Show records the chosen item and displays
 * its icon and count. The trash button plays a sound, deletes that item through the player and
 * closes the panel.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventortDeleteItem : MonoBehaviour {

        public Image imgIcon;
        public Text textCount;

        PlayerItemsTemplate selectItem;

        public void Show(PlayerItemsTemplate selectItem) {
            gameObject.SetActive(true);
            this.selectItem = selectItem;
            imgIcon.sprite = selectItem.itemInfo.GetIcon();
            textCount.text = selectItem.itemCount.ToString();
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void ClickBtnTrash() {
            PlayerSound.DeleteItems();
            MyPlayer.instance.DeleteItem(selectItem);
            Hide();
        }
    }

}
