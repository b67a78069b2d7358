/*
 * Switches a six-sided blended skybox material between day, evening, night and morning faces as
 * the hour from TOD_Sky.Instance.Cycle crosses fixed boundaries. Start picks the current period
 * and applies it at once, and also fills the second face set with the evening textures. After
 * that, Update re-applies the period only when it changes. Each period loads one texture list into
 * the primary faces and runs a DOTween tween on _Blend over _swapDuration seconds. Day and night
 * ramp _Blend from 1 down to 0, while evening and morning ramp it from 0 up to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;




public class SkyboxSwap : MonoBehaviour
{
    //
    // Variables
    //
    public List<Texture> DayTextures = new List<Texture>();
    /// <summary>
    /// Like DayTextures, each list must hold at least six textures in front, back, left, right, up,
    /// down order.
    /// </summary>
    public List<Texture> NightTextures = new List<Texture>();
    public List<Texture> EveningTextures = new List<Texture>();
    public Material SkyboxMaterial;

    public float _swapDuration = 30f;

    private float _morningStart = 5f;
    private float _dayStart = 7f;
    private float _eveningStart = 17f;
    private float _nightStart = 19f;


    /// <summary>
    /// Holds the period last applied; each frame's result is compared against it so tweens restart
    /// only on a change.
    /// </summary>
    private TimeOfDay _timeOfDay;

    public enum TimeOfDay
    {
        Day,
        Night,
        Evening,
        Morning
    }
    //
    // UnityEngine Methods
    //

    // Called once after Awake
    public void Start()
    {
        TimeOfDay timeOfDay = UpdateTimeOfDay();
        SetTimeOfDay(timeOfDay, true);
        SetMaterialEveningTexture(EveningTextures);

    }

    // Called every Frame
    public void Update()
    {
        TimeOfDay timeOfDay = UpdateTimeOfDay();
        if (timeOfDay != _timeOfDay)
        {
            SetTimeOfDay(timeOfDay);
        }
    }

    /// <summary>
    /// All comparisons are strict, so an hour exactly on a boundary such as 7.0 or 19.0, or exactly
    /// 0, falls to the final return and counts as Day.
    /// </summary>
    private TimeOfDay UpdateTimeOfDay()
    {
        // For example, hour 6.5 is above 5 and below 7, so it is Morning.
        if (TOD_Sky.Instance.Cycle.Hour > _morningStart && TOD_Sky.Instance.Cycle.Hour < _dayStart)
        {
            return TimeOfDay.Morning;
        }
        else if (TOD_Sky.Instance.Cycle.Hour > _dayStart && TOD_Sky.Instance.Cycle.Hour < _eveningStart)
        {
            return TimeOfDay.Day;
        }
        else if (TOD_Sky.Instance.Cycle.Hour > _eveningStart && TOD_Sky.Instance.Cycle.Hour < _nightStart)
        {
            return TimeOfDay.Evening;
        }
        else if ((TOD_Sky.Instance.Cycle.Hour > _nightStart && TOD_Sky.Instance.Cycle.Hour < 24.0)
                 || (TOD_Sky.Instance.Cycle.Hour > 0.0 && TOD_Sky.Instance.Cycle.Hour < _morningStart))
        {
            return TimeOfDay.Night;
        }
        return TimeOfDay.Day;
    }
    private void SetTimeOfDay(TimeOfDay timeOfDay, bool instant = false)
    {
        _timeOfDay = timeOfDay;


        switch (timeOfDay)
        {
            case TimeOfDay.Day:
                {
                    SetMaterialTexture(DayTextures);
                    // Stops any tween still running on the material so it cannot keep driving
                    // _Blend against the new one.
                    SkyboxMaterial.DOKill();
                    SkyboxMaterial.SetFloat("_Blend", 1);
                    if (instant)
                    {
                        // Instant mode, used by Start, jumps straight to the end value instead of
                        // tweening.
                        SkyboxMaterial.SetFloat("_Blend", 0);
                    }
                    else
                    {
                        SkyboxMaterial.DOFloat(0, "_Blend", _swapDuration).SetEase(Ease.Linear);
                    }
                    break;
                }
            case TimeOfDay.Night:
                {
                    SetMaterialTexture(NightTextures);
                    SkyboxMaterial.SetFloat("_Blend", 1);
                    SkyboxMaterial.DOKill();
                    if (instant)
                    {
                        SkyboxMaterial.SetFloat("_Blend", 0);
                    }
                    else
                    {
                        SkyboxMaterial.DOFloat(0, "_Blend", _swapDuration).SetEase(Ease.Linear);
                    }
                    break;
                }
            case TimeOfDay.Evening:
                {
                    SkyboxMaterial.DOKill();
                    // Evening keeps the day faces as primary and ramps _Blend up toward the
                    // evening faces that Start placed in the second set.
                    SkyboxMaterial.SetFloat("_Blend", 0);
                    SetMaterialTexture(DayTextures);
                    if (instant)
                    {
                        SkyboxMaterial.SetFloat("_Blend", 1);
                    }
                    else
                    {
                        SkyboxMaterial.DOFloat(1, "_Blend", _swapDuration).SetEase(Ease.Linear);
                    }
                    break;
                }
            case TimeOfDay.Morning:
                {
                    SkyboxMaterial.DOKill();
                    SkyboxMaterial.SetFloat("_Blend", 0);
                    // Morning starts from the night faces and ramps _Blend up the same way.
                    SetMaterialTexture(NightTextures);
                    if (instant)
                    {
                        SkyboxMaterial.SetFloat("_Blend", 1);
                    }
                    else
                    {
                        SkyboxMaterial.DOFloat(1, "_Blend", _swapDuration).SetEase(Ease.Linear);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Indexes 0 to 5 map to the front, back, left, right, up and down faces of the primary set.
    /// </summary>
    private void SetMaterialTexture(List<Texture> texturesToSwap)
    {
        SkyboxMaterial.SetTexture("_FrontTex", texturesToSwap[0]);
        SkyboxMaterial.SetTexture("_BackTex", texturesToSwap[1]);
        SkyboxMaterial.SetTexture("_LeftTex", texturesToSwap[2]);
        SkyboxMaterial.SetTexture("_RightTex", texturesToSwap[3]);
        SkyboxMaterial.SetTexture("_UpTex", texturesToSwap[4]);
        SkyboxMaterial.SetTexture("_DownTex", texturesToSwap[5]);
    }

    /// <summary>
    /// Fills the second face set, the one with the 1 suffix, that _Blend mixes toward; only Start
    /// calls it.
    /// </summary>
    private void SetMaterialEveningTexture(List<Texture> texturesToSwap)
    {
        SkyboxMaterial.SetTexture("_FrontTex1", texturesToSwap[0]);
        SkyboxMaterial.SetTexture("_BackTex1", texturesToSwap[1]);
        SkyboxMaterial.SetTexture("_LeftTex1", texturesToSwap[2]);
        SkyboxMaterial.SetTexture("_RightTex1", texturesToSwap[3]);
        SkyboxMaterial.SetTexture("_UpTex1", texturesToSwap[4]);
        SkyboxMaterial.SetTexture("_DownTex1", texturesToSwap[5]);
    }

}
