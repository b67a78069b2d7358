/*
 * Lists real-money gold and egg packs as a horizontal strip of pooled slot objects and grants the
 * rewards when a purchase event arrives. Show stores the type and fills the slots from the
 * ParseObjects shop templates of that type. Slots are created on demand, reused, and hidden when
 * not needed. Init must be called to subscribe BuyItemListener to EventBuyItem, and OnDestroy
 * removes it. The listener matches the event name first against shop templates and then against
 * offers, logs the spend, applies sale and essence bonuses, and shows the RewardPanel.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Obritra;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopGold : MonoBehaviour
    {
		public PanelWaitLoading panelLoading;
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;
        public RewardPanel RewardPanel;
        public SalesPanelAddon SalesAddon;
        /// <summary>
        /// Pool of slot instances that only grows; entry i is the slot at position i in the strip.
        /// </summary>
        private List<PanelShopSlotTemplate> childObject = new List<PanelShopSlotTemplate>();

        private List<ShopTemplate> selectItems = new List<ShopTemplate>();

        /// <summary>
        /// Set by Show so the next Update call resizes the content once more.
        /// </summary>
        private bool needUpdate;
        private ShopItemType selectType;

        public void Show(ShopItemType type)
        {
            selectType = type;
            gameObject.SetActive(true);
            needUpdate = true;
            SetChild();
            // Asks MyIAP to update issue purchases each time the panel is shown.
            MyIAP.instance.UpdateIssuePurchase();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Resources.UnloadUnusedAssets();
        }

        public void Init()
        {
            Events.instance.AddListener<EventBuyItem>(BuyItemListener);
        }

        /// <summary>
        /// Hides every pooled slot and forgets the listed templates; the next Show rebuilds the
        /// list from ParseObjects.
        /// </summary>
        public void OnDisable()
        {
            foreach (var child in childObject)
                child.Hide();
            selectItems.Clear();
            MApplication.fullMenu = true;
        }

        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventBuyItem>(BuyItemListener);
        }

        private bool TryGetTemplate(EventBuyItem arg, out ShopTemplate template)
        {
            // A null result means the event name is not a shop pack, and the listener then tries
            // offers.
            template = ParseObjects.instance.shop.GetTemplate(arg.name);
            return template != null;
        }

        private bool TryGetOffer(EventBuyItem arg, out Offer.Offer offer)
        {
            offer = OfferChecker.Instance.GetOffer(arg.name);
            return offer != null;
        }

        /// <summary>
        /// Takes the user's sale from ParseObjects when SalesChecker has none loaded yet. It
        /// returns a bonus only when the active sale is a CategoryBonusSale with an entry for the
        /// given category. If there are several matches, the first one is used; otherwise pars is
        /// null and the result is false.
        /// </summary>
        bool CheckBonus(ShopCategory cat, out CategoryBonusSaleParams pars)
        {
            if (SalesChecker.Instance.CurrentSale == null)
            {
                SalesChecker.Instance.CurrentSale = ParseObjects.instance.CurrentUserSale;
            }
            CategoryBonusSale bonusSale;
            if (CastHelper.Cast<CategoryBonusSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out bonusSale))
            {
                var categoryBonuses = bonusSale.CategoriesSale
                        .AsEnumerable()
                        .Where(q => q.SaleCategory == cat)
                        .ToList();
                if (categoryBonuses.Any())
                {
                    pars = categoryBonuses.ToList()[0];
                    return true;
                }
            }
            pars = null;
            return false;
        }

        private void BuyItemListener(EventBuyItem arg)
        {
            ShopTemplate shopTemplate;
            Offer.Offer offer;
            // Shop templates are checked before offers, so a name that matches both is handled as
            // a shop pack.
            if (TryGetTemplate(arg, out shopTemplate))
            {
                if (shopTemplate.isNoAds)
                {
                    Balance.noAds = true;
                }

                AtomicActionChecker.AddAction(new Survival.Obritra.AtomicSpend()
                {
                    Position = new Survival.Obritra.Coordinate()
                    {
                        X = SceneIsland.instance.player.position.x,
                        Z = SceneIsland.instance.player.position.z
                    },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    From = new Survival.Obritra.ActionEntityWhereFromShop() {Name = "REAL"},
                    What = new Survival.Obritra.ActionEntityWhatCurrency() {Name = "REAL", Subtype = Currency.REAL}
                });

                Analytics.BuyInapp(shopTemplate.name);

                // Each money pack is scaled by its category's sale coefficient and rounded down,
                // for example 7 gold with a coefficient of 1.5 gives FloorToInt(10.5) = 10.
                var tempList = shopTemplate.money.ToList();
                foreach (var moneyPack in tempList)
                {
                    CategoryBonusSaleParams categorySale;
                    // GOLD and CRYSTAL_EGG packs are each checked against their own category, and
                    // other currencies keep their amount.
                    if (moneyPack.currency == Currency.GOLD &&
                        CheckBonus(ShopCategory.GOLD, out categorySale))
                    {
                        moneyPack.amount = Mathf.FloorToInt(moneyPack.amount*categorySale.SaleQuantityCoef);
                    }

                    if (moneyPack.currency == Currency.CRYSTAL_EGG &&
                        CheckBonus(ShopCategory.CRYSTAL_EGG, out categorySale))
                    {
                        moneyPack.amount = Mathf.FloorToInt(moneyPack.amount*categorySale.SaleQuantityCoef);
                    }
                    
                }
                AtomicActionChecker.AddAction(new Survival.Obritra.AtomicSpend()
                {
                    Position = new Survival.Obritra.Coordinate()
                    {
                        X = SceneIsland.instance.player.position.x,
                        Z = SceneIsland.instance.player.position.z
                    },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    From = new Survival.Obritra.ActionEntityWhereFromShop() {Name = "REAL"},
                    What = new Survival.Obritra.ActionEntityWhatCurrency() {Name = "REAL", Subtype = Currency.REAL}
                });
                // The scaled packs go through the essence bonus check, and its result is what the
                // reward panel shows.
                var template = EssencesBonusManager.Instance.CheckForBonus(shopTemplate.items, tempList.ToArray(),
                    shopTemplate.pet,
                    EssenceSourceEnum.shop);
                RewardPanel.Instance.Show(template.items, template.money, template.pet, Currency.REAL,
                    new Survival.Obritra.ActionEntityWhereFromShop() {Name = "Shop"});
            }
            else if (TryGetOffer(arg, out offer))
            {
                Analytics.BuyOffer(offer.Name);
                Analytics.OfferStatistic("Inapp",offer.Name);
                
                ShopTemplateActionsItems[] items;
                ShopTemplateActionsMoney[] money;
                ShopTemplateActionsPet[] pet;
                AtomicActionChecker.AddAction(new Survival.Obritra.AtomicSpend()
                {
                    Position = new Survival.Obritra.Coordinate()
                    {
                        X = SceneIsland.instance.player.position.x,
                        Z = SceneIsland.instance.player.position.z
                    },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    From = new Survival.Obritra.ActionEntityWhereFromOffer() {Name = "REAL"},
                    What = new Survival.Obritra.ActionEntityWhatCurrency() {Name = "REAL", Subtype = Currency.REAL}
                });
                // An offer without a card grants its ValuableRewards as they are; an offer with a
                // card gets its rewards from OfferChecker.CheckCard with index 0.
                if (offer.Card == null)
                {
                    items = offer.ValuableRewards.Items;
                    money = offer.ValuableRewards.Money;
                    pet = offer.ValuableRewards.Pet;
                }
                else
                {
                    OfferChecker.Instance.CheckCard(offer, 0, out items, out money, out pet);
                }


                var template = EssencesBonusManager.Instance.CheckForBonus(items, money,pet, EssenceSourceEnum.offers);
                RewardPanel.Instance.Show(template.items, template.money, template.pet, Currency.REAL,new Survival. Obritra.ActionEntityWhereFromShop() {Name = "Shop"});
                // The no-ads flag is set only after the rewards are shown, unlike the shop branch,
                // which sets it first.
                if (offer.IsNoAds)
                {
                    Balance.noAds = true;
                }
                WorldEvents.EventOfferBuy();
                PanelOfferBuy.Instance.UpdateBuyOffer();
            }
            
            // Runs for both branches, and also for an event name that matches neither a template
            // nor an offer.
            GPGSLogin.BuyItem++;
            WorldEvents.BuyItemEnd();
        }

        /// <summary>
        /// The content width is the first slot's width times the item count, so 4 packs of 200
        /// units give 800. GetChild(0) creates a slot when the pool is empty, even if there are no
        /// items, and the width is then 0.
        /// </summary>
        public void UpdateContent()
        {
            var countItem = selectItems.Count;
            var stepX = GetChild(0).GetComponent<RectTransform>().sizeDelta.x * countItem;
            var sizeY = panelContentRectTransform.sizeDelta.y;
            panelContentRectTransform.sizeDelta = new Vector2(stepX, sizeY);
        }

        private void SetChild()
        {
            // Fills the first count slots in order and hides any pooled slots beyond them.
            selectItems = ParseObjects.instance.shop.GetTemplatesType(selectType);
            int countItem = selectItems.Count;

            UpdateContent();

            for (int i = 0; i < countItem; i++)
            {
                GetChild(i).SetTemplate(selectItems[i]);
            }

            for (int i = countItem; i < childObject.Count; i++)
            {
                GetChild(i).Hide();
            }
        }

        public void BuyItem(ShopTemplate template)
        {
            // Only starts the store purchase by name; the rewards arrive later through
            // EventBuyItem and BuyItemListener.
            MyIAP.instance.Buy(template.name);
        }

        private void Update()
        {
            if (needUpdate)
            {
                needUpdate = false;
                UpdateContent();
            }
        }

        /// <summary>
        /// Clones the template object under the content panel until index i exists. Each clone is
        /// named Item_i, and its local scale is reset to one because SetParent keeps the world
        /// transform by default.
        /// </summary>
        private PanelShopSlotTemplate GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                var inst = (GameObject) Instantiate(panelTemplateRectTransform.gameObject);
                var instRT = inst.GetComponent<RectTransform>();

                inst.SetActive(true);
                inst.name = "Item_" + i;
                instRT.SetParent(panelContentRectTransform);
                inst.transform.localScale = Vector3.one;
                var shopSlotTemplate = inst.GetComponent<PanelShopSlotTemplate>();
                childObject.Add(shopSlotTemplate);
            }

            return childObject[i];
        }
    }
}
