/*
 * One color button in the pet panel. Set shows the color's skin, its cost if not yet bought, and a
 * mark when it matches the previewed color. Click hands the color back to PanelPetTame.SetColor,
 * which redraws every button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTameColor : MonoBehaviour
    {

        public PanelPetTame panelPetTame;
        public Image imgIcon;
        public Image imgIconCurrency;
        public Text textCost;
        public GameObject selectIcon;
        private bool isBuy;

        private NPCColorEnum color;

        /// <summary>
        /// seletColor indexes npc.tame.colors and must be below its length. The cost label and
        /// currency icon are shown only for colors the player has not bought.
        /// </summary>
        public void Set(NPCTemplate npc, int seletColor, NPCColorEnum petColor)
        {
            gameObject.SetActive(true);
            var template = npc.tame.colors[seletColor];
            color = template.color;
            isBuy = MyPlayer.instance.petCollection.isBuyColor(npc.name, color);
            imgIcon.sprite = npc.GetColorSkin(template.color);
            selectIcon.SetActive(color == petColor);
            if (!isBuy)
            {
                imgIconCurrency.gameObject.SetActive(true);
                textCost.gameObject.SetActive(true);
                textCost.text = template.cost.ToString();
            }
            else
            {
                imgIconCurrency.gameObject.SetActive(false);
                textCost.gameObject.SetActive(false);
            }
        }

        public void UpdateColor(NPCColorEnum petColor)
        {
            selectIcon.SetActive(color == petColor);
        }

        public void Click()
        {
            panelPetTame.SetColor(color);
        }

        /// <summary>
        /// Clears the sprite as well as deactivating the button, so a reused pool entry shows no
        /// stale skin.
        /// </summary>
        public void Hide()
        {
            imgIcon.sprite = null;
            gameObject.SetActive(false);
        }
    }
}
