/*
 * Maps game events to AppMetrica reports through static helpers, each ending in one of two
 * LogEvent overloads. The three-string form sends a category with one attribute, action to label;
 * the four-string form nests label to sub-label under the action. Every event is also written to
 * the debug log. The session methods do nothing, and LaunchApp only resets a balance flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics {
	#region ++ MOBILE APP ANALYTICS++

	public static void StartSession()
	{
	}
	
	public static void EndSession() {
	}

	public static void LaunchApp()
	{
        // The only effect of launch: the ad test flag on Balance is cleared.
        Balance.noAdsTestAB = false;
    }

	public static void FirstLaunchBegin() {

		// One-shot report: the MyGameManager flag is cleared before logging, so the event is sent
		// once while the flag stays false.
		if(!MyGameManager.firstLaunchBegin)
			return;
		MyGameManager.firstLaunchBegin = false;
		LogEvent("Retention", "First_play", "Begin");
	}
	
	public static void FirstLaunchComplete() {

		if(!MyGameManager.firstLaunchComplete)
			return;
		MyGameManager.firstLaunchComplete = false;
		LogEvent("Retention", "First_play", "Complete");
	}

	public static void TutorialSkip() {
		LogEvent("Tutorial", "SKIP", "SKIP");
	}

	public static void StartTutorialStep(int step) {		
		// The step number becomes part of the action, e.g. step 3 sends action "Step_3" with label
		// "Start".
		LogEvent("Tutorial", "Step_" + step, "Start");
	}
	
	public static void StartAppleTutorialStep(int step) {		
		LogEvent("TutorialFindApple", "Step_" + step, "Start");
	}

	public static void StartEnergyTutorialStep(int step) {		
		LogEvent("TutorialEatApple", "Step_" + step, "Start");
	}

	public static void StartRopeTutorialStep(int step) {		
		LogEvent("TutorialRope", "Step_" + step, "Start");
	}

	public static void StartBonfireTutorialStep(int step) {		
		LogEvent("TutorialBonfire", "Step_" + step, "Start");
	}

	public static void StartDinoTutorialStep(int step) {		
		LogEvent("TutorialDino", "Step_" + step, "Start");
	}
	
	public static void StartHuntTutorialStep(int step) {		
		LogEvent("TutorialHunt", "Step_" + step, "Start");
	}

	public static void EndAppleTutorialStep() {		
		LogEvent("TutorialFindApple", "End", "End");
	}

	public static void EndEnergyTutorialStep() {		
		LogEvent("TutorialEatApple", "End", "End");
	}

	public static void EndRopeTutorialStep() {		
		LogEvent("TutorialRope", "End", "End");
	}

	public static void EndBonfireTutorialStep() {		
		LogEvent("TutorialBonfire", "End", "End");
	}

	public static void EndDinoTutorialStep() {		
		LogEvent("TutorialDino", "End", "End");
	}

	public static void EndHuntTutorialStep() {		
		LogEvent("TutorialHunt", "End", "End");
	}

	public static void RateUs(int star) {			
		// Example: RateUs(4) sends category "Rate Us" with attribute "Star 4" set to "4".
		LogEvent("Rate Us", "Star " + star, star.ToString());
	}

	public static void SetDifficult(Difficult diff) {			
		LogEvent("Game", "Difficult", diff.ToString());
	}

	public static void ResourceEvent(ShopTemplate template, string place) {
		if(template == null)
			return;
        // Uses the four-string path: "Purchases" with "From Gold" holding place mapped to the
        // template's name. A null template logs nothing.
        Purchase("From Gold", place, template.GetNameNotLocalization()); 
	}

	public static void BuyInapp(string name) {
		Purchase("Inapp", name);
	}
    public static void BuyOffer(string name) {
		Purchase("Offer", name);
	}

    /// <summary>
    /// The two Purchase overloads differ only in nesting: this one sends a flat attribute, the
    /// other a nested one.
    /// </summary>
    public static void Purchase(string eventCategory, string receipt ) {
        LogEvent("Purchases", eventCategory, receipt);
    }

    public static void Purchase(string eventCategory, string eventAction, string eventLabel ) {
        LogEvent("Purchases", eventCategory, eventAction, eventLabel);
    }

	public static void QuestStart(string questName) {
		LogEvent("Quest", "Start", questName);
	}
	
	public static void QuestComplete(string questName) {
		LogEvent("Quest", "Complete", questName);
	}

    public static void PurchaseError(string eventCategory, string receipt ) {
        LogEvent("Purchase Error", eventCategory, receipt);
    }

	public static void ShowAds(string eventCategory, string eventLabel) {
		LogEvent("ADS", eventCategory, eventLabel);
	}

	public static void OfferStatistic(string eventCategory, string eventLabel) {
		LogEvent("Offer", eventCategory, eventLabel);
	}

	public static void SpinRoulette(Currency currency, int count) {
		// Any currency other than GOLD is labelled "Crystal".
		string c = currency == Currency.GOLD ? "Gold" : "Crystal";
		string count_ = count + " times";
		// Example: SpinRoulette(GOLD, 3) sends "Roulette" with "Gold" holding "Spin" mapped to "3
		// times".
		LogEvent("Roulette", c, "Spin", count_);
	}

	public static void RouletteAwards(Currency currency, RouletteAwards crash) {
		string c = currency == Currency.GOLD ? "Gold" : "Crystal";
		// One event per item and one per money entry; an award with neither logs nothing.
		foreach(var item in crash.items) {
			LogEvent("Roulette Drop", c, item.name, item.amount.ToString());
		}
		
		foreach(var item in crash.moneys) {
			LogEvent("Roulette Drop", c, item.currency.ToString(), item.amount.ToString());
		}
	}

	public static void DinoTame(string name) {
		LogEvent("Dinosaurs", "Tame", name);
	}

	public static void DinoResurrect(string name) {
		LogEvent("Dinosaurs", "Resurrect", name);
	}

	public static void DinoColor(string name, NPCColorEnum color) {
		LogEvent("Dinosaurs", "Color", name, color.ToString());
	}

	public static void PushOpen(string name){
		LogEvent("Push", "Open", name);
	}

	public static void PromohubAds(string key) {
		LogEvent("PromoHub", "Ads", key);
	}

	public static void LogEvent(string eventCategory, string eventAction, string eventLabel) {
		MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel);
		Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
		// Each report carries exactly one attribute key, so Add cannot meet a duplicate.
		eventAttributes.Add(eventAction, eventLabel);
        AppMetrica.Instance.ReportEvent (eventCategory, eventAttributes);
	}
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel) {
		MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventSubLabel);
		Dictionary<string, object> subEvents = new Dictionary<string, object>();
		subEvents.Add(eventLabel, eventSubLabel);
		Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
		// The outer key is the action and its value a one-entry dictionary, label to sub-label.
		eventAttributes.Add(eventAction, subEvents);
        AppMetrica.Instance.ReportEvent (eventCategory, eventAttributes);
	}

	public static void TestEvent() {
		LogEvent("TEST", "TEST", "TEST");
	}

	#endregion
}
