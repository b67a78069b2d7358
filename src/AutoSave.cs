/*
 * Saves the game through saveManager on a timer and right after offer purchases or balance
 * updates. Load stamps the current time as the last save and runs Init, which subscribes handlers
 * to game events and starts TimerSave, so nothing subscribes or saves on a timer before Load.
 * Every save goes through Save, which updates lastSave, so an event-driven save also postpones the
 * next timed one. The timer skips saving while the player is in a menu.
 */
using UnityEngine;
using System.Collections;
using BelnoFen.Utility;

public class AutoSave : MonoBehaviour {

	/// <summary>
	/// MIN_TIME is the timer's check period and the smallest gap ActionSave allows; MAX_TIME is the
	/// age of the last save at which the timer saves.
	/// </summary>
	private const float MIN_TIME = 60;
	private const float MAX_TIME = 120;

	public SaveManager saveManager; 
	
	private long lastSave;

	private bool isInit;

	/// <summary>
	/// isInit stops a second Load from subscribing the handlers twice or starting a second timer
	/// loop.
	/// </summary>
	private void Init() {
		if (isInit) {
			return;
		}
		isInit = true;
		// Most handlers below are empty; only the offer purchase and balance handlers save.
		Events.instance.AddListener<EventTameNewPet>(ActionTameNewPet);
		Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
		Events.instance.AddListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
		Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
		Events.instance.AddListener<EventItemEqip>(ActionItemEqip);
		Events.instance.AddListener<EventCompleteQuest>(ActionCompleteQuest);
		Events.instance.AddListener<EventClaimQuest>(ActionClaimQuest);
		Events.instance.AddListener<EventOfferBuy>(ActionOfferBuy);
		Events.instance.AddListener<EventTamePetDie>(ActionPetTameDie);
		Events.instance.AddListener<EventTamePetResurrect>(ActionPetTameResurrect);
		Events.instance.AddListener<EventUpdateBalance>(ActionUpdateBalance);
		StartCoroutine(TimerSave());
	}

	void OnDisable () {
		Events.instance.RemoveListener<EventTameNewPet>(ActionTameNewPet);
		Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
		Events.instance.RemoveListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
		Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
		Events.instance.RemoveListener<EventItemEqip>(ActionItemEqip);
		Events.instance.RemoveListener<EventCompleteQuest>(ActionCompleteQuest);
		Events.instance.RemoveListener<EventClaimQuest>(ActionClaimQuest);
		Events.instance.RemoveListener<EventOfferBuy>(ActionOfferBuy);
		Events.instance.RemoveListener<EventTamePetDie>(ActionPetTameDie);
		Events.instance.RemoveListener<EventTamePetResurrect>(ActionPetTameResurrect);
		Events.instance.RemoveListener<EventUpdateBalance>(ActionUpdateBalance);
	}

	private void ActionTameNewPet(EventTameNewPet arg) {
	}

	private void ActionItemUpdateCount(EventItemUpdateCount arg) {
	}

	private void ActionCompleteQuest(EventCompleteQuest arg) {
	}

	private void ActionClaimQuest(EventClaimQuest arg) {
	}

	/// <summary>
	/// Saves at once, without the MIN_TIME gap check.
	/// </summary>
	private void ActionOfferBuy(EventOfferBuy arg) {
        long timeSec = MyUtils.getTimeSec();
        Save(timeSec);
	}
    

	private void ActionPetTameDie(EventTamePetDie arg) {
	}

	private void ActionPetTameResurrect(EventTamePetResurrect arg) {
	}

	private void ActionItemUpdateDurability(EventItemUpdateDurability arg) {
	}

	private void ActionItemDelete(EventItemDelete arg) {
	}

	private void ActionItemEqip(EventItemEqip arg) {
	}

	private void ActionUpdateBalance(EventUpdateBalance arg) {
		MyDebug.Log("Balance Save");

        long timeSec = MyUtils.getTimeSec();
        Save(timeSec);
	}
	
	public void Load() {
        lastSave = MyUtils.getTimeSec();
        Init();
	}

	private void Save(long time) {
		lastSave = time;

		// Save
		saveManager.SaveGame(null, false);
	}

	/// <summary>
	/// Skips while in a menu or when under MIN_TIME has passed: last save at 1000 and now 1050
	/// gives 50 &lt; 60, so no save.
	/// </summary>
	private void ActionSave() {
		if(MyPlayer.instance.inMenu) {
			return;
		}
        long timeSec = MyUtils.getTimeSec();
        if (timeSec - lastSave < MIN_TIME) {
			return;
		}
		Debug.Log("ActionSave");

		Save(timeSec);
	}

	/// <summary>
	/// Wakes every MIN_TIME and saves once at least MAX_TIME has passed: with a save at 30 and
	/// checks at 60, 120 and 180, the gaps are 30, 90 and 150, so the save comes at 180, up to
	/// MIN_TIME later than MAX_TIME.
	/// </summary>
	private IEnumerator TimerSave() {
		while(true) {
			if(!MyPlayer.instance.inMenu) {
                long timeSec = MyUtils.getTimeSec();
                if (timeSec - lastSave >= MAX_TIME) {
					Debug.Log("TimerSave");
					Save(timeSec);
				}
			}
			yield return new WaitForSeconds(MIN_TIME);
		}
	}
}
