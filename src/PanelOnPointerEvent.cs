using UnityEngine;
using UnityEngine.EventSystems;


public class PanelOnPointerEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool onPointerDown;
    public ToucheInputDelta toucheInputDeltaMy;

    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown = true;

        // Both interaction panels get the press if both are showing. The touch tracker is started
        // after them.
        if (SceneController.instance.panelInteraction.isShow)
        {
            SceneController.instance.panelInteraction.OnPointerDown(eventData);            
        }
        if(SceneController.instance.panelInteractionRide.isShow)
        {
            SceneController.instance.panelInteractionRide.OnPointerDown(eventData);
        }
        toucheInputDeltaMy.TouchStart();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onPointerDown = false;
        toucheInputDeltaMy.TouchEnd();
    }

    public void Start()
    {
        // Sensitivity is taken from the stored setting at start. Later changes arrive through
        // EventCameraSesitivity.
        toucheInputDeltaMy.Init(MyGameManager.cameraSesitivity);
        Events.instance.AddListener<EventCameraSesitivity>(CameraSesitivityListener);
    }

    /// <summary>
    /// The listener is removed so the event never calls into a destroyed object. Overrides must
    /// call this base method.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Events.instance.RemoveListener<EventCameraSesitivity>(CameraSesitivityListener);
    }

    private void CameraSesitivityListener(EventCameraSesitivity arg)
    {
        toucheInputDeltaMy.Init(arg.sesitivity);
    }
}
