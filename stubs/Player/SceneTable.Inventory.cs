// The bag and the equipment as the scene files hold them: the bag's cell template (a toggle of the grid's group, selecting its
// item), the selected item's info, its use, drop, trash and page buttons, the trash confirmation, the five filter toggles,
// the bag's quick-slot row (slot ids 0-5, a tap puts the selected item there); the HUD's quick slots (a tap uses the item);
// the player tab's equipment slots (one per slot name: a tap lists what fits, a row's toggle equips it, the empty row
// unequips).
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.Player;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneTable
{
    static Button Press(GameObject parent, string name, UnityAction click)
    {
        var b = parent.Add(name, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    // A toggle on the slot itself, its change calling the slot's BtnClick (a persistent call, so clones call their own).
    static Toggle SlotToggle(GameObject slot, Survival.Interface.SlotTemplate t, string method, ToggleGroup group)
    {
        var toggle = slot.AddComponent<Toggle>();
        toggle.group = group;
        t._thisToogle = toggle;
        UIHost.AddPersistentCall(toggle.onValueChanged, t, method);
        return toggle;
    }

    // A slot's parts: the icon, the count badge with its text, the durability bar, the equipped mark.
    static void SlotParts(GameObject slot)
    {
        var t = slot.GetComponent<Survival.Interface.SlotTemplate>();
        t.imgIcon = slot.Add("imgIcon", typeof(Image)).GetComponent<Image>();
        t.imgCount = slot.Add("imgCount", typeof(Image)).GetComponent<Image>();
        t.textCount = t.imgCount.gameObject.Add("textCount", typeof(Text)).GetComponent<Text>();
        t.sliderDurability = slot.Add("sliderDurability", typeof(Slider)).GetComponent<Slider>();
        t.IsEqiped = slot.Add("IsEqiped", typeof(Image));
    }

    static void OptionInventory(GameObject bagGo, GameObject playerGo)
    {
        var bag = bagGo.GetComponent<PanelInventory>();
        var content = bagGo.transform.Find("Content").gameObject;
        var cells = content.AddComponent<ToggleGroup>();
        cells.allowSwitchOff = true;
        var cell = bagGo.transform.Find("CellTemplate").gameObject;
        SlotToggle(cell, cell.GetComponent<PanelInventoySlotTemplate>(), nameof(PanelInventoySlotTemplate.BtnClick), cells);
        SlotParts(cell);
        cell.NoWire<PanelInventoySlotTemplate>(nameof(PanelInventoySlotTemplate._thisBtn));

        // The selected item's name and description, shown beside the grid.
        bag.panelInfo = bagGo.Add("panelInfo", typeof(PanelInventoryInfo)).GetComponent<PanelInventoryInfo>();
        bag.btnUse = Press(bagGo, "btnUse", bag.ClickBtnUse);
        bag.btnDrop = Press(bagGo, "btnDrop", bag.ClickBtnDrop);
        bag.btnTrash = Press(bagGo, "btnTrash", bag.ClickBtnTrash);
        bag.btnNextPage = Press(bagGo, "btnNextPage", bag.ClickBtnNextPage);
        bag.btnPrevPage = Press(bagGo, "btnPrevPage", bag.ClickBtnNextPrev);

        var trash = bagGo.Add("PanelDeleteItem", typeof(Image), typeof(PanelInventortDeleteItem)).Inactive();
        var confirm = trash.GetComponent<PanelInventortDeleteItem>();
        bag.panelDeleteItem = confirm;
        Press(trash, "BtnTrash", confirm.ClickBtnTrash);
        Press(trash, "BtnClose", confirm.Hide);

        var filters = bagGo.Add("Filters", typeof(ToggleGroup));
        PanelInventoryFilterToggle Filter(string name, UnityAction click, bool on = false)
        {
            var go = filters.Add(name, typeof(Image), typeof(Toggle), typeof(PanelInventoryFilterToggle));
            var f = go.GetComponent<PanelInventoryFilterToggle>();
            f.toggle = go.GetComponent<Toggle>();
            f.filterImage = go.GetComponent<Image>();
            f.byDefaultOn = on;
            f.toggle.group = filters.GetComponent<ToggleGroup>();
            f.toggle.onValueChanged.AddListener(_ => click());
            return f;
        }
        bag.btnAllFilter = Filter("btnAllFilter", bag.ClickBtnAllFilter, true);
        bag.btnWeaponFilter = Filter("btnWeaponFilter", bag.ClickBtnWeaponFilter);
        bag.btnArmorFilter = Filter("btnArmorFilter", bag.ClickBtnArmorFilter);
        bag.btnBuildingFilter = Filter("btnBuildingFilter", bag.ClickBtnBuildingFilter);
        bag.btnOtherFilter = Filter("btnOtherFilter", bag.ClickBtnOtherFilter);

        var fastPanel = bagGo.GetComponentInChildren<PanelInventoryFastPanel>(true);
        for (int i = 0; i < fastPanel.fastSlots.Length; i++)
        {
            var slot = fastPanel.fastSlots[i];
            slot.slotId = i;
            slot.fastInventory = fastPanel;
            slot._thisBtn = slot.gameObject.AddComponent<Button>();
            slot._thisBtn.onClick.AddListener(slot.ClickSlot);
            SlotParts(slot.gameObject);
        }

        // The player tab: the equipment slots, the list of what fits the selected one (row template, and the empty row).
        var panel = playerGo.GetComponent<PanelPlayer>();
        var slots = playerGo.Add("EquipSlots", typeof(ToggleGroup));
        slots.GetComponent<ToggleGroup>().allowSwitchOff = true;
        EquipedSlot[] names = { EquipedSlot.Head, EquipedSlot.Body, EquipedSlot.HightLeg, EquipedSlot.BottomLeg, EquipedSlot.RightArm, EquipedSlot.LeftArm };
        panel.EquipSlot = new PanelPlayerEquipSlotTemplate[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var go = slots.Add(names[i].ToString(), typeof(Image), typeof(PanelPlayerEquipSlotTemplate));
            var s = go.GetComponent<PanelPlayerEquipSlotTemplate>();
            s.slotName = names[i];
            s.panelPlayer = panel;
            SlotToggle(go, s, nameof(PanelPlayerEquipSlotTemplate.BtnClick), slots.GetComponent<ToggleGroup>());
            SlotParts(go);
            go.NoWire<PanelPlayerEquipSlotTemplate>(nameof(PanelPlayerEquipSlotTemplate._thisBtn));
            panel.EquipSlot[i] = s;
        }
        var list = playerGo.Add("panelList");
        panel.panelList = list;
        var rows = list.Add("Content", typeof(GridLayoutGroup), typeof(ToggleGroup)).Set<GridLayoutGroup>(g => g.constraintCount = 4);
        rows.GetComponent<ToggleGroup>().allowSwitchOff = true;
        panel.panelContentRectTransform = (RectTransform)rows.transform;
        var row = list.Add("RowTemplate", typeof(Image), typeof(PanelPlayerSlotTemplate)).Inactive();
        row.GetComponent<PanelPlayerSlotTemplate>().panelPlayer = panel;
        SlotToggle(row, row.GetComponent<PanelPlayerSlotTemplate>(), nameof(PanelPlayerSlotTemplate.BtnClick), rows.GetComponent<ToggleGroup>());
        SlotParts(row);
        row.NoWire<PanelPlayerSlotTemplate>(nameof(PanelPlayerSlotTemplate._thisBtn));
        panel.panelTemplateRectTransform = (RectTransform)row.transform;
        var empty = list.Add("EmptySlot", typeof(Image), typeof(PanelPlayerSlotTemplate));
        panel.emptySlot = empty.GetComponent<PanelPlayerSlotTemplate>();
        panel.emptySlot.panelPlayer = panel;
        SlotToggle(empty, panel.emptySlot, nameof(PanelPlayerSlotTemplate.BtnClick), rows.GetComponent<ToggleGroup>());
        SlotParts(empty);
        empty.NoWire<PanelPlayerSlotTemplate>(nameof(PanelPlayerSlotTemplate._thisBtn));
    }

    // The HUD's quick slots: slot ids 0-5, a tap uses (or builds) the item.
    static void HudFastSlots(GameObject hud)
    {
        var fast = hud.GetComponentInChildren<PanelInventoryFast>(true);
        for (int i = 0; i < fast.fastInventoryslot.Length; i++)
        {
            var slot = fast.fastInventoryslot[i];
            slot.slotId = i;
            slot._thisBtn = slot.gameObject.AddComponent<Button>();
            slot._thisBtn.onClick.AddListener(slot.ClickSlot);
            SlotParts(slot.gameObject);
        }
    }
}
