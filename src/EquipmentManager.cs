/*
 * Turns equip events into visible equipment. Armor and quiver changes go straight to
 * EquipmentController, while arm items are staged and shown during a weapon-switch sequence.
 * SetItemForEqip stores the item in equipedItem or unequipedItem and starts the character's Take.
 * SwitchWeaponEvent then updates the hand slots. SwitchWeaponEnd clears one staged item and calls
 * Take again with any equip still pending. The character's isSwitchingWeapon flag stops a second
 * Take from starting while one runs.
 */
using UnityEngine;

public class EquipmentManager : MonoBehaviour {
    public EquipmentController controller;
    public ThirdPersonCharacter character;
    PlayerItemsTemplate equipedItem;
    PlayerItemsTemplate unequipedItem;

    /// <summary>
    /// Listeners are added in Awake and removed in OnDestroy, so they stay active while the
    /// component is disabled.
    /// </summary>
    void Awake () {
        Events.instance.AddListener<EventItemEqip>(ActionEqipItem);
        Events.instance.AddListener<EventItemEqipNoAniamtion>(ActionEqipItemNoAnimation);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventItemEqip>(ActionEqipItem);
        Events.instance.RemoveListener<EventItemEqipNoAniamtion>(ActionEqipItemNoAnimation);
    }

    void ActionEqipItem (EventItemEqip obj) {
        EqipItem(obj.item);
    }

    void ActionEqipItemNoAnimation(EventItemEqipNoAniamtion obj)
    {
        EquipWeaponNoAnimation(obj.item);
    }

    /// <summary>
    /// If both items are staged and share a take slot, the unequip is dropped and the new item is
    /// shown. If their take slots differ, only the unequip is shown now and the equip waits for
    /// SwitchWeaponEnd. If only one item is staged, that item is shown.
    /// </summary>
    public void SwitchWeaponEvent () {
        if (unequipedItem != null && equipedItem != null) {
            if (ThirdPersonCharacter.GetTakeSlot(unequipedItem) == ThirdPersonCharacter.GetTakeSlot(equipedItem)) {
                unequipedItem = null;
                SwitchWeaponEqipItem (equipedItem);
            } else {
                SwitchWeaponEqipItem (unequipedItem);
            }
        }

        if (unequipedItem == null && equipedItem != null) {
            SwitchWeaponEqipItem (equipedItem);
        }

        if (unequipedItem != null && equipedItem == null) {
            SwitchWeaponEqipItem (unequipedItem);
        }
    }

    public void SwitchWeaponEqipItem (PlayerItemsTemplate curItem) {
        // An unequipped item passes an empty name, which clears the hand slot. Slots other than
        // the three arm slots change nothing here, but movement and weapon type are still updated.
        string name = curItem.isEquipped ? curItem.itemInfo.itemName : string.Empty;
        switch (curItem.itemInfo.slot)
        {
            case global::EquipedSlot.RightArm:
                controller.SetRightHand(name);
                break;
            case global::EquipedSlot.LeftArm:
                controller.SetLeftHand(name);
                break;
            case global::EquipedSlot.BothArm:
                controller.SetBothHand(name);
                break;
        }

        if (curItem.isEquipped) {
            PlayerSound.EquipItem(curItem.itemInfo.type);
        }

        UserControlPerson.instance.m_Character.SwitchMovementType();
        UserControlPerson.instance.m_Character.SwitchWeaponType();
    }

    /// <summary>
    /// Calls SetSlot directly, so no slot group is cleared first, and an empty name matches only
    /// slots whose itemName is empty.
    /// </summary>
    public void EquipWeaponNoAnimation(PlayerItemsTemplate curItem)
    {
        string name = curItem.isEquipped ? curItem.itemInfo.itemName : string.Empty;
        switch (curItem.itemInfo.slot)
        {
            case global::EquipedSlot.RightArm:
                controller.SetSlot(controller.RightArm, name);
                break;
            case global::EquipedSlot.LeftArm:
                controller.SetSlot(controller.LeftArm, name);
                break;
            case global::EquipedSlot.BothArm:
                controller.SetSlot(controller.BothArm, name);
                break;
        }
    }

    public void SwitchWeaponEnd () {
        character.isSwitchingWeapon = false;
        // Unequips finish first. Clearing unequipedItem leaves equipedItem for the Take below, so
        // a swap runs as two Take passes; otherwise equipedItem is cleared and Take receives null.
        if (unequipedItem != null) {
            unequipedItem = null;
        } else if(equipedItem != null) {
            equipedItem = null;
        }

        UserControlPerson.instance.m_Character.Take(equipedItem);
    }

    #region Armor

