/*
 * Keeps a static, process-wide catalogue of merchant items fetched from the server, grouped by
 * inventory category and, for gift items, indexed by key. RequestItems queues a full-catalogue
 * packet whose reply, OnItemListReceived, wipes both maps and rebuilds them. RequestCategory
 * stores the category name and queues a narrower packet whose reply, OnItemListRefreshed, merges
 * new data into the existing lists. Both reply handlers raise the one-shot LoadCompleted callback
 * and then the refreshed subscribers. Instance methods only read or pad the shared category lists,
 * so every Merchant object sees the same data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

class Merchant
{
    internal const int MaxSlotCount = 30;

    internal Item SelectedItem;

    /// <summary>
    /// Lists may hold null entries, which act as empty slots; FindFreeSlot reuses or creates them.
    /// </summary>
    internal static Dictionary<InventoryCategory, List<Item>> ItemsByCategory = new Dictionary<InventoryCategory, List<Item>>();

    /// <summary>
    /// Filled only with gift items during a full load; the first item seen for a key is kept.
    /// </summary>
    internal static Dictionary<string, Item> ItemsById = new Dictionary<string, Item>();

    CharacterInfo characterInfo = null;

    /// <summary>
    /// One-shot callback: each reply handler invokes it once and then sets it to null.
    /// </summary>
    internal static EventHandler LoadCompleted = null;

    List<Item> items;

    /// <summary>
    /// Set just before a category request is queued and read by OnItemListRefreshed, which resets
    /// it to empty when it finishes.
    /// </summary>
    private static string requestedCategory = string.Empty;

    private static EventHandler refreshed = null;

    public Merchant()
    {
        items = new List<Item>();
    }

    /// <summary>
    /// Subscribers are raised at the end of both reply handlers, after the maps are updated.
    /// </summary>
    internal static void AddRefreshed(EventHandler value)
    {
        refreshed += value;
    }

    internal static void RemoveRefreshed(EventHandler value)
    {
        refreshed -= value;
    }

    /// <summary>
    /// Calls both holder methods with the merchant value on every item in every category list.
    /// </summary>
    internal static void RefreshItemHolders()
    {
        foreach (KeyValuePair<InventoryCategory, List<Item>> kvp in ItemsByCategory)
        {
            foreach (Item item in kvp.Value)
            {
                item.PrimaryHolders(ItemHolders.merchant);
                item.SecondaryHolders(ItemHolders.merchant);
            }
        }
    }

    internal static void ClearAll()
    {
        ItemsByCategory.Clear();
        ItemsById.Clear();
    }

    internal static void RequestCategory(string category)
    {
        SendCategoryRequest(category);
    }

    /// <summary>
    /// requestedCategory is stored before queuing so the reply handler can tell which category was
    /// asked for.
    /// </summary>
    private static void SendCategoryRequest(string category)
    {
        Packet packet = new MerchantItemsPacket(category);
        requestedCategory = category;
        ServerHandler.QueuePacket(packet, OnItemListRefreshed);
    }

    /// <summary>
    /// The category must already be a key in ItemsByCategory. Returns the first null slot, or
    /// appends one: for [a, null, b] it returns 1; for [a, b] it appends null and returns 2.
    /// </summary>
    internal int FindFreeSlot(InventoryCategory fltr)
    {
        for (int i = 0; i < ItemsByCategory[fltr].Count; i++)
        {
            if (ItemsByCategory[fltr][i] == null)
            {
                return i;
            }
        }

        ItemsByCategory[fltr].Add(null);
        return ItemsByCategory[fltr].Count - 1;
    }

    private void OnMerchantScreenRefresh(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        ScreenBase screenBase = World.GetCurrentScreenBase();

        if (screenBase is MerchantScreen)
        {
            MerchantScreen outpostMarketplace = (MerchantScreen)screenBase;
        }
    }

    /// <summary>
    /// Starting at int.MinValue lets any real count win; the result is then raised to at least 5.
    /// Counts 3 and 8 give 8, counts 2 and 4 give 5, and an empty map also gives 5.
    /// </summary>
    internal int GetLargestCategorySize()
    {
        int num = int.MinValue;

        foreach (KeyValuePair<InventoryCategory, List<Item>> kvp in ItemsByCategory)
        {
            num = (num < kvp.Value.Count) ? kvp.Value.Count : num;
        }

        int num2 = 5;
        if (num < num2)
        {
            num = num2;
        }

        return num;
    }

    /// <summary>
    /// The reply is expected as an ArrayList of dictionaries whose values are ArrayLists of item
    /// dictionaries; any other sender is ignored without clearing anything.
    /// </summary>
    internal static void OnItemListReceived(object sender, EventArgs e)
    {
        if (sender == null)
        {
            return;
        }
        if (!(sender is ArrayList))
        {
            return;
        }
        // The clear happens only after the type checks, so a malformed reply leaves the old
        // catalogue in place.
        Merchant.ClearAll();
        ArrayList arrayList = (ArrayList)sender;
        if (arrayList != null)
        {
            for (int i = 0; i < arrayList.Count; i++)
            {
                Dictionary<string, object> dictionary = (Dictionary<string, object>)arrayList[i];
                using (Dictionary<string, object>.Enumerator enumerator = dictionary.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<string, object> keyValuePair = enumerator.Current;
                        ArrayList arrayList2 = (ArrayList)keyValuePair.Value;
                        for (int j = 0; j < arrayList2.Count; j++)
                        {
                            Item item = Item.FromJson((Dictionary<string, object>)arrayList2[j]);
                            if (item == null)
                            {
                                // Entries that Item.FromJson turns into null are skipped rather
                                // than stored as empty slots.
                                continue;
                            }
                            if (item.isGift)
                            {
                                if (!Merchant.ItemsById.ContainsKey(item.key))
                                {
                                    Merchant.ItemsById.Add(item.key, item);
                                }
                            }
                            // Every item, gift or not, is appended to its category list in reply
                            // order.
                            InventoryCategory item2 = Item.GetCategory(item);
                            if (!Merchant.ItemsByCategory.ContainsKey(item2))
                            {
                                Merchant.ItemsByCategory.Add(item2, new List<Item>());
                            }
                            Merchant.ItemsByCategory[item2].Add(item);
                        }
                    }
                }
            }
        }

        // LoadCompleted is cleared after it fires, so a later reply will not call the same handler
        // again.
        if (LoadCompleted != null)
        {
            LoadCompleted(null, null);
            LoadCompleted = null;
        }

        if (Merchant.refreshed != null)
        {
            Merchant.refreshed(null, null);
        }
    }

    /// <summary>
    /// Unlike a full load, this merges data: existing categories keep their slot layout and only
    /// matching items are swapped.
    /// </summary>
    internal static void OnItemListRefreshed(object sender, EventArgs e)
    {
        if (sender == null)
        {
            return;
        }
        if (!(sender is ArrayList))
        {
            return;
        }
        if (Merchant.ItemsByCategory == null)
        {
            return;
        }
        ArrayList arrayList = (ArrayList)sender;
        if (arrayList != null)
        {
            if (!string.IsNullOrEmpty(Merchant.requestedCategory))
            {
                // If the stored name does not parse as an InventoryCategory, the exception is
                // swallowed and the value stays at count, so only an existing count entry would be
                // emptied.
                InventoryCategory fltrLocal = InventoryCategory.count;
                try
                {
                    fltrLocal = (InventoryCategory)((int)Enum.Parse(typeof(InventoryCategory), Merchant.requestedCategory));
                }
                catch
                {
                }
                if (Merchant.ItemsByCategory.ContainsKey(fltrLocal))
                {
                    Merchant.ItemsByCategory[fltrLocal] = new List<Item>();
                }
            }
            // The reply is first grouped into a temporary map so the merge below compares whole
            // categories.
            Dictionary<InventoryCategory, List<Item>> dictionary2 = new Dictionary<InventoryCategory, List<Item>>();
            for (int i = 0; i < arrayList.Count; i++)
            {
                Dictionary<string, object> dictionary = (Dictionary<string, object>)arrayList[i];
                using (Dictionary<string, object>.Enumerator enumerator = dictionary.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<string, object> keyValuePair = enumerator.Current;
                        ArrayList arrayList2 = (ArrayList)keyValuePair.Value;
                        for (int j = 0; j < arrayList2.Count; j++)
                        {
                            Item item = Item.FromJson((Dictionary<string, object>)arrayList2[j]);
                            if (item == null)
                            {
                                continue;
                            }
                            InventoryCategory item2 = Item.GetCategory(item);
                            if (!dictionary2.ContainsKey(item2))
                            {
                                dictionary2.Add(item2, new List<Item>());
                            }
                            dictionary2[item2].Add(item);
                        }
                    }
                }
            }
            using (Dictionary<InventoryCategory, List<Item>>.Enumerator enumerator2 = dictionary2.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    KeyValuePair<InventoryCategory, List<Item>> kvp = enumerator2.Current;
                    InventoryCategory key = kvp.Key;
                    // For a known category, each non-null slot is replaced by the reply item with
                    // the same key; items in the reply whose key is not already in a slot are not
                    // added.
                    if (Merchant.ItemsByCategory.ContainsKey(key))
                    {
                        for (int k = 0; k < Merchant.ItemsByCategory[key].Count; k++)
                        {
                            if (Merchant.ItemsByCategory[key][k] != null)
                            {
                                for (int l = 0; l < kvp.Value.Count; l++)
                                {
                                    if (Merchant.ItemsByCategory[key][k].key == kvp.Value[l].key)
                                    {
                                        Merchant.ItemsByCategory[key][k] = kvp.Value[l];
                                        // Setting l to the count ends the inner search after the
                                        // first match.
                                        l = kvp.Value.Count;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A category absent locally takes the reply's list as is.
                        Merchant.ItemsByCategory.Add(key, kvp.Value);
                    }
                }
            }
        }
        if (LoadCompleted != null)
        {
            LoadCompleted(null, null);
            LoadCompleted = null;
        }
        if (Merchant.refreshed != null)
        {
            // The sender passed here is the boxed InventoryCategory.special value, not null as
            // after a full load.
            Merchant.refreshed(InventoryCategory.special, null);
        }
        Merchant.requestedCategory = string.Empty;
    }
    
    /// <summary>
    /// Replaces any LoadCompleted handler still pending from an earlier request.
    /// </summary>
    internal static void RequestItems(EventHandler evnt)
    {
        LoadCompleted = evnt;

        Packet packet = new MerchantItemsPacket();
        ServerHandler.QueuePacket(packet, OnItemListReceived);
    }

    private static bool IsAvailable()
    {
        return true;
    }

    private static void HandleEvent(EventHandler e)
    {
    }

    /// <summary>
    /// Returns the stored list itself, so changes by the caller affect the shared catalogue; a
    /// missing category yields a new empty list that is not stored.
    /// </summary>
    internal List<Item> GetItems(InventoryCategory fltr, bool from_cache)
    {
        from_cache = false;

        if (!ItemsByCategory.ContainsKey(fltr))
        {
            return new List<Item>();
        }

        return ItemsByCategory[fltr];
    }

    /// <summary>
    /// Returns null for a negative index, an unknown category, an index past the end, or an empty
    /// slot.
    /// </summary>
    internal Item GetItemAt(int idx, InventoryCategory fltr)
    {
        if (idx < 0)
        {
            return null;
        }

        if (!ItemsByCategory.ContainsKey(fltr))
        {
            return null;
        }

        if (ItemsByCategory[fltr].Count > idx)
        {
            return ItemsByCategory[fltr][idx];
        }

        return null;
    }
}
