/*
 * Fills the taming or resurrection cost view: the required item's icon, "have/required" counts and
 * a status label. The label reads Get when the player is short, and Tame or Resurrect otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTameBuy : MonoBehaviour {
        
        public Text textStatus;
        public Text textCount;
        public Image iconItem;
		
		public void Set(NPCTemplate npc) {
            bool isTame = MyPlayer.instance.petCollection.isTame(npc.name);
            string name = npc.tame.item;
            ItemTemplate template = ParseObjects.instance.items.GetTemplate(name);
            // The icon is cleared when the item template cannot be found.
            iconItem.sprite = template == null ? null : template.GetIcon();
            int count =  MyPlayer.instance.items.GetItemCountByTemplateId(name);
            // The required count is tame.count before taming and tame.resurrect after. For
            // example, holding 3 of 5 gives "3/5" and the Get label.
            int t = !isTame ? npc.tame.count : npc.tame.resurrect;
            textCount.text = string.Format("{0}/{1}", count, t);
            if(count < t)
            {
                textStatus.text = Localization.GetText("#Get");
            }
            else
            {
                textStatus.text = isTame ? Localization.GetText("#RessurectDino") : Localization.GetText("#Tame");
            }
		}

        public void Hide()
        {
            iconItem.sprite = null;
        }
	}
}
