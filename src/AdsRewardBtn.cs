/*
 * Switches an ad reward button between a disabled countdown look and an active look by toggling
 * two object groups and the button's interactability.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdsRewardBtn : MonoBehaviour {

	public Button btn;
	public Image imgIcon;
	public Text textTime;
	public GameObject[] ItemForTimer, ItemForActive;

	public void Show(){
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	} 

	public void UpdateTimer(string time){
		btn.interactable = false;
		// Without a time label there is nowhere to show the countdown, so the button is hidden
		// instead.
		if(textTime != null)
		{
			SetActive(ItemForTimer, true);
			SetActive(ItemForActive, false);
			textTime.text = time;
		}
		else{
			Hide();
		}
	}
	
	public void AdsAvailable()
	{
		Show();
		btn.interactable = true;
		SetActive(ItemForTimer, false);
		SetActive(ItemForActive, true);
	}

	void SetActive(GameObject[] array, bool value){
		foreach(var a in array)
			a.SetActive(value);
	}
}
