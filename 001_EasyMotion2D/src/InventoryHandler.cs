using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attached to the section's GameObject; its child SlotHandler components are the cells this
/// section fills.
/// </summary>
public class InventoryHandler : MonoBehaviour
{
    internal bool isEnabled = true;
	
    #region PROTOTYPE_INSERT_YOUR_CODE_HERE
    /// <summary>
    /// Category whitelist. When it is non-empty it alone decides IsItemAllowed, and it sends
    /// TryAcceptItem down the AddItemToFiltrInventory path instead of the placement-type path.
    /// </summary>
    [SerializeField] internal List<InventoryCategory> ReciveEquipFiltr;
    /// <summary>
    /// Category blacklist, checked before the whitelist, so a category listed in both is refused.
    /// </summary>
    [SerializeField] internal List<InventoryCategory> NotReceived;
    // стартовый набор. определяем в инспекторе, что может быть положенно в данный отсек инветаря
    [SerializeField] internal List<EPlaceHolder> ReciveEquipTypes;
    /// <summary>
    /// Which side this section stands for. It selects the switch block in the per-slot
    /// AddItemToInventory and is written into the item's CurrHolder by SetItemHolder; with the
    /// default invalid no switch block runs and the item goes straight to the shared re-parenting
    /// step.
    /// </summary>
    public ItemHolders mItemHolder = ItemHolders.invalid;
    /// <summary>
    /// Supplies InventoryHandlerList, which is scanned to redirect an item this section does not
    /// list; when it is null no redirection happens and the item is processed here.
    /// </summary>
    public RootInventoryHandler RootHolder;
    // кнопка переключения таба
    public UITabButton mTabButton;
    #endregion PROTOTYPE_INSERT_YOUR_CODE_HERE

    /// <summary>
    /// здесь предметы лежат
    /// ячейки инвентаря
    /// </summary>
    #region PROTOTYPE_INSERT_YOUR_CODE_HERE2
    [SerializeField] public SlotHandler[] inventorySlots = new SlotHandler[0];
    #endregion PROTOTYPE_INSERT_YOUR_CODE_HERE2

    /// <summary>
    /// Runs before any placement call, so later lookups see a cached slot array instead of
    /// rescanning the hierarchy.
    /// </summary>
    void Awake()
    {
        if (inventorySlots.Length == 0)
        {
            // The child scan passes true, so slots on inactive objects are cached as well, in
            // hierarchy order.
            inventorySlots = GetInventorySlots();   
        }
    }

    #region PROTOTYPE_INSERT_YOUR_CODE
    /// <summary>
    /// вспомогательная фцнкция
    /// проверяем можем ли мы положить предмет в этот отсек
    /// </summary>
    internal bool IsItemAllowed(Item itm)
    {
        // Rules are applied in a fixed order: a null item is refused, the blacklist wins over
        // everything, a non-empty whitelist decides alone, and only then is the placeholder list
        // consulted.
        if (itm == null) return false;
        
        InventoryCategory hTyp=Item.GetCategory(itm);
        if (NotReceived != null && NotReceived.Count > 0 && NotReceived.Contains(hTyp))
        {
            return false;
        }
        if (ReciveEquipFiltr != null && ReciveEquipFiltr.Count > 0)
        {
            // With a whitelist present ReciveEquipTypes is ignored, so an item whose placeholder
            // is listed but whose category is not is still refused.
            return ReciveEquipFiltr.Contains(hTyp);            
        }

        return ReciveEquipTypes.Contains(itm.placeHolder);
    }

    /// <summary>
    /// вспомогательная фцнкция
    /// меняем местами два предмета
    /// тип сменили, а слоты с предметами не поменялись
    /// </summary>
    private void SwapInventoryItem(SlotHandler sl_1, SlotHandler sl_2)
    {
        // Copies each handler's CurrHolder into its item data, so both items agree with their
        // handlers before the slots are exchanged; the slots themselves are not changed here.
        sl_1.GetItem().item.PrimaryHolders(sl_1.GetItem().CurrHolder);
        sl_2.GetItem().item.PrimaryHolders(sl_2.GetItem().CurrHolder);
    }

    /// <summary>
    /// вспомогательная фцнкция
    /// меняем местами два предмета
    /// тип сменили, слоты с предметами поменялись
    /// </summary>
    private void SwapInventoryHandler(SlotHandler sl_1, SlotHandler sl_2)
    {
        // Synchronises item data first, because the holder values read next are then written back
        // crosswise.
        SwapInventoryItem(sl_1, sl_2);

        ItemHandler hndl_1 = sl_1.GetItem();
        ItemHandler hndl_2 = sl_2.GetItem();

        // Current holders are captured before the handlers move. Further down, each handler takes
        // the current holder of the slot it lands in but keeps its own start holder.
        ItemHolders hTyp_1 = hndl_1.CurrHolder;
        ItemHolders hTyp_2 = hndl_2.CurrHolder;

        ItemHolders hStart_1 = hndl_1.StartHolder;
        ItemHolders hStart_2 = hndl_2.StartHolder;

        // Each handler remembers the other slot as its old parent, so later code that looks up
        // mOldParent finds the slot the item now came from.
        hndl_1.mOldParent = sl_2.transform;
        hndl_2.mOldParent = sl_1.transform;

        // The second handler is cloned rather than moved. Unity appends "(Clone)" to copies, so
        // the name is reset to match the original.
        GameObject go = (GameObject)Instantiate(hndl_2.gameObject);
        go.name = hndl_2.gameObject.name;

        // Slot 1 now holds the copy, and the item data from handler 2 is attached to it on the
        // next line.
        sl_1.SetItem(go.GetComponent<ItemHandler>());
        //рабочий вариант  обмена предметами даже вместе с ID всех предметов
        sl_1.GetItem().item = hndl_2.item;

        // Unity removes the object only after the current update, so hndl_2 can still be used a
        // few lines below.
        Destroy(hndl_2.gameObject);

        // The first handler object itself moves into slot 2, so only the item from slot 2 is
        // rebuilt as a new object.
        sl_2.SetItem(hndl_1);

        hndl_2.RebuildTexture(false);

        // Both handlers are parented to their new slots with unit scale and an offset of one unit
        // along local z.
        sl_1.GetItem().gameObject.transform.parent = sl_1.transform;
        sl_1.GetItem().gameObject.transform.localScale = Vector3.one;
        sl_1.GetItem().gameObject.transform.localPosition = new Vector3(0, 0, -1);
        
        sl_2.GetItem().gameObject.transform.parent = sl_2.transform;
        sl_2.GetItem().gameObject.transform.localScale = Vector3.one;
        sl_2.GetItem().gameObject.transform.localPosition = new Vector3(0, 0, -1);
        
        // Example: a hero item (current hero, start bag) swapped with a bag item (current bag,
        // start merchant). The handler now in the bag slot gets current bag and start bag, and the
        // copy in the hero slot gets current hero and start merchant.
        sl_2.GetItem().CurrHolder = hTyp_2;
        sl_2.GetItem().item.PrimaryHolders(hTyp_2);

        sl_2.GetItem().StartHolder = hStart_1;
        sl_2.GetItem().item.SecondaryHolders(hStart_1);

        sl_1.GetItem().CurrHolder = hTyp_1;
        sl_1.GetItem().item.PrimaryHolders(hTyp_1);

        sl_1.GetItem().StartHolder = hStart_2;
        sl_1.GetItem().item.SecondaryHolders(hStart_2);
    }

