/*
 * Drives the detail panel for one pet template. It shows the pet's name, icon, HP and attack, and
 * switches between two sub-panels: a buy/resurrect panel when the pet is untamed or dead, and a
 * color panel when it is tamed and alive. Set must be called first, because every other method
 * reads npc. SetColor changes the previewed color and recomputes which of the buy-color, select
 * and deselect buttons is shown. Color buttons come from a lazily grown pool of template copies
 * that is reused between pets. Taming, resurrecting, buying colors and calling the pet all go
 * through MyPlayer, followed by a refresh of PanelPet.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Interface.Game.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Survival;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTame : MonoBehaviour
    {

        public Text txtName;
        public Image imgIcon;
        public Text txtHP;
        public Text txtDamage;
        public PanelPet panelPet;
        public PanelPetTameBuy panelPetTameBuy;
        public PanelPetInfo panelPetInfo;

        public GameObject panelBuy;
        public GameObject panelColor;

        public GameObject btnBuyColor;
        public GameObject btnSelectPet;
        public GameObject btnUnSelectPet;

        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        public PanelPetResTimerPanel ResPanel;
        /// <summary>
        /// Template currently shown. It is assigned in Set before SetColor, which reads it.
        /// </summary>
        private NPCTemplate npc;
        /// <summary>
        /// Color being previewed, which is not necessarily the color the pet is called with.
        /// </summary>
        private NPCColorEnum color;

        /// <summary>
        /// Stays true while the not-enough-coins animation runs, so repeated clicks do not restart
        /// it.
        /// </summary>
        private bool bShow = false;
        /// <summary>
        /// Pool of color buttons. Entries are created by GetChild and never removed, only hidden.
        /// </summary>
        private List<PanelPetTameColor> childObject = new List<PanelPetTameColor>();
        public Button CallButton;
        public Button TameButton;
        public Button InfoButton;

        public Text m_CoinNotEnough;

        /// <summary>
        /// Resets the panel on deactivation: the buy icon is cleared, all color buttons are hidden
        /// and the no-coin text is scaled to zero so it starts invisible next time.
        /// </summary>
        private void OnDisable()
        {
            panelPetTameBuy.Hide();
            HideColorImage();
            m_CoinNotEnough.transform.localScale = Vector3.zero;
        }

        public void Set(NPCTemplate npc)
        {
            panelPetInfo.Hide();
            this.npc = npc;
            // A pet that is currently called opens on its called color. Any other pet opens on
            // NORMAL.
            if (MyPlayer.instance.pet.id == npc.npc_id)
            {
                SetColor(MyPlayer.instance.pet.color);
            }
            else
            {
                SetColor(NPCColorEnum.NORMAL);
            }
            txtName.text = npc.GetNameLocalization();
            // A tamed pet shows current/max HP, for example "35/50". An untamed pet shows only its
            // max HP.
            if (MyPlayer.instance.petCollection.isTame(npc.name))
            {
                int hp = (int)MyPlayer.instance.petCollection.GetHP(npc.name);
                txtHP.text = string.Format("{0}/{1}", hp, npc.stats.max_hp);
            }
            else
            {
                txtHP.text = string.Format("{0}", npc.stats.max_hp);
            }
            txtDamage.text = npc.stats.attack.ToString();


            // Проверка на туториал по квесту дракошки. 
            if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.CallGalimim)
            {
                // During the CallGalimim tutorial step, only Galimim's tame button works and the
                // info button is disabled for every pet.
                if(npc.name == "Galimim")
                    TameButton.enabled = true;
                else
                    TameButton.enabled = false;

                InfoButton.enabled = false;
            }
            else if (MyPlayer.instance.tutorial.DinoQuestTutorialStep != DinoQuestTutorialStep.CloseMenu)
            {
                InfoButton.enabled = true;
                TameButton.enabled = true;
            }

            UpdateBtn();
        }

        /// <summary>
        /// Tamed with HP above zero shows the color panel. Otherwise the buy panel is shown, with
        /// the resurrection timer only for a tamed pet whose HP is zero or less, and the buy panel
        /// is filled for this npc.
        /// </summary>
        private void UpdateBtn()
        {
            if (MyPlayer.instance.petCollection.isTame(npc.name) && MyPlayer.instance.petCollection.GetHP(npc.name) > 0)
            {
                panelPetTameBuy.Hide();


                panelBuy.SetActive(false);
                panelColor.SetActive(true);
                ResPanel.Hide();
                UpdateColor();
            }
            else
            {
                panelBuy.SetActive(true);
                panelColor.SetActive(false);

                if (MyPlayer.instance.petCollection.isTame(npc.name) && MyPlayer.instance.petCollection.GetHP(npc.name) <= 0f)
                {
                    ResPanel.Show(npc);
                }
                else
                {
                    ResPanel.Hide();
                }

                panelPetTameBuy.Set(npc);
                HideColorImage();
            }
        }

        /// <summary>
        /// Assigns one pooled button per color and hides the pooled buttons past that count. For
        /// example, with 4 colors and 6 pooled buttons, indices 0 to 3 are set and 4 to 5 hidden.
        /// In low quality only index 0 is set and 1 to 5 are hidden. Buttons accept clicks only
        /// while tutorialQuest is true.
        /// </summary>
        private void UpdateColor()
        {
            int countTemplate = npc.tame.colors.Length;
            int countCurrent = childObject.Count;

			// Скрыть все цвета кроме стандартного.
			if(QualityManager.isLow)
			{
				countTemplate = 1;
			}

            Debug.Log(npc.name + " colors.Length  " + npc.tame.colors.Length);
            for (int i = 0; i < countTemplate; i++)
            {
                var child = GetChild(i);
                child.Set(npc, i, color);
                if(!MyPlayer.instance.tutorial.tutorialQuest)
                    child.GetComponent<Button>().enabled = false;
                else
                    child.GetComponent<Button>().enabled = true;
            }

            for (int i = countTemplate; i < countCurrent; i++)
            {
                GetChild(i).Hide();
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Refreshes every color button's selection mark, creating missing pool entries through
        /// GetChild. Then it shows at most one action button: buy-color if the previewed color is
        /// not bought; none if it is bought but the pet is dead; select if the pet is not called,
        /// or is called in another color; deselect otherwise.
        /// </summary>
        private void UpdateColorBtn()
        {
            int count = npc.tame.colors.Length;
            for (int i = 0; i < count; i++)
            {
                GetChild(i).Set(npc, i, color);
            }

            if (!MyPlayer.instance.petCollection.isBuyColor(npc.name, color))
            {
                btnBuyColor.SetActive(true);
                Button btn = btnBuyColor.GetComponent<Button>();
                if (!btn.enabled)
                {
                    btn.enabled = true;
                }
                btnUnSelectPet.SetActive(false);
                btnSelectPet.SetActive(false);
            }
            else
            {
                if (MyPlayer.instance.petCollection.GetHP(npc.name) <= 0f)
                {
                    btnBuyColor.SetActive(false);
                    btnUnSelectPet.SetActive(false);
                    btnSelectPet.SetActive(false);
                    return;
                }

                if (MyPlayer.instance.pet.id != npc.npc_id || (MyPlayer.instance.pet.id == npc.npc_id && (MyPlayer.instance.pet.color != color)))
                {
                    btnSelectPet.SetActive(true);
                    btnUnSelectPet.SetActive(false);
                    btnBuyColor.SetActive(false);
                }
                else
                {
                    btnSelectPet.SetActive(false);
                    btnUnSelectPet.SetActive(true);
                    btnBuyColor.SetActive(false);
                }
            }
        }

        private void HideColorImage()
        {
            int count = childObject.Count;
            for (int i = 0; i < count; i++)
            {
                GetChild(i).Hide();
            }
        }

        public void SetColor(NPCColorEnum color)
        {
            this.color = color;
            imgIcon.sprite = npc.GetColorSprite(color);
            UpdateColorBtn();
        }

        public void ShowInfo()
        {
            panelPetInfo.Show(npc);
        }

        /// <summary>
        /// Cost in the tame item is tame.count for an untamed pet and tame.resurrect for a tamed
        /// one. If the player has fewer items than that, nothing is spent and a source is opened
        /// according to npc.take. Roulette tab 0 opens for gold gacha and tab 1 for crystal gacha
        /// and any other value. The offers panel opens only with network time and available offers.
        /// </summary>
        public void BtnBuyClick()
        {
            int count = !MyPlayer.instance.petCollection.isTame(npc.name) ? npc.tame.count : npc.tame.resurrect;
            if (MyPlayer.instance.items.GetItemCountByTemplateId(npc.tame.item) < count)
            {
                switch (npc.take)
                {
                    case NPCTakeEnum.gold_gacha: SceneRoulette.instance.panelRoulette.Show(0); break;
                    case NPCTakeEnum.crystal_gacha: SceneRoulette.instance.panelRoulette.Show(1); break;
                    case NPCTakeEnum.offers:
                    {
                        if (MyNetworkTime.Instance.isNetworkTime && Offer.OfferChecker.Instance.HasOffers.Value)
                        {
                            CanvasSwitcher.SwitchOnCanvas(Offer.SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(), () => { Offer.SceneOffer.Instance.PanelOffer.Show(String.Empty); });
                        }
                    } break;
                    default: SceneRoulette.instance.panelRoulette.Show(1); break;
                }
            }
            else
            {
                
                // Items are removed before taming or resurrecting, and only once this branch has
                // confirmed enough are held.
                MyPlayer.instance.DeleteItem(npc.tame.item, count);
                if (!MyPlayer.instance.petCollection.isTame(npc.name))
                {
                    MyPlayer.instance.petCollection.BuyPet(npc, NPCColorEnum.NORMAL);

                    // Taming Galimim during the TameGalimim step advances the dino tutorial.
                    if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.TameGalimim)
                    {
                        if (npc.name == "Galimim")
                        {
                            SceneTutorial.instance.tutorialController.NextStepDino();
                        }
                    }
                }
                else
                {
                    // After resurrecting, the timer is hidden and deleted so PetTimerChecker does
                    // not resurrect the pet again when the timer expires.
                    MyPlayer.instance.petCollection.Resurrect(npc);
                    ResPanel.Hide();
                    ResPanel.DeleteTimer();
                    panelPet.UpdateChild();
                }
                panelPet.UpdateChild();
            }
        }

        /// <summary>
        /// Scales the warning up over 0.3 s, waits 1 s of unscaled time, scales it down over 0.3 s,
        /// then clears bShow.
        /// </summary>
        private void ShowNoCoinTips()
        {
            if(bShow)
                return;

            bShow = true;
            m_CoinNotEnough.transform.DOScale(1f, 0.3f).OnComplete(()=>{
                Observable.Timer(TimeSpan.FromSeconds(1f), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => m_CoinNotEnough.transform.DOScale(0f, 0.3f).OnComplete(()=>{ bShow = false; }));
            });
        }

        /// <summary>
        /// If the color's cost is more than the player's gold, the shop is switched to the gold tab
        /// and the tip is shown without spending anything. Otherwise the gold is deducted, the
        /// color is recorded as bought and both color views are redrawn.
        /// </summary>
        public void BtnBuyColor()
        {
            int count = npc.GetColorCost(color);
            if (count > Balance.golds)
            {
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                ShowNoCoinTips();
                return;
            }
            Balance.golds -= count;
            MyPlayer.instance.petCollection.BuyColor(npc.name, color);
            UpdateColor();
            UpdateColorBtn();
        }

        /// <summary>
        /// Calls the pet in the previewed color. The first call of each pet is reported once
        /// through a PlayerPrefs flag: GetInt returns 0 for a missing key, and the flag is then set
        /// to 1. The call-count event is reported on every call.
        /// </summary>
        public void BtnSelectPet()
        {
            if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.CallGalimim)
            {
                if (npc.name == "Galimim")
                {
                    SceneTutorial.instance.tutorialController.NextStepDino();
                }
            }

            MyPlayer.instance.petCollection.CallPet(npc.name, color);
            panelPet.UpdateChild();

            string k = "Pet:" + npc.GetNameLocalization();

            if (PlayerPrefs.GetInt(k) == 0)
            {
                PlayerPrefs.SetInt(k, 1);
                UnityCallSDK.U3dCallSDKGameProgress("CallDinosaursNumber", npc.GetNameLocalization(), null, null, null);
            }

            UnityCallSDK.U3dCallSDKGameProgress("CallDinosaursTimes", npc.GetNameLocalization(), null, null, null);
        }

        /// <summary>
        /// Dismisses the pet through PetDie on the player's current pet, then refreshes the list.
        /// </summary>
        public void BtnDeselectPet()
        {
            MyPlayer.instance.pet.PetDie();
            panelPet.UpdateChild();
        }

        /// <summary>
        /// Grows the pool until index i exists and returns that entry. Each copy of the template is
        /// activated, parented to the content area and reset to scale one, because reparenting
        /// keeps world scale. For example, with 2 entries and i = 4, three copies are created.
        /// </summary>
        private PanelPetTameColor GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                GameObject copy = Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform r = copy.GetComponent<RectTransform>();
                copy.SetActive(true);
                copy.name = "Item_" + i;
                r.SetParent(panelContentRectTransform);
                copy.transform.localScale = Vector3.one;
                PanelPetTameColor child = copy.GetComponent<PanelPetTameColor>();
                childObject.Add(child);
            }
            return childObject[i];
        }

        public Transform GetButtonTameTransform()
        {
            return TameButton.transform;
        }

        public Transform GetButtonCallTransform()
        {
            return CallButton.transform;
        }
    }
}
