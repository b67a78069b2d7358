/*
 * Static helpers cover the game's events one call each: they build the event from their arguments
 * and pass it to the private Raise, so callers need no reference to the bus. Listeners subscribe
 * by event type, as TameManager does for EventTameNewPet. LoadfromCloudError and SaveToDiskError
 * do not raise events of their own; they build on BigSystemMsg and SystemMsg with localized texts.
 */
using System.Collections.Generic;
using Survival.Building;

// The base of the world's events and their raise helpers: each raises its event on the Events bus.
// (This file is not WorldEvents.cs because that name already holds two of the events.)
public class WorldEvents : GameEvent
{
	/// <summary>
	/// This is the only place that touches the bus. If Events.instance is null, any helper throws a
	/// NullReferenceException here.
	/// </summary>
	private static void Raise(GameEvent e)
	{
		Events.instance.Raise(e);
	}

	/// <summary>
	/// This gives a short notice; BigSystemMsg below goes to the big message panel.
	/// </summary>
	public static void SystemMsg(string msg) { Raise(new EventSystemMsg(msg)); }

	public static void BigSystemMsg(string msg) { Raise(new EventBigSystemMsg(msg)); }

	// A cloud save or load failed: the player is told in the big message panel.
	public static void LoadfromCloudError() { BigSystemMsg(Localization.GetText("#LoadFromCloudError")); }

	// Writing a file failed (the caller may show its own big message): a short notice. Saves are
	// written on a worker thread, so the notice goes through the main thread's queue.
	public static void SaveToDiskError() { DoOnMainThread.AddAction(() => SystemMsg(Localization.GetText("#SaveToDiskError"))); }

	public static void UpdateBalance(Currency currency, int delta) { Raise(new EventUpdateBalance(currency, delta)); }

	public static void UpdateHP() { Raise(new EventUpdateHP()); }

	public static void UpdateFood() { Raise(new EventUpdateFood()); }

	public static void UpdateOxygen() { Raise(new EventUpdateOxygen()); }

	public static void UpdateSpeedBtn() { Raise(new EventUpdateSpeedBtn()); }

	public static void UpdateAimCircle() { Raise(new EventUpdateAimCircle()); }

	/// <summary>
	/// The list is handed to the event as it is, together with whether the cell is being loaded.
	/// </summary>
	public static void UpdateWorldCell(List<UniqueObject> listObj, UniqueObjectType type, bool isLoad) { Raise(new EventUpdateWorldCell(listObj, type, isLoad)); }

	public static void SetCameraSesitivity(int sesitivity) { Raise(new EventCameraSesitivity(sesitivity)); }

	public static void PlayerTP() { Raise(new EventPlayerTeleport()); }

	public static void PlayerRotate(bool isRotating) { Raise(new EventPlayerRotate(isRotating)); }

	public static void PlayerDie() { Raise(new EventPlayerDie()); }

	public static void PlayerAttacked(UniqueObject u_obj) { Raise(new EventPlayerAttacked(u_obj)); }

	public static void PlayerDropItem(List<SavePlayerItems> items) { Raise(new EventPlayerDropItem(items)); }

	public static void PlayerChestOpen(int id) { Raise(new EventPlayerChestOpen(id)); }

	public static void SaveBedPosition() { Raise(new EventSaveBedPosition()); }

	public static void AttackObject(string name, float curValue, float maxValue) { Raise(new EventAttackObject(name, curValue, maxValue)); }

	public static void AttackUniqueObject(UniqueObject u_obj) { Raise(new EventAttackUniqueObject(u_obj)); }

	public static void ItemEqip(PlayerItemsTemplate item) { Raise(new EventItemEqip(item)); }

	/// <summary>
	/// The event type's name is spelled EventItemEqipNoAniamtion, and it must be written that way.
	/// </summary>
	public static void ItemEqipNoAnimation(PlayerItemsTemplate item) { Raise(new EventItemEqipNoAniamtion(item)); }

	public static void ItemUpdateCount(PlayerItemsTemplate item, int delta) { Raise(new EventItemUpdateCount(item, delta)); }

	public static void ItemUpdateDurability(PlayerItemsTemplate item) { Raise(new EventItemUpdateDurability(item)); }

	public static void ItemDelete(PlayerItemsTemplate item) { Raise(new EventItemDelete(item)); }

	public static void DropItem(DropBox box) { Raise(new EventDropItem(box)); }

	public static void DropItemDestroy(int id) { Raise(new EventDropItemDestroy(id)); }

	public static void LootOpenBox(DropBox box) { Raise(new EventLootOpenBox(box)); }

	public static void LootClose() { Raise(new EventLootClose()); }

	public static void BuildingSpawn(BuildingTemplate building) { Raise(new EventBuildingSpawn(building)); }

	public static void BuildingDespawn(int id) { Raise(new EventBuildingDespawn(id)); }

	/// <summary>
	/// The event carries no data. TameManager answers it with SpawnPet, which reads the pet from
	/// MyPlayer.instance.
	/// </summary>
	public static void TameNewPet() { Raise(new EventTameNewPet()); }

	public static void TamePetUpdateHP() { Raise(new EventTamePetUpdateHP()); }

	public static void TamePetDie(NPCTemplate template) { Raise(new EventTamePetDie(template)); }

	public static void TamePetResurrect(NPCTemplate template) { Raise(new EventTamePetResurrect(template)); }

	public static void PetAttacked(UniqueObject u_obj) { Raise(new EventPetAttacked(u_obj)); }

	public static void NewSkill(SkillsEnum skill) { Raise(new EventNewSkill(skill)); }

	public static void UseSkill(SkillsEnum skill) { Raise(new EventUseSkill(skill)); }

	public static void TutorialNextStep() { Raise(new EventTutorialNextStep()); }

	public static void BuyItemEnd() { Raise(new EventBuyItemEnd()); }

	/// <summary>
	/// These four helpers share their names with their event types. Inside this class the bare name
	/// would resolve to the method, so global:: is needed to reach the type.
	/// </summary>
	public static void EventOfferBuy() { Raise(new global::EventOfferBuy()); }

	public static void EventCompleteQuest() { Raise(new global::EventCompleteQuest()); }

	public static void EventClaimQuest() { Raise(new global::EventClaimQuest()); }

	public static void EventStartLoading() { Raise(new global::EventStartLoading()); }

	public static void ShowRateUs() { Raise(new EventShowRateUs()); }

	/// <summary>
	/// The event type is EventUILoaded, although the helper is named UIIsLoaded.
	/// </summary>
	public static void UIIsLoaded() { Raise(new EventUILoaded()); }
}