    /// <summary>
    /// вспомагательная функция
    /// кидаем предмет в инвентарь
    /// </summary>
    private bool AddItemToInventory(ItemHandler _item, SlotHandler _slot)
    {
        // Stays invalid when the handler has no item data, so such an item is redirected unless
        // ReciveEquipTypes lists invalid.
        EPlaceHolder itemType = EPlaceHolder.invalid;

        if (_item.item != null)
        {
            itemType = _item.item.placeHolder;
        }
        // Placement-type path. If this section does not list the placeholder and a root exists,
        // the item goes to the first sibling that does, with no target slot. If no sibling
        // matches, the call returns false.
        if (ReciveEquipTypes.Contains(itemType) == false && RootHolder != null)
        {
            if(RootHolder.InventoryHandlerList==null)return false;
            foreach(InventoryHandler hndl in RootHolder.InventoryHandlerList)
            {
                if (hndl.ReciveEquipTypes.Contains(itemType))
                {
                    //открываем нужный таб
                    hndl.TabButtonOn();
                    // The requested slot is dropped, and the sibling's TryAcceptItem applies its
                    // own blacklist and filter rules again.
                    return hndl.TryAcceptItem(_item, null);
                }
            }
            return false;
        }

        //обычный режим
        if (_slot == null)
        {
            // With no target slot, the item is tried once: on the first empty unlocked slot, else on
            // the first child slot, inactive ones included.
            SlotHandler[] inventorySlots = transform.GetComponentsInChildren<SlotHandler>(true);
            // FindEmptyExpandedSlot reads GetInventorySlots while the fallback below uses the
            // fresh child scan. The fallback slot 0 may therefore be occupied or unexpanded, and
            // the per-slot overload decides what happens to it.
            SlotHandler targetSlot = FindEmptyExpandedSlot();
            if (targetSlot == null && inventorySlots.Length > 0)
            {
                targetSlot = inventorySlots[0];
            }
            // A false result here is not final: a merchant section may still take the item below,
            // and otherwise the method ends with false.
            if (targetSlot != null && AddItemToInventory(targetSlot, _item))
            {
                return true;
            }
            //если мы в режиме Торговца, то удаляем предмет
            if (mItemHolder == ItemHolders.merchant)
            {
                // Only items coming from the hero or bag sides are sold off this way. They are
                // registered with the merchant by AddMerchtoItem and destroyed, and the call
                // reports success.
                if (_item.CurrHolder == ItemHolders.hero || _item.CurrHolder == ItemHolders.bag)
                {
                    AddMerchtoItem(_item);
                    Destroy(_item.gameObject);
                    _item = null;
                    return true;
                }
            }
        }
        // With an explicit slot there is no fallback search and no merchant disposal; the per-slot
        // overload alone decides.
        if (_slot != null)
        { 
            return AddItemToInventory(_slot, _item);
        }
        return false;
    }

    /// <summary>
    /// Same flow as the placement-type path, but keyed on the item's category against
    /// ReciveEquipFiltr. Items whose category is hidden skip it and fall back to the placement-type
    /// path at the end.
    /// </summary>
    private bool AddItemToFiltrInventory(ItemHandler _item, SlotHandler _slot)
    {
        InventoryCategory itemType = Item.GetCategory(_item.item);

        if (itemType!=InventoryCategory.hidden)
        {
            // A sibling is chosen by its category whitelist, and it re-checks the item through
            // TryAcceptItem.
            if (ReciveEquipFiltr.Contains(itemType) == false && RootHolder != null)
            {
                if(RootHolder.InventoryHandlerList==null)return false;
                foreach(InventoryHandler hndl in RootHolder.InventoryHandlerList)
                {
                    if (hndl.ReciveEquipFiltr.Contains(itemType))
                    {
                        //открываем нужный таб
                        hndl.TabButtonOn();
                        return hndl.TryAcceptItem(_item, null);
                    }
                }
                return false;
            }

            //обычный режим
            if (_slot == null)
            {
                // Same fallback as the placement-type path: first empty expanded slot, else the
                // first child slot, which may be inactive.
                SlotHandler[] inventorySlots = transform.GetComponentsInChildren<SlotHandler>(true);
                SlotHandler targetSlot = FindEmptyExpandedSlot();
                if (targetSlot == null && inventorySlots.Length > 0)
                {
                    targetSlot = inventorySlots[0];
                }
                if (targetSlot != null && AddItemToInventory(targetSlot, _item))
                {
                    return true;
                }
                //если мы в режиме Торговца, то удаляем предмет
                if (mItemHolder == ItemHolders.merchant)
                {
                    if (_item.CurrHolder == ItemHolders.hero || _item.CurrHolder == ItemHolders.bag)
                    {
                        AddMerchtoItem(_item);
                        Destroy(_item.gameObject);
                        _item = null;
                        return true;
                    }
                }
            }
            if (_slot != null)
            { 
                return AddItemToInventory(_slot, _item);
            }
            return false;
        }
        
        // Hidden-category items are judged by placeholder type only.
        return AddItemToInventory(_item, _slot);
    }
    /// <summary>
    /// Public entry point for dropping an item into this section, with or without a chosen slot. It
    /// returns false for a null handler or a handler without item data before any other check.
    /// </summary>
    internal bool TryAcceptItem(ItemHandler _item, SlotHandler _slot)
    {
        if (_item == null || _item.item == null)
        {
            return false;
        }
        
        // The category is computed only when a blacklist exists, and a blacklisted item never
        // reaches the filter or type checks.
        if (NotReceived != null && NotReceived.Count > 0)
        {
            InventoryCategory itemType = Item.GetCategory(_item.item);
            if (NotReceived.Contains(itemType))
            {
                return false;
            }
        }
        
        // A non-empty whitelist selects the category path; otherwise the placeholder path is used.
        if (ReciveEquipFiltr != null && ReciveEquipFiltr.Count > 0)
        {
            return AddItemToFiltrInventory(_item, _slot);
        }
        
        return AddItemToInventory(_item, _slot);
    }

    /// <summary>
    /// вспомогательная функция осылает инфо о том, что добавили предмет для героя
    /// отправляем инфу в торговца
    /// насильно отправляем предмет в торговца
    /// </summary>
    void AddMerchtoItem(ItemHandler _item)
    {
        // Owner is left invalid, so whatever receives AddMerch can tell this context apart from
        // the from_merch_to_merch context built in FromMerchantToMerchant.
        ItemScreenContext lp_param = new ItemScreenContext();
        lp_param.Owner=TransferKind.invalid;
        lp_param.Handler=_item;   
        // Order matters: PopHero removes the handler from the hero side before AddMerch registers
        // it with the merchant. Both messages reach every component on this object and its
        // ancestors, and Unity reports an error if none handles them.
        gameObject.SendMessageUpwards("PopHero",_item);
        gameObject.SendMessageUpwards("AddMerch", lp_param);
        // If the item is still marked hero, SetItemHolder switches it to this section's holder and
        // sends EquipIsChanged with the item as taken off.
        SetItemHolder(_item,mItemHolder);
    }

    /// <summary>
    /// вороте переменная содержит все заполненные ячейки инвенатриря
    /// </summary>
    internal SlotHandler[] GetInventorySlots()
    {
        SlotHandler[] sl= new SlotHandler[0];
        // A non-empty cached array is returned as is. Otherwise the children are scanned again,
        // inactive ones included, and the result is not stored.
        if (inventorySlots.Length > 0)
        {
            sl = inventorySlots;
        }
        else
        {
            sl = transform.GetComponentsInChildren<SlotHandler>(true);
        }        
        return sl;
    }

    /// <summary>
    /// Returns the first slot, in GetInventorySlots order, that has no item and is expanded, or
    /// null when none qualifies. An empty but unexpanded slot is never returned.
    /// </summary>
    internal SlotHandler FindEmptyExpandedSlot()
    {
        SlotHandler res = null;
        SlotHandler[] inventorySlots = GetInventorySlots();
        int cells_count = World.Instance.Character.cellCountByHolderType(mItemHolder);
        for(int i=0;i < inventorySlots.Length; i++)
        {
            if (inventorySlots[i].GetItem() == null && inventorySlots[i].isExpanded)
            {
                res = inventorySlots[i];
                break;
            }
        }
        return res;
    }
    #endregion PROTOTYPE_INSERT_YOUR_CODE
    #region QUERY_BUTTONS_PROCESSING

    /// <summary>
    /// Dialog callback. Only the Tower button acts: it asks the tower screen, or the shop screen
    /// when no tower screen is found, to go to the tower screen through GotoWithCheckTransactionEx.
    /// It returns true for every button.
    /// </summary>
    bool dlg_SelectClass(System.Object sender,EButton bt)
    {
        if (bt == EButton.Tower)
        {
            GameObject obj_tower = GameObject.Find(PanelNames.GetTowerScreenName());
            if (obj_tower == null)
            {
				obj_tower=GameObject.Find(PanelNames.GetShopScreenName());
                if (obj_tower != null)
                {
                    obj_tower.SendMessage("GotoWithCheckTransactionEx", new ScreenSaveData(EScreenID.tower));
                }
            }
            else
            {
                obj_tower.SendMessage("GotoWithCheckTransactionEx", new ScreenSaveData(EScreenID.tower));
            }
        }
        return true;
    }

