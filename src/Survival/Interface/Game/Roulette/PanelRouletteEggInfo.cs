/*
 * Shows what an egg can give. One Show takes the award table, merges entries with the same
 * currency or item name, and marks a merged entry special if any of its duplicates is special. It
 * then lays out rows special-first: special money, special items, other money, other items, with
 * item rows showing a drop chance from the table's total weight. The other Show lists shop money
 * and items, keeping only the first entry per currency or name. Both hide leftover rows, which are
 * created lazily and reused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteEggInfo : MonoBehaviour
    {
        /// <summary>
        /// Pool of row components, grown by GetChild and shared by both Show overloads.
        /// </summary>
        List<PanelRouletteEggInfoTemplate> childObject = new List<PanelRouletteEggInfoTemplate>();

        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        public void Show(RouletteAwardsTemplate awards)
        {
            gameObject.SetActive(true);

            Dictionary<Currency, RouletteAwardsMoney> moneyReward = new Dictionary<Currency, RouletteAwardsMoney>();
            int moneyCount = awards.money == null ? 0 : awards.money.Length;
            for (int i = 0; i < moneyCount; i++)
            {
                if (moneyReward.ContainsKey(awards.money[i].currency))
                {
                    // The merged flag is written into the first entry stored for that currency,
                    // which is the object held in awards.money itself. For example, GOLD (plain),
                    // GOLD (special) and CRYSTAL give one special GOLD row and one CRYSTAL row.
                    moneyReward[awards.money[i].currency].special |= awards.money[i].special;
                }
                else
                {
                    moneyReward.Add(awards.money[i].currency, awards.money[i]);
                }
            }

            Dictionary<string, RouletteAwardsItems> itemsReward = new Dictionary<string, RouletteAwardsItems>();
            int itemsCount = awards.items == null ? 0 : awards.items.Length;
            for (int i = 0; i < itemsCount; i++)
            {
                if (itemsReward.ContainsKey(awards.items[i].name))
                {
                    itemsReward[awards.items[i].name].special |= awards.items[i].special;
                }
                else
                {
                    itemsReward.Add(awards.items[i].name, awards.items[i]);
                }
            }

            // The counters are reused as running row indices, so each row goes at the number of
            // rows placed so far.
            moneyCount = 0;
            itemsCount = 0;

            // There are four passes so every special reward comes before every plain one. Within a
            // pass, rows follow the dictionary's enumeration order.
            foreach (var money in moneyReward.Keys)
            {
                if (moneyReward[money].special)
                {
                    GetChild(itemsCount + moneyCount).Set(moneyReward[money]);
                    ++moneyCount;
                }
            }

            foreach (var items in itemsReward.Keys)
            {
                if (itemsReward[items].special)
                {
                    // Each item row gets the table's total weight so it can show weight / total as
                    // a percentage.
                    GetChild(itemsCount + moneyCount).Set(itemsReward[items], awards.GetWeight());
                    ++itemsCount;
                }
            }

            foreach (var money in moneyReward.Keys)
            {
                if (!moneyReward[money].special)
                {
                    GetChild(itemsCount + moneyCount).Set(moneyReward[money]);
                    ++moneyCount;
                }
            }

            foreach (var items in itemsReward.Keys)
            {
                if (!itemsReward[items].special)
                {
                    GetChild(itemsCount + moneyCount).Set(itemsReward[items], awards.GetWeight());
                    ++itemsCount;
                }
            }

            // Rows beyond those filled this time, left over from a longer list shown earlier, are
            // hidden.
            for (int i = moneyCount + itemsCount; i < childObject.Count; i++)
                GetChild(i).Hide();
        }

        public void Show(ShopTemplateActionsMoney[] moneyReward, ShopTemplateActionsItems[] itemsReward)
        {
            gameObject.SetActive(true);

            Dictionary<Currency, ShopTemplateActionsMoney> moneys = new Dictionary<Currency, ShopTemplateActionsMoney>();
            int moneyCount = moneyReward == null ? 0 : moneyReward.Length;
            for (int i = 0; i < moneyCount; i++)
            {
                // Unlike the award-table overload, a duplicate here is dropped rather than merged,
                // so the first entry for each currency or name wins.
                if (!moneys.ContainsKey(moneyReward[i].currency))
                {
                    moneys.Add(moneyReward[i].currency, moneyReward[i]);
                }
            }

            Dictionary<string, ShopTemplateActionsItems> items = new Dictionary<string, ShopTemplateActionsItems>();
            int itemsCount = itemsReward == null ? 0 : itemsReward.Length;
            for (int i = 0; i < itemsCount; i++)
            {
                if (!items.ContainsKey(itemsReward[i].name))
                {
                    items.Add(itemsReward[i].name, itemsReward[i]);
                }
            }

            moneyCount = 0;
            itemsCount = 0;

            // There are no special rows for shop entries, so money rows come first and item rows
            // follow.
            foreach (var money in moneys.Keys)
            {
                GetChild(itemsCount + moneyCount).Set(moneys[money]);
                ++moneyCount;
            }

            foreach (var item in items.Keys)
            {
                GetChild(itemsCount + moneyCount).Set(items[item]);
                ++itemsCount;
            }

            for (int i = moneyCount + itemsCount; i < childObject.Count; i++)
                GetChild(i).Hide();
        }

        public void Hide()
        {
            for (int i = 0; i < childObject.Count; i++)
                GetChild(i).Hide();

            gameObject.SetActive(false);
            // Runs after every row has cleared its sprite so that unreferenced assets can be
            // unloaded.
            Resources.UnloadUnusedAssets();
        }

        PanelRouletteEggInfoTemplate GetChild(int i)
        {
            // Missing rows are built up to index i from the template and parented under the
            // content rect at unit scale.
            while (i >= childObject.Count)
            {
                GameObject obj = Object.Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform rt = obj.GetComponent<RectTransform>();
                obj.SetActive(true);
                obj.name = "Item_" + i;
                rt.SetParent(panelContentRectTransform);
                obj.transform.localScale = Vector3.one;

                PanelRouletteEggInfoTemplate eggInfory = obj.GetComponent<PanelRouletteEggInfoTemplate>();

                childObject.Add(eggInfory);
            }

            return childObject[i];
        }
    }
}
