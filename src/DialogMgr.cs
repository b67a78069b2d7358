using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// A short message box (e.g. "no ad available"), shown for SHOW_TIME seconds of real time.
public class DialogMgr : MonoBehaviour
{
	private const float SHOW_TIME = 2f;

	public static DialogMgr _Instance;

	public GameObject panel;
	public Text text;

	private void Awake()
	{
		_Instance = this;
		if (panel != null)
			panel.SetActive(false);
	}

	private void OnDestroy()
	{
		if (_Instance == this)
			_Instance = null;
	}

	public void ShowDialog(string message)
	{
		if (text != null)
			text.text = message;
		if (panel != null)
			panel.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(HideLater());
	}

	private IEnumerator HideLater()
	{
		yield return new WaitForSecondsRealtime(SHOW_TIME);
		if (panel != null)
			panel.SetActive(false);
	}
}
