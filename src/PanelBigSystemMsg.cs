/*
 * Shows a message panel with the given text by activating its object and hides it by deactivating
 * it; SystemMsgListener forwards an EventBigSystemMsg's msg to Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelBigSystemMsg : MonoBehaviour
{
    public Text textMsg;

    public void Init()
    {
    }

    private void OnDestroy()
    {
    }

    private void SystemMsgListener(EventBigSystemMsg arg)
    {
        Show(arg.msg);
    }

    public void Show(string msg)
    {
        if (textMsg != null)
        {
            textMsg.text = msg;
        }
        // Unity's overloaded null check is true for a destroyed component, so Show and Hide do
        // nothing after destruction.
        if (this != null && gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (this != null && gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }
}
