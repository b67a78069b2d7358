/*
 * Makes a button accept inventory drags. Dropping a dragged inventory item on it fires the
 * button's click, and hovering during a drag swaps the button image between its pressed and
 * highlighted sprites.
 */
using Survival.Interface.Game.Inventory;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Survival.Interface.Game.Building
{
    public class PanelInventoryBtnAction : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
	{
        private Button actionButton;
        public PanelInventory panelInventory;

        private void Start() 
        {
            actionButton = GetComponent<Button>();    
        }

        public void OnDrop(PointerEventData eventData)
        {
            // Only acts while the button is interactable, the inventory reports an active drag,
            // and the event carries a dragged object.
            if (actionButton.interactable && panelInventory.IsDraggingItem && eventData.pointerDrag != null) 
            {
                actionButton.onClick.Invoke();
                Debug.Log("Dropped object was: " + eventData.pointerDrag);
            }
            
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (actionButton.interactable && panelInventory.IsDraggingItem)
            {              
                // Shows the pressed sprite while a dragged item is over the button. Leaving
                // switches the image to the highlighted sprite rather than the normal one.
                GetComponent<Image>().sprite = actionButton.spriteState.pressedSprite;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (actionButton.interactable && panelInventory.IsDraggingItem)
            {
                GetComponent<Image>().sprite = actionButton.spriteState.highlightedSprite;
            }
        }
	}
}
