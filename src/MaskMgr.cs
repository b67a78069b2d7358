using UnityEngine;

// The blocking overlay shown while the native SDK shows an ad; the SDK's answer hides it.
public class MaskMgr : MonoBehaviour
{
	public static MaskMgr _Instance;

	public GameObject mask;

	private void Awake()
	{
		_Instance = this;
		if (mask != null)
			mask.SetActive(false);
	}

	private void OnDestroy()
	{
		if (_Instance == this)
			_Instance = null;
	}

	public void Show()
	{
		if (mask != null)
			mask.SetActive(true);
	}

	public void Hide()
	{
		if (mask != null)
			mask.SetActive(false);
	}
}
