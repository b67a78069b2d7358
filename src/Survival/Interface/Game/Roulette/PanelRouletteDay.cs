/*
 * Builds and refreshes a row of daily milestone markers along a progress slider for one roulette
 * currency. Set must run first to store the currency, the award table and the highest threshold.
 * After that, UpdateData fills the slider to count/maxCount and passes the count to each marker,
 * and ResetIsTake clears each marker's taken flag. Markers are built lazily by GetChild from a
 * template and kept in childObject, so later calls reuse the same objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Survival.Obritra;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteDay : MonoBehaviour
    {
        private List<PanelRouletteDayAward> childObject = new List<PanelRouletteDayAward>();
        public Slider slider;
        public RectTransform sliderTransform;
        public GameObject dayAwardTemplate;

        Currency currency;
        RouletteAwardsTemplate award;
        /// <summary>
        /// Highest daily threshold, used as the denominator for both the slider fill and the marker
        /// positions.
        /// </summary>
        int maxCount;

        public void Set(Currency currency, RouletteAwardsTemplate award, int maxCount)
        {
            this.currency = currency;
            this.award = award;
            this.maxCount = maxCount;
        }

        public void UpdateData(int count)
        {
            // This guard covers calls made before Set and also avoids dividing by a zero maxCount.
            if (award == null || award.daily == null || maxCount == 0)
                return;

            // For example, a count of 6 with maxCount 20 fills the slider to 0.3.
            slider.value = (float)count / (float)maxCount;
            for (int i = 0; i < award.daily.Length; i++)
                GetChild(i).UpdateCount(count);
        }

        public void ResetIsTake()
        {
            for (int i = 0; i < award.daily.Length; i++)
                GetChild(i).isTaked = false;
        }

        PanelRouletteDayAward GetChild(int i)
        {
            // The loop builds every missing marker up to index i, so a first request for index 3
            // creates markers 0 through 3 in order.
            while (i >= childObject.Count)
            {
                GameObject obj = Object.Instantiate(dayAwardTemplate);
                RectTransform rt = obj.GetComponent<RectTransform>();
                obj.SetActive(true);
                obj.name = "Item_" + i;
                rt.SetParent(sliderTransform);
                obj.transform.localScale = Vector3.one;

                RouletteAwardsDaily day = award.daily[i];
                float per = ((float)day.count / (float)maxCount);
                // A marker sits at its threshold's fraction of the slider width: threshold 5 with
                // maxCount 20 on a 400-wide slider gives x = 100.
                rt.anchoredPosition = new Vector2(sliderTransform.sizeDelta.x * per, 0);

                PanelRouletteDayAward dayAward = obj.GetComponent<PanelRouletteDayAward>();
                // The id passed is one-based.
                dayAward.Set(currency, day, i + 1);

                childObject.Add(dayAward);

                obj.SetActive(true);
            }

            return childObject[i];
        }
    }
}
