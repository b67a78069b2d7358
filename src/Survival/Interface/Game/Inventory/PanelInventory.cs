/*
 * Runs the inventory screen, which pages the player's items through a grid of 15 slots filtered by
 * item category. PanelInventory builds each page, and PanelInventoySlotTemplate slots report
 * toggles and drags back to it through SelectItem, UnSelectItem and IsDraggingItem. The fast-slot
 * classes mirror the item object ids in MyPlayer.instance.fastItems: a zero means an empty slot.
 * They read PanelInventory.selectItem when a slot is clicked or dropped on. OnEnable must build
 * ItemInventoryCategory before ShowPage indexes it. The event listeners added there are removed in
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using DG.Tweening;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.Inventory
{
  public class PanelInventory : MonoBehaviour
  {
    public PanelInventoryFastPanel panelInventoryFastPanel;
    public PanelInventoryInfo panelInfo;
    public PanelInventortDeleteItem panelDeleteItem;

    public Button btnUse;
    public Button btnDrop;
    public Button btnTrash;

    public Button btnNextPage;
    public Button btnPrevPage;

    public PanelInventoryFilterToggle btnAllFilter;
    public PanelInventoryFilterToggle btnWeaponFilter;
    public PanelInventoryFilterToggle btnArmorFilter;
    public PanelInventoryFilterToggle btnBuildingFilter;
    public PanelInventoryFilterToggle btnOtherFilter;

    public Text textPage;

    public RectTransform panelContentRectTransform;
    public RectTransform panelTemplateRectTransform;

    /// <summary>
    /// Fetched from panelContentRectTransform the first time FillItems runs, then reused.
    /// </summary>
    private GridLayoutGroup _GridGroup;
    /// <summary>
    /// Slot objects by grid position; index i is slot i of the current page. AddNewPanelTemplate
    /// appends clones until there are itemsToPage of them.
    /// </summary>
    public List<GameObject> childObject;
    /// <summary>
    /// Tile placed after the slots and shown only on the last page.
    /// </summary>
    public Transform itemAddNew;
    /// <summary>
    /// Extra tile shown only on page 0 under the All or Other filter, and only while the ANCILLARY
    /// balance is positive.
    /// </summary>
    public Transform ancillaryItem;

    /// <summary>
    /// Set by a slot's OnBeginDrag and cleared by OnEndDrag; fast slots read it to accept drops and
    /// show hover feedback.
    /// </summary>
    public bool IsDraggingItem;

    /// <summary>
    /// Slot count for the current filter: free bag space plus matching items, plus one for the
    /// extra tile. Example: bag size 30 with 20 items, 8 of them weapons, gives 30 - 20 + 8 = 18
    /// under the weapon filter.
    /// </summary>
    public int itemCountAll = 6;
    /// <summary>
    /// Number of slot clones created so far; once it reaches itemsToPage, AddNewPanelTemplate
    /// creates no more.
    /// </summary>
    public int itemCountLoad = 0;
    private int itemsToPage = 15;
    /// <summary>
    /// Zero-based index of the last page, recomputed by ShowPage.
    /// </summary>
    private int maxPage;
    private int currentPage;

    /// <summary>
    /// The items shown on the current page, in slot order.
    /// </summary>
    List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
    private ItemInventoryType currentFilter;

    /// <summary>
    /// Caches the slot component by grid index. GetChildObject fills it from index 0 upward, so its
    /// keys stay contiguous, and HideChild relies on that.
    /// </summary>
    private Dictionary<int, PanelInventoySlotTemplate> childDict = new Dictionary<int, PanelInventoySlotTemplate>();

    public PlayerItemsTemplate selectItem = null;

    void Start()
    {
    }

    public void OnEnable()
    {
      SceneController.instance.panelBuilding.buildScript.SetBuildTypeMove();

      // Must run before ShowPage, which looks up ItemInventoryCategory[currentFilter]. It also
      // resets the filter to All each time the panel opens.
      InitializeInventoryCategory();

      ShowPage();

      UpdateFastPanel();
      // Registered on every enable and removed in OnDisable, so the handlers are live only while
      // the panel is shown.
      Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
      Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
      Events.instance.AddListener<EventItemEqip>(ActionItemEqip);
      UnityCallSDK.Instance.OpenPackPannel();
    }

    private void InitializeInventoryCategory()
    {
      // A new dictionary is needed on each enable because Add throws on a key that already exists.
      ItemTemplate.ItemInventoryCategory = new Dictionary<ItemInventoryType, List<WeaponType>>();
      List<WeaponType> weaponCategory = new List<WeaponType>();
      weaponCategory.Add(WeaponType.Axe);
      weaponCategory.Add(WeaponType.Bow);
      weaponCategory.Add(WeaponType.Pick);
      weaponCategory.Add(WeaponType.Sword);
      weaponCategory.Add(WeaponType.Сlub);
      weaponCategory.Add(WeaponType.Pick);
      ItemTemplate.ItemInventoryCategory.Add(ItemInventoryType.Weapon, weaponCategory);

      List<WeaponType> armorCategory = new List<WeaponType>()
      {
        WeaponType.Hand,
        WeaponType.Boots,
        WeaponType.Helmet,
        WeaponType.Pants,
        WeaponType.Armor
      };
      ItemTemplate.ItemInventoryCategory.Add(ItemInventoryType.Armor, armorCategory);

      List<WeaponType> buildingCategory = new List<WeaponType>()
      {
        WeaponType.BuildingsInterior,
        WeaponType.BuildingsOther,
        WeaponType.BuildingsStone,
        WeaponType.BuildingsWood
      };
      ItemTemplate.ItemInventoryCategory.Add(ItemInventoryType.Building, buildingCategory);

      List<WeaponType> otherCategory = new List<WeaponType>()
      {
        WeaponType.None,
        WeaponType.Special,
        WeaponType.Decor,
        WeaponType.Food,
        WeaponType.Egg,
        WeaponType.Resource
      };
      ItemTemplate.ItemInventoryCategory.Add(ItemInventoryType.Other, otherCategory);

      List<WeaponType> allCategory = new List<WeaponType>();

      // All is built from every defined WeaponType value, so it matches any item whose type is in
      // the enum.
      foreach (WeaponType obj in Enum.GetValues(typeof(WeaponType)))
      {
        allCategory.Add(obj);
      }

      ItemTemplate.ItemInventoryCategory.Add(ItemInventoryType.All, allCategory);

      currentFilter = ItemInventoryType.All;
    }

    public void OnDisable()
    {
      Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
      Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
      Events.instance.RemoveListener<EventItemEqip>(ActionItemEqip);

      // Clearing the selection and the page list means the next enable starts with nothing
      // selected.
      selectItem = null;
      itemsSelect = new List<PlayerItemsTemplate>();

      HideChild();
      // Lets Unity release assets, such as icons, that the hidden slots no longer reference.
      Resources.UnloadUnusedAssets();
    }

    private void HideChild()
    {
      // Indexes keys 0 to Count - 1 directly, which holds only because GetChildObject adds keys in
      // order from 0.
      for (int i = 0; i < childDict.Keys.Count; i++)
      {
        childDict[i].HideIcon();
      }
    }

    private void ActionItemUpdateCount(EventItemUpdateCount arg)
    {
      // Returns null when the item is not on the current page; off-page items need no update.
      var fromChild = GetChildFromId(arg.item.itemObjectId);
      if (fromChild != null)
      {
        fromChild.SetCount(arg.item.itemCount);
      }
    }

    private void ActionItemDelete(EventItemDelete arg)
    {
      // Rebuilds the same page so the later items move up into the freed slot.
      ShowPage(currentPage);
    }

    private void ActionItemEqip(EventItemEqip arg)
    {
      var fromChild = GetChildFromId(arg.item.itemObjectId);
      if (fromChild != null)
      {
        fromChild.SetIsEqiped(arg.item.isEquipped);
      }
    }

    /// <summary>
    /// The default of 0 sends filter clicks back to the first page. A negative page keeps
    /// currentPage.
    /// </summary>
    public void ShowPage(int page = 0)
    {
      if (page >= 0)
      {
        currentPage = page;
      }

      // Counts the player's items whose type belongs to the current filter.
      int ancillaryCount = MyPlayer.instance.items.Items.Count(itm => ItemTemplate.ItemInventoryCategory[currentFilter].Contains(itm.itemInfo.type));

      int currentInventoryCount = MyPlayer.instance.items.Items.Count;

      itemCountAll = MyPlayer.instance.bag.size - currentInventoryCount + ancillaryCount;
      // Without the extra tile, page p shows the matching items from p*15 to p*15+14; page 1 skips
      // 15 and takes 15.
      itemsSelect = MyPlayer.instance.items.Items.Where(itm => ItemTemplate.ItemInventoryCategory[currentFilter].Contains(itm.itemInfo.type)).Skip(currentPage * itemsToPage).Take(itemsToPage).ToList();

      if (Balance.Get(Currency.ANCILLARY) > 0)
      {
        if (currentFilter == ItemInventoryType.All || currentFilter == ItemInventoryType.Other)
        {
          // The extra tile takes one slot of capacity.
          itemCountAll = MyPlayer.instance.bag.size - currentInventoryCount + ancillaryCount + 1;
          // With the extra item occupying slot 0 of page 0, the list shifts back by one: page 0
          // skips -1 (treated as 0) and shows 14 items after the extra item, page 1 skips 14. Page
          // 0 therefore takes only the 14 items that fit beside the extra item.
          itemsSelect = MyPlayer.instance.items.Items.Where(itm => ItemTemplate.ItemInventoryCategory[currentFilter].Contains(itm.itemInfo.type)).Skip(currentPage * itemsToPage - 1).Take(currentPage == 0 ? itemsToPage - 1 : itemsToPage).ToList();

          if (currentPage == 0)
          {
            ancillaryItem.gameObject.SetActive(true);
          }
          else
          {
            ancillaryItem.gameObject.SetActive(false);
          }
        }
        else
        {
          ancillaryItem.gameObject.SetActive(false);
        }
      }
      else
      {
        ancillaryItem.gameObject.SetActive(false);
      }

      // The +1 reserves room for the itemAddNew tile after the slots, and an exact multiple takes
      // the page count back by one. Example: 14 slots give 15/15 = 1 with remainder 0, so maxPage
      // is 0. 15 slots give 16/15 = 1 with remainder 1, so maxPage is 1. 29 slots give 30/15 = 2
      // with remainder 0, so maxPage is 1.
      maxPage = (itemCountAll + 1) / itemsToPage;
      if (((itemCountAll + 1) % itemsToPage) == 0)
      {
        maxPage--;
      }

      textPage.text = (currentPage + 1).ToString();

      // Sizes the cells, activates the slots this page needs and creates any missing clones. It
      // must come before SetValueInItems, which reads those slot objects.
      FillItems(1);

      // Only the last page shows the add-new tile, placed last among the content's children, and
      // it disables the next button.
      if (currentPage == maxPage)
      {
        itemAddNew.transform.SetAsLastSibling();
        itemAddNew.gameObject.SetActive(true);

        btnNextPage.interactable = false;
      }
      else
      {
        itemAddNew.gameObject.SetActive(false);
        btnNextPage.interactable = true;
      }

      btnPrevPage.interactable = currentPage != 0;

      SetValueInItems();

      // Every page change or filter change drops the current selection and refreshes the buttons.
      DisableToggle();
      UpdateAllBtn();
      HighlightImageForTutorial();
    }

    private void SetValueInItems()
    {
      // Fills all 15 slots: the first itemsSelect.Count get an item and the rest are emptied. The
      // Unity null check skips a slot without the component.
      for (int i = 0; i < itemsToPage; i++)
      {
        var child = GetChildObject(i);
        if (child)
        {
          if (i < itemsSelect.Count)
          {
            child.SetTemplate(itemsSelect[i]);
          }
          else
          {
            child.HideIcon();
          }
        }
      }
    }

    /// <summary>
    /// Turns off every slot toggle, clears the info text and the selection, and refreshes the
    /// buttons. The fast panel also calls it after assigning a slot.
    /// </summary>
    public void DisableToggle()
    {
      for (int i = 0; i < itemsToPage; i++)
      {
        var child = GetChildObject(i);
        if (child)
        {
          child.SetToogleIsOn(false);
        }
      }

      panelInfo.Hide();
      selectItem = null;
      UpdateAllBtn();
    }

    /// <summary>
    /// Called when a slot's toggle turns on and when a drag starts; the fast panel later reads
    /// selectItem.
    /// </summary>
    public void SelectItem(PlayerItemsTemplate clickItem)
    {
      selectItem = clickItem;
      panelInfo.Show(selectItem);
      UpdateAllBtn();
    }

    public void UnSelectItem(PlayerItemsTemplate clickItem)
    {
      // Clear succeeds only when the info panel shows this same item. Toggling off a slot whose
      // item is no longer the shown one leaves the current selection alone.
      var result = panelInfo.Clear(clickItem);
      if (result == true)
      {
        selectItem = null;
        UpdateAllBtn();
      }
    }

    private void UpdateAllBtn()
    {
      UpdateBtnUse();
      UpdateBtnDrop();
      UpdateBtnTrash();
    }

    private void UpdateBtnUse()
    {
      // Use is offered for items that can be equipped, used or built.
      if (selectItem != null && (selectItem.itemInfo.is_for_equip || selectItem.itemInfo.properties.is_for_use || selectItem.itemInfo.properties.is_for_build))
      {
        btnUse.interactable = true;
      }
      else
      {
        btnUse.interactable = false;
      }
    }

    public void ClickBtnUse()
    {
      if (selectItem == null || selectItem.itemInfo == null)
      {
        return;
      }

      // Build items open the building panel and hide the options panel; every other item goes to
      // ActionItem.
      if (selectItem.itemInfo.properties.is_for_build)
      {
        SceneController.instance.panelBuilding.Show(selectItem);
        SceneOption.instance.panelOption.Hide();
      }
      else
      {
        MyPlayer.instance.ActionItem(selectItem);
      }
    }

    private void UpdateBtnDrop()
    {
      // Drop is allowed only for an unequipped item, only while tutorialQuest is true and only
      // outside the Progress step of the energy quest.
      if (selectItem != null && selectItem.isEquipped == false
      && MyPlayer.instance.tutorial.tutorialQuest == true
      && MyPlayer.instance.tutorial.EnergyQuestTutorialStep != EnergyQuestTutorialStep.Progress)

      {
        btnDrop.interactable = true;
      }
      else
      {
        btnDrop.interactable = false;
      }
    }

    public void ClickBtnDrop()
    {
      // The button is interactable only with an unequipped item selected. The item is dropped
      // first and then deleted from the player's items.
      PlayerSound.DropItems();
      MyPlayer.instance.DropItem(selectItem);
      MyPlayer.instance.DeleteItem(selectItem);
    }

    private void UpdateBtnTrash()
    {
      if (selectItem != null && selectItem.isEquipped == false
      && MyPlayer.instance.tutorial.tutorialQuest == true
      && MyPlayer.instance.tutorial.EnergyQuestTutorialStep != EnergyQuestTutorialStep.Progress)
      {
        btnTrash.interactable = true;
      }
      else
      {
        btnTrash.interactable = false;
      }
    }

    public void ClickBtnTrash()
    {
      // Opens a confirmation panel instead of deleting at once.
      panelDeleteItem.Show(selectItem);
    }

    public void ClickBtnNextPage()
    {
      // Clamped to the range 0 to maxPage, so a stray click past the last page redraws that page.
      currentPage = Mathf.Clamp(currentPage + 1, 0, maxPage);
      ShowPage(currentPage);
    }

    public void ClickBtnNextPrev()
    {
      // Goes back one page, never below 0.
      currentPage = Mathf.Clamp(currentPage - 1, 0, maxPage);
      ShowPage(currentPage);
    }

    public void ClickBtnWeaponFilter()
    {
      // Turning a filter toggle off only changes its image; currentFilter stays as it was. Turning
      // one on switches the filter and returns to page 0.
      if (btnWeaponFilter.toggle.isOn)
      {
        btnWeaponFilter.EnableFilerImage();
        currentFilter = ItemInventoryType.Weapon;
        ShowPage();
      }
      else
      {
        btnWeaponFilter.DisableFilerImage();
      }
    }

    public void ClickBtnArmorFilter()
    {
      if (btnArmorFilter.toggle.isOn)
      {
        btnArmorFilter.EnableFilerImage();
        currentFilter = ItemInventoryType.Armor;
        ShowPage();
      }
      else
      {
        btnArmorFilter.DisableFilerImage();
      }
    }

    public void ClickBtnBuildingFilter()
    {
      if (btnBuildingFilter.toggle.isOn)
      {
        btnBuildingFilter.EnableFilerImage();
        currentFilter = ItemInventoryType.Building;
        ShowPage();
      }
      else
      {
        btnBuildingFilter.DisableFilerImage();
      }
    }

    public void ClickBtnOtherFilter()
    {
      if (btnOtherFilter.toggle.isOn)
      {
        btnOtherFilter.EnableFilerImage();
        currentFilter = ItemInventoryType.Other;
        ShowPage();
      }
      else
      {
        btnOtherFilter.DisableFilerImage();
      }
    }

    public void ClickBtnAllFilter()
    {
      if (btnAllFilter.toggle.isOn)
      {
        btnAllFilter.EnableFilerImage();
        currentFilter = ItemInventoryType.All;
        ShowPage();
      }
      else
      {
        btnAllFilter.DisableFilerImage();
      }
    }

    public void UpdateFastPanel()
    {
      // Refreshes both fast-slot panels from MyPlayer.instance.fastItems.
      panelInventoryFastPanel.Load();
      SceneController.instance.panelInventoryFast.Load();
    }

    private PanelInventoySlotTemplate GetChildObject(int i)
    {
      // Looked up lazily; childObject[i] must already exist when index i is first requested.
      if (childDict.ContainsKey(i) == false)
      {
        var itm = childObject[i].GetComponent<PanelInventoySlotTemplate>();
        childDict.Add(i, itm);
      }
      return childDict[i];
    }

    private PanelInventoySlotTemplate GetChildFromId(int id)
    {
      // Linear search over the cached slots; empty slots hold id 0.
      foreach (var key in childDict.Keys)
      {
        if (childDict[key].itemObjectId == id)
        {
          return childDict[key];
        }
      }
      return null;
    }

    public void FillItems(int otherElement = 0)
    {
      if (_GridGroup == null)
      {
        _GridGroup = panelContentRectTransform.GetComponent<GridLayoutGroup>();
      }

      // Cell height is the content height minus the vertical padding, divided by the number of
      // rows, 15 / constraintCount in integer division. Example: height 600, padding 20 and 5
      // columns give 3 rows and 580 / 3, about 193.3. Abs keeps the size positive when padding
      // exceeds the height.
      _GridGroup.cellSize = new Vector2(_GridGroup.cellSize.x, Mathf.Abs((panelContentRectTransform.rect.height - _GridGroup.padding.vertical) / (itemsToPage / _GridGroup.constraintCount)));

      ActivateChild();
      AddNewPanelTemplate();
    }

    private void ActivateChild()
    {
      var max = childObject.Count - 1;

      // Number of slots this page occupies, capped at 15. Example: with 18 slots on page 1, 18 -
      // 15 = 3 slots are active and 12 are hidden.
      int itemCount = Mathf.Clamp(itemsToPage, 0, itemCountAll - itemsToPage * currentPage);

      for (int i = 0; i < itemCount; i++)
      {
        // The max >= i check skips indices past the end of childObject, such as slots
        // AddNewPanelTemplate has not created yet.
        if (max >= i && childObject[i] != null)
        {
          childObject[i].SetActive(true);
        }
      }

      for (int i = itemCount; i < itemsToPage; i++)
      {
        if (max >= i && childObject[i] != null)
        {
          childObject[i].SetActive(false);
        }
      }
    }

    private void AddNewPanelTemplate()
    {
      if (itemCountLoad < itemsToPage)
      {
        // Creates clones only from itemCountLoad upward, so they are made once. Each is named by
        // grid position; with 5 columns, index 7 becomes Item_1_2.
        for (int i = itemCountLoad; i < itemsToPage; i++)
        {
          var row = i / _GridGroup.constraintCount;
          var collumn = i % _GridGroup.constraintCount;

          GameObject goo = Instantiate(panelTemplateRectTransform.gameObject) as GameObject;
          RectTransform goRectTransform = goo.GetComponent<RectTransform>();

          goo.SetActive(true);
          goo.name = "Item_" + row + "_" + collumn;
          // Parenting to the content lets its GridLayoutGroup place the clone; the scale is reset
          // after reparenting.
          goRectTransform.SetParent(panelContentRectTransform);
          goo.transform.localScale = Vector3.one;

          childObject.Add(goo);
        }
        itemCountLoad = itemsToPage;
      }
    }

    public Transform GetSelectedTutorialImage()
    {
      // Finds the slot holding the tutorial's selected item. Empty slots are skipped, and null is
      // returned when the item is not on the page.
      var slot = childObject.Find(itm => itm.GetComponent<PanelInventoySlotTemplate>().myItem != null && MyPlayer.instance.tutorial.SelectItemId == itm.GetComponent<PanelInventoySlotTemplate>().myItem.itemInfo.itemId);
      return slot != null ? slot.GetComponent<PanelInventoySlotTemplate>().imgIcon.transform : null;
    }

    public Transform GetFastSlotImage()
    {
      // Unity's GetComponentInChildren checks the object itself first, so this returns the first
      // fast slot's own transform.
      return panelInventoryFastPanel.fastSlots[0].GetComponentInChildren<Transform>();
    }

    private void HighlightImageForTutorial()
    {
      // Acts only during the Progress step of the energy quest. When the filter can show the
      // tutorial item, that item glows; otherwise the All filter button shakes.
      if (MyPlayer.instance.tutorial.EnergyQuestTutorialStep == EnergyQuestTutorialStep.Progress)
      {
        if (currentFilter == ItemInventoryType.All || currentFilter == ItemInventoryType.Other)
        {
          SceneTutorial.instance.tutorialController.ResetStepValues();
          var selectedImage = GetSelectedTutorialImage();
          if (selectedImage != null)
          {
            SceneTutorial.instance.tutorialController.GlowEffect(selectedImage, GlowTarget.Apple);
          }
        }
        else
        {
          SceneTutorial.instance.tutorialController.ResetStepValues();
          SceneTutorial.instance.tutorialController.ShakeEffect(btnAllFilter.transform, false, true);
        }
      }
    }
  }

  /// <summary>
  /// Shows one slot for each entry of MyPlayer.instance.fastItems, looking items up by object id.
  /// fastInventoryslot needs at least as many entries as fastItems.
  /// </summary>
  public class PanelInventoryFast : MonoBehaviour
  {
    public PanelFastInventorySlot[] fastInventoryslot;

    public void Load()
    {
      for (int i = 0; i < MyPlayer.instance.fastItems.Length; i++)
      {
        var id = MyPlayer.instance.fastItems[i];
        if (id != 0)
        {
          fastInventoryslot[i].SetItem(MyPlayer.instance.items.GetItemById(id));
        }
        else
        {
          fastInventoryslot[i].HideIcon();
        }
      }
    }

    /// <summary>
    /// Matches on the item type id, not the object id, and returns null when no slot holds such an
    /// item.
    /// </summary>
    public Transform GetItemTransformById(int id)
    {
      foreach (var item in fastInventoryslot)
      {
        if (item.itemTemplate != null && id == item.itemTemplate.itemInfo.itemId)
          return item.imgIcon.transform;
      }
      return null;

    }
  }


  /// <summary>
  /// The fast-slot row inside the inventory. Each click or drop on a slot puts the inventory's
  /// selected item there.
  /// </summary>
  public class PanelInventoryFastPanel : MonoBehaviour
  {
    public PanelInventory panelInventory;
    public PanelInventoryFastSlot[] fastSlots;

    public void Load()
    {
      for (int i = 0; i < MyPlayer.instance.fastItems.Length; i++)
      {
        var id = MyPlayer.instance.fastItems[i];
        if (id != 0)
        {
          fastSlots[i].SetItem(MyPlayer.instance.items.GetItemById(id));
        }
        else
        {
          fastSlots[i].HideIcon();
        }
      }
    }

    public void ClickSlot(int slotId)
    {
      for (int i = 0; i < fastSlots.Length; i++)
      {
        // Clears any slot already holding the selected item, so one item takes at most one fast
        // slot; HideIcon also zeroes its fastItems entry.
        if (fastSlots[i].itemTemplate != null && panelInventory.selectItem != null && fastSlots[i].itemTemplate.itemObjectId == panelInventory.selectItem.itemObjectId)
        {
          fastSlots[i].HideIcon();
        }
      }

      // While tutorialQuest is false, only the tutorial item, or any item at the AxeToFastSlot
      // step, may be assigned, and an assignment advances the tutorial.
      if (!MyPlayer.instance.tutorial.tutorialQuest && panelInventory.selectItem != null)
      {
        if (MyPlayer.instance.tutorial.SelectItemId != panelInventory.selectItem.itemInfo.itemId && MyPlayer.instance.tutorial.TutorialStep != TutorialSteps.AxeToFastSlot)
        {
          return;
        }
        else
        {
          WorldEvents.TutorialNextStep();
        }
      }

      // SetItem ignores a null or incomplete item, so with nothing selected the slot stays as it
      // is.
      fastSlots[slotId].SetItem(panelInventory.selectItem);

      panelInventory.DisableToggle();
      // Reloading rebuilds both fast panels from fastItems after the changes above.
      panelInventory.UpdateFastPanel();
    }
  }

  public class PanelInventoryFastSlot : PanelInventoryFastSlotTemplate, IDropHandler, IPointerEnterHandler, IPointerExitHandler
  {
    public PanelInventoryFastPanel fastInventory;

    public override void ClickSlot()
    {
      if (fastInventory)
      {
        fastInventory.ClickSlot(slotId);
      }
    }

    public void OnDrop(PointerEventData eventData)
    {
      // Accepted only while an inventory slot drag is active. The drag start selected the item, so
      // this assigns it like a click. Unity's input module sends OnDrop before OnEndDrag, so
      // IsDraggingItem is still true here.
      if (fastInventory.panelInventory.IsDraggingItem && eventData.pointerDrag != null)
      {
        ClickSlot();
      }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      if (fastInventory.panelInventory.IsDraggingItem)
      {
        // Reuses the equipped marker as hover feedback during a drag.
        IsEqiped.SetActive(true);
      }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      if (fastInventory.panelInventory.IsDraggingItem)
      {
        IsEqiped.SetActive(false);
      }
    }
  }

  public class PanelInventoryFastSlotTemplate : SlotTemplate
  {
    /// <summary>
    /// Index into MyPlayer.instance.fastItems that this slot reads and writes.
    /// </summary>
    public int slotId;

    public PlayerItemsTemplate itemTemplate;

    public void SetItem(PlayerItemsTemplate itemTemplate)
    {
      if (itemTemplate == null || itemTemplate.itemInfo == null)
      {
        return;
      }

      this.itemTemplate = itemTemplate;
      // Writing the object id here is what persists the assignment; HideIcon writes 0 back.
      MyPlayer.instance.fastItems[slotId] = itemTemplate.itemObjectId;
      SetSprite(itemTemplate.itemInfo.GetIcon());
      UpdateValue();
      SetBtnInteractable(true);
      SetToogleInteractable(true);
      UpdateIsEqiped();
      // Listens to item events so the slot stays current even while the inventory grid is closed.
      Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
      Events.instance.AddListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
      Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
      Events.instance.AddListener<EventItemEqip>(ActionItemEqip);
    }

    public void UpdateValue()
    {
      // Single-stack equippable items show durability; all other items show their count.
      if (itemTemplate.itemInfo.is_for_equip && itemTemplate.itemInfo.max_stack == 1)
      {
        SetDurability(itemTemplate.itemDurability, itemTemplate.itemInfo.durability);
      }
      else
      {
        SetCount(itemTemplate.itemCount);
      }
    }

    public override void HideIcon()
    {
      base.HideIcon();
      SetToogleInteractable(false);

      itemTemplate = null;
      // Zeroing the entry marks the fast slot empty for both Load methods.
      MyPlayer.instance.fastItems[slotId] = 0;
      Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
      Events.instance.RemoveListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
      Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
      Events.instance.RemoveListener<EventItemEqip>(ActionItemEqip);
    }

    public virtual void ClickSlot()
    {
    }

    private void UpdateIsEqiped()
    {
      bool isEqiped = itemTemplate != null && itemTemplate.isEquipped;
      SetIsEqiped(isEqiped);
    }

    private void ActionItemUpdateCount(EventItemUpdateCount res)
    {
      // Every filled slot receives each event, so handlers act only on the item this slot holds.
      if (itemTemplate != null && itemTemplate.itemObjectId == res.item.itemObjectId)
      {
        UpdateValue();
      }
    }
    private void ActionItemUpdateDurability(EventItemUpdateDurability res)
    {
      if (itemTemplate != null && itemTemplate.itemObjectId == res.item.itemObjectId)
      {
        UpdateValue();
      }
    }

    private void ActionItemDelete(EventItemDelete res)
    {
      if (itemTemplate != null && itemTemplate.itemObjectId == res.item.itemObjectId)
      {
        // Deleting the held item empties the slot and its fastItems entry.
        HideIcon();
      }
    }

    private void ActionItemEqip(EventItemEqip res)
    {
      if (itemTemplate != null && itemTemplate.itemObjectId == res.item.itemObjectId)
      {
        UpdateIsEqiped();
      }
    }
  }

  public class PanelInventoryInfo : MonoBehaviour
  {
    public Text textName;
    public Text textInfo;

    PlayerItemsTemplate selectItem;

    public void Show(PlayerItemsTemplate item)
    {
      // An item without info is ignored, and the previous text stays shown.
      if (item.itemInfo == null)
      {
        return;
      }
      selectItem = item;

      var itemName = selectItem.itemInfo.GetNameLocalization();
      var itemInfo = selectItem.GetInfoLocalization();

      textName.text = itemName;
      textInfo.text = itemInfo;
    }

    public bool Clear(PlayerItemsTemplate item)
    {
      if (selectItem != null && selectItem.Equals(item))
      {
        Hide();
        return true;
      }
      return false;
    }

    public void Hide()
    {
      selectItem = null;
      textName.text = string.Empty;
      textInfo.text = string.Empty;
    }
  }

  public class PanelInventoySlotTemplate : SlotTemplate, IDragHandler, IBeginDragHandler, IEndDragHandler
  {
    public PanelInventory panelInventory;
    /// <summary>
    /// Set to 0 when the slot is emptied; GetChildFromId matches on this id.
    /// </summary>
    public int itemObjectId;
    public PlayerItemsTemplate myItem;

    public RectTransform fakeItem;

    public void SetTemplate(PlayerItemsTemplate val)
    {
      if (val == null)
      {
        HideIcon();
        return;
      }

      myItem = val;

      itemObjectId = myItem.itemObjectId;

      SetToogleInteractable(true);
      SetSprite(myItem.itemInfo.GetIcon());
      if (myItem.itemInfo.is_for_equip && myItem.itemInfo.max_stack == 1)
      {
        SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
      }
      else
      {
        SetCount(myItem.itemCount);
      }

      SetIsEqiped(myItem.isEquipped);
    }

    public void BtnClick()
    {
      if (panelInventory != null && myItem != null)
      {
        // The toggle state decides whether the click selects the item or releases it.
        if (_thisToogle.isOn)
        {
          panelInventory.SelectItem(myItem);
        }
        else
        {
          panelInventory.UnSelectItem(myItem);
        }
      }
    }

    public PlayerItemsTemplate GetItem()
    {
      return myItem;
    }

    public override void HideIcon()
    {
      itemObjectId = 0;

      base.HideIcon();

      SetToogleInteractable(false);

      myItem = null;
    }

    public void OnDrag(PointerEventData eventData)
    {
      if (panelInventory != null && myItem != null)
      {
        fakeItem.position = eventData.position;
      }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
      if (panelInventory != null && myItem != null)
      {
        // Dragging is allowed when tutorialQuest is true, or for the tutorial item at any time.
        if (MyPlayer.instance.tutorial.tutorialQuest || myItem.itemInfo.itemId == MyPlayer.instance.tutorial.SelectItemId)
        {
          GetComponent<Toggle>().isOn = true;
          panelInventory.IsDraggingItem = true;
          panelInventory.SelectItem(myItem);
          fakeItem.gameObject.SetActive(true);
          // Placed last among its siblings so the drag image draws above them.
          fakeItem.SetAsLastSibling();
          fakeItem.GetComponent<Image>().sprite = myItem.itemInfo.GetIcon();
          imgIcon.color = Color.white;

          // Fades the original icon to half opacity over one second; SetUpdate(true) keeps the
          // fade running while the time scale is zero.
          imgIcon.DOFade(0.5f, 1).SetEase(Ease.OutExpo).SetUpdate(true).Play();
        }
      }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
      if (panelInventory != null && myItem != null)
      {
        panelInventory.IsDraggingItem = false;
        fakeItem.gameObject.SetActive(false);
        imgIcon.DOKill();
        imgIcon.color = Color.white;
      }
      // The drag image is hidden and the colour restored even when the slot had no item.
      fakeItem.gameObject.SetActive(false);
      imgIcon.color = Color.white;
    }

    void OnDisable()
    {
      // Stops a running fade so a slot hidden mid-drag does not stay half transparent.
      imgIcon.DOKill();
      imgIcon.color = Color.white;
      fakeItem.gameObject.SetActive(false);
    }
  }
}
