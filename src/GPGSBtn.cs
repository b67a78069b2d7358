/*
 * Hides the button on Amazon builds; on other builds it subscribes to GPGS login events and
 * unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGSBtn : MonoBehaviour
{
	private void Awake()
	{
		if (BuildSettings.Market == TargetMarket.AMAZON)
		{
			SetActive(value: false);
		}
		else
		{
			Events.instance.AddListener<EventGPGSLogin>(GPGSLoginListener);
		}
	}

	private void OnDestroy()
	{
		// On Amazon builds nothing was added, so RemoveListener finds no wrapper and does nothing.
		Events.instance.RemoveListener<EventGPGSLogin>(GPGSLoginListener);
	}

	private void GPGSLoginListener(EventGPGSLogin arg)
	{
	}

	private void SetInteractable(bool value)
	{
		Button component = base.GetComponent<Button>();
		if (component != null)
		{
			component.interactable = value;
		}
	}

	private void SetActive(bool value)
	{
		base.gameObject.SetActive(value);
	}
}
