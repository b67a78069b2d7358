/*
 * Tracks one finger and turns its movement into a canvas-scaled delta. Init must run first to set
 * the scale factors. TouchStart locks onto a finger that just began, GetTouchDelta returns its
 * motion since the last call, and TouchEnd releases it.
 */
using System;
using UnityEngine;

[Serializable]
public class ToucheInputDelta
{
    public bool isTouch;
    public RectTransform mainCanvas;
    private int touchId = -1;
    private float divs = 1f;

    private float mouseSensity;
    private Vector2 lastPosition;
    private static Vector2 Zero = Vector2.zero;

    public void Init(float relativeMouseSencity = 200f)
    {
        // Vertical deltas are scaled by height over width; on a 1920x1080 screen that is 0.5625.
        divs = Screen.height * 1f / (Screen.width * 1f);
        mouseSensity = relativeMouseSencity / mainCanvas.sizeDelta.x;
    }

    public void TouchStart()
    {
        if (isTouch) return;
        isTouch = true;
        // If no touch began this frame, isTouch stays true with no finger chosen, and TouchStart
        // does nothing again until TouchEnd.
        touchId = -1;
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                touchId = touch.fingerId;
                lastPosition = touch.position;
                return;
            }
        }
    }

    public void TouchEnd()
    {
        isTouch = false;
        touchId = -1;
    }

    public Vector2 GetTouchDelta()
    {
        if (isTouch == false) return Zero;

        {
            Vector2 res = Zero;
            foreach (var touch in Input.touches)
            {
                if (touch.fingerId == touchId)
                {
                    // Ended or cancelled phases yield zero and leave lastPosition unchanged.
                    if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                    {
                        res = GetDelta(touch.position);
                        break;
                    }
                }
            }
            return res;
        }
    }

    private Vector2 GetDelta(Vector2 newPos)
    {
        Vector2 delta = newPos - lastPosition;
        delta *= mouseSensity;
        lastPosition = newPos;
        delta.y *= divs;
        return delta;
    }

}
