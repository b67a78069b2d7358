/*
 * Static holder for the roulette panel, set in Awake.
 */
using UnityEngine;
using Survival.Interface.Game.Roulette;

public class SceneRoulette : MonoBehaviour
{
    public static SceneRoulette instance;
    public PanelRoulette panelRoulette;

    void Awake()
    {
        instance = this;
    }
}
