/*
 * Shows one currency's amount in a text field, refreshing when enabled and on each balance update
 * event for that currency, and listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class BalanceWindow : MonoBehaviour {
	public Currency currency;

	public Text textFild;

	public Image imgIcon;

	private bool isListener;

	void Start () {
		if(imgIcon != null) {
			imgIcon.sprite = MyLoad.GetIcon(currency);
		}
	}
	
	void OnEnable() {
		AddListener();
		UpdateBalance();
	}

	void OnDisable() {
		RemoveListener();
	}
	
	private void UpdateBalanceListener(EventUpdateBalance arg) {
		if (arg.currency == currency)
			UpdateBalance();
	}
	
	private void UpdateBalance() {
		textFild.text = Balance.Get( currency).ToString();
	}

	private void AddListener() {
		// isListener keeps the handler from being added or removed twice.
		if(isListener) {
            return;
		}
		isListener= true;
		Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);
	}

	private void RemoveListener() {
		if(isListener == false) {
			return;
		}
		isListener= false;
		Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
	}
}