    void EqipItem (PlayerItemsTemplate item) {
        // Each handler returns false unless the item's slot is its own, and the slots all differ,
        // so at most one handler acts; the Debug.Log line runs only when none does.
        if (!EqipRightArm(item)
          && !EqipLeftArm(item)
          && !EqipBothArm(item)
          && !EqipQuiver(item)
          && !EqipHead(item)
          && !EqipHead2(item)
          && !EqipBody(item)
          && !EqipHightLeg(item)
          && !EqipBottomLeg(item)
          ) {
            Debug.Log("Not eqip " + item.itemInfo.itemName + " to " + item.itemInfo.slot);
        }
    }

    bool EqipRightArm (PlayerItemsTemplate item) { // оружие
        if (item.itemInfo.slot != EquipedSlot.RightArm) {
            return false;
        }

        SetItemForEqip(item);
        return true;
    }

    bool EqipLeftArm (PlayerItemsTemplate item) { // оружие или щит
        if (item.itemInfo.slot != EquipedSlot.LeftArm) {
            return false;
        }

        SetItemForEqip(item);
        return true;
    }

    bool EqipBothArm(PlayerItemsTemplate item) { // двуручное оружие
        if (item.itemInfo.slot != EquipedSlot.BothArm) {
            return false;
        }

        SetItemForEqip(item);

        WorldEvents.UpdateAimCircle();

        return true;
    }

    /// <summary>
    /// Staging over an item of the same direction shows the old one at once and resets the flag, so
    /// Take restarts for the new item. Otherwise Take starts only when no switch is running.
    /// </summary>
    void SetItemForEqip (PlayerItemsTemplate item) {
        if (!item.isEquipped) {
            if (unequipedItem != null) {
                character.isSwitchingWeapon = false;
                SwitchWeaponEqipItem(unequipedItem);
            }
            unequipedItem = item;
        } else {
            if(equipedItem != null) {
                character.isSwitchingWeapon = false;
                SwitchWeaponEqipItem(equipedItem);
            }
            equipedItem = item;
        }

        if (!character.isSwitchingWeapon) {
            character.isSwitchingWeapon = true;
            UserControlPerson.instance.m_Character.Take(item);
        }
    }

    bool EqipQuiver (PlayerItemsTemplate item) { // бутыльч
        if (item.itemInfo.slot != EquipedSlot.Quiver) {
            return false;
        }

        string name = item.isEquipped ? item.itemInfo.itemName : string.Empty;
        controller.SetQuiver(name);

        if (item.isEquipped) {
            PlayerSound.EquipItem(item.itemInfo.type);
        }

        // Quiver and two-handed changes both refresh the aim circle.
        WorldEvents.UpdateAimCircle();
        return true;
    }

    bool EqipHead (PlayerItemsTemplate item) { // голова
        if (item.itemInfo.slot != EquipedSlot.Head) {
            return false;
        }

        // While a special head item is equipped, it keeps priority and the regular head item
        // changes nothing visible.
        if(MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Head2) == null)
        {
            string name = item.isEquipped ? item.itemInfo.itemName : string.Empty;
            controller.SetHead(name);
        }

        if (item.isEquipped) {
            PlayerSound.EquipItem(item.itemInfo.type);
        }

        return true;
    }

    bool EqipHead2(PlayerItemsTemplate item) { // голова
        if (item.itemInfo.slot != EquipedSlot.Head2) {
            return false;
        }

        // Removing the special item restores the regular item from the player's Head slot, or a
        // bare head if there is none.
        if (item.isEquipped) {
            controller.SetHead2(item.itemInfo.itemName);
        } else {
            PlayerItemsTemplate hat = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Head);
            string name = hat == null ? string.Empty : hat.itemInfo.itemName;
            controller.SetHead(name);
        }

        if (item.isEquipped) {
            PlayerSound.EquipItem(item.itemInfo.type);
        }

        return true;
    }

    bool EqipBody (PlayerItemsTemplate item) { // тело 
        if (item.itemInfo.slot != EquipedSlot.Body) {
            return false;
        }

        string name = item.isEquipped ? item.itemInfo.itemName : string.Empty;
        controller.SetTorso(name);

        if (item.isEquipped) {
            PlayerSound.EquipItem(item.itemInfo.type);
        }

        return true;
    }

    bool EqipHightLeg (PlayerItemsTemplate item) { // брюки
        if (item.itemInfo.slot != EquipedSlot.HightLeg) {
            return false;
        }

        string name = item.isEquipped ? item.itemInfo.itemName : string.Empty;
        controller.SetLegs(name);

        if (item.isEquipped) {
            PlayerSound.EquipItem(item.itemInfo.type);
        }

        return true;
    }

    bool EqipBottomLeg (PlayerItemsTemplate item) { // ботинки
        if (item.itemInfo.slot != EquipedSlot.BottomLeg) {
            return false;
        }

        string name = item.isEquipped ? item.itemInfo.itemName : string.Empty;
        controller.SetFoots(name);

        if (item.isEquipped) {
            PlayerSound.EquipItem(item.itemInfo.type);
        }

        return true;
    }

    #endregion
}
