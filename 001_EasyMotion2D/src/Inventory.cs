using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class Inventory
{
    /// <summary>
    /// Six equip slots are fixed; the bag size comes from the caller. Both arrays start empty, so
    /// every slot reads null until something is placed.
    /// </summary>
    internal Inventory(int count_slots, CharacterInfo charInf)
    {
        LoadedItems = new List<Item>();
        magicItems = new Dictionary<string, Item>();
        shieldItems = new List<Item>();
        InventoryHandlers = new List<InventoryHandler>();
        characterInfo = charInf;
        int num = 6;
        EquipSlots = new Item[num];
        BagSlots = new Item[count_slots];
    }

    /// <summary>
    /// Drops from the list each item the hero had at the start and has since given up, but only
    /// where another item was newly put on the hero (or is held by the hero and not in use) in the
    /// same place holder. Only the first match per place holder counts on either side.
    /// </summary>
    internal static void RemoveDuplicateHeroItems(List<ValueItem> m_HeroItems)
    {
        Dictionary<EPlaceHolder, ValueItem> dictionary  = new Dictionary<EPlaceHolder, ValueItem>();
        Dictionary<EPlaceHolder, Item> dictionary2  = new Dictionary<EPlaceHolder, Item>();
        for (int i = 0; i < m_HeroItems.Count; i++)
        {
            if (m_HeroItems[i].m_CurrentHolder == ItemHolders.none && m_HeroItems[i].m_StartHolder == ItemHolders.hero)
            {
                if (!dictionary.ContainsKey(m_HeroItems[i].m_item.placeHolder))
                {
                    dictionary.Add(m_HeroItems[i].m_item.placeHolder, m_HeroItems[i]);
                }
            }
            if ((m_HeroItems[i].m_CurrentHolder == ItemHolders.hero && m_HeroItems[i].m_StartHolder == ItemHolders.none) || (!m_HeroItems[i].m_item.inUse && m_HeroItems[i].m_CurrentHolder == ItemHolders.hero))
            {
                // Discount items never count as a replacement, so a dropped item in the discount
                // holder is always kept.
                if (m_HeroItems[i].m_item.placeHolder != EPlaceHolder.discounts)
                {
                    if (!dictionary2.ContainsKey(m_HeroItems[i].m_item.placeHolder))
                    {
                        dictionary2.Add(m_HeroItems[i].m_item.placeHolder, m_HeroItems[i].m_item);
                    }
                }
            }
        }
        // Removal happens after the scan, so the list is not changed while it is being indexed.
        Dictionary<EPlaceHolder, ValueItem>.Enumerator enumerator;
        using (enumerator = dictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<EPlaceHolder, ValueItem> keyValuePair = enumerator.Current;
                if (dictionary2.ContainsKey(keyValuePair.Key))
                {
                    bool flag = m_HeroItems.Remove(keyValuePair.Value);
                }
            }
        }
    }

    /// <summary>
    /// Prices are queued for reload only when the discount reference really changes; setting the
    /// same item again sends nothing.
    /// </summary>
    public Item AppliedDiscount
    {
        get
        {
            return appliedDiscount;
        }

        set
        {
            if (appliedDiscount != value )
            {
                Packet packet = new DealerPricesPacket();
                ServerHandler.QueuePacket(packet, new EventHandler(OnDealerPricesLoaded));
            }
            appliedDiscount = value;
        }
    }

    internal static void ShowTitledDialog(ItemRequest st)
    {
        WrapWndParams wndParams = DialogManager.GetWndParams(241, new ButtonResultHandler(OnTitledDialogResult));
        string text = String.Empty;
        if (st.RawProperties.ContainsKey("title"))
        {
            text = Locale.GetText((int)st.RawProperties["title"]);
        }
        string text2 = String.Empty;
        if (st.ExtraParams.ContainsKey("title"))
        {
            text2 = Locale.GetText((int)st.ExtraParams["title"]);
        }
        wndParams.Extras = new Dictionary<String, object>();
        wndParams.Extras.Add("name_1", text);
        wndParams.Extras.Add("name_2", text2);
        wndParams.Payload = st;
        DialogManager.ShowDialogWindowNGUI(wndParams);
    }

    /// <summary>
    /// Replaces the loaded list from a server array of maps. Entries without "user_item", or that
    /// fail to parse, are skipped. A null list leaves the list empty and still turns the sound flag
    /// off.
    /// </summary>
    internal void LoadUserItems(System.Collections.ArrayList list, EventHandler ev)
    {
        LoadedItems.Clear();
        bool flag = false;
        if (list != null)
        {
            foreach (object current  in list)
            {
                Dictionary<String, object> dictionary = (Dictionary<String, object>)current;
                if (!dictionary.ContainsKey("user_item"))
                {
                    continue;
                }
                dictionary = (Dictionary<String, object>)dictionary["user_item"];
                Item item = Item.FromJson(dictionary);
                if (item != null)
                {
                    LoadedItems.Add(item);
                    if (item.key == "g_034")
                    {
                        flag = true;
                    }
                }
            }
        }
        // The flag is set on every load, so it goes off again once a load no longer holds "g_034".
        World.FartsSoundEnabled = flag;
        if (ev != null)
        {
            // The callback runs even when the list was null or empty.
            ev(null, null);
        }
    }

    /// <summary>
    /// The key is not looked at. Any applied or temporary discount makes every key report as
    /// existing.
    /// </summary>
    internal ExistenceState GetDiscountState(string key)
    {
        if (AppliedDiscount != null || World.GetCharacter().GetItemBag().m_TempDiscount != null)
        {
            return ExistenceState.exist;
        }
        return ExistenceState.possible;
    }
    
    internal static void ShowMerchantDialog(ButtonResultHandler dlg, ItemUseState st)
    {
        // Without a current screen, the merchant notice is used.
        bool flag = true;
        if (World.GetCurrentScreenBase() != null)
        {
            flag = (World.GetCurrentScreenBase().ScreenID == EScreenID.merchant);
        }
        WrapWndParams wndParams = new WrapWndParams(1489);
        wndParams.NoticeId = (flag ? "ib_merch_good" : "ib_notice");
        wndParams.sound = EDialogSound.ui_pop_up;
        wndParams.text = Locale.GetText(1489);
        string text = (IsDrinkable(st.Item.key) ? Locale.GetText(1488) : Locale.GetText(836));
        if (st.Item.key == "b_016" || st.Item.key == "b_017")
        {
            text = Locale.GetText(2020);
        }
        // The colour tag is put in again after every space, so each word of the title keeps the
        // level colour.
        string text2 = ColorManager.GetColorHTML(EColor.level) + st.Item.BuildTitle().Replace(" ", " " + ColorManager.GetColorHTML(EColor.level));
        wndParams.text = wndParams.text.Replace("&use", text).Replace("&potion", text2);
        wndParams.Buttons = new System.Collections.ArrayList
        {
            EButton.Ok,
            EButton.Back
        };
        wndParams.Caption = Locale.GetText(688);
        wndParams.Style = dlg;
        wndParams.Payload = st;
        DialogManager.ShowDialogWindowNGUI(wndParams);
    }

    /// <summary>
    /// Slots are searched inside the transform, and inactive children are skipped. The object is
    /// switched on for the fill and then put back to how it was.
    /// </summary>
    internal static void InitHeroItems(Transform tr, List<ValueItem> items)
    {
        if (tr == null || tr.gameObject == null)
        {
            return;
        }
        bool active = tr.gameObject.active;
        if (!active)
        {
            TransformTools.SetActiveRecursively(tr.gameObject, true);
        }
        if (items != null)
        {
            FillSlots(tr, items);
        }
        if (active != tr.gameObject.active)
        {
            TransformTools.SetActiveRecursively(tr.gameObject, active);
        }
    }

    /// <summary>
    /// Items beyond the number of slots are not shown. The group count rounds up by tens, e.g. 23
    /// items give 3 groups.
    /// </summary>
    internal static void FillSlots(Transform trans, List<ValueItem> items)
    {
        ResetSlots(trans);
        SlotHandler[] componentsInChildren = trans.GetComponentsInChildren<SlotHandler>(true);
        if (componentsInChildren == null || items == null || items.Count == 0)
        {
            return;
        }
        int num = 0;
        foreach (ValueItem current in items)
        {
            if (num < componentsInChildren.Length)
            {
                FillSlot(componentsInChildren[num++], current);
            }
        }
        SlotGroupsHandler component = trans.GetComponent<SlotGroupsHandler>();
        if (component != null)
        {
            component.MaxCountGroups = Mathf.CeilToInt(items.Count / 10f);
        }
    }

    internal static void ClearSlot(SlotHandler slot)
    {
        if (slot != null)
        {
            ItemHandler[] componentsInChildren = slot.transform.GetComponentsInChildren<ItemHandler>();
            if (componentsInChildren != null)
            {
                // Walks backwards so that destroying a child does not disturb the indices still to
                // visit.
                for (int i = componentsInChildren.Length - 1; i >= 0; i--)
                {
                    UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Any existing item views, inactive ones included, are removed first, so a slot only ever
    /// holds one view. A null slot still reaches the parenting below.
    /// </summary>
    internal static void FillSlot(SlotHandler slot, ValueItem item)
    {
        if (slot != null)
        {
            ItemHandler[] componentsInChildren = slot.transform.GetComponentsInChildren<ItemHandler>(true);
            if (componentsInChildren != null)
            {
                for (int i = componentsInChildren.Length - 1; i >= 0; i--)
                {
                    UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
                }
            }
        }
        GameObject gameObject = new GameObject("item");
        gameObject.transform.parent = slot.transform;
        gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        ItemHandler itemHandler = gameObject.AddComponent<ItemHandler>();
        itemHandler.SetItem(item);
    }

    /// <summary>
    /// Sends only the items that were newly put on the hero. When there are none, the callback gets
    /// 0 and nothing is queued.
    /// </summary>
    internal static bool SendHeroItems(List<ValueItem> m_HeroItems, EventHandler ev)
    {
        List<Item> list = new List<Item>();
        foreach (ValueItem current in m_HeroItems)
        {
            if (current.m_item != null)
            {
                if (current.m_StartHolder == ItemHolders.none && current.m_CurrentHolder == ItemHolders.hero)
                {
                    list.Add(current.m_item);
                }
            }
        }
        if (list.Count == 0)
        {
            if (ev != null)
            {
                ev(0, null);
            }
            return false;
        }
        Packet packet = new UseItemsPacket(list);
        ServerHandler.QueuePacket(packet, ev);
        return true;
    }

    internal void UseItems(List<Item> items)
    {
    }

    /// <summary>
    /// The bag array is split in half: the first half is the normal bag and the second half is the
    /// magic bag. Each half is capped by the bag capacity, e.g. 20 slots with capacity 6 scan
    /// indices 0–5 or 10–15.
    /// </summary>
    internal int CountFreeSlots(HeroBagFiltr fltr)
    {
        int num = 0;
        int num2 = BagSlots.Length / 2;
        int num3 = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
        switch (fltr)
        {
            case HeroBagFiltr.bag:
            {
                for (int i = 0; i < num2; i++)
                {
                    if (i >= num3)
                    {
                        break;
                    }
                    if (BagSlots[i] == null)
                    {
                        num++;
                    }
                }
                break;
            }
            case HeroBagFiltr.magic:
            {
                for (int j = num2; j < BagSlots.Length; j++)
                {
                    if (j >= num2 + num3)
                    {
                        break;
                    }
                    if (BagSlots[j] == null)
                    {
                        num++;
                    }
                }
                break;
            }
        }
        return num;
    }

    /// <summary>
    /// Boosts and potions go to the magic half; everything else goes to the normal half.
    /// </summary>
    internal static HeroBagFiltr GetBagFilter(Item item)
    {
        HeroBagFiltr heroBagFiltr = HeroBagFiltr.bag;
        InventoryCategory category = Item.GetCategory(item);
        switch (category)
        {
            case InventoryCategory.boost:
                heroBagFiltr = HeroBagFiltr.magic;
                break;
            case InventoryCategory.potions:
                heroBagFiltr = HeroBagFiltr.magic;
                break;
         }
        return heroBagFiltr;
    }

    /// <summary>
    /// Returns the first empty index within the first `constraint` slots of the item's half, or -1
    /// when there is none or the item is null. Magic indices are absolute, starting at half the
    /// length.
    /// </summary>
    internal int FindFreeSlot(int constraint, Item item)
    {
        if (item == null)
        {
            return -1;
        }
        HeroBagFiltr heroBagFiltr = GetBagFilter(item);
        int num = BagSlots.Length / 2;
        switch (heroBagFiltr)
        {
            case HeroBagFiltr.bag:
            {
                for (int i = 0; i < num; i++)
                {
                    if (i >= constraint)
                    {
                        break;
                    }
                    if (BagSlots[i] == null)
                    {
                        return i;
                    }
                }
                break;
            }
            case HeroBagFiltr.magic:
            {
                for (int j = num; j < BagSlots.Length; j++)
                {
                    if (j >= num + constraint)
                    {
                        break;
                    }
                    if (BagSlots[j] == null)
                    {
                        return j;
                    }
                }
                break;
            }
        }
        return -1;
    }

    internal void AddChangeListener(EventHandler e, InventoryChange tp)
    {
        switch (tp)
        {
                case InventoryChange.ContainsEquipChanged:
                    equipChanged += e;
                    break;
                case InventoryChange.ContainsBagChanged:
                    bagChanged += e;
                    break;
        }
    }

    internal List<Item> GetItems(ShopFilter state)
    {
        return GetItemsFiltered(state, false);
    }

    /// <summary>
    /// Returns the magic items that match the filter. With `remove`, matches are also dropped from
    /// the stored set, which is rebuilt from what is left. Null values are left out of the rebuild.
    /// </summary>
    internal List<Item> GetItemsFiltered(ShopFilter state, bool remove)
    {
        List<Item> list = new List<Item>();
        Dictionary<int, Item> dictionary  = new Dictionary<int, Item>();
        int num = 0;
        Dictionary<string, Item>.Enumerator enumerator;
        using (enumerator = magicItems.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, Item> keyValuePair = enumerator.Current;
                Item value = keyValuePair.Value;
                if (value != null)
                {
                    dictionary.Add(num, value);
                    switch (state)
                    {
                        case ShopFilter.all:
                        {
                            if (remove)
                            {
                                dictionary.Remove(num);
                            }
                            list.Add(value);
                            break;
                        }
                        case ShopFilter.buy:
                        {
                            // An item with no id has not been bought yet; "old" covers the ones
                            // that already have an id.
                            if (value.HasNoId())
                            {
                                if (remove)
                                {
                                    dictionary.Remove(num);
                                }
                                list.Add(value);
                            }
                            break;
                        }
                        case ShopFilter.old:
                        {
                            if (!value.HasNoId())
                            {
                                if (remove)
                                {
                                    dictionary.Remove(num);
                                }
                                list.Add(value);
                            }
                            break;
                        }
                    }
                    num++;
                }
            }
        }
        Dictionary<string, Item> dictionary2  = new Dictionary<string, Item>();
        Dictionary<int, Item>.Enumerator enumerator2;
        using (enumerator2 = dictionary.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                KeyValuePair<int, Item> keyValuePair = enumerator2.Current;
                dictionary2.Add(keyValuePair.Value.key, keyValuePair.Value);
            }
        }
        magicItems = dictionary2;
        return list;
    }

    private void CopySlots(Item[] src, Item[] dest)
    {
        Array.Copy(src, dest, dest.Length);
    }

    private void CopyItems(List<Item> src, List<Item> dest)
    {
        dest.Clear();
        foreach (Item current in src)
        {
            dest.Add(current);
        }
    }

    private bool RemoveFromSlots(Item[] arr, Item it, bool bEquip)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] != null)
            {
                // Matches by reference, or by an equal key and id when the id is not "0". Only the
                // first match is cleared.
                if (arr[i] == it || ((it.id != "0") && it.id == arr[i].id && it.key == arr[i].key))
                {
                    arr[i] = null;
                    if (bagChanged != null)
                    {
                        bagChanged(null, null);
                    }
                    if (equipChanged != null && bEquip)
                    {
                        EventArgs empty = new ItemEventArgs(it);
                        equipChanged(null, empty);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// For each key, clears that many potion slots in bag order. A count larger than the number of
    /// potions held makes the index run past the list.
    /// </summary>
    internal void RemovePotions(Dictionary<string, int> dic)
    {
        Dictionary<string, List<int>> dictionary  = new Dictionary<string, List<int>>();
        for (int i = 0; i < BagSlots.Length; i++)
        {
            Item item = BagSlots[i];
            if (item != null)
            {
                if (item.placeHolder == EPlaceHolder.potions)
                {
                    if (!dictionary.ContainsKey(item.key))
                    {
                        dictionary.Add(item.key, new List<int>());
                    }
                    dictionary[item.key].Add(i);
                }
            }
        }
        Dictionary<string, int>.Enumerator enumerator;
        using (enumerator = dic.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, int> keyValuePair = enumerator.Current;
                if (dictionary.ContainsKey(keyValuePair.Key))
                {
                    for (int j = 0; j < keyValuePair.Value; j++)
                    {
                        BagSlots[dictionary[keyValuePair.Key][j]] = null;
                    }
                }
            }
        }
        if (this.bagChanged != null)
        {
            this.bagChanged(null, null);
        }
    }

    internal void RemoveItem(ItemHolders fltr, ItemContainer from, int idx)
    {
        switch (from)
        {
                case ItemContainer.equip:
                    if (idx < EquipSlots.Length)
                    {
                        EquipSlots[idx] = null;
                    }
                    break;
                case ItemContainer.bag:
                    switch (fltr)
                    {
                        case ItemHolders.none:
                        if (idx < BagSlots.Length)
                        {
                            if (World.UseDebugLog)
                            {
                                Debug.Log("1111111 RemoveItem ITEM" + from + " " + idx);
                            }
                            BagSlots[idx] = null;
                            if (bagChanged != null)
                            {
                                // The slot has just been cleared, so listeners receive null as the
                                // sender.
                                bagChanged(BagSlots[idx], null);
                            }
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Both branches need the same reference. The owner check only adds an id comparison on that
    /// same object.
    /// </summary>
    internal bool ContainsItem(ItemContainer from, Item itm, bool isOwner)
    {
        if (itm == null)
        {
            return false;
        }
        switch (from)
        {
            case ItemContainer.equip:
            {
                Item[] array = EquipSlots;
                for (int i = 0; i < array.Length; i++)
                {
                    Item item = array[i];
                    if (item == itm)
                    {
                        if (isOwner)
                        {
                            if (item != null && itm.id == item.id)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            case ItemContainer.bag:
            {
                Item[] array2 = BagSlots;
                for (int j = 0; j < array2.Length; j++)
                {
                    Item item2 = array2[j];
                    if (item2 == itm)
                    {
                        if (isOwner)
                        {
                            if (item2 != null && itm.id == item2.id)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        return false;
    }

    internal List<Item> GetAllItems(ItemContainer from)
    {
        List<Item> list = new List<Item>();
        switch (from)
        {
                case ItemContainer.equip:
                    for (int i = 0; i < EquipSlots.Length; i++)
                    {
                        if (EquipSlots[i] != null)
                        {
                            list.Add(EquipSlots[i]);
                        }
                    }
                    break;
                case ItemContainer.bag:
                    for (int j = 0; j < BagSlots.Length; j++)
                    {
                        if (BagSlots[j] != null)
                        {
                            list.Add(BagSlots[j]);
                        }
                    }
                    break;
        }
        return list;
    }

    internal List<Item> GetItemsByHolder(ItemContainer from, ItemHolders filtr, List<EPlaceHolder> holderList)
    {
        List<Item> list = new List<Item>();
        switch (from)
        {
                case ItemContainer.equip:
                    for (int i = 0; i < EquipSlots.Length; i++)
                    {
                        if (EquipSlots[i] != null && holderList.Contains(EquipSlots[i].placeHolder))
                        {
                            list.Add(EquipSlots[i]);
                        }
                    }
                    break;
                case ItemContainer.bag:
                    switch (filtr)
                    {
                        case ItemHolders.none:
                            for (int j = 0; j < BagSlots.Length; j++)
                            {
                                if (BagSlots[j] != null && holderList.Contains(BagSlots[j].placeHolder))
                                {
                                    list.Add(BagSlots[j]);
                                }
                            }
                            break;
                    }
                    break;
        }
        return list;
    }

    internal Item GetItemAt(int idx, ItemContainer from)
    {
        if (idx < 0)
        {
            return null;
        }
        switch (from)
        {
            case ItemContainer.equip:
            {
                if (idx < EquipSlots.Length)
                {
                    return EquipSlots[idx];
                }
                break;
            }
            case ItemContainer.bag:
            {
                if (idx < BagSlots.Length)
                {
                    return BagSlots[idx];
                }
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// Magic items put into equipment go into the magic set keyed by `key`, not into a slot. A key
    /// that is already there is ignored and raises no event. Shield items are also recorded as
    /// shields.
    /// </summary>
    internal void SetItemAt(Item it, ItemContainer to, int idx)
    {
        if (it.IsShield() && to == ItemContainer.equip)
        {
            shieldItems.Add(it);
        }
        if (it.IsMagic() && to == ItemContainer.equip)
        {
            if (!magicItems.ContainsKey(it.key))
            {
                magicItems.Add(it.key, it);
                if (magicAdded != null)
                {
                    magicAdded(null, null);
                }
                if (this.equipChanged != null)
                {
                    this.equipChanged(it, null);
                }
            }
        }
        else
        {
            switch (to)
            {
                case ItemContainer.equip:
                    if (idx < EquipSlots.Length)
                    {
                        EquipSlots[idx] = it;
                        if (it != null)
                        {
                            EquipSlots[idx].PrimaryHolders(ItemHolders.hero);
                        }
                        if (equipChanged != null)
                        {
                             equipChanged(it, null);
                        }
                    }
                    break;
                case ItemContainer.bag:
                    // A -1 index is not written and is reported instead. Other negative indices
                    // are not checked.
                    if (idx < BagSlots.Length)
                    {
                        if (idx != -1)
                        {
                            BagSlots[idx] = it;
                            if (bagChanged != null)
                            {
                                bagChanged(BagSlots[idx], null);
                            }
                        }
                        else
                        {
                            if (World.UseDebugLog)
                            {
                                Debug.LogError("1. Error: idx == -1 ");
                            }
                            ErrorReportException.SentFormattedMSG("1. Error: idx == -1", UnityEngine.StackTraceUtility.ExtractStackTrace());
                        }
                    }
                    break;
            }
        }
    }

    internal static void ShowEquipRequirement(EEquipState state, Item it)
    {
        Dictionary<string, string> dictionary  = new Dictionary<string, string>();
        dictionary.Add("req", CharacterInfo.GetEquipStateText(state, it));
        DialogManager.ShowDialogWindowNGUI(16, dictionary, null);
    }
    
    internal Item[] EquipSlots;
    internal Item[] BagSlots;
    internal List<Item> LoadedItems;
    private Dictionary<string, Item> magicItems;
    private List<Item> shieldItems;
    private Item appliedDiscount;
    public Item m_TempDiscount;
    private CharacterInfo characterInfo;
    internal List<InventoryHandler> InventoryHandlers;
    private static EventHandler itemInitialized;
    internal static EventHandler Changed;
    private static ItemRequest pendingRequest;
    private static EventHandler requestCompleted;
    private EventHandler bagChanged;
    private EventHandler equipChanged;
    private EventHandler itemAdded;
    private EventHandler itemRemoved;
    private static EventHandler itemsLoaded;
    private static EventHandler magicAdded;
    private static Dictionary<string, int> pendingCounts;
}
