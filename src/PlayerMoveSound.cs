/*
 * Plays the player's movement and swimming sounds through one scene-wide instance. Callers switch
 * state with SetIsMove, SetOnWaterSwim and SetInWaterSwim. Each setter ignores a repeated value,
 * starts a looping coroutine when its flag turns true and stops it when the flag turns false. Each
 * loop checks the linked character's isGrounded, onWater or inWater flag on every tick, so a
 * running loop stays silent while that flag is false. Jump, land and one-shot water sounds are
 * skipped while the same sound is still playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMoveSound : MonoBehaviour
{
    public bool isWalk = true;
    public float step_walk = 1f;
    public float step_run = 0.5f;

    private static PlayerMoveSound _instance;

    /// <summary>
    /// Finds an active PlayerMoveSound in the scene on first use and caches it. While none exists
    /// it returns null and searches again on every access.
    /// </summary>
    public static PlayerMoveSound instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PlayerMoveSound>();
            return _instance;
        }
    }

    public ThirdPersonCharacter character;

    public Transform legLeft;
    public Transform legRight;

    public MySound sndJump;
    public MySound sndLand;

    public MySound sndInWater;
    public MySound sndOnWater;
    private bool _isSwim = false;
    private bool _isUnderwater = false;

    private float _onWaterDelay = 0.5f;
    private float _inWaterDelay = 1.35f;

    public bool isMove = false;
    public MySound sndStep;

    /// <summary>
    /// True means the player landed and plays the land sound, and false plays the jump sound.
    /// </summary>
    public void PlayIsGrounded(bool value)
    {
        if (value)
        {
            if (!sndLand.isPlaying)
                sndLand.play();
        }
        else
        {
            if (!sndJump.isPlaying)
                sndJump.play();
        }
    }

    public void PlayInWater()
    {
        if (!sndInWater.isPlaying)
        {
            sndInWater.playRandom();
        }
    }

    public void PlayOnWater()
    {
        if (!sndOnWater.isPlaying)
        {
            sndOnWater.playRandom();
        }
    }

    private Coroutine _onWaterSwimming;
    private Coroutine _inWaterSwimming;

    public void SetIsMove(bool value)
    {
        // Without this early return, a repeated true would start a second step loop and overwrite
        // _stepCoroutine, so the first loop could no longer be stopped.
        if (isMove == value) return;

        isMove = value;

        // isMove is already updated here, so with no step sound the flag still changes but no loop
        // starts.
        if (sndStep == null) return;
        if (isMove)
        {
            _stepCoroutine = StartCoroutine(MoveWait());
        }
        else
        {
            if (_stepCoroutine != null)
                StopCoroutine(_stepCoroutine);
        }
    }


    public void SetOnWaterSwim(bool isSwim)
    {
        if (_isSwim == isSwim) return;

        _isSwim = isSwim;

        if (_isSwim)
        {
            _onWaterSwimming = StartCoroutine(OnWaterSwimWait());
        }
        else
        {
            if (_onWaterSwimming != null)
                StopCoroutine(_onWaterSwimming);
            _isSwim = false;
        }
    }

    public void SetInWaterSwim(bool isSwim)
    {
        if (_isUnderwater == isSwim) return;

        _isUnderwater = isSwim;

        if (_isUnderwater)
        {
            _inWaterSwimming = StartCoroutine(UnderwaterSwimWait());
        }
        else
        {
            if (_inWaterSwimming != null)
                StopCoroutine(_inWaterSwimming);
            _isUnderwater = false;
        }
    }

    private Coroutine _stepCoroutine;

    /// <summary>
    /// Plays a step only while grounded, then waits step_walk (1 s) or step_run (0.5 s) depending
    /// on isWalk at that moment. A change to isWalk takes effect after the current wait ends.
    /// </summary>
    IEnumerator MoveWait()
    {
        while (true)
        {
            if (character.isGrounded)
                sndStep.playRandom();

            if (isWalk)
                yield return new WaitForSeconds(step_walk);
            else
                yield return new WaitForSeconds(step_run);
        }
    }

    IEnumerator OnWaterSwimWait()
    {
        while (true)
        {
            if (character.onWater)
                sndOnWater.playRandom();

            // Ticks every 0.5 s while swimming on the surface.
            yield return new WaitForSeconds(_onWaterDelay);
        }
    }

    IEnumerator UnderwaterSwimWait()
    {
        while (true)
        {
            if (character.inWater)
                sndInWater.playRandom();

            // Ticks every 1.35 s while underwater.
            yield return new WaitForSeconds(_inWaterDelay);
        }
    }

    /// <summary>
    /// Changes only the step interval, and the running step loop reads it on its next tick.
    /// </summary>
    public void SetIsWalk(bool value)
    {
        isWalk = value;
    }
}