    /// <summary>
    /// Callback for dialog 235, opened by FromBagToHero with an ItemHolder payload for a discount
    /// item. Ok consumes the discount; any other button keeps the item by putting it back into the
    /// bag.
    /// </summary>
    internal bool OnPurchaseConfirmed(System.Object par, EButton bt)
    {
        if (bt == EButton.Ok)
        {
            if (par != null && par is ItemHolder)
            {
                ItemHolder pms = (ItemHolder)par;

                // The item counts as applied to the hero before the parents are told to add the
                // discount and the handler object is destroyed.
                pms.Item.CurrHolder = ItemHolders.hero;

                gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                gameObject.SendMessageUpwards("AddHeroMagicDiscount", pms.Item);
                
                if(pms.Item != null)
                    Destroy(pms.Item.gameObject);
            }
        }
        else if (par != null && par is ItemHolder)
        {
            ItemHolder pms = (ItemHolder)par;
            // On any button other than Ok, the item is stored in the first free bag cell within
            // the bag cell count, but only if the inventory does not hold it already. A result of
            // -1 means no free cell and nothing is stored.
            if (World.GetCharacter().GetInventory().HasItem(pms.Item.item) == false)
            {
                int place_bag_id = World.GetCharacter().cellCountByHolderType(ItemHolders.bag);
                int empty_cell = World.GetCharacter().GetInventory().FindFreeSlot(place_bag_id, pms.Item.item);
                if (empty_cell != -1)
                {
                    World.GetCharacter().GetInventory().SetItemAt(pms.Item.item, ItemContainer.bag, empty_cell);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Callback for dialog 48 when there are not enough slots. Tower notifies the shop screen, or
    /// the tower screen when there is no shop screen; Back resets the cost on the shop screen only.
    /// It returns true for every button.
    /// </summary>
    bool NotEnoughSlotsHandler(System.Object sender, EButton e)
    {
        GameObject obj_shop = GameObject.Find(PanelNames.GetShopScreenName());
        
        if (e == EButton.Tower)
        {
            if (obj_shop != null)
            {
                obj_shop.SendMessage("OnDlgNotEnoughSlotsTower");
            }
            else
            {
                obj_shop = GameObject.Find(PanelNames.GetTowerScreenName());
                if (obj_shop != null)
                {
                    obj_shop.SendMessage("OnDlgNotEnoughSlotsTower");
                }
            }
        }
        
        if (e == EButton.Back)
        {
            if (obj_shop != null)
            {
                // DontRequireReceiver lets the message go through without error when the shop
                // screen has no handler for it.
                obj_shop.SendMessage("ResetCostNotEnoughtSlots", sender, SendMessageOptions.DontRequireReceiver);
            }
        }
        return true;
    }

    /// <summary>
    /// Callback for dialog 234 (a discount already active). Only ConsumeAnyway acts, and it applies
    /// the new discount the same way the Ok branch of OnPurchaseConfirmed does.
    /// </summary>
    bool TempMagicSetter(System.Object sender, EButton bt)
    {
        if (bt == EButton.ConsumeAnyway)
        {
            if (sender != null && sender is ItemHolder)
            {
                ItemHolder pms = (ItemHolder)sender;
                if (pms != null && pms.Item != null)
                {
                    pms.Item.CurrHolder = ItemHolders.hero;
                    gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                    gameObject.SendMessageUpwards("AddHeroMagicDiscount", pms.Item);
                    Destroy(pms.Item.gameObject);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// A drop within the hero section only re-registers the item with the parents. The caller
    /// ignores the result and always continues to the shared re-parenting step.
    /// </summary>
    private PlacementResult FromHeroToHero(ItemHandler _item)
    {
        gameObject.SendMessageUpwards("AddHero", _item);
        return PlacementResult.next;
    }

    /// <summary>
    /// Moves a hero item into the bag section. A null or unexpanded target fails, with the
    /// unexpanded case offering dialog 48. An occupied target is replaced by a free expanded slot
    /// when one exists; otherwise the bag is searched for an item of the same placeholder that can
    /// be swapped onto the hero.
    /// </summary>
    private PlacementResult FromHeroToBag(ItemHandler _item, ref SlotHandler slot)
    {
        if (slot == null)
        {
            return PlacementResult.fail;
        }

        if (!slot.isExpanded)
        {
            DialogManager.ShowDialogWindowNGUI(48, dlg_SelectClass);
            return PlacementResult.fail;
        }

        // Says whether the dragged item should get a bag cell index below. It is cleared when no
        // free slot exists, and only the swap branch sets it again, and that branch returns before
        // the index step.
        bool needBagIndex = true;
        if ((slot == null) || (slot != null && slot.GetItem() != null))
        {
            SlotHandler null_slot = FindEmptyExpandedSlot();
            if (null_slot == null)
            {
                needBagIndex = false;
                SlotHandler[] slots = GetInventorySlots();
                // The scan covers the first cells_count slots, where cells_count is the cell count
                // for this section's holder, and stops at the array length. An empty slot inside
                // that range fails the whole move, because it is empty but not expanded.
                int cells_count = World.Instance.Character.cellCountByHolderType(mItemHolder);
                bool levelRequired = false;
                bool otherPlace = false;
                for (int i = 0; i < cells_count; i++)
                {
                    if (i < slots.Length)
                    {
                        slot = slots[i];
                        if (slot.GetItem() != null && slot.GetItem().item != null)
                        {
                            if (slot.GetItem().item.placeHolder == _item.item.placeHolder)
                            {
                                EEquipState state = slot.GetItem().item.GetEquipState();
                                // The first equippable item of the same placeholder is exchanged
                                // with the dragged hero item. A later slot can still set
                                // levelRequired, or fail for placeholder state, only if no earlier
                                // slot matched.
                                if (state == EEquipState.possible)
                                {
                                    needBagIndex = true;
                                    // mOldParent of the dragged item is the hero slot it came
                                    // from, so sndslot is that hero slot.
                                    SlotHandler sndslot = _item.mOldParent.GetComponent<SlotHandler>();

                                    gameObject.SendMessageUpwards("PopHero", slot.GetItem());
                                    gameObject.SendMessageUpwards("PopHero", sndslot.GetItem());

                                    SwapInventoryHandler(sndslot, slot);

                                    // After SwapInventoryHandler, slot holds the handler that came
                                    // from the hero slot and sndslot holds a copy of the bag item,
                                    // so take-off and take-on name them in that order.
                                    ItemMoveHandlers params_ = new ItemMoveHandlers();
                                    params_.m_takeOff = slot.GetItem();
                                    params_.m_takeOn = sndslot.GetItem();

                                    gameObject.SendMessageUpwards("AddHero", sndslot.GetItem());
                                    gameObject.SendMessageUpwards("AddHero", _item);
                                    gameObject.SendMessageUpwards("EquipIsChanged", params_);

                                    int place_bag_id = World.GetCharacter().cellCountByHolderType(ItemHolders.bag);
                                    // The item that came from the hero slot is given the first
                                    // free bag cell, if any.
                                    int empty_cell = World.GetCharacter().GetInventory().FindFreeSlot(place_bag_id, slot.GetItem().item);
                                    if (empty_cell != -1)
                                    {
                                        World.GetCharacter().GetInventory().SetItemAt(slot.GetItem().item, ItemContainer.bag, empty_cell);
                                    }
                                    return PlacementResult.next;
                                }
                                if (state == EEquipState.req_level)
                                {
                                    levelRequired = true;
                                }
                                else if (state == EEquipState.placeholder)
                                {
                                    return PlacementResult.fail;
                                }
                            }
                            else
                            {
                                otherPlace = true;
                            }
                        }
                        else
                        {
                            return PlacementResult.fail;
                        }
                    }
                }
                // A level requirement takes priority over a placeholder mismatch, so dialog 16 is
                // shown instead of dialog 48.
                if (levelRequired)
                {
                    DialogManager.ShowDialogWindowNGUI(16);
                    return PlacementResult.fail;
                }
                if (otherPlace)
                {
                    // The equip index is the placeholder value minus one, so a placeholder whose
                    // value is 1 is written at index 0.
                    World.GetCharacter().GetInventory().SetItemAt(_item.item, ItemContainer.equip, (int)_item.item.placeHolder - 1);
                    gameObject.SendMessageUpwards("AddHero", _item);
                    DialogManager.ShowDialogWindowNGUI(48);
                    return PlacementResult.fail;
                }
            }
            // The move continues on the free slot found earlier. The ref parameter passes this
            // choice back, so the shared step re-parents into it.
            slot = null_slot;
        }

        if (needBagIndex)
        {
            // Asks for a free bag cell within the bag cell count; -1 means none, and no index is
            // set.
            int place_bag_id = World.GetCharacter().cellCountByHolderType(ItemHolders.bag);
            int empty_cell = World.GetCharacter().GetInventory().FindFreeSlot(place_bag_id, _item.item);
            if (empty_cell != -1)
            {
                World.GetCharacter().SetItemIndexSlot(_item.item, ItemContainer.bag, empty_cell);
            }
        }

        // Both the handler and its item data are marked as bag before the parents are told through
        // AddHero.
        _item.CurrHolder = ItemHolders.bag;
        _item.item.PrimaryHolders(ItemHolders.bag);
        gameObject.SendMessageUpwards("AddHero", _item);
        return PlacementResult.next;
    }

    /// <summary>
    /// Sells a hero item. It is marked hero so that AddMerchtoItem, through SetItemHolder, switches
    /// it to merchant and reports it taken off. The merchant is told before any slot is chosen.
    /// </summary>
    private PlacementResult FromHeroToMerchant(ItemHandler _item, ref SlotHandler slot)
    {
        _item.CurrHolder = ItemHolders.hero;
        AddMerchtoItem(_item);

        // The slot must be non-null here. If it is occupied, the first empty slot is used without
        // checking isExpanded; if no slot is empty, the handler is destroyed and the call ends
        // with success.
        if (slot.GetItem() != null)
        {
            bool noFreeSlot = true;
            SlotHandler[] slots = GetInventorySlots();
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].GetItem() == null)
                {
                    slot = slots[i];
                    noFreeSlot = false;
                    break;
                }
            }
            if (noFreeSlot)
            {
                Destroy(_item.gameObject);
                return PlacementResult.success;
            }
        }
        return PlacementResult.next;
    }

    /// <summary>
    /// Sells a bag item. The item is registered with the merchant first, and the handler is then
    /// either kept for a merchant slot (next) or destroyed (success).
    /// </summary>
    private PlacementResult FromBagToMerchant(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog)
        { 
            Debug.Log("-------------- FromBagToMerchant FromBagToMerchant  ");
        }
        // Consumables (potions and boosts) are always destroyed after registration, so they never
        // take a merchant slot.
        bool isNewSlotForMerchant = IsConsumableItem(_item.item);

        _item.CurrHolder = ItemHolders.merchant;

        ItemScreenContext lp_param = new ItemScreenContext();
        lp_param.Owner = TransferKind.invalid;
        lp_param.Handler = _item;

        gameObject.SendMessageUpwards("AddMerch", lp_param);

        gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
        SetItemHolder(_item, mItemHolder);
        // An occupied target is swapped for the first free expanded slot. With none, the handler
        // is destroyed.
        if ((slot != null) && (slot.GetItem()!=null))
        {
            SlotHandler null_slot = FindEmptyExpandedSlot();
            if (null_slot == null)
            {
                isNewSlotForMerchant = true;
            }
            else
            {
                slot = null_slot;
            }
        }

        // Essence, ingredient and discount items are destroyed like consumables, even when a slot
        // is available.
        bool isSpell = _item.item.placeHolder == EPlaceHolder.essence || _item.item.placeHolder == EPlaceHolder.ingredient || _item.item.placeHolder == EPlaceHolder.discounts;
        if (isNewSlotForMerchant || isSpell)
        {
            Destroy(_item.gameObject);
            return PlacementResult.success;
        }
        return PlacementResult.next;
    }

    /// <summary>
    /// Moves a bag item onto the hero, split by its equip state. Discounts, potions and boosts are
    /// used at once or sent to a dialog instead of being equipped. An occupied hero slot causes a
    /// swap, and a free one takes the item with its equip index.
    /// </summary>
    private PlacementResult FromBagToHero(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("-------------- FromBagToHero FromBagToHero  " + _item.CurrHolder + " " + _item.StartHolder + " " + _item.item.placeHolder);
        }

        EEquipState goodEquip = _item.item.GetEquipState();
        switch (goodEquip)
        {
            case (EEquipState.possible):

                if (_item.item.placeHolder == EPlaceHolder.discounts)
                {
                    // The discount state for this key decides the dialog. possible asks for
                    // confirmation, handled in OnPurchaseConfirmed; exist warns that one is
                    // active, handled in TempMagicSetter. Both return fail, so the item stays
                    // where it was while the dialog is open. Any other state falls through to the
                    // checks below.
                    ExistenceState resp = World.GetCharacter().GetInventory().GetDiscountState(_item.item.key);
                    if (resp == ExistenceState.possible)
                    {
                        ItemHolder item = new ItemHolder(_item);
                        WrapWndParams pars = DialogManager.GetWndParams(235, OnPurchaseConfirmed);
                        pars.Extras = new Dictionary<string, object>();

                        pars.Extras.Add("name", _item.item.BuildTitle());

                        pars.Payload = item;
                        DialogManager.ShowDialogWindowNGUI(pars);

                        return PlacementResult.fail;
                    }
                    if (resp == ExistenceState.exist)
                    {
                        WrapWndParams pars = DialogManager.GetWndParams(234, TempMagicSetter);
                        ItemHolder item = new ItemHolder(_item);
                        pars.Extras = new Dictionary<string, object>();
                        // The name shown is the active discount item, overwritten by
                        // m_TempDiscount when that is set.
                        Item teempory_deleted_modifier = World.GetCharacter().GetInventory().GetDiscountItem();
                        if (teempory_deleted_modifier != null)
                        {
                            pars.Extras.Add("name", teempory_deleted_modifier.BuildTitle());
                        }
                        if (World.GetCharacter().GetInventory().m_TempDiscount != null)
                        {
                            if (!pars.Extras.ContainsKey("name"))
                            {
                                pars.Extras.Add("name", World.GetCharacter().GetInventory().m_TempDiscount.BuildTitle());
                            }
                            else
                            {
                                pars.Extras["name"] = World.GetCharacter().GetInventory().m_TempDiscount.BuildTitle();
                            }
                        }

                        // Only on the hero screen, and only if the inventory lacks the item, is
                        // the item stored back into a free bag cell before the dialog opens.
                        if (_item != null && _item.item != null && World.GetCurrentScreen() == EScreenID.hero && (World.GetCharacter().GetInventory().HasItem(_item.item) == false))
                        {
                            int place_bag_id = World.GetCharacter().cellCountByHolderType(ItemHolders.bag);
                            int empty_cell = World.GetCharacter().GetInventory().FindFreeSlot(place_bag_id, _item.item);
                            if (empty_cell != -1)
                            {
                                World.GetCharacter().GetInventory().SetItemAt(_item.item, ItemContainer.bag, empty_cell);
                            }
                        }
                        pars.Payload = item;
                        DialogManager.ShowDialogWindowNGUI(pars);

                        return PlacementResult.fail;
                    }
                }

                if (_item.item.placeHolder == EPlaceHolder.potions)
                {
                    if (_item.item.IsMagic())
                    {
                        ItemResult args = new ItemResult();
                        args.item = _item.item;
                        // A receiver of IsPossibleHeroMagicPotions is expected to set args.result.
                        // If it stays false, or a potion with this key is already held, the drop
                        // is refused with a slot-taken error.
                        gameObject.SendMessageUpwards("IsPossibleHeroMagicPotions", args);

                        if (!args.result)
                        {
                            Inventory.AddErrorSlotTaken();
                            return PlacementResult.fail;
                        }

                        if (World.GetCharacter().GetInventory().HasPotion(_item.item.key))
                        {
                            Inventory.AddErrorSlotTaken();
                            return PlacementResult.fail;
                        }

                        _item.CurrHolder = ItemHolders.hero;

                        gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                        BaseScreenInventoryHandler.SendUseItemRequest(_item);
                        Destroy(_item.gameObject);

                        return PlacementResult.success;
                    }
                    // Shields are handed to the hero through AddHero but return fail, so the
                    // caller returns false and this section does not re-parent the handler.
                    if (_item.item.IsShield())
                    {
                        _item.CurrHolder = ItemHolders.hero;

                        gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                        gameObject.SendMessageUpwards("AddHero", _item);

                        return PlacementResult.fail;
                    }

                    // A non-magic, non-shield potion is refused when life equals GetItemChance.
                    // Otherwise it is used and its handler destroyed.
                    if (World.GetCharacter() != null && World.GetCharacter().GetLife() == World.GetCharacter().GetItemChance())
                    {
                        Inventory.AddErrorFullHealth();
                        return PlacementResult.fail;
                    }
                    if (World.UseDebugLog)
                    {
                        Debug.Log("-------------- FromBagTo AddHeroPotions ");
                    }
                    _item.CurrHolder = ItemHolders.hero;

                    gameObject.SendMessageUpwards("HideEmptyLbl", false, SendMessageOptions.DontRequireReceiver);
                    BaseScreenInventoryHandler.SendUseItemRequest(_item);
                    Destroy(_item.gameObject);

                    return PlacementResult.success;
                }

                if (_item.item.placeHolder == EPlaceHolder.boost)
                {
                    // A boost whose key is already held is refused, unless the item HasNoId, in
                    // which case it sets the current power instead and is destroyed.
                    if (World.GetCharacter().GetInventory().HasBoost(_item.item.key))
                    {
                        Inventory.AddErrorSlotTaken();

                        if (_item.item.HasNoId())
                        {
                            BaseScreenInventoryHandler.SendSetCurrPowerRequest(_item.item);

                            Destroy(_item.gameObject);
                            return PlacementResult.success;
                        }
                        else
                        {
                            return PlacementResult.fail;
                        }
                    }

                    BaseScreenInventoryHandler.SendUseItemRequest(_item);

                    if (_item != null)
                        Destroy(_item.gameObject);

                    return PlacementResult.success;
                }

                // Replace: the bag slot the item came from and the occupied hero slot exchange
                // handlers. Afterwards sndslot holds a copy of the old hero item (taken off) and
                // slot holds the bag item (taken on).
                if (slot.GetItem() != null)
                {
                    Debug.Log(" ---REPLACE ");

                    SlotHandler sndslot = _item.mOldParent.GetComponent<SlotHandler>();

                    gameObject.SendMessageUpwards("PopHero", slot.GetItem());
                    gameObject.SendMessageUpwards("PopHero", sndslot.GetItem());

                    SwapInventoryHandler(sndslot, slot);

                    ItemMoveHandlers params_ = new ItemMoveHandlers();
                    params_.m_takeOff = sndslot.GetItem();
                    params_.m_takeOn = slot.GetItem();

                    gameObject.SendMessageUpwards("EquipIsChanged", params_);
                    BaseScreenInventoryHandler.SendEquipParamsRequest(slot.GetItem());
                    BaseScreenInventoryHandler.SendEquipParamsRequest(sndslot.GetItem());

                    List<Item> equip_items = World.GetCharacter().GetInventory().GetAllItems(ItemContainer.bag);

                    bool isSameSpell = false;
                    // The taken-off item gets a bag cell only if the bag list has no entry with
                    // the same key and the same id, ignoring id "0".
                    for (int i = 0; i < equip_items.Count; ++i)
                    {
                        if (equip_items[i].key == sndslot.GetItem().item.key && equip_items[i].id != "0" && equip_items[i].id == sndslot.GetItem().item.id)
                        {
                            isSameSpell = true;
                            break;
                        }
                    }
                    if (isSameSpell == false)
                    {
                        int place_bag_id = World.GetCharacter().cellCountByHolderType(ItemHolders.bag);
                        int empty_cell = World.GetCharacter().GetInventory().FindFreeSlot(place_bag_id, sndslot.GetItem().item);
                        if (empty_cell != -1)
                        {
                            World.GetCharacter().GetInventory().SetItemAt(sndslot.GetItem().item, ItemContainer.bag, empty_cell);
                        }
                    }
                    return PlacementResult.next;
                }
                _item.CurrHolder = ItemHolders.hero;
                // Free hero slot: the item is recorded at equip index placeholder value minus one,
                // and the switch falls through to next.
                World.GetCharacter().SetItemIndexSlot(_item.item, ItemContainer.equip, (int)_item.item.placeHolder - 1);
                gameObject.SendMessageUpwards("AddHero", _item);
                break;

            case (EEquipState.placeholder):
                return PlacementResult.fail;

            case (EEquipState.req_level):
                // A level requirement shows dialog 16 and re-sends AddHero before refusing.
                DialogManager.ShowDialogWindowNGUI(16);
                gameObject.SendMessageUpwards("AddHero", _item);
                return PlacementResult.fail;
        }

        return PlacementResult.next;
    }

    /// <summary>
    /// Buys a merchant item into the bag. It checks balances, that the target is expanded,
    /// buyability, the special "b_015" rules and a free slot, then records a bag cell index and
    /// marks the item as bag.
    /// </summary>
    private PlacementResult FromMerchantToBag(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("-------------- FromMerchantToBag FromMerchantToBag  " + (slot == null) + " " + (_item == null) + " " + _item.item.canBuy + " " + _item.item.key);
        }

        // CheckItemByPrice only refuses when a balance is already negative; the price is not
        // subtracted here.
        if (!CheckItemByPrice(_item.item, true))
        {
            return PlacementResult.fail;
        }

        // An unexpanded target fails without a dialog, unlike the no-free-slot case below.
        if ((slot != null) && (!slot.isExpanded))
        {
            return PlacementResult.fail;
        }

        // An unbuyable item shows dialog 240 for the key "b_015" and dialog 273 with the item's
        // requirement text for every other key.
        if (_item.item.canBuy == false)
        {
            if(_item.item.key=="b_015")
            {
                WrapWndParams pars = DialogManager.GetWndParams(240, null);
                
                DialogManager.ShowDialogWindowNGUI(pars);
                return PlacementResult.fail;
            }

            WrapWndParams pars2 = DialogManager.GetWndParams(273, null);
            string required = _item.item.GetRequirementText();
            pars2.Extras = new Dictionary<string, object>();
            pars2.Extras.Add("require", required);
            DialogManager.ShowDialogWindowNGUI(pars2);
            return PlacementResult.fail;
        }

        if (_item.item.key == "b_015")
        {
            ExistenceInfo chk=new ExistenceInfo();
            // Even a buyable "b_015" is refused with dialog 242 when the inventory says it is
            // active or a receiver of IsExistBoost_epic sets is_exist.
            gameObject.SendMessageUpwards("IsExistBoost_epic", chk);
            if (World.GetCharacter().GetInventory().IsBoostActive("b_015") || chk.is_exist)
            {
                DialogManager.ShowDialogWindowNGUI(242);
                return PlacementResult.fail;
            }
        }

        // A null or occupied target is replaced by the first free expanded slot, and dialog 48
        // with NotEnoughSlotsHandler is shown when none exists.
        if ((slot == null) || (slot != null && slot.GetItem() != null))
        {
            SlotHandler null_slot = FindEmptyExpandedSlot();
            if ((null_slot == null) || ((null_slot != null) && (!null_slot.isExpanded)))
            {
                DialogManager.ShowDialogWindowNGUI(48, NotEnoughSlotsHandler);
                return PlacementResult.fail;
            }
            slot = null_slot;
        }
        int place_bag_id = World.GetCharacter().cellCountByHolderType(ItemHolders.bag);
        int empty_cell = World.GetCharacter().GetInventory().FindFreeSlot(place_bag_id, _item.item);
        if (empty_cell != -1)
        {
            World.GetCharacter().SetItemIndexSlot(_item.item, ItemContainer.bag, empty_cell);
        }
        
        _item.CurrHolder = ItemHolders.bag;

        gameObject.SendMessageUpwards("AddHero", _item);
        return PlacementResult.next;
    }

    /// <summary>
    /// Buys a merchant item straight onto the hero. For an equippable item that meets an occupied
    /// hero slot, the item already equipped is first moved into the section that accepts its
    /// placeholder.
    /// </summary>
    private PlacementResult FromMerchantToHero(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("-------------- FromMerchantToHero FromMerchantToHero  ");
        }

        if (!CheckItemByPrice(_item.item, true))
        {
            return PlacementResult.fail;
        }

        if (!_item.item.canBuy)
        {
            if(_item.item.key=="b_015")
            {
                WrapWndParams pars = DialogManager.GetWndParams(240, null);
                
                DialogManager.ShowDialogWindowNGUI(pars);
                return PlacementResult.fail;
            }
            WrapWndParams pars2 = DialogManager.GetWndParams(273, null);
            string required = _item.item.GetRequirementText();
            pars2.Extras = new Dictionary<string, object>();
            pars2.Extras.Add("require", required);
            DialogManager.ShowDialogWindowNGUI(pars2);
            return PlacementResult.fail;
        }

        // Whether the item is a potion or a boost decides the handling after the switch, where
        // consumables are used at once instead of equipped.
        bool isMgc = IsConsumableItem(_item.item);
        EEquipState goodEquip = _item.item.GetEquipState();
        switch (goodEquip)
        {
            case (EEquipState.possible):

                // An empty hero slot needs no displacement, so the switch is left and the item is
                // equipped below.
                if ((slot != null) && (slot.GetItem() == null))
                {
                    break;
                }
                InventoryHandler ihndl = null;
                // The first section of the character's inventory whose ReciveEquipTypes lists the
                // placeholder is the target. If it has no free expanded slot, dialog 48 is shown
                // with the item data as payload.
                foreach(InventoryHandler hndl2 in World.Instance.Character.GetInventory().InventoryHandlers)
                {
                    if (hndl2.ReciveEquipTypes.Contains(_item.item.placeHolder))
                    {
                        ihndl = hndl2;
                        //занято ли место
                        SlotHandler sltHndl = ihndl.FindEmptyExpandedSlot();
                        
                        if(sltHndl == null)
                        {
                            WrapWndParams item = DialogManager.GetWndParams(48, NotEnoughSlotsHandler);
                            item.Payload = _item.item;
                            DialogManager.ShowDialogWindowNGUI(item);
                            return PlacementResult.fail;
                        }
                        
                        break;
                    }
                }
                if (ihndl != null)
                {
                    ihndl.TabButtonOn();
                    
                    // The equipped item is removed from the hero before being offered to the other
                    // section.
                    gameObject.SendMessageUpwards("PopHero", slot.GetItem());
                    
                    Transform tmpPtr=slot.GetItem().mOldParent;
                    ItemHandler slotPtr=slot.GetItem();
                    
                    // With mOldParent cleared, the per-slot AddItemToInventory finds the old slot
                    // through GetParentSlot, which is the hero slot holding it. The saved value is
                    // restored when the transfer fails.
                    slot.GetItem().mOldParent = null;
                    if (ihndl.TryAcceptItem(slot.GetItem(), null))
                    {
                        //необходимо для hero_handler
                        slotPtr.mOldParent=slot.transform;
                        
                        _item.CurrHolder = ItemHolders.hero;
                        gameObject.SendMessageUpwards("AddHero", _item);

                        return PlacementResult.next;
                    }
                    
                    // On failure the old parent is restored and dialog 48 is shown; the item being
                    // bought stays with the merchant.
                    slot.GetItem().mOldParent = tmpPtr;
                    
                    DialogManager.ShowDialogWindowNGUI(48);
                    return PlacementResult.fail;
                }
                return PlacementResult.fail;

            case (EEquipState.placeholder):
                return PlacementResult.fail;
                
            case (EEquipState.req_level):
                DialogManager.ShowDialogWindowNGUI(16);
                return PlacementResult.fail;
        }
        
        // Reached for an equippable item with an empty target slot, and for equip states not
        // handled in the switch.
        if ((_item.item.PrimaryHolders()== ItemHolders.merchant) && (!CheckItemByPrice(_item.item, true)) && (!isMgc))
        {
            return PlacementResult.fail;
        }
        else if (isMgc && !_item.item.IsShield())
        {
            // Consumables other than shields are bought and used at once. On any result other than
            // success, AddMoney adds the item's prices to the character with AmountOperation.add.
            EReasone res2 = FromMerchantToBagMagick(_item, true);
            
            if (res2 == EReasone.success)
            {
                return PlacementResult.success;
            }
            else
            {
                World.GetCharacter().AddMoney(_item.item.prices, AmountOperation.add);
                
                return PlacementResult.fail;
            }
        }
        else
        {
            // All other items are marked hero in both the handler and the item data, and the
            // shared step re-parents them.
            _item.CurrHolder = ItemHolders.hero;
            _item.item.PrimaryHolders(ItemHolders.hero);
            
            gameObject.SendMessageUpwards("AddHero", _item);
        }
        return PlacementResult.next;
    }

    /// <summary>
    /// Handles a drop inside the merchant section. Consumables are handed back to the merchant and
    /// destroyed; other items either stay where they were (old_place) or are refused.
    /// </summary>
    private PlacementResult FromMerchantToMerchant(ItemHandler _item, ref SlotHandler slot)
    {
        if (World.UseDebugLog)
        {
            Debug.Log("-------------- FromMerchantToMerchant FromMerchantToMerchant  ");
        }
        // помещаем в область окна торговли
        if (IsConsumableItem(_item.item))
        {
            //если мы перетаскиваем с другой ячейки
            if (SlotHandler.cloneObject != null)
            {
                // When the drag began from a clone, the source slot gets the clone object back
                // with this item's data, and the static reference is cleared so no later drop
                // reuses it.
                SlotHandler conflictSlot = _item.mOldParent.GetComponent<SlotHandler>();

                conflictSlot.SetItem(SlotHandler.cloneObject.GetComponent<ItemHandler>());
                conflictSlot.GetItem().item = _item.item;
                //очищаем как бы из какой мы перетаскивали
                SlotHandler.cloneObject = null;
            }

            ItemScreenContext lp_param = new ItemScreenContext();
            lp_param.Owner = TransferKind.from_merch_to_merch;
            lp_param.Handler = _item;

            gameObject.SendMessageUpwards("AddMerch", lp_param);

            Destroy(_item.gameObject);
            _item = null;

            return PlacementResult.success;
        }

        // A full bag refuses non-consumables before the target slot is looked at.
        if (World.GetCharacter().IsBagFull())
        {
            return PlacementResult.fail;
        }
        //ничего не делаем
        // это означает, что на карту предмет не перетаскивали
        if (slot.GetItem() == null)
        {
            return PlacementResult.old_place;
        }

        return PlacementResult.fail;
    }

    /// <summary>
    /// Rearranges items within the bag. Dropping on its own slot returns next, so the item is
    /// re-parented in place. A busy slot fails. An occupied or missing target is replaced by a free
    /// expanded slot, and an unexpanded target fails.
    /// </summary>
    private PlacementResult FromBagToBag(ItemHandler _item, ref SlotHandler slot)
    {
        if ((slot != null) && (_item == slot.GetItem()))
        {
            return PlacementResult.next;
        }
        
        if ((slot != null) && (slot.IsBusy))
        {
            return PlacementResult.fail;
        }

        if ((slot == null) || (slot != null && slot.GetItem() != null))
        {
            SlotHandler null_slot = FindEmptyExpandedSlot();
            if (null_slot == null)
            {
                // Ingredients and discounts fail quietly; other items offer dialog 48 with the
                // tower option.
                if (_item.item.placeHolder != EPlaceHolder.ingredient && _item.item.placeHolder != EPlaceHolder.discounts)
                    DialogManager.ShowDialogWindowNGUI(48, dlg_SelectClass);
                return PlacementResult.fail;
            }
            slot = null_slot;
        }
        else if (!slot.isExpanded)
        {
            if (_item.item.placeHolder != EPlaceHolder.ingredient && _item.item.placeHolder != EPlaceHolder.discounts)
                DialogManager.ShowDialogWindowNGUI(48, dlg_SelectClass);
            return PlacementResult.fail;
        }
        gameObject.SendMessageUpwards("AddHero", _item);
        // The caller checks this result only for fail, so success continues into the shared
        // re-parenting step like next.
        return PlacementResult.success;
    }

    /// <summary>
    /// Places a handler into a given slot. The From…To… method chosen by (mItemHolder,
    /// _item.CurrHolder) can refuse the move, finish it itself, or change slot through ref. The
    /// shared step at the end then clears or refills the source slot and parents the handler to the
    /// final slot.
    /// </summary>
    private bool AddItemToInventory(SlotHandler slot, ItemHandler _item)
    {
        // The key tests use Contains, so the substring counts anywhere in the key. Only items not
        // held by the hero and whose keys contain none of the three substrings open this tab at
        // this point.
        if (_item.CurrHolder != ItemHolders.hero && !_item.item.key.Contains("i_") && !_item.item.key.Contains("e_") && !_item.item.key.Contains("d_"))
        {
            TabButtonOn();
        }

        if (mItemHolder == ItemHolders.hero)
        {
            switch (_item.CurrHolder)
            {
                case ItemHolders.hero:
                    FromHeroToHero(_item);
                    break;
                case ItemHolders.bag:
                    PlacementResult bagToHero = FromBagToHero(_item, ref slot);
                    if (bagToHero == PlacementResult.fail)
                    {
                        return false;
                    }
                    if (bagToHero == PlacementResult.success)
                    {
                        return true;
                    }
                    break;
                case ItemHolders.merchant:
                    PlacementResult merchantToHero = FromMerchantToHero(_item, ref slot);
                    if (merchantToHero == PlacementResult.fail)
                    {
                        return false;
                    }
                    if (merchantToHero == PlacementResult.success)
                    {
                        return true;
                    }
                    break;
            }
        }

        if (mItemHolder == ItemHolders.bag)
        {
            switch (_item.CurrHolder)
            {
                case ItemHolders.bag:
                    PlacementResult bagToBag = FromBagToBag(_item, ref slot);
                    if (bagToBag == PlacementResult.fail)
                    {
                        return false;
                    }
                    break;
                case ItemHolders.merchant:
                    PlacementResult merchantToBag = FromMerchantToBag(_item, ref slot);
                    if (merchantToBag == PlacementResult.fail)
                    {
                        return false;
                    }
                    break;
                case ItemHolders.hero:
                    PlacementResult heroToBag = FromHeroToBag(_item, ref slot);
                    if (heroToBag == PlacementResult.fail)
                    {
                        return false;
                    }
                    if (heroToBag == PlacementResult.success)
                    {
                        return true;
                    }
                    break;
            }
        }

        if (mItemHolder == ItemHolders.merchant)
        {
            switch (_item.CurrHolder)
            {
                case ItemHolders.merchant:
                    PlacementResult merchantToMerchant = FromMerchantToMerchant(_item, ref slot);
                    // old_place means the item stayed where it was: the drag flag is cleared and
                    // the call returns false without re-parenting.
                    if (merchantToMerchant == PlacementResult.old_place)
                    {
                        _item.IsDragging = false;
                        return false;
                    }
                    if (merchantToMerchant == PlacementResult.next)
                    {
                        break;
                    }
                    if (merchantToMerchant == PlacementResult.success)
                    {
                        return true;
                    }
                    // fail, and any result not handled above, refuses the drop.
                    return false;
                case ItemHolders.hero:
                    PlacementResult heroToMerchant = FromHeroToMerchant(_item, ref slot);
                    // For hero and bag drops into the merchant, only success returns early.
                    // Everything else continues to re-parenting into the possibly changed slot.
                    if (heroToMerchant == PlacementResult.success)
                    {
                        return true;
                    }
                    break;
                case ItemHolders.bag:
                    PlacementResult bagToMerchant = FromBagToMerchant(_item, ref slot);
                    if (bagToMerchant == PlacementResult.success)
                    {
                        return true;
                    }
                    break;
            }
        }

        SlotHandler oldSlot = null;
        // Without mOldParent, the source slot is the slot the handler is currently parented to.
        if (_item.mOldParent == null)
        {
            oldSlot = _item.GetParentSlot();
        }
        else
        {
            oldSlot = _item.mOldParent.GetComponent<SlotHandler>();
        }

        bool isClone = oldSlot.isClone;
        // A consumable dragged from a clone slot leaves its source slot filled; every other drop
        // empties it. Example: a potion from a clone slot keeps the slot and shouldReturnToSlot is
        // false, while a sword from a normal slot empties it and shouldReturnToSlot is true.
        bool clearOldSlot = IsConsumableItem(_item.item) ? !isClone : true;
        if (clearOldSlot)
        {
            oldSlot.SetItem(null);
        }
        // The clone object, if one exists, is put back into the clone source slot and the static
        // reference is cleared.
        if (isClone && SlotHandler.cloneObject != null)
        {
            ItemHandler cloneHandler = SlotHandler.cloneObject.GetComponent<ItemHandler>();
            oldSlot.SetItem(cloneHandler);
            SlotHandler.cloneObject = null;
        }
        oldSlot.shouldReturnToSlot = clearOldSlot;

        if (_item != null && _item.transform != null)
        {
            // The handler becomes a child of the final slot with zero local position, after its
            // texture is rebuilt.
            _item.transform.parent = slot.transform;
            _item.RebuildTexture(false);
            _item.transform.localPosition = Vector3.zero;
        }

        slot.SetItem(_item);
        // The holder update runs after SetItem, so an EquipIsChanged message refers to an item
        // already in its new slot.
        SetItemHolder(_item, mItemHolder);
        // Drag components are removed and IsDragging is cleared only on this success path.
        // old_place clears IsDragging earlier, and fail results leave both as they were.
        _item.RemoveDragComponents();

        if (_item.CurrHolder != ItemHolders.hero)
        {
            TabButtonOn();
        }
        _item.IsDragging = false;
        return true;
    }

    /// <summary>
    /// True only for potions and boosts; null is false.
    /// </summary>
    internal static bool IsConsumableItem(Item item)
    {
        if (item == null)
        {
            return false;
        }
        return item.placeHolder == EPlaceHolder.potions || item.placeHolder == EPlaceHolder.boost;
    }

    /// <summary>
    /// Sends OnPress to the tab only when it is not already selected, so an open tab is not pressed
    /// again. A receiver for OnPress is required on the button object.
    /// </summary>
    internal void TabButtonOn()
    {
        if (mTabButton != null && !mTabButton.isSelected)
        {
            mTabButton.gameObject.SendMessage("OnPress", true);
        }
    }

    /// <summary>
    /// True for any non-null item whose placeholder is not boost, essence or ingredient. Example:
    /// potions give true and boosts give false; null gives false.
    /// </summary>
    internal static bool IsIngredientLike(Item it)
    {
        if (it == null)
        {
            return false;
        }
        return !(it.placeHolder == EPlaceHolder.boost || it.placeHolder == EPlaceHolder.essence || it.placeHolder == EPlaceHolder.ingredient);
    }

    /// <summary>
    /// The itemHolder parameter only takes part in the condition; the value written is always this
    /// section's mItemHolder, and every call shown passes mItemHolder anyway.
    /// </summary>
    private void SetItemHolder(ItemHandler item, ItemHolders itemHolder)
    {
        // Items leaving the hero, and hero-bound items that pass IsIngredientLike, also send
        // EquipIsChanged. take-off is set when the new holder is not hero, and take-on when it is.
        // Example: a potion moved from hero to bag becomes bag and is reported as taken off.
        if (item.CurrHolder == ItemHolders.hero || (itemHolder == ItemHolders.hero && IsIngredientLike(item.item)))
        {
            item.CurrHolder = mItemHolder;
            item.item.PrimaryHolders(mItemHolder);

            ItemMoveHandlers params_ = new ItemMoveHandlers();
            if (item.CurrHolder != ItemHolders.hero)
            {
                params_.m_takeOff = item;
                params_.m_takeOn = null;
            }
            else
            {
                params_.m_takeOff = null;
                params_.m_takeOn = item;
            }
            gameObject.SendMessageUpwards("EquipIsChanged", params_);
            return;
        }

        // Other items passing IsIngredientLike change holder without a message. Boosts, essences
        // and ingredients not coming from the hero keep their holder.
        if (IsIngredientLike(item.item))
        {
            item.CurrHolder = mItemHolder;
            item.item.PrimaryHolders(mItemHolder);
        }
    }

    /// <summary>
    /// Checks coins, crystals and gems against price entries 0, 1 and 2 in that order and stops at
    /// the first shortfall. Example: 50 coins against a coin price of 80 leaves -30, so dialog 46
    /// is shown and crystals are not checked.
    /// </summary>
    internal bool CanAffordItem(Item it)
    {
        if (World.Instance.Character.GetCoins() - it.prices[0] < 0)
        {
            AddErrorBuyItem(it.BuildTitle(), true);
            return false;
        }
        if (World.Instance.Character.GetCrystals() - it.prices[1] < 0)
        {
            AddErrorBuyItem2(it.BuildTitle(), true);
            
            return false;
        }
        if (World.Instance.Character.GetGems() - it.prices[2] < 0)
        {
            Dictionary<string, string> par_ = new Dictionary<string, string>();
            // Gem shortfalls open dialog 270 with the price and the current gems, each wrapped in
            // NGUI colour tags.
            par_.Add("value_1", "[dc66c2]" +it.prices[2].ToString() + "[-]");
            par_.Add("value_2", "[dc66c2]" +World.Instance.Character.GetGems().ToString() + "[-]");
            DialogManager.ShowDialogWindowNGUI( 270,par_, null);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Checks only whether a balance is already below zero. Example: gems at -20 with a gem price
    /// of 50 show 50 as the price and 30 (balance plus price) as the second value.
    /// </summary>
    private bool CheckItemByPrice(Item item, bool from_merch)
    {
        if (World.Instance.Character.GetCoins() < 0)
        {
            AddErrorBuyItem(item.BuildTitle(), from_merch);
            return false;
        }
        if (World.Instance.Character.GetCrystals() < 0)
        {
            AddErrorBuyItem2(item.BuildTitle(), from_merch);
            return false;
        }
        if (World.Instance.Character.GetGems() < 0)
        {
            Dictionary<string, string> par_ = new Dictionary<string, string>();
            par_.Add("value_1", "[dc66c2]" +item.prices[2].ToString() + "[-]");
            par_.Add("value_2", "[dc66c2]" + (World.Instance.Character.GetGems() + item.prices[2]).ToString() + "[-]");
            DialogManager.ShowDialogWindowNGUI( 270,par_, null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same arithmetic as CanAffordItem, but the caller chooses which notice text the coin and
    /// crystal dialogs use.
    /// </summary>
    private bool CheckItemCost(Item it, bool from_merch)
    {
        if (World.Instance.Character.GetCoins() - it.prices[0] < 0)
        {
            AddErrorBuyItem(it.BuildTitle(), from_merch);
            return false;
        }
        if (World.Instance.Character.GetCrystals() - it.prices[1] < 0)
        {
            AddErrorBuyItem2(it.BuildTitle(), from_merch);
            return false;
        }
        if (World.Instance.Character.GetGems() - it.prices[2] < 0)
        {
            Dictionary<string, string> par_ = new Dictionary<string, string>();
            par_.Add("value_1", "[dc66c2]" +it.prices[2].ToString() + "[-]");
            par_.Add("value_2", "[dc66c2]" + World.Instance.Character.GetGems().ToString() + "[-]");
            DialogManager.ShowDialogWindowNGUI( 270,par_, null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Buys and immediately uses a potion or boost. success is returned after a use request is sent
    /// and the handler is destroyed. Any other result names the reason the purchase was refused,
    /// and FromMerchantToHero then adds the prices back.
    /// </summary>
    private EReasone FromMerchantToBagMagick(ItemHandler _item, bool buy_and_use)
    {
        if (_item.item.placeHolder == EPlaceHolder.potions)
        {
            // These three keys are refused at full health, meaning life equals GetItemChance.
            // Other potions are not checked for it.
            bool isFullPotions = _item.item.key == "p_005" || _item.item.key == "p_006" || _item.item.key == "p_007";

            if (isFullPotions && World.GetCharacter().GetLife() == World.Instance.Character.GetItemChance())
            {
                Inventory.AddErrorFullHealth();
                return EReasone.full_health;
            }

            // Non-magic potions are used without the duplicate check that magic potions get below.
            if (!_item.item.IsMagic())
            {
                if (buy_and_use)
                    _item.CurrHolder = ItemHolders.hero;

                BaseScreenInventoryHandler.SendUseItemRequest(_item);
                MerchantToBagMagick(_item);
                _item = null;

                return EReasone.success;
            }
            
            if (World.GetCharacter().GetInventory().HasPotion(_item.item.key))
            {
                Inventory.AddErrorMagicType();
                return EReasone.magic_type;
            }
            
            // Only potions are marked hero when buy_and_use is set; the boost branch leaves
            // CurrHolder unchanged.
            if (buy_and_use)
                _item.CurrHolder = ItemHolders.hero;

            BaseScreenInventoryHandler.SendUseItemRequest(_item);
            MerchantToBagMagick(_item);
            _item = null;
            return EReasone.success;
        }
        if (_item.item.placeHolder == EPlaceHolder.boost)
        {
            // A boost already held, or "b_015" while active or reported existing, is refused;
            // otherwise it is used like a potion.
            if (World.GetCharacter().GetInventory().HasBoost(_item.item.key))
            {
                Inventory.AddErrorSlotTaken();
                return EReasone.boost_type;
            }
            if (_item.item.key == "b_015")
            {
                ExistenceInfo chk = new ExistenceInfo();
                gameObject.SendMessageUpwards("IsExistBoost_epic", chk);
                if (World.GetCharacter().GetInventory().IsBoostActive(_item.item.key) || chk.is_exist)
                {
                    DialogManager.ShowDialogWindowNGUI(242);
                    return EReasone.boost_type;
                }
            }
            BaseScreenInventoryHandler.SendUseItemRequest(_item);
            MerchantToBagMagick(_item);
            _item = null;
            return EReasone.success;
        }
        
        return EReasone.fail;
    }

    /// <summary>
    /// Puts the clone back into the source slot, as FromMerchantToMerchant does, and then destroys
    /// the handler. mOldParent must point at a SlotHandler whenever cloneObject is set.
    /// </summary>
    void MerchantToBagMagick(ItemHandler _item)
    {
        if (_item != null)
        {
            if (SlotHandler.cloneObject != null)
            {
                SlotHandler conflictSlot = _item.mOldParent.GetComponent<SlotHandler>();
                conflictSlot.SetItem(SlotHandler.cloneObject.GetComponent<ItemHandler>());
                conflictSlot.GetItem().item = _item.item;
                SlotHandler.cloneObject = null;
            }
            Destroy(_item.gameObject);
        }
    }

    /// <summary>
    /// Shows dialog 46 for a coin shortfall, with the item name in NGUI colour tags. from_merch
    /// picks between the merchant notice text and the generic one, and the buttons are handled by
    /// dlg_AddErrorBuyItem.
    /// </summary>
    private void AddErrorBuyItem(string _desc, bool from_merch)
    {
        string item = "[feb7b5]" + _desc + "[-]";

        WrapWndParams pars = DialogManager.GetWndParams(46,  dlg_AddErrorBuyItem);
        pars.WindowId = 46;
        pars.NoticeId = from_merch?"ib_merch_bad":"ib_notice";
        pars.Extras = new Dictionary<string, object>();
        pars.Extras.Add("item_name", item);
        DialogManager.ShowDialogWindowNGUI(pars);
    }
    /// <summary>
    /// The crystal counterpart: dialog 47, handled by dlg_AddErrorBuyItem2.
    /// </summary>
    private void AddErrorBuyItem2(string _desc, bool from_merch)
    {
        string item = "[feb7b5]" + _desc + "[-]";
        WrapWndParams pars = DialogManager.GetWndParams(47,dlg_AddErrorBuyItem2);
        pars.NoticeId = from_merch?"ib_merch_bad":"ib_notice";

        pars.WindowId = 47;
        pars.Extras = new Dictionary<string, object>();
        pars.Extras.Add("item_name", item);
        DialogManager.ShowDialogWindowNGUI(pars);
    }

    /// <summary>
    /// Dealer and Cave navigate from the shop screen to the shrooms or cave screen; Back and other
    /// buttons do nothing. It returns true for every button.
    /// </summary>
    bool dlg_AddErrorBuyItem2(object sender, EButton bt)
    {
        switch (bt)
        {
             case (EButton.Dealer):
                GotoCurrScreenEx(new ScreenSaveData(EScreenID.shrooms));
                break;
            
            case (EButton.Cave):
                 GotoCurrScreenEx(new ScreenSaveData(EScreenID.cave));
                break;
            
            case (EButton.Back):
                break;
        }

        return true;
    }

    /// <summary>
    /// Guard and Arena navigate from the shop screen; other buttons do nothing.
    /// </summary>
    bool dlg_AddErrorBuyItem(object sender, EButton bt)
    {
        switch (bt)
        {
            case (EButton.Guard):
                GotoCurrScreenEx(new ScreenSaveData(EScreenID.guard));
            break;
        
            case (EButton.Arena):
                GotoCurrScreenEx(new ScreenSaveData(EScreenID.arena));
                break;
        }

        return true;
    }

    /// <summary>
    /// Only the shop screen is asked; when it is not found, no navigation happens.
    /// </summary>
    private void GotoCurrScreenEx(ScreenSaveData id)
    {
        GameObject currScreen = GameObject.Find(PanelNames.GetShopScreenName());
        
        if (currScreen != null)
        {
            currScreen.SendMessage("GotoWithCheckTransactionEx", id);
        }
    }
    /// <summary>
    /// Clears the selection on every slot whose item is not the given handler. The slot holding the
    /// handler keeps its selection state.
    /// </summary>
    private void ShowItemDescription(ItemHandler item)
    {
        SlotHandler[] inventorySlots = GetInventorySlots();
        for (int i = 0; i < inventorySlots.Length; i++)
        {
            if(inventorySlots[i].GetItem()!= item)
            {
                if (inventorySlots[i].IsSelected())
                    inventorySlots[i].SetSelected(false);
            }
        }
    }
    #endregion QUERY_BUTTONS_PROCESSING

    #region MANAGE_BAG_STOCK
    /// <summary>
    /// Registers EvntSetUserItems for character item changes, shows the titled dialog for the
    /// request, and assigns EvntOnInserted to Inventory.Changed, replacing any handler set there
    /// before.
    /// </summary>
    internal static void Initialize(ItemRequest _params, System.EventHandler EvntSetUserItems, System.EventHandler EvntOnInserted)
    {
        World.GetCharacter().AddItemsChanged(EvntSetUserItems);
        Inventory.ShowTitledDialog(_params);
        Inventory.Changed = EvntOnInserted;
    }
    #endregion MANAGE_BAG_STOCK
}
