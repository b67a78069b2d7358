/*
 * Shows a floating joystick wherever the player touches the panel, and forwards press, drag and
 * release to the Joystick. Release waits 0.1 s, so a quick re-press cancels it and the joystick
 * stays where it was.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class PanelJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Transform basejoystick;
    public Joystick joystick;
    [HideInInspector]
    public bool isShow = false;
    public void OnPointerDown(PointerEventData eventData)
    {
        CancelInvoke("PointerUp");
        // While the joystick is already shown, including during the release delay, a new press
        // does not move it.
        if (isShow)
            return;
        isShow = true;
        basejoystick.transform.position = eventData.position;
        basejoystick.gameObject.SetActive(true);
        joystick.OnPointerDown(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        Invoke("PointerUp", 0.1f);
    }
    public void PointerUp()
    {
        isShow = false;
        joystick.PointerUp();
        basejoystick.gameObject.SetActive(false);
    }
    public void OnDrag(PointerEventData data)
    {
        joystick.OnDrag(data);
    }

    /// <summary>
    /// Losing focus releases at once, without the delay, so the stick does not stay held.
    /// </summary>
    public void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            PointerUp();
        }
    }
}
