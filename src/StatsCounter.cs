/*
 * Updates survival stats once per second after Start. Food drains, or HP drops once food is gone;
 * while the character is in water, oxygen drains, or HP drops with an underwater pulse once oxygen
 * is gone. Nothing changes while in the menu or before the tutorial quest flag is set.
 */
using UnityEngine;
using Survival;

public class StatsCounter : MonoBehaviour
{
    const float WAIT_TIME = 1f;
    public float FoodPerSec = -0.33f;
    public float HungryPerSec = -1f;
    public float OxygenPerSec = -1f;
    public float OxygenHungryPerSec = -5f;

    void Start()
    {
        InvokeRepeating("UpdateStats", WAIT_TIME, WAIT_TIME);
    }

    void UpdateStats()
    {
        if (MyPlayer.instance.inMenu)
            return;
        if (!MyPlayer.instance.tutorial.tutorialQuest)
            return;
        if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) <= 0)
        {
            // Rates are per second and scaled by WAIT_TIME, so with the defaults an empty stomach
            // costs 1 HP per tick and food otherwise falls by 0.33.
            MyPlayer.instance.AddHP(HungryPerSec * WAIT_TIME, true);
        }
        else
        {
            MyPlayer.instance.AddFood(FoodPerSec * WAIT_TIME);
        }

        if(UserControlPerson.instance.m_Character.inWater)
        {
            if (MyPlayer.instance.stats.GetStatValue(StatEnum.OXYGEN) <= 0)
            {
                SceneController.instance.UnderwaterPanel.DoPulseBack();
                MyPlayer.instance.AddHP(OxygenHungryPerSec * WAIT_TIME, true);
            }
            else
            {
                MyPlayer.instance.AddOxygen(OxygenPerSec * WAIT_TIME);
            }
        }
    }
}
