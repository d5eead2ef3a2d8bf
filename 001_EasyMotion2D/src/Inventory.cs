/*
 * Keeps the hero's items in six equipment slots and a bag array split into two halves (ordinary
 * items below, boost and potion items above), plus side stores for magic potions, shields, boosts,
 * potions in use, gifts and one applied discount. Changes are reported through instance events for
 * the bag, the equipment, discounts and gifts, and a static event for magic. Static helpers fill
 * the hero-item slot UI, show dialogs and queue use requests whose replies raise Changed or the
 * request callbacks. Clear empties the hero-side state before the server list is loaded again, and
 * ResetChanges undoes the holder changes recorded by RegisterMovedItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class Inventory
{
    /// <summary>
    /// The bag gets count_slots, which the slot searches split at count_slots / 2: ordinary items
    /// below, boosts and potions above. With an odd count the upper half gets the extra slot, so 41
    /// gives 0–19 and 20–40. The boost, potion, gift and moved-item stores come from their field
    /// initializers.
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
    /// Drops from the list an item that was taken off the hero when another item for the same place
    /// has just been put on, so the two are not both sent. A place counts as newly filled by an
    /// item with start none and current hero, or by any item on the hero that the server does not
    /// mark in use; discounts never fill a place. Example: helmet A (start hero, current none) and
    /// helmet B (start none, current hero) leave only B in the list.
    /// </summary>
    internal static void RemoveDuplicateHeroItems(List<ValueItem> m_HeroItems)
    {
        Dictionary<EPlaceHolder, ValueItem> dictionary  = new Dictionary<EPlaceHolder, ValueItem>();
        Dictionary<EPlaceHolder, Item> dictionary2  = new Dictionary<EPlaceHolder, Item>();
        for (int i = 0; i < m_HeroItems.Count; i++)
        {
            if (m_HeroItems[i].m_CurrentHolder == ItemHolders.none && m_HeroItems[i].m_StartHolder == ItemHolders.hero)
            {
                // Only the first taken-off item per place is kept here, so a second one for the
                // same place stays in the list.
                if (!dictionary.ContainsKey(m_HeroItems[i].m_item.placeHolder))
                {
                    dictionary.Add(m_HeroItems[i].m_item.placeHolder, m_HeroItems[i]);
                }
            }
            if ((m_HeroItems[i].m_CurrentHolder == ItemHolders.hero && m_HeroItems[i].m_StartHolder == ItemHolders.none) || (!m_HeroItems[i].m_item.inUse && m_HeroItems[i].m_CurrentHolder == ItemHolders.hero))
            {
                if (m_HeroItems[i].m_item.placeHolder != EPlaceHolder.discounts)
                {
                    if (!dictionary2.ContainsKey(m_HeroItems[i].m_item.placeHolder))
                    {
                        dictionary2.Add(m_HeroItems[i].m_item.placeHolder, m_HeroItems[i].m_item);
                    }
                }
            }
        }
        Dictionary<EPlaceHolder, ValueItem>.Enumerator enumerator;
        using (enumerator = dictionary.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<EPlaceHolder, ValueItem> keyValuePair = enumerator.Current;
                // The loop runs over the dictionary, not the list, so removing from the list
                // inside it is allowed; Remove takes out the first equal entry.
                if (dictionary2.ContainsKey(keyValuePair.Key))
                {
                    bool flag = m_HeroItems.Remove(keyValuePair.Value);
                }
            }
        }
    }

    public Item AppliedDiscount
    {
        get
        {
            return appliedDiscount;
        }

        set
        {
            // Reference comparison: setting the same object, or null again, queues nothing. A
            // different value queues a dealer price reload, and the discount listeners hear of it
            // only when that reload answers through OnDealerPricesLoaded; the new value itself is
            // stored at once.
            if (appliedDiscount != value )
            {
                Packet packet = new DealerPricesPacket();
                ServerHandler.QueuePacket(packet, new EventHandler(OnDealerPricesLoaded));
            }
            appliedDiscount = value;
        }
    }

    /// <summary>
    /// The same for plain items: each item's current and start holders are its primary and secondary holders.
    /// </summary>
    internal void RemoveDuplicateHeroItems(List<Item> items)
    {
        List<ValueItem> values = new List<ValueItem>();
        foreach (Item item in items)
        {
            ValueItem value = new ValueItem();
            value.m_item = item;
            value.m_CurrentHolder = item.PrimaryHolders();
            value.m_StartHolder = item.SecondaryHolders();
            values.Add(value);
        }
        RemoveDuplicateHeroItems(values);
        // The list is refilled from the survivors in their order, so the caller keeps the same
        // list object.
        items.Clear();
        foreach (ValueItem value in values)
        {
            items.Add(value.m_item);
        }
    }

    /// <summary>
    /// Shows a titled confirmation for the request: name_1 takes the localized title from its raw
    /// properties and name_2 the one from its extra params, each empty when the entry is absent.
    /// The request goes in as the payload, and OnTitledDialogResult handles the button.
    /// </summary>
    internal static void ShowTitledDialog(ItemRequest st)
    {
        WrapWndParams wndParams = DialogManager.GetWndParams(241, new ButtonResultHandler(OnTitledDialogResult));
        string text = String.Empty;
        if (st.RawProperties.ContainsKey("title"))
        {
            // The title entry must hold a boxed int text id; the cast throws otherwise.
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
    /// Refills LoadedItems from the server list. Entries without a user_item map are skipped, as
    /// are ones Item.FromJson gives null for. World.FartsSoundEnabled ends true only if a loaded
    /// item has key g_034, so a null list turns it off. ev is then called with null sender and
    /// arguments, with a list or without.
    /// </summary>
    internal void LoadUserItems(System.Collections.ArrayList list, EventHandler ev)
    {
        LoadedItems.Clear();
        bool flag = false;
        if (list != null)
        {
            foreach (object current  in list)
            {
                // Each element must be a string-keyed map; any other element makes this cast
                // throw.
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
        World.FartsSoundEnabled = flag;
        if (ev != null)
        {
            ev(null, null);
        }
    }

    /// <summary>
    /// Reports exist while this inventory has an applied discount or the own hero's bag holds one
    /// awaiting confirmation, and possible otherwise.
    /// </summary>
    internal ExistenceState GetDiscountState(string key)
    {
        if (AppliedDiscount != null || World.GetCharacter().GetItemBag().m_TempDiscount != null)
        {
            return ExistenceState.exist;
        }
        return ExistenceState.possible;
    }
    
    /// <summary>
    /// Asks whether to use the item in the request. The notice id is the merchant one when there is
    /// no current screen or the merchant screen is shown. In the text, &amp;use becomes the drink
    /// verb for drinkable keys, another verb for other items and a third text for keys b_016 and
    /// b_017, and &amp;potion becomes the item title coloured word by word.
    /// </summary>
    internal static void ShowMerchantDialog(ButtonResultHandler dlg, ItemUseState st)
    {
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
        // Repeating the colour tag after each space colours every word: a title "Big Red Potion"
        // becomes tag + "Big " + tag + "Red " + tag + "Potion".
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
    /// Fills the slot tree with the items even while it is hidden: the tree is switched on for the
    /// fill, since ClearSlot finds only active item objects, then set back. A null transform does
    /// nothing, and a null list leaves the slots as they were.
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
        // Restores the earlier state only when it differs, so a tree that was already active is
        // not touched.
        if (active != tr.gameObject.active)
        {
            TransformTools.SetActiveRecursively(tr.gameObject, active);
        }
    }

    /// <summary>
    /// Empties every slot, then puts the items into the slots in the order both are found; items
    /// past the last slot are not shown but still count toward the groups. The group count is one
    /// per ten items, rounded up: 23 items give Mathf.CeilToInt(2.3) = 3. With no items the slots
    /// end empty and the group count is left unchanged.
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

    /// <summary>
    /// Destroys the item objects under the slot at once, so a lookup in the same frame no longer
    /// finds them; this lookup finds active objects only.
    /// </summary>
    internal static void ClearSlot(SlotHandler slot)
    {
        if (slot != null)
        {
            ItemHandler[] componentsInChildren = slot.transform.GetComponentsInChildren<ItemHandler>();
            if (componentsInChildren != null)
            {
                for (int i = componentsInChildren.Length - 1; i >= 0; i--)
                {
                    UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Replaces whatever item objects the slot holds, inactive ones included, with one new child
    /// named item at local position (0, 0, -1) and unit scale, and hands the entry to its
    /// ItemHandler.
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
    /// Sends the items newly put on the hero (start none, current hero) in one use request. With
    /// none to send, ev runs at once with a boxed 0 as sender and false is returned; otherwise ev
    /// becomes the reply handler and true is returned.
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
    /// Counts empty slots in one half of the bag, limited to the own hero's bag capacity from World
    /// rather than this inventory's characterInfo. Example: 40 slots, capacity 12: bag looks at
    /// 0–11, magic at 20–31. Any other filter gives 0.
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
    /// Boost and potion categories go to the upper (magic) half of the bag; every other category
    /// goes to the ordinary half.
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
    /// Gives the first empty slot of the item's half, searching at most constraint slots from the
    /// half's start, or -1 for a null item or when none is free. Example: 40 slots, constraint 12,
    /// a potion: slots 20–31 are searched.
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
        // Only equipment and bag changes have events here; any other kind is ignored.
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
    /// Returns the magic items that pass the filter: all, those without an id (buy) or those with
    /// one (old). With remove, the returned items are also taken out of magicItems. magicItems is
    /// then rebuilt as a new dictionary keyed by each kept item's key, so null entries are dropped
    /// even without remove. Example: {a: id-less, b: with id}, buy, remove: returns [a] and leaves
    /// {b}.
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
                    // Every non-null item is first kept under a running index; a match is taken
                    // back out when remove is set.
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
        // The field gets a new dictionary object; a reference taken earlier still sees the old
        // contents.
        magicItems = dictionary2;
        return list;
    }

    private void CopySlots(Item[] src, Item[] dest)
    {
        // Copies dest.Length entries, so src must be at least as long as dest.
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

    /// <summary>
    /// Clears the first slot holding the item: the same object, or the same id and key when the
    /// item's id is not "0". bagChanged is raised for either array; equipChanged gets the removed
    /// item in ItemEventArgs only when bEquip. Returns whether a slot was cleared.
    /// </summary>
    private bool RemoveFromSlots(Item[] arr, Item it, bool bEquip)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] != null)
            {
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
    /// Takes potions out of the bag by key and count. Potion slots are first grouped by key in slot
    /// order, then for each key the first count slots are cleared. Example: {x: 2} with x in slots
    /// 3, 7 and 9 clears 3 and 7. Keys not in the bag are skipped, and bagChanged is raised once at
    /// the end.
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

    /// <summary>
    /// Clears one slot by index. Equipment slots are cleared without an event; bag slots only with
    /// filter none, and bagChanged then gets the now empty slot, which is null, as sender. An index
    /// past the end does nothing.
    /// </summary>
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
                                bagChanged(BagSlots[idx], null);
                            }
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Looks for the very item object in the equipment or the bag; with isOwner the ids must also
    /// agree. A null item or any other container gives false.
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
        // The non-null items of one container in slot order; any other container gives an empty
        // list.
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
        // The items of one container whose place is in holderList; for the bag only filter none is
        // handled, other filters give an empty list. holderList is read only for non-empty slots.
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
        // Null for a negative index, an index past the end or another container.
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

    internal void SetItemAt(Item it, ItemContainer to, int idx)
    {
        // Puts an item in a container, and the item must not be null. A magic item going to the
        // equipment is kept only in magicItems under its key, and only if that key is free,
        // raising magicAdded and equipChanged; it takes no equipment slot. A shield going to the
        // equipment joins shieldItems and also takes the slot. Any other item takes the slot: in
        // the equipment it is marked as on the hero before equipChanged, in the bag bagChanged
        // follows.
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
                    if (idx < BagSlots.Length)
                    {
                        // An index of -1, the not-found result of FindFreeSlot, is reported as an
                        // error instead of being written.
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
        // Fills req with the text for the equipment requirement state before the dialog is shown.
        Dictionary<string, string> dictionary  = new Dictionary<string, string>();
        dictionary.Add("req", CharacterInfo.GetEquipStateText(state, it));
        DialogManager.ShowDialogWindowNGUI(16, dictionary, null);
    }
    
    internal static void ShowErrorDlgUse()
    {
        // These show fixed dialogs by id with no parameters.
        DialogManager.ShowDialogWindowNGUI(75);
    }

    internal static void ShowItemRejectedDialog()
    {
        DialogManager.ShowDialogWindowNGUI(206);
    }

    internal static void ShowPotionsLimitDialog()
    {
        DialogManager.ShowDialogWindowNGUI(243);
    }

    internal static void ShowErrorDlgDiscountBuy()
    {
        DialogManager.ShowDialogWindowNGUI(154);
    }

    internal static void AddErrorSlotTaken()
    {
        DialogManager.ShowDialogWindowNGUI(74);
    }

    internal static void AddErrorFullHealth()
    {
        DialogManager.ShowDialogWindowNGUI(20);
    }

    internal static void AddErrorMagicType()
    {
        DialogManager.ShowDialogWindowNGUI(208);
    }

    /// <summary>
    /// Ok sends the request again with the confirm flag, as a use or a buy-and-use by the request's
    /// state; the reply raises Changed and the request's callback. Any other button only runs the
    /// callback.
    /// </summary>
    internal static bool OnTitledDialogResult(object sender, EButton bt)
    {
        ItemRequest st = sender as ItemRequest;
        // A sender that is not an ItemRequest closes the dialog with nothing else done.
        if (st == null)
        {
            return true;
        }
        if (bt == EButton.Ok && st.item != null)
        {
            // Held in one static field until the reply; a second Ok before then replaces it.
            pendingRequest = st;
            Packet packet;
            // A request in the buy-and-use state buys and uses in one packet; any other state uses
            // the item by its id. Both pass true as the confirm flag.
            if (st.State == EItemState.buyanduse)
            {
                packet = new BuyAndUseItemPacket(st.item, true);
            }
            else
            {
                packet = new UseItemsPacket(st.item.id, true);
            }
            ServerHandler.QueuePacket(packet, new EventHandler(OnTitledRequestDone));
        }
        else if (st.Callback != null)
        {
            st.Callback(null, null);
        }
        return true;
    }

    private static void OnTitledRequestDone(object sender, EventArgs e)
    {
        // The pending request is cleared before the callbacks run, so a callback can start a new
        // titled request.
        ItemRequest st = pendingRequest;
        pendingRequest = null;
        if (Changed != null)
        {
            Changed(sender, e);
        }
        if (st != null && st.Callback != null)
        {
            st.Callback(sender, e);
        }
    }

    internal static void ResetPending()
    {
        // Drops the pending request, whose callback then no longer runs when the reply comes, and
        // the pending counts.
        pendingRequest = null;
        pendingCounts = null;
    }

    /// <summary>
    /// Empties every slot under the transform, inactive ones included, so slots that FillSlots does
    /// not fill read empty.
    /// </summary>
    internal static void ResetSlots(Transform trans)
    {
        SlotHandler[] slots = trans.GetComponentsInChildren<SlotHandler>(true);
        for (int i = 0; i < slots.Length; i++)
        {
            ClearSlot(slots[i]);
            // SetItem(null) clears the slot's own record after its item objects are gone.
            slots[i].SetItem(null);
        }
    }

    /// <summary>
    /// Lists the hero's items for saving: entries without an item are dropped, the holders are taken
    /// from the item, and an item still without an id (bought on this screen) takes the id of the
    /// matching item that the server has since given to the inventory.
    /// </summary>
    internal static void CorrectAllItemsIDs(List<ValueItem> items)
    {
        Inventory inv = World.GetCharacter() != null ? World.GetCharacter().GetItemBag() : null;
        List<string> taken = new List<string>();
        // Runs backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].m_item == null)
            {
                items.RemoveAt(i);
                continue;
            }
            // Ids already in the list count as taken, so no server id is given to two entries.
            taken.Add(items[i].m_item.id);
        }
        for (int i = 0; i < items.Count; i++)
        {
            ValueItem vi = items[i];
            vi.m_CurrentHolder = vi.m_item.PrimaryHolders();
            vi.m_StartHolder = vi.m_item.SecondaryHolders();
            if (vi.m_item.HasNoId() && inv != null)
            {
                // Example: two id-less entries of key k, the inventory owns k with ids 5 and 8,
                // and 5 is already listed: the first entry gets 8, the second stays id-less.
                foreach (Item owned in inv.AllItems())
                {
                    if (owned.key == vi.m_item.key && !owned.HasNoId() && !taken.Contains(owned.id))
                    {
                        vi.m_item.id = owned.id;
                        taken.Add(owned.id);
                        break;
                    }
                }
            }
            // Writing vi back keeps the change whether ValueItem is a class or a struct.
            items[i] = vi;
        }
    }

    /// <summary>
    /// Listens for the own hero's items being loaded again from the server.
    /// </summary>
    internal static void AddItemsUpdated(EventHandler value)
    {
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().AddItemsChanged(value);
        }
    }

    internal static void RemoveItemsUpdated(EventHandler value)
    {
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().RemoveItemsChanged(value);
        }
    }

    internal static void AddMagicAdded(EventHandler value)
    {
        // magicAdded is static, so a listener hears magic added to any inventory, not just the own
        // hero's.
        magicAdded += value;
    }

    internal static void RemoveMagicAdded(EventHandler value)
    {
        magicAdded -= value;
    }

    internal void RemoveChangeListener(EventHandler e, InventoryChange tp)
    {
        switch (tp)
        {
                case InventoryChange.ContainsEquipChanged:
                    equipChanged -= e;
                    break;
                case InventoryChange.ContainsBagChanged:
                    bagChanged -= e;
                    break;
        }
    }

    /// <summary>
    /// Raised when the dealer prices have been reloaded after the applied discount changed.
    /// </summary>
    internal void AddDiscountChanged(EventHandler value)
    {
        discountChanged += value;
    }

    internal void RemoveDiscountChanged(EventHandler value)
    {
        discountChanged -= value;
    }

    internal void onSetGift(EventHandler value)
    {
        // Gift listeners get from SetGifts a boxed bool as sender: whether the number of gifts
        // changed.
        giftsChanged += value;
    }

    internal void removeOnSetGift(EventHandler value)
    {
        giftsChanged -= value;
    }

    private void OnDealerPricesLoaded(object sender, EventArgs e)
    {
        // The reply to the reload queued by AppliedDiscount; listeners get this inventory as
        // sender.
        if (discountChanged != null)
        {
            discountChanged(this, e);
        }
    }

    /// <summary>
    /// Tells the listeners that the bag and the equipment may have changed.
    /// </summary>
    internal void Refresh()
    {
        if (bagChanged != null)
        {
            bagChanged(null, null);
        }
        if (equipChanged != null)
        {
            equipChanged(null, null);
        }
    }

    /// <summary>
    /// Empties the bag, the equipment and the boosts, potions, magic and shields on the hero before
    /// the server list is loaded again. Gifts come with their own request and stay. The applied
    /// discount is dropped without a price reload; AddDiscount puts the same one back quietly.
    /// </summary>
    internal void Clear()
    {
        Array.Clear(EquipSlots, 0, EquipSlots.Length);
        Array.Clear(BagSlots, 0, BagSlots.Length);
        magicItems.Clear();
        shieldItems.Clear();
        boostItems.Clear();
        potionItems.Clear();
        // The id lets AddDiscount put the same discount back without reloading prices.
        // LoadedItems, gifts, moved items and m_TempDiscount are kept.
        clearedDiscountId = appliedDiscount != null ? appliedDiscount.id : null;
        appliedDiscount = null;
    }

    private List<Item> AllItems()
    {
        // Every item the inventory holds, in a fixed order: equipment, bag, boosts, potions,
        // magic, shields. An item can appear twice, such as a shield that SetItemAt placed both in
        // its slot and in shieldItems.
        List<Item> list = new List<Item>();
        list.AddRange(GetAllItems(ItemContainer.equip));
        list.AddRange(GetAllItems(ItemContainer.bag));
        list.AddRange(boostItems);
        list.AddRange(potionItems);
        list.AddRange(magicItems.Values);
        list.AddRange(shieldItems);
        return list;
    }

    private static bool SameItem(Item a, Item b)
    {
        // Same object, or the same id and key; an id of "0" matches only the same object.
        return a == b || (b.id != "0" && a.id == b.id && a.key == b.key);
    }

    private static bool IsExpired(Item it)
    {
        // An activeTillTime of 0 means no time limit; otherwise the item has run out once the
        // server time reaches it, equality included.
        return it.activeTillTime != 0 && it.activeTillTime <= World.GetServerTime();
    }

    /// <summary>
    /// Whether the bag holds this item: the same object, or the same key and id when the id is not
    /// "0".
    /// </summary>
    internal bool HasItem(Item it)
    {
        if (it == null)
        {
            return false;
        }
        for (int i = 0; i < BagSlots.Length; i++)
        {
            if (BagSlots[i] != null && SameItem(BagSlots[i], it))
            {
                return true;
            }
        }
        return false;
    }

    internal bool HasItem(string key)
    {
        // Looks in the bag only, both halves, whatever the capacity.
        for (int i = 0; i < BagSlots.Length; i++)
        {
            if (BagSlots[i] != null && BagSlots[i].key == key)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the item out of every place of the inventory.
    /// </summary>
    internal void DeleteItem(Item it)
    {
        if (it == null)
        {
            return;
        }
        // Removal from the equipment reports the item to equipChanged, from the bag only to
        // bagChanged. Only the first matching slot in each array is cleared.
        RemoveFromSlots(EquipSlots, it, true);
        RemoveFromSlots(BagSlots, it, false);
        RemoveBoosts(x => SameItem(x, it));
        potionItems.RemoveAll(x => SameItem(x, it));
        shieldItems.RemoveAll(x => SameItem(x, it));
        // The magic entry goes only if the one under the item's key is the same item.
        if (magicItems.ContainsKey(it.key) && SameItem(magicItems[it.key], it))
        {
            magicItems.Remove(it.key);
        }
    }

    /// <summary>
    /// The forger gave the item back: its improvement order ends, as a paid hurry ends it; the item
    /// stays where it is.
    /// </summary>
    internal void DeleteRecipe(Item it)
    {
        World.GetCharacter().ForgeItemSkipTimeExt(it);
    }

    internal void PutItem(Item it, ItemContainer to, int idx)
    {
        SetItemAt(it, to, idx);
    }

    /// <summary>
    /// Puts an item that left its place (a drag the server refused, ingredients taken out of the
    /// cauldron) back where it belongs: magic potions and shields to the hero, anything else into
    /// the first free bag slot unless the bag already holds it.
    /// </summary>
    internal void PutItemBack(Item it)
    {
        if (it == null)
        {
            return;
        }
        if (it.IsMagic() || it.IsShield())
        {
            // (int)placeHolder - 1 gives the equipment slot of the place: a place of value 3 goes
            // to slot 2.
            SetItemAt(it, ItemContainer.equip, (int)it.placeHolder - 1);
            return;
        }
        if (HasItem(it))
        {
            return;
        }
        // When the item's half of the bag has no free slot, the item is placed nowhere.
        int idx = FindFreeSlot(BagCapacity(), it);
        if (idx != -1)
        {
            SetItemAt(it, ItemContainer.bag, idx);
        }
    }

    private int BagCapacity()
    {
        // The capacity of this inventory's character, or half the bag without one. The searches
        // stop at the half's end anyway, so a larger capacity reads as the whole half.
        return characterInfo != null ? characterInfo.GetHolderCapacity(ItemHolders.bag) : BagSlots.Length / 2;
    }

    /// <summary>
    /// The item has been put on the hero (used): it goes to its place there by its kind, as the
    /// server list places the items in use.
    /// </summary>
    internal void UseItem(Item it)
    {
        if (it == null)
        {
            return;
        }
        // Marked as on the hero first, so the lists and slots below receive an item already shown
        // on the hero.
        it.PrimaryHolders(ItemHolders.hero);
        switch (it.placeHolder)
        {
            case EPlaceHolder.boost:
                AddBoost(it, true);
                break;
            case EPlaceHolder.potions:
                // Healing potions are drunk at once and leave nothing on the hero.
                if (!it.IsPotions())
                {
                    AddPotion(it);
                }
                break;
            case EPlaceHolder.discounts:
                AddDiscount(it);
                break;
            // An essence is spent by the alchemy game that uses it.
            case EPlaceHolder.essence:
                DeleteItem(it);
                break;
            default:
                // Everything else goes to the equipment slot of its place, index placeHolder - 1.
                SetItemAt(it, ItemContainer.equip, (int)it.placeHolder - 1);
                break;
        }
    }

    /// <summary>
    /// A copy of an item sent by the server: an item the inventory already has (same id) takes its
    /// new prices, block and forge state and its skills; a new one goes into the first free bag slot.
    /// </summary>
    internal void UpdateItemFromServer(Item it)
    {
        if (it == null)
        {
            return;
        }
        foreach (Item owned in AllItems())
        {
            // An id-less copy never matches, so it always goes to the bag as a new item. On a
            // match the listeners are told once and nothing is added.
            if (!it.HasNoId() && owned.id == it.id)
            {
                Item.Update(owned, it);
                owned.skillLevels = it.skillLevels;
                Refresh();
                return;
            }
        }
        // A new item is placed only if its half of the bag has room; otherwise it is not kept.
        int idx = FindFreeSlot(BagCapacity(), it);
        if (idx != -1)
        {
            SetItemAt(it, ItemContainer.bag, idx);
        }
    }

    internal void UseForceCraftOnStartCraft(Item it)
    {
        UpdateItemFromServer(it);
    }

    /// <summary>
    /// Asks the server for the item again; its answer (user_item) comes back through UpdateItemFromServer.
    /// </summary>
    internal void UpdateItem(string id)
    {
        ServerHandler.QueuePacket(new GetItemPacket(id));
    }

    internal bool IsFull()
    {
        // Only the ordinary half counts, with the own hero's capacity.
        return CountFreeSlots(HeroBagFiltr.bag) == 0;
    }

    /// <summary>
    /// The items in one half of the bag, within the bag capacity.
    /// </summary>
    internal int CountItems(HeroBagFiltr fltr)
    {
        int half = BagSlots.Length / 2;
        int start = fltr == HeroBagFiltr.magic ? half : 0;
        // Example: 40 slots, capacity 25: half is 20, so the bag counts 0–19 and the magic half
        // 20–39.
        int end = Math.Min(start + BagCapacity(), start + half);
        int num = 0;
        for (int i = start; i < end; i++)
        {
            if (BagSlots[i] != null)
            {
                num++;
            }
        }
        return num;
    }

    internal int GetCountItemsByFiltrID(HeroBagFiltr fltr)
    {
        // Gives the free slots of the half, as CountFreeSlots does.
        return CountFreeSlots(fltr);
    }

    internal int GetEssenceCount()
    {
        // Counts essences over the whole bag, both halves, regardless of capacity.
        int num = 0;
        for (int i = 0; i < BagSlots.Length; i++)
        {
            if (BagSlots[i] != null && BagSlots[i].placeHolder == EPlaceHolder.essence)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// The flat bonus of the equipment to one skill; the level entry is a requirement, not a bonus.
    /// </summary>
    internal int GetSkillBonus(SkillID id)
    {
        int num = 0;
        if (id == SkillID.level)
        {
            return num;
        }
        // Only equipment slots count; magic items sit in magicItems and add nothing here, while a
        // shield in a slot does.
        for (int i = 0; i < EquipSlots.Length; i++)
        {
            if (EquipSlots[i] != null && EquipSlots[i].skillLevels.ContainsKey(id))
            {
                num += EquipSlots[i].skillLevels[id];
            }
        }
        return num;
    }

    /// <summary>
    /// Items put on the hero here that the server does not know as used yet.
    /// </summary>
    internal List<Item> GetUsedItems()
    {
        List<Item> list = new List<Item>();
        foreach (Item it in AllItems())
        {
            // Contains drops the second appearance of an item that AllItems lists twice.
            if (it.PrimaryHolders() == ItemHolders.hero && !it.inUse && !list.Contains(it))
            {
                list.Add(it);
            }
        }
        return list;
    }

    /// <summary>
    /// Items the server knows as used that have been taken off the hero here.
    /// </summary>
    internal List<Item> GetTakenOffItems()
    {
        List<Item> list = new List<Item>();
        // Only bag items are checked.
        foreach (Item it in GetAllItems(ItemContainer.bag))
        {
            if (it.inUse && it.PrimaryHolders() != ItemHolders.hero)
            {
                list.Add(it);
            }
        }
        return list;
    }

    /// <summary>
    /// Remembers where an item was before the player moves it, so ResetChanges can put it back.
    /// Only the first move of an item is remembered.
    /// </summary>
    internal void RegisterMovedItem(Item it)
    {
        // The first state wins: a later move of the same item keeps its original holders.
        if (it != null && !movedItems.ContainsKey(it))
        {
            movedItems.Add(it, new ItemHolders[] { it.PrimaryHolders(), it.SecondaryHolders() });
        }
    }

    internal void ReserveItem(Item it)
    {
        RegisterMovedItem(it);
    }

    /// <summary>
    /// Undoes the moves of the screen: each remembered item gets its holders back, and the
    /// discount held for confirmation is dropped.
    /// </summary>
    internal void ResetChanges()
    {
        foreach (KeyValuePair<Item, ItemHolders[]> moved in movedItems)
        {
            // Only the holders go back; the items stay in whatever slots or lists they now occupy.
            moved.Key.PrimaryHolders(moved.Value[0]);
            moved.Key.SecondaryHolders(moved.Value[1]);
        }
        movedItems.Clear();
        // m_TempDiscount is just dropped; the applied discount is not touched.
        m_TempDiscount = null;
        Refresh();
    }

    /// <summary>
    /// A boost with the same key replaces the one there. sort keeps the list in order at once;
    /// loading passes false and sorts once at the end.
    /// </summary>
    internal void AddBoost(Item it, bool sort)
    {
        // The same object again does nothing and raises no event.
        if (boostItems.Contains(it))
        {
            return;
        }
        // Each replaced boost is reported as taken off before the new one is reported.
        RemoveBoosts(x => x.key == it.key);
        boostItems.Add(it);
        if (sort)
        {
            SortBoosts();
        }
        if (equipChanged != null)
        {
            equipChanged(it, null);
        }
    }

    internal void SortBoosts()
    {
        // Ordinal order by key, so the result does not depend on culture.
        boostItems.Sort((a, b) => string.CompareOrdinal(a.key, b.key));
    }

    internal List<Item> GetBoostItems()
    {
        // A copy: callers can change it without touching the boosts.
        return new List<Item>(boostItems);
    }

    internal void RemoveBoostByKey(string key)
    {
        RemoveBoosts(x => x.key == key);
    }

    /// <summary>
    /// Each boost taken off is reported to the equipment listeners, which drop its bonus.
    /// </summary>
    private void RemoveBoosts(Predicate<Item> match)
    {
        // Found before removal so that each removed boost is reported after the list no longer
        // holds it.
        List<Item> removed = boostItems.FindAll(match);
        boostItems.RemoveAll(match);
        foreach (Item it in removed)
        {
            if (equipChanged != null)
            {
                equipChanged(null, new ItemEventArgs(it));
            }
        }
    }

    internal bool HasBoost(string key)
    {
        return boostItems.Exists(x => x.key == key);
    }

    internal bool TestBoostIsAlreadyUsed(string key)
    {
        return HasBoost(key);
    }

    /// <summary>
    /// A boost of this key that has not run out yet.
    /// </summary>
    internal bool IsBoostActive(string key)
    {
        return boostItems.Exists(x => x.key == key && !IsExpired(x));
    }

    /// <summary>
    /// Static, for the own hero: whether a boost of this key works on the hero now.
    /// </summary>
    internal static bool IsItemEquipped(string key)
    {
        return World.GetCharacter() != null && World.GetCharacter().GetItemBag().IsBoostActive(key);
    }

    /// <summary>
    /// Whether a boost of this key adds flat amounts (its bonus list) rather than percents of the
    /// base skills, as the hero's or the bag's item of that key shows. An unknown key is flat.
    /// </summary>
    internal static bool IsFlatBonusItem(string key)
    {
        if (World.GetCharacter() != null)
        {
            foreach (Item it in World.GetCharacter().GetItemBag().AllItems())
            {
                if (it.key == key)
                {
                    // The first item with the key decides; one with percent bonuses is not flat.
                    return it.skillBonusPercents.Count == 0;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// What works on the hero besides the equipment: boosts, magic potions and shields.
    /// </summary>
    internal List<Item> GetBoosters()
    {
        List<Item> list = GetBoostItems();
        list.AddRange(magicItems.Values);
        list.AddRange(shieldItems);
        return list;
    }

    /// <summary>
    /// The boosters, the potions on the hero and the applied discount.
    /// </summary>
    internal List<Item> GetBoostsAndResources()
    {
        List<Item> list = GetBoosters();
        list.AddRange(potionItems);
        if (appliedDiscount != null)
        {
            list.Add(appliedDiscount);
        }
        return list;
    }

    internal List<Item> GetDressedBoosts()
    {
        return GetBoostItems();
    }

    /// <summary>
    /// The boosters that run on a timer and have time left, for the timer list.
    /// </summary>
    internal List<Item> GetActiveItems()
    {
        // Only items with a time limit; permanent ones (activeTillTime 0) are left out.
        return GetBoosters().FindAll(x => x.activeTillTime != 0 && !IsExpired(x));
    }

    /// <summary>
    /// The applied alchemy discount (magic book) while its time runs, or null.
    /// </summary>
    internal Item OutdatedAli
    {
        get
        {
            if (appliedDiscount != null && appliedDiscount.activeTillTime != 0 && !IsExpired(appliedDiscount))
            {
                return appliedDiscount;
            }
            return null;
        }
    }

    /// <summary>
    /// Ingredients and essences of the bag that are blocked for a time.
    /// </summary>
    internal List<Item> GetOutdatedIngres()
    {
        return GetAllItems(ItemContainer.bag).FindAll(x => (x.placeHolder == EPlaceHolder.ingredient || x.placeHolder == EPlaceHolder.essence) && (x.blockEndTime != 0 || x.unblockTime != 0));
    }

    /// <summary>
    /// Run from time to time: boosts and potions in use whose time has run out leave the hero, and
    /// the discounts are checked the same way.
    /// </summary>
    internal void UpdateItems()
    {
        // Boosts leave through RemoveBoosts and are reported one by one; potions are removed
        // without an event.
        RemoveBoosts(x => IsExpired(x));
        potionItems.RemoveAll(x => IsExpired(x));
        RefreshDiscounts();
    }

    /// <summary>
    /// A potion in use on the hero. Magic potions and shields also take their place among the
    /// magic and shield items.
    /// </summary>
    internal void AddPotion(Item it)
    {
        // A shield lands in three places: its equipment slot and shieldItems through SetItemAt,
        // then potionItems. A magic potion lands only in magicItems.
        if (it.IsMagic() || it.IsShield())
        {
            SetItemAt(it, ItemContainer.equip, (int)it.placeHolder - 1);
        }
        if (!it.IsMagic())
        {
            potionItems.Add(it);
        }
    }

    /// <summary>
    /// The reverse of RemovePotions: for each key, that many potions of the key go back into free
    /// bag slots, copied from an item of that key that the inventory knows.
    /// </summary>
    internal void AddPotions(Dictionary<string, int> dic)
    {
        foreach (KeyValuePair<string, int> keyValuePair in dic)
        {
            // The template comes from the loaded items first, then from anything the inventory
            // holds; a key with no template is skipped.
            Item template = LoadedItems.Find(x => x.key == keyValuePair.Key);
            if (template == null)
            {
                template = AllItems().Find(x => x.key == keyValuePair.Key);
            }
            if (template == null)
            {
                continue;
            }
            for (int j = 0; j < keyValuePair.Value; j++)
            {
                // Each copy is a Clone of the template placed in the template's half within
                // capacity; when that half is full, the rest of that key is dropped.
                int idx = FindFreeSlot(BagCapacity(), template);
                if (idx == -1)
                {
                    break;
                }
                // Slots are written directly, so bagChanged is raised only once, after every key.
                BagSlots[idx] = template.Clone();
            }
        }
        if (bagChanged != null)
        {
            bagChanged(null, null);
        }
    }

    /// <summary>
    /// A potion of this key is already working on the hero (a magic potion, a shield or another
    /// potion in use).
    /// </summary>
    internal bool HasPotion(string key)
    {
        return magicItems.ContainsKey(key) || potionItems.Exists(x => x.key == key) || shieldItems.Exists(x => x.key == key);
    }

    internal bool TestItemIsAlreadyUsed(string key)
    {
        return HasPotion(key);
    }

    private static bool IsDrinkable(string key)
    {
        EPlaceHolder placeHolder = Item.GetPlaceHolder(key);
        return placeHolder == EPlaceHolder.potions || placeHolder == EPlaceHolder.potion_against_bosses;
    }

    /// <summary>
    /// A gift with the same id replaces the one there.
    /// </summary>
    internal void AddGift(Item it)
    {
        giftItems.RemoveAll(x => SameItem(x, it));
        giftItems.Add(it);
    }

    internal List<Item> GetGifts()
    {
        return new List<Item>(giftItems);
    }

    /// <summary>
    /// The newest gift, the one the gift box shows, or null.
    /// </summary>
    internal Item GetGift()
    {
        Item gift = null;
        foreach (Item it in giftItems)
        {
            // Strictly newer wins, so among gifts with the same createdAt the first in the list
            // stays.
            if (gift == null || it.createdAt > gift.createdAt)
            {
                gift = it;
            }
        }
        return gift;
    }

    /// <summary>
    /// Replaces the gifts with the server list (each entry an item, or a map holding it under
    /// "user_item"); a null list leaves none. The gift listeners are told whether the number of gifts
    /// changed (a bool), then ev is called.
    /// </summary>
    internal void SetGifts(System.Collections.ArrayList list, EventHandler ev)
    {
        int before = giftItems.Count;
        giftItems.Clear();
        if (list != null)
        {
            foreach (object current in list)
            {
                Dictionary<string, object> dictionary = current as Dictionary<string, object>;
                if (dictionary == null)
                {
                    continue;
                }
                if (dictionary.ContainsKey("user_item"))
                {
                    dictionary = (Dictionary<string, object>)dictionary["user_item"];
                }
                Item item = Item.FromJson(dictionary);
                if (item != null)
                {
                    giftItems.Add(item);
                }
            }
        }
        if (giftsChanged != null)
        {
            // Example: three gifts replaced by three others report false; two replaced by three
            // report true.
            giftsChanged(giftItems.Count != before, null);
        }
        if (ev != null)
        {
            ev(this, null);
        }
    }

    internal void UpdateGifts(System.Collections.ArrayList list, EventHandler ev)
    {
        SetGifts(list, ev);
    }

    /// <summary>
    /// A discount in use from the server list. The one dropped by Clear comes back without a price
    /// reload; any other one goes through AppliedDiscount, which reloads the prices.
    /// </summary>
    internal void AddDiscount(Item it)
    {
        // Only the first discount after Clear can come back quietly, since clearedDiscountId is
        // reset either way.
        if (clearedDiscountId != null && it.id == clearedDiscountId)
        {
            appliedDiscount = it;
        }
        else
        {
            AppliedDiscount = it;
        }
        clearedDiscountId = null;
    }

    internal Item GetDiscountItem()
    {
        return AppliedDiscount;
    }

    /// <summary>
    /// A discount whose time has run out is dropped; dropping the applied one reloads the prices and
    /// then tells the discount listeners.
    /// </summary>
    internal void RefreshDiscounts()
    {
        if (m_TempDiscount != null && IsExpired(m_TempDiscount))
        {
            m_TempDiscount = null;
        }
        // Going through the property queues the price reload; m_TempDiscount above is just
        // dropped.
        if (AppliedDiscount != null && IsExpired(AppliedDiscount))
        {
            AppliedDiscount = null;
        }
    }

    /// <summary>
    /// Six equipment slots; a slot index is the place value minus one.
    /// </summary>
    internal Item[] EquipSlots;
    /// <summary>
    /// The lower half holds ordinary items, the upper boosts and potions; each half is used up to
    /// the bag capacity.
    /// </summary>
    internal Item[] BagSlots;
    internal List<Item> LoadedItems;
    /// <summary>
    /// Magic items on the hero, one per key.
    /// </summary>
    private Dictionary<string, Item> magicItems;
    private List<Item> shieldItems;
    /// <summary>
    /// Backing field of AppliedDiscount; Clear and AddDiscount set it directly to skip the price
    /// reload.
    /// </summary>
    private Item appliedDiscount;
    /// <summary>
    /// A discount held until it is confirmed; ResetChanges and RefreshDiscounts drop it.
    /// </summary>
    public Item m_TempDiscount;
    private CharacterInfo characterInfo;
    internal List<InventoryHandler> InventoryHandlers;
    private static EventHandler itemInitialized;
    /// <summary>
    /// Static: raised after a confirmed titled request, before the request's own callback.
    /// </summary>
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
    private List<Item> boostItems = new List<Item>();
    private List<Item> potionItems = new List<Item>();
    private List<Item> giftItems = new List<Item>();
    /// <summary>
    /// The holders each moved item had before its first move, read back by ResetChanges.
    /// </summary>
    private Dictionary<Item, ItemHolders[]> movedItems = new Dictionary<Item, ItemHolders[]>();
    /// <summary>
    /// Id of the discount dropped by the last Clear, or null.
    /// </summary>
    private string clearedDiscountId;
    private EventHandler discountChanged;
    private EventHandler giftsChanged;
}
