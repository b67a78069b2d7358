/*
 * One slot in the pet list. It holds a template and its list id, shows the name and a status
 * sprite, and forwards clicks to PanelPet.SelectSlot. LoadImage and HideImage set and clear the
 * icon separately from UpdateData.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTemplate : MonoBehaviour
    {

        public PanelPet panelPet;
        public Image imgIcon;
        public Image imgStatus;
        public Text txtName;
        public GameObject objSelect;

        public Sprite spNotTame;
        public Sprite spAlive;
        public Sprite spDie;
        public Sprite spCall;
        public int id;
        public NPCTemplate npc;

        public void Set(int id, NPCTemplate npc)
        {
            this.id = id;
            this.npc = npc;
        }

        public void LoadImage()
        {
            imgIcon.sprite = npc.GetIcon();
        }

        public void HideImage()
        {
            imgIcon.sprite = null;
        }

        /// <summary>
        /// Status is checked in this order: untamed, dead, currently called, alive. A dead pet that
        /// is still the called one therefore shows the dead sprite.
        /// </summary>
        public void UpdateData()
        {
            txtName.text = npc.GetNameLocalization();
            if (!MyPlayer.instance.petCollection.isTame(npc.name))
            {
                imgStatus.sprite = spNotTame;
            }
            else if (MyPlayer.instance.petCollection.isDie(npc.name))
            {
                imgStatus.sprite = spDie;
            }
            else if (MyPlayer.instance.pet.id == npc.npc_id)
            {
                imgStatus.sprite = spCall;
            }
            else
            {
                imgStatus.sprite = spAlive;
            }
        }

        /// <summary>
        /// Clicking Galimim during the SelectGalimim step advances the dino tutorial before the
        /// slot is selected.
        /// </summary>
        public void Click()
        {
            if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.SelectGalimim)
            {
                if (npc.name == "Galimim")
                {
                    SceneTutorial.instance.tutorialController.NextStepDino();
                }
            }

            panelPet.SelectSlot(id);
        }

        public void Select(bool value)
        {
            objSelect.SetActive(value);
        }
    }
}
