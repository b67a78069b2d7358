/*
 * Runs a timed cycle of automatic shop sales. After a random down time it picks one sale from the
 * configured list by weight, keeps it for its duration, then starts a new down time. Init takes
 * the saved sale state from ParseObjects, checks once and then every three seconds while network
 * time is available, and publishes whether a sale is active through HasSales, which shows or hides
 * the sales button. SaleCheck also sets _saleType, which picks the button sprite and the shop tab
 * that SalesGroopChoose opens. GetCurrentCostAmount applies the active sale to an item's price or
 * quantity, and SaveAllSales writes the state back.
 */
namespace Survival.Interface.Game.Sales
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class SalesChecker : MonoBehaviour
    {
        /// <summary>
        /// Reactive flag. Its subscription in Init shows or hides SalesButton whenever the value
        /// changes.
        /// </summary>
        public BoolReactiveProperty HasSales;
        /// <summary>
        /// Last sale type chosen by SaleCatChoose. It is read by the button sprite logic and by
        /// SalesGroopChoose.
        /// </summary>
        private SaleType _saleType;
        public Button SalesButton;
        public Image SalesButtonImage;
        public Sprite ItemSale;
        public Sprite GoldSale;
        public Sprite EggSale;
        public SalesPanelAddon SalesAddon;
        [HideInInspector]
        public CurrentUserSale CurrentSale;
        /// <summary>
        /// Set in Awake; SalesPanelAddon reads the current sale through it.
        /// </summary>
        public static SalesChecker Instance;
        /// <summary>
        /// Holds the three-second check timer so it can be stopped on scene unload or quit.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        private bool CheckTime(Sale sale)
        {
            // Both ends are excluded. With a Duration of 600, the sale counts only while now is
            // after StartTime and before StartTime plus 600 seconds.
            DateTime timeUTC = MyNetworkTime.Instance.GetTimeUTC();
            return ((timeUTC > sale.StartTime) && (timeUTC < sale.StartTime.AddSeconds((double)sale.Duration)));
        }

        private void Start()
        {
            // Ties the timer's lifetime to the first scene unload after this object starts.
            SceneManager.sceneUnloaded += new UnityAction<Scene>(this.ClearDisposables);
        }

        public void SalesGroopChoose()
        {
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            switch (this._saleType)
            {
                case SaleType.Item:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.ITEM);
                    break;

                case SaleType.Gold:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                    break;

                case SaleType.Egg:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.EGG);
                    break;
            }
        }

        private void ChooseNewSale(Sale[] sales)
        {
            int num2;
            float weight = 0f;
            List<float> list = new List<float>();
            // Builds running totals of the weights; for example, weights 1, 3 and 2 give 1, 4 and
            // 6.
            foreach (Sale sale in sales)
            {
                float num3 = weight + sale.Weight;
                list.Add(num3);
                weight = num3;
            }
            float num = UnityEngine.Random.Range(0f, weight);
            // With totals 1, 4 and 6, a roll of 2.5 passes 1 and stops at 4, which selects the
            // second sale; a roll of exactly 1 picks the first. An empty array leaves the list
            // empty, so the first index lookup throws.
            for (num2 = 0; num > list[num2]; num2++)
            {
            }
            this.CurrentSale.ActiveSale = sales.ToList<Sale>()[num2];
            // The sale's duration is counted from the moment it is chosen.
            this.CurrentSale.ActiveSale.StartTime = MyNetworkTime.Instance.GetTimeUTC();
            if (CastHelper.Cast<GroupDiscountGoodSale>(this.CurrentSale.ActiveSale, out GroupDiscountGoodSale sale2))
            {
                this.CurrentSale.ActiveSale = sale2;
            }
            else if (CastHelper.Cast<GroupBonusGoodSale>(this.CurrentSale.ActiveSale, out GroupBonusGoodSale sale3))
            {
                this.CurrentSale.ActiveSale = sale3;
            }
            else if (CastHelper.Cast<CategoryBonusSale>(this.CurrentSale.ActiveSale, out CategoryBonusSale sale4))
            {
                this.CurrentSale.ActiveSale = sale4;
            }
            else if (CastHelper.Cast<CategoryDiscountSale>(this.CurrentSale.ActiveSale, out CategoryDiscountSale sale5))
            {
                this.CurrentSale.ActiveSale = sale5;
            }
        }

        public bool GetCurrentCostAmount(ShopTemplate shopItem, out int newCost, out int addAmount)
        {
            bool flag = false;
            // Defaults are the template cost truncated to int and no extra items; they are
            // returned with false when the sale does not cover this item.
            newCost = (int)shopItem.cost;
            addAmount = 0;
            Debug.Log(CurrentSale);
            // Falls back to the saved sale state when Init has not run yet.
            if (CurrentSale == null)
            {
                CurrentSale = ParseObjects.instance.CurrentUserSale;
            }
            if (CastHelper.Cast<GroupDiscountGoodSale>(this.CurrentSale.ActiveSale, out GroupDiscountGoodSale sale))
            {
                // Group sales match items by shop name, and the listed new cost replaces the
                // price, truncated to int.
                SoleDiscountGoodSale item = sale.SaleGoods.ToList<SoleDiscountGoodSale>().Find(x => (x.ShopName == shopItem.name));
                if (item != null)
                {
                    newCost = (int)item.ShopNewCost;
                    flag = true;
                }
            }
            else
            {
                if (CastHelper.Cast<GroupBonusGoodSale>(this.CurrentSale.ActiveSale, out GroupBonusGoodSale sale2))
                {
                    SoleBonusGoodSale item = sale2.SaleGoods.ToList<SoleBonusGoodSale>().Find(x => (x.ShopName == shopItem.name));
                    if (item != null)
                    {
                        addAmount = item.AddItemsAmount;
                        flag = true;
                    }
                    return flag;
                }
                if (CastHelper.Cast<CategoryBonusSale>(this.CurrentSale.ActiveSale, out CategoryBonusSale sale3))
                {
                    CategoryBonusSaleParams itemParams = sale3.CategoriesSale.ToList<CategoryBonusSaleParams>().Find(x => (x.SaleCategory == shopItem.Category));
                    if (itemParams != null)
                    {
                        // A category bonus adds the share above 1 of the first item's amount.
                        // Amount 10 with coef 1.5 adds 5, while amount 3 with coef 1.2 gives 0.6,
                        // which floors to 0.
                        addAmount = Mathf.FloorToInt(((float)shopItem.items[0].amount) * (itemParams.SaleQuantityCoef - 1f));
                        flag = true;
                    }
                    return flag;
                }
                if (CastHelper.Cast<CategoryDiscountSale>(this.CurrentSale.ActiveSale, out CategoryDiscountSale sale4))
                {
                    CategoryDiscountSaleParams itemParams = sale4.CategoriesSale.ToList<CategoryDiscountSaleParams>().Find(x => (x.SaleCategory == shopItem.Category));
                    if (itemParams != null)
                    {
                        // A category discount multiplies the cost: cost 120 with coef 0.5 gives 60
                        // after flooring.
                        newCost = Mathf.FloorToInt(((float)shopItem.cost) * itemParams.SaleCostCoef);
                        flag = true;
                    }
                }
            }
            return flag;
        }

        private void ChooseNewDownTime()
        {
            // Down time length in seconds, drawn from the configured range. The next sale may
            // start once this many seconds have passed since the start stamp.
            float seconds = UnityEngine.Random.Range(ParseObjects.instance.Sales.DownTimeMin, ParseObjects.instance.Sales.DownTimeMax);
            CurrentSale.CurrentDownTime = seconds;
            this.CurrentSale.CurrentDownTimeStart = MyNetworkTime.Instance.GetTimeUTC();
        }

        private bool SaleCheck()
        {
            bool flag = false;
            Sale[] autoSales = ParseObjects.instance.Sales.AutoSales;
            // This is a two-state cycle. With no active sale, it waits for the down time to pass
            // and then picks one; with an active sale past its window, it clears the sale and
            // starts a new down time. Expiry and the next choice never happen in the same call.
            if (this.CurrentSale.ActiveSale == null)
            {
                if (MyNetworkTime.Instance.GetTimeUTC() > this.CurrentSale.CurrentDownTimeStart.AddSeconds((double)this.CurrentSale.CurrentDownTime))
                {
                    this.ChooseNewSale(autoSales);
                }
            }
            else if (!this.CheckTime(this.CurrentSale.ActiveSale))
            {
                this.CurrentSale.ActiveSale = null;
                this.ChooseNewDownTime();
            }
            // The button type follows the first listed category of a category sale. Group sales
            // count as Weapons, which maps to SaleType.Item.
            if (this.CurrentSale.ActiveSale != null)
            {
                flag = true;
                if (CastHelper.Cast<CategoryBonusSale>(this.CurrentSale.ActiveSale, out CategoryBonusSale sale))
                {
                    // Needs at least one entry in CategoriesSale.
                    this.SaleCatChoose(sale.CategoriesSale[0].SaleCategory);
                }
                else if (CastHelper.Cast<CategoryDiscountSale>(this.CurrentSale.ActiveSale, out CategoryDiscountSale sale2))
                {
                    this.SaleCatChoose(sale2.CategoriesSale[0].SaleCategory);
                }
                else
                {
                    this.SaleCatChoose(ShopCategory.Weapons);
                }
            }
            return flag;
        }

        private void SaleCatChoose(ShopCategory cat)
        {
            // Categories not listed here leave _saleType as it was.
            switch (cat)
            {
                case ShopCategory.Resources:
                case ShopCategory.Instruments:
                case ShopCategory.Weapons:
                case ShopCategory.Clothes:
                case ShopCategory.Buildings:
                    this._saleType = SaleType.Item;
                    break;

                case ShopCategory.GOLD:
                    this._saleType = SaleType.Gold;
                    break;

                case ShopCategory.CRYSTAL_EGG:
                    this._saleType = SaleType.Egg;
                    break;
            }
        }

        public void CheckSales()
        {
            // Without network time nothing changes, so HasSales and the panel keep their last
            // values.
            if (MyNetworkTime.Instance.isNetworkTime)
            {
                this.HasSales.Value = this.SaleCheck();
                // Redraws the category toggles on each check so they follow a sale that has just
                // started or ended.
                this.SalesAddon.UpdateCurrentSale();
            }
        }

        private void SalesButtonShow(bool show)
        {
            this.SalesButton.gameObject.SetActive(show);
            if (show)
            {
                switch (this._saleType)
                {
                    case SaleType.Item:
                        this.SalesButtonImage.sprite = this.ItemSale;
                        break;

                    case SaleType.Gold:
                        this.SalesButtonImage.sprite = this.GoldSale;
                        break;

                    case SaleType.Egg:
                        this.SalesButtonImage.sprite = this.EggSale;
                        break;
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            // Builds the addon's category lookup before CheckSales runs, because its
            // UpdateCurrentSale call uses that lookup.
            this.SalesAddon.Init();
            this.HasSales = new BoolReactiveProperty();
            this.HasSales.Subscribe(x => this.SalesButtonShow(x));
            // CurrentSale is assigned before the first CheckSales, which reads it in SaleCheck.
            this.CurrentSale = ParseObjects.instance.CurrentUserSale;
            this.CheckSales();
            // Repeats the check every three seconds until _disposables is cleared.
            Observable.Interval(TimeSpan.FromSeconds(3.0)).Subscribe(x => CheckSales()).AddTo(_disposables);
            // Matches the result of the first check; later changes of HasSales update it.
            this.SalesButtonShow(this.HasSales.Value);
        }

        public void SaveAllSales()
        {
            // Does nothing when no sale state has been loaded or created.
            if (this.CurrentSale != null)
            {
                if (CastHelper.Cast<GroupDiscountGoodSale>(this.CurrentSale.ActiveSale, out GroupDiscountGoodSale sale))
                {
                    this.CurrentSale.ActiveSale = sale;
                }
                else if (CastHelper.Cast<GroupBonusGoodSale>(this.CurrentSale.ActiveSale, out GroupBonusGoodSale sale2))
                {
                    this.CurrentSale.ActiveSale = sale2;
                }
                else if (CastHelper.Cast<CategoryBonusSale>(this.CurrentSale.ActiveSale, out CategoryBonusSale sale3))
                {
                    this.CurrentSale.ActiveSale = sale3;
                }
                else if (CastHelper.Cast<CategoryDiscountSale>(this.CurrentSale.ActiveSale, out CategoryDiscountSale sale4))
                {
                    this.CurrentSale.ActiveSale = sale4;
                }
                // Stores the state back on ParseObjects, including a null ActiveSale during a down
                // time.
                ParseObjects.instance.CurrentUserSale = this.CurrentSale;
            }
        }

        private void OnApplicationQuit()
        {
            _disposables.Clear();
        }

        private void ClearDisposables(UnityEngine.SceneManagement.Scene currentScene)
        {
            _disposables.Clear();
            // Unsubscribes itself, so the timer is cleared once for each Start.
            SceneManager.sceneUnloaded -= new UnityAction<Scene>(this.ClearDisposables);
        }
    }
}
