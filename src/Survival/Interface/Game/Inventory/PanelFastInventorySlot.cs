/*
 * Quick-access inventory slot that opens the building panel for buildable items and otherwise
 * hands the item to the player's action handler. While the tutorial flag is false, only the item
 * and step the tutorial expects get through. Clearing the icon also clears the player's stored
 * entry for this slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory {
    public class PanelFastInventorySlot : PanelInventoryFastSlotTemplate {

        public Survival.Interface.Game.Building.PanelBuilding panelBuilding;

        public override void HideIcon() {
            base.HideIcon();
            SetBtnInteractable(false);
            itemTemplate = null;
            // Storing 0 in the player's fastItems entry for this slot keeps player data in step
            // with the emptied slot.
            MyPlayer.instance.fastItems[slotId] = 0;
        }

        public override void ClickSlot() {
            if (itemTemplate == null || itemTemplate.itemInfo == null)
                return;

            if (itemTemplate.itemInfo.properties.is_for_build) {
                panelBuilding.Show(itemTemplate);
                return;
            }


            // When tutorialQuest is false, a click passes only if it is the tutorial's selected
            // item at the UseAxeFromFastSlot step; that click advances the tutorial before the
            // item is used.
            if (MyPlayer.instance.tutorial.tutorialQuest == false)
            {
                if (MyPlayer.instance.tutorial.SelectItemId != itemTemplate.itemInfo.itemId ||
                    MyPlayer.instance.tutorial.TutorialStep != Tutorial.TutorialSteps.UseAxeFromFastSlot)
                    return;

                SceneTutorial.instance.tutorialController.NextStep();
            }

            MyPlayer.instance.ActionItem(itemTemplate);
        }
    }
}
