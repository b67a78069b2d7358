/*
 * Blinks the target object, keeping it on for TIME_ENABLE seconds and off for TIME_DISABLE
 * seconds, timed in real seconds so timeScale has no effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SatActiveObjectFromTime : MonoBehaviour
{
    public GameObject target;

    public float TIME_ENABLE = 1f;
    public float TIME_DISABLE = 5f;

    private bool isActive;
    private float time;

    /// <summary>
    /// Starts hidden; the coroutine's first pass switches it on at once, so each cycle begins with
    /// the TIME_ENABLE phase.
    /// </summary>
    public void OnEnable()
    {
        SetDisable();
        StartCoroutine(SwichActive());
    }

    public void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetEnable()
    {
        isActive = true;
        time = TIME_ENABLE;

        target.gameObject.SetActive(true);
    }

    public void SetDisable()
    {
        isActive = false;
        time = TIME_DISABLE;

        target.gameObject.SetActive(false);
    }

    private IEnumerator SwichActive()
    {
        while (true)
        {
            if (!isActive)
            {
                SetEnable();
            }
            else
            {
                SetDisable();
            }
            yield return new WaitForSecondsRealtime(time);
        }
    }
}
