/*
 * Shows the contents of an opened drop box and lets the player take everything or a chosen subset.
 * An EventLootOpenBox, listened to after Init, builds one icon per item and opens the panel, which
 * pauses the game and counts free bag slots. Selecting an icon reserves the slots the item would
 * use, and deselecting it returns them. Taking items hands them to MyPlayer.GetDropBox and then
 * closes the panel, which destroys the icons, clears all lists and unpauses. OpenPanel creates
 * SelectedLootItems, so it must run before ClosePanel or CheckSlots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelLoot : MonoBehaviour {

    public GridLayoutGroup grid;
    public RectTransform Content;
    public Text FreeSlotsCount;
    /// <summary>
    /// Bag slots still free after the items currently selected have reserved theirs.
    /// </summary>
    private int freeSlots;
    public GameObject template;
    public Button TakeAllButton;
    public Button TakeAllSelect;
    List<SavePlayerItems> SelectedLootItems;
    public List<SavePlayerItems> CurrentLootItems = new List<SavePlayerItems>();
    public List<LootItemIconTemplate> CurrentLootIcons = new List<LootItemIconTemplate>();
    private DropBox box;

    private bool isOpen;
    public void Init()
    {
        Events.instance.AddListener<EventLootOpenBox>(ListenerLootOpenBox);
    }
    public void OnDestroy()
    {
        Events.instance.RemoveListener<EventLootOpenBox>(ListenerLootOpenBox);
    }
    /// <summary>
    /// A second box opened while the panel is showing is ignored.
    /// </summary>
    void ListenerLootOpenBox(EventLootOpenBox arg)
    {
        if(isOpen)
        {
            return;
        }

        SetLootItems(arg.box);
        OpenPanel();
    }
    public void ClosePanel()
    {
        isOpen = false;
        box = null;
        for (int i = 0; i < CurrentLootIcons.Count; i++)
        {
            Destroy(CurrentLootIcons[i].gameObject);
        }
        SelectedLootItems.Clear();
        CurrentLootIcons.Clear();
        CurrentLootItems.Clear();

        gameObject.SetActive(false);
        MApplication.pause = false;
        MApplication.fullMenu = false;

        WorldEvents.LootClose();

        Resources.UnloadUnusedAssets();
    }
    public void OpenPanel()
    {
        isOpen = true;
        MApplication.pause = true;
        MApplication.fullMenu = true;

        if (Content)
        {
            // Height is the row count times the cell height, with rows rounded up. For example, 7
            // items at 3 per row gives 2 + 1 = 3 rows.
            Content.sizeDelta = new Vector2(0, ((float)Content.GetComponent<GridLayoutGroup>().cellSize.y) * ((CurrentLootItems.Count / grid.constraintCount) + (((CurrentLootItems.Count % grid.constraintCount) == 0) ? 0 : 1)));
        }
        gameObject.SetActive(true);
        freeSlots = MyPlayer.instance.bag.size - MyPlayer.instance.items.Items.Count;
        FreeSlotsCount.text = Localization.GetText("#FreeSlots") + freeSlots;
        // Take-all is possible only if every loot entry could fill its own new slot.
        TakeAllButton.interactable = freeSlots - CurrentLootItems.Count >= 0;
        SelectedLootItems = new List<SavePlayerItems>();
    }
    public void SetLootItems(DropBox box)
    {
        this.box = box;
        SetCurrentLootItems(box.items);
    }
    void SetCurrentLootItems(List<SavePlayerItems> items)
    {
        if (TakeAllSelect)
        {
            TakeAllSelect.interactable = false;
        }
        CurrentLootIcons.Clear();
        CurrentLootItems.Clear();
        if (template)
        {
            for (int i = 0; i < items.Count; i++)
            {
                CurrentLootItems.Add(items[i]);
                GameObject go = (GameObject)Instantiate(template);
                go.transform.SetParent(Content);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);

                var itemtype = ParseObjects.instance.items.GetTemplate(items[i].itemTemplateId);
                Sprite icon = itemtype.GetIcon();

                LootItemIconTemplate t = go.GetComponent<LootItemIconTemplate>();
                // Each icon is given its index i, which is passed back to CheckSlots as pos.
                t.SetItem(icon, items[i].itemDurability, itemtype.durability, items[i].itemCount, i);
                CurrentLootIcons.Add(t);
            }
        }
    }
    /// <summary>
    /// Toggles item pos. SpentCellCount is 1 when none of the item type is held. When holding at
    /// most one stack, it is 0 if the loot still fits under max_stack: with max 10, held 4 and loot
    /// 3, 10 - 7 &gt; 0 gives 0, while loot 6 gives 1. When holding more, it is 0 only if the last
    /// stack is partial: held 25 gives 0, held 20 gives 1. An item that would exceed freeSlots is
    /// left unselected.
    /// </summary>
    public void CheckSlots(int pos)
    {
        if (!CurrentLootIcons[pos].IsOn)
        {
            SavePlayerItems item = CurrentLootItems[pos];
            ItemTemplate itemtype = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
            int coundItemsWithTemplateId = MyPlayer.instance.items.GetItemCountByTemplateId(item.itemTemplateId);
            var SpentCellCount = (coundItemsWithTemplateId == 0) ? 1 : (coundItemsWithTemplateId - itemtype.max_stack <= 0)  ?
                                                                                        (itemtype.max_stack - (item.itemCount + coundItemsWithTemplateId) > 0) ? 0 : 1
                                                                                        : ((coundItemsWithTemplateId % itemtype.max_stack > 0) ? 0 : 1);

            if (freeSlots - SpentCellCount >= 0)
            {
                freeSlots -= SpentCellCount;
                CurrentLootIcons[pos].SetOn();
                SelectedLootItems.Add(item);
            }
            else
            {
                CurrentLootIcons[pos].SetOff();
            }
        }
        else
        {
            SavePlayerItems item = CurrentLootItems[pos];
            ItemTemplate itemtype = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
            int coundItemsWithTemplateId = MyPlayer.instance.items.GetItemCountByTemplateId(item.itemTemplateId);
            var SpentCellCount = (coundItemsWithTemplateId == 0) ? 1 : (coundItemsWithTemplateId - itemtype.max_stack <= 0) ?
                                                                                        (itemtype.max_stack - (item.itemCount + coundItemsWithTemplateId) > 0) ? 0 : 1
                                                                                        : ((coundItemsWithTemplateId % itemtype.max_stack > 0) ? 0 : 1);
            // The same formula is recomputed here, so the slots returned match the slots reserved
            // while the inventory is unchanged.
            freeSlots += SpentCellCount;
            SelectedLootItems.Remove(item);
            CurrentLootIcons[pos].SetOff();
        }
        TakeAllSelect.interactable = SelectedLootItems.Count > 0;

        FreeSlotsCount.text = Localization.GetText("#FreeSlots") + freeSlots;
    }
    public void TakeAll()
    {
        if (box != null)
        {
            MyPlayer.instance.GetDropBox(box, box.items);
        }
        PlayerSound.TakeItem();
        ClosePanel();
    }
    public void TakeSelected()
    {
        if (box != null)
        {
            MyPlayer.instance.GetDropBox(box, SelectedLootItems);
        }
        PlayerSound.TakeItem();
        ClosePanel();
    }
}
