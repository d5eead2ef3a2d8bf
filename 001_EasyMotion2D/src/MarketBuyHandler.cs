/*
 * Runs the market's buy tab. It keeps a static catalogue of market items for each currency and
 * fills the market grid from the list that matches the gold and shrooms checkboxes. It shows the
 * selected item's price and sends buy and refresh requests to the server. Server data reaches the
 * lists through ApplyMarketResponse, and MergeWithDefaults then lays those entries over nine fixed
 * placeholder ingredients, so only those keys reach the grid. A refresh locks the UI until the
 * market index arrives, then disables refreshing for RefreshInterval seconds while Update counts
 * down on a progress bar. A purchase runs: click checks, confirmation dialog, MarketBuyPacket,
 * then OnBuyResponse reloads the market and requests the hero's items.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MarketBuyHandler :
    MonoBehaviour
{


    #region SERIALIZABLE FIELDS

    /// <summary>
    /// Update re-enables refreshing once refreshTimer passes this value, and the countdown bar uses
    /// its integer value as its maximum.
    /// </summary>
    const float RefreshInterval = 120f; // refresh time 120 sek

    [SerializeField]
    private Transform m_EmptyBuy;
    [SerializeField]
    private Transform m_SelectedItem,
        m_ItemDesc;
    [SerializeField]
    private UILabel m_LowestPrice;
    [SerializeField]
    private UIDisableObject m_DisElements;

    /// <summary>
    /// Start and RefreshMarketSlots pick the shrooms list only when shrooms is checked and gold is
    /// not; any other combination shows gold. ShowPrice instead reads only m_ChkGold: checked means
    /// the gold column, unchecked means the shrooms column.
    /// </summary>
    [SerializeField]
    private UICheckbox m_ChkGold, m_ChkShroo;
    [SerializeField]
    private UIButtonColored m_RefreshButton, m_BuyButton;

    [SerializeField]
    private UIProgressBarColored m_Progress;

    #endregion




    public InventoryHandler MarketInv;
    public RootInventoryHandler RootHeroInventory;

    /// <summary>
    /// Seconds since the last market load or the last re-enable; Update advances it every frame.
    /// </summary>
    private float refreshTimer = 0f;
    /// <summary>
    /// Gates OnRefreshClick; OnMarketIndexLoaded clears it and Update sets it again after
    /// RefreshInterval.
    /// </summary>
    private bool canRefresh = true;
    /// <summary>
    /// Holds the shroom price of a confirmed purchase until OnBuyResponse reports success to
    /// analytics; OnBuyError and a gold purchase leave it at 0.
    /// </summary>
    private int spentShrooms = 0;

    /* SERVER REQUEST RESULT */
    public static event EventHandler m_UpdateEvnts;
    /// <summary>
    /// Raises m_UpdateEvnts with a null sender and null args; MarketHandler subscribes its
    /// OnSlotsChanged in Start, so raising this rebuilds the hero bag grid.
    /// </summary>
    public static void UpdateEvnts()
    {
        if (m_UpdateEvnts != null)
        {
            m_UpdateEvnts.Invoke(null, null);
        }
    }

    /// <summary>
    /// Static, so the lists are shared by every instance and survive the handler being destroyed;
    /// each list is replaced, not edited, by ApplyMarketResponse and MergeWithDefaults.
    /// </summary>
    internal static Dictionary<Ecurrency, List<ValueItem>>
        ItemsByCurrency = new Dictionary<Ecurrency, List<ValueItem>>();

    void Start()
    {
        // Both keys must exist before MergeWithDefaults and ApplyMarketResponse index them,
        // because the Dictionary indexer throws KeyNotFoundException on a missing key.
        if (!ItemsByCurrency.ContainsKey(Ecurrency.gold))
        {
            ItemsByCurrency.Add(Ecurrency.gold, new List<ValueItem>());
        }

        if (!ItemsByCurrency.ContainsKey(Ecurrency.shrooms))
        {
            ItemsByCurrency.Add(Ecurrency.shrooms, new List<ValueItem>());
        }

        m_DisElements = m_SelectedItem.GetComponent<UIDisableObject>();

        // Merging before the first fill lets the grid show the nine placeholders before any server
        // answer arrives.
        MergeWithDefaults();

        Ecurrency curr = Ecurrency.gold;
        if (!m_ChkGold.isChecked && m_ChkShroo.isChecked)
        {
            curr = Ecurrency.shrooms;
        }
        Inventory.FillSlots(MarketInv.transform, ItemsByCurrency[curr]);

        SelectFirst();

        // canRefresh starts true, so this first call always queues a market index request.
        OnRefreshClick();

        // This only sets canRefresh back to true; the refresh lock is applied later, when
        // OnMarketIndexLoaded runs on the response.
        EnableRefresh();
    }

    private void EnableRefresh()
    {
        canRefresh = true;
    }

    /// <summary>
    /// Re-merges both lists with the defaults and refills the grid; the MarketInv check lets it run
    /// on a handler with no grid assigned.
    /// </summary>
    private void RefreshMarketSlots()
    {
        MergeWithDefaults();

        if (MarketInv != null)
        {
            Ecurrency curr = Ecurrency.gold;
            if (m_ChkShroo.isChecked && !m_ChkGold.isChecked)
            {
                curr = Ecurrency.shrooms;
            }
            Inventory.FillSlots(MarketInv.transform, ItemsByCurrency[curr]);
        }

    }


    /// <summary>
    /// Takes either a full response dictionary with vars.market or a bare market ArrayList, as
    /// OnBuyResponse passes. Both lists are cleared first, so a null sender, a ServerResponse or
    /// vars without "market" leave them empty. Each entry's "item" dictionary becomes a ValueItem.
    /// A positive prices[0] puts it in the gold list and a positive prices[1] in the shrooms list.
    /// For example, prices {50, 0} lands in gold only, {50, 10} in both, and {0, 0} in neither. The
    /// second parameter is not read.
    /// </summary>
    internal static void ApplyMarketResponse(object sender, EventArgs e)
    {
        ItemsByCurrency[Ecurrency.gold].Clear();
        ItemsByCurrency[Ecurrency.shrooms].Clear();

        if (sender == null)
            return;

        if (sender is ServerResponse)
            return;

        if (!(sender is ArrayList))
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)sender;

            if (dict.ContainsKey("vars"))
            {
                dict = (Dictionary<string, object>)dict["vars"];

                if (dict.ContainsKey("market"))
                {
                    SlotHandler.DeselectAll();
                    sender = (ArrayList)dict["market"];
                }
                else
                {
                    ItemsByCurrency[Ecurrency.gold].Clear();
                    ItemsByCurrency[Ecurrency.shrooms].Clear();

                    return;
                }
            }
        }

        List<ValueItem> gold_list = new List<ValueItem>();
        List<ValueItem> shrooms_list = new List<ValueItem>();

        ArrayList arr = (ArrayList)sender;
        for (int i = 0; i < arr.Count; i++)
        {
            Dictionary<string, object> item_dic = (Dictionary<string, object>)arr[i];

            Item item = Item.FromJson((Dictionary<string, object>)item_dic["item"]);

            ValueItem value = new ValueItem();
            value.m_item = item;
            // The start holder comes from SecondaryHolders and the current holder from
            // PrimaryHolders, the same pairing MarketHandler.InitHeroItems uses.
            value.m_StartHolder = item.SecondaryHolders();
            value.m_CurrentHolder = item.PrimaryHolders();

            // Column 0 is the gold price and column 1 the shroom price, matching the GetGold and
            // GetShrooms comparisons in OnBuyClick.
            if (item.prices[0] > 0)
            {
                gold_list.Add(value);
            }

            if (item.prices[1] > 0)
            {
                shrooms_list.Add(value);
            }
        }

        if (!ItemsByCurrency.ContainsKey(Ecurrency.gold))
        {
            ItemsByCurrency.Add(Ecurrency.gold, gold_list);
        }
        else
        {
            ItemsByCurrency[Ecurrency.gold] = gold_list;
        }

        if (!ItemsByCurrency.ContainsKey(Ecurrency.shrooms))
        {
            ItemsByCurrency.Add(Ecurrency.shrooms, shrooms_list);
        }
        else
        {
            ItemsByCurrency[Ecurrency.shrooms] = shrooms_list;
        }
    }


    /// <summary>
    /// For each currency it maps the current entries by item key, builds a fresh default list of
    /// nine placeholders, and swaps in the current Item wherever the keys match. The default
    /// entry's holders are kept. The result is always the nine defaults in fixed order, so server
    /// items with other keys are dropped. For example, a gold list holding i_003 priced 40 yields
    /// slot 3 with that priced item and eight bare placeholders. Keys must be unique within a list,
    /// since Dictionary.Add throws on a duplicate. Running it again on a merged list gives the same
    /// items.
    /// </summary>
    private void MergeWithDefaults()
    {
        Dictionary<string, ValueItem> dic = new Dictionary<string, ValueItem>();

        foreach (ValueItem v in ItemsByCurrency[Ecurrency.gold])
        {
            dic.Add(v.m_item.key, v);
        }

        List<ValueItem> items = CreateDefaultItems();

        for (int i = 0; i < items.Count; i++)
        {
            if (dic.ContainsKey(items[i].m_item.key))
            {
                // Copying out, changing and storing back keeps the new m_item even if ValueItem is
                // a value type.
                ValueItem merged = items[i];
                merged.m_item = dic[items[i].m_item.key].m_item;
                items[i] = merged;
            }
        }

        ItemsByCurrency[Ecurrency.gold] = items;

        dic = new Dictionary<string, ValueItem>();

        foreach (ValueItem v in ItemsByCurrency[Ecurrency.shrooms])
        {
            dic.Add(v.m_item.key, v);
        }

        items = CreateDefaultItems();

        for (int i = 0; i < items.Count; i++)
        {
            if (dic.ContainsKey(items[i].m_item.key))
            {
                ValueItem merged = items[i];
                merged.m_item = dic[items[i].m_item.key].m_item;
                items[i] = merged;
            }
        }

        ItemsByCurrency[Ecurrency.shrooms] = items;
    }



    /// <summary>
    /// With show true, the empty-buy panel is visible, the description and price label are hidden,
    /// and the selected-item elements are disabled; false reverses each. The price text is cleared
    /// either way and only ShowPrice refills it.
    /// </summary>
    private void ShowEmptyState(bool show)
    {
        m_DisElements.DisableElements(show);

        TransformTools.SetActiveRecursively(m_EmptyBuy.gameObject, show);
        TransformTools.SetActiveRecursively(m_ItemDesc.gameObject, !show);


        m_LowestPrice.text = string.Empty;
        TransformTools.SetActiveRecursively(m_LowestPrice.gameObject, !show);

    }

    /// <summary>
    /// Reached from SelectFirst and, by SendMessage, from MarketHandler.ShowItemDescription. It
    /// leaves the empty state, sends the item to whatever SetItem receiver sits on m_SelectedItem
    /// (such as MarketBuySelectedItemHandler), and prices it.
    /// </summary>
    private void SelectItem(ItemHandler it)
    {
        ShowEmptyState(false);

        m_SelectedItem.SendMessage("SetItem", it.item);

        ShowPrice(it.item);
    }


    /// <summary>
    /// Fills only one column of a three-slot cost array for CostFormatter: column 0 when gold is
    /// checked, otherwise column 1. A zero in that column shows text 1889 instead of a price and
    /// disables the buy button. For example, prices {0, 15} with gold checked disables buying;
    /// unchecking gold gives costs {0, 15, 0} and enables it.
    /// </summary>
    private void ShowPrice(Item item)
    {

        int[] costs = new int[3];

        bool isEnabled = true;
        if (m_ChkGold.isChecked)
        {
            costs[0] = item.prices[0];
            isEnabled = costs[0] != 0;
        }
        else
        {
            costs[1] = item.prices[1];
            isEnabled = costs[1] != 0;
        }

        string price = CostFormatter.Format(costs);
        // Locale text 1668 carries an &item_name token, replaced by the item title wrapped in
        // label colour markup.
        string item_name_desc = Locale.GetText(1668).Replace("&item_name", "[feb7b5]" + item.BuildTitle() + "[-]");

        if (isEnabled)
        {
            m_LowestPrice.text = item_name_desc +
            "\n " + price;
        }
        else
        {
            m_LowestPrice.text = Locale.GetText(1889);
        }

        m_BuyButton.IsEnable = isEnabled;
    }

    /// <summary>
    /// OnEnable runs on every activation, including before the first Start, so the panel starts
    /// empty until SelectFirst picks an item.
    /// </summary>
    void OnEnable()
    {
        ShowEmptyState(true);
    }

    /// <summary>
    /// Needs a selected slot holding an item. Both balances are checked against both price columns
    /// whichever currency is checked. The checked currency only decides which shortfall dialog
    /// appears first: ItemNeeded for gold, ItemMissing for shrooms. A full bag shows dialog 48;
    /// otherwise confirmation dialog 231 names the item, and OnBuyConfirmed handles the answer.
    /// </summary>
    private void OnBuyClick()
    {
        if (SlotHandler.selectedSlot != null &&
            SlotHandler.selectedSlot.GetItem() != null &&
            SlotHandler.selectedSlot.GetItem().item != null)
        {
            if (m_ChkGold.isChecked)
            {
                if (World.GetCharacter().GetGold() < SlotHandler.selectedSlot.GetItem().item.prices[0])
                {
                    World.ShowItemNeededDialog(SlotHandler.selectedSlot.GetItem().item.BuildTitle(), InboxMessageKind.ib_alch_dealer.ToString());
                    return;
                }

                if (World.GetCharacter().GetShrooms() < SlotHandler.selectedSlot.GetItem().item.prices[1])
                {
                    World.ShowItemMissingDialog(SlotHandler.selectedSlot.GetItem().item.BuildTitle(), InboxMessageKind.ib_alch_dealer.ToString());
                    return;
                }
            }
            else
            {
                if (World.GetCharacter().GetShrooms() < SlotHandler.selectedSlot.GetItem().item.prices[1])
                {
                    World.ShowItemMissingDialog(SlotHandler.selectedSlot.GetItem().item.BuildTitle(), InboxMessageKind.ib_alch_dealer.ToString());
                    return;
                }

                if (World.GetCharacter().GetGold() < SlotHandler.selectedSlot.GetItem().item.prices[0])
                {
                    World.ShowItemNeededDialog(SlotHandler.selectedSlot.GetItem().item.BuildTitle(), InboxMessageKind.ib_alch_dealer.ToString());
                    return;
                }
            }
            // The bag's slot count is passed to FindFreeSlot together with the item, and -1 from
            // it means no free slot.
            int id = World.GetCharacter().GetSlotCount(ItemHolders.bag);
            int index = World.GetCharacter().GetInventory().FindFreeSlot(id,
                SlotHandler.selectedSlot.GetItem().item);

            if (index == -1)
            {
                DialogManager.ShowDialogWindowNGUI(48);
                return;
            }

            Dictionary<string, string> texts = new Dictionary<string, string>();
            texts.Add("item", " \n [feb7b5]" + SlotHandler.selectedSlot.GetItem().item.BuildTitle() + "[-]");

            DialogManager.ShowDialogWindowNGUI(231, texts,
                new ButtonResultHandler(OnBuyConfirmed));
        }
    }


    /// <summary>
    /// Acts only on Yes with an item still selected. The shroom price is recorded for analytics
    /// only when the item has one and the shrooms box is checked. The buy packet carries the item
    /// id, and its response goes to OnBuyResponse. It returns true for every button.
    /// </summary>
    private bool OnBuyConfirmed(object sender, EButton e)
    {
        if (e == EButton.Yes && SlotHandler.selectedSlot != null &&
            SlotHandler.selectedSlot.GetItem() != null &&
            SlotHandler.selectedSlot.GetItem().item != null)
        {
            if (SlotHandler.selectedSlot.GetItem().item.prices[1] > 0 &&
                m_ChkShroo.isChecked)
            {
                spentShrooms = SlotHandler.selectedSlot.GetItem().item.prices[1];
            }
            else
            {
                spentShrooms = 0;
            }

            ServerHandler.QueuePacket(new MarketBuyPacket(SlotHandler.selectedSlot.GetItem().item.id),
                new EventHandler(OnBuyResponse));

        }
        return true;
    }

    /// <summary>
    /// Покупка предмета
    /// </summary>
    private void OnBuyError(object sender, EventArgs e)
    {
        // Unity's overloaded equality makes this true for a destroyed handler, so a late server
        // callback is ignored.
        if (this == null || sender == null)
        {
            return;
        }

        // Clearing here keeps a failed purchase out of the analytics report in OnBuyResponse.
        spentShrooms = 0;

        if (sender is ServerResponse)
        {
            ServerResponse zn = (ServerResponse)sender;

            if (zn != null)
            {
                // Error 13507 triggers a fresh market index load, which also restarts the refresh
                // lock through OnMarketIndexLoaded.
                if (zn.error == 13507)
                {
                    ServerHandler.QueuePacket(new MarketIndexPacket(),
                        new EventHandler(OnMarketIndexLoaded));
                }

                // Error 12009 shows the same dialog 48 that OnBuyClick shows when the bag has no
                // free slot.
                if (zn.error == 12009)
                {
                    DialogManager.ShowDialogWindowNGUI(48);
                }
            }
            return;
        }
    }

    /// <summary>
    /// Покупка предмета
    /// </summary>
    private void OnBuyResponse(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        // An errorID under vars is handed to ErrorResponseAction with OnBuyError as its callback.
        // Otherwise the selection is cleared. If user_item.user_item is present, the bought item
        // is parsed, dialog 246 shows its name, and any recorded shroom spend is reported once.
        // The market lists are then reloaded, and the hero's items are requested. SelectFirst runs
        // for any non-null response, error or not.
        if (sender != null)
        {
            Dictionary<string, object> arr = (Dictionary<string, object>)sender;
            if (arr.ContainsKey("vars"))
            {
                arr = (Dictionary<string, object>)arr["vars"];
                if (arr.ContainsKey("errorID"))
                {
                    new ErrorResponseAction(arr, new EventHandler(OnBuyError));
                    return;
                }
                else
                {
                    SlotHandler.DeselectAll();

                    if (arr.ContainsKey("user_item"))
                    {
                        Dictionary<string, object> user_item_dic = (Dictionary<string, object>)arr["user_item"];
                        if (user_item_dic.ContainsKey("user_item"))
                        {
                            user_item_dic = (Dictionary<string, object>)user_item_dic["user_item"];

                            Item item = Item.FromJson(user_item_dic);

                            Dictionary<string, string> texts = new Dictionary<string, string>();
                            texts.Add("name", item.BuildTooltipDefault(false, false, false).name);

                            DialogManager.ShowDialogWindowNGUI(246, texts, null);

                            if (spentShrooms > 0)
                            {
                                GoogleAnalytics.Instance.TrackEvent("Shrooms", "Pay", "Market", spentShrooms);
                                spentShrooms = 0;
                            }
                        }
                    }
                    if (arr.ContainsKey("market"))
                    {
                        ArrayList array = (ArrayList)arr["market"];

                        EventArgs args = array.Count > 0 ? 
                            new EmptyEventArgs() : e;

                        // Passing the bare ArrayList skips the dictionary unwrapping in
                        // ApplyMarketResponse, so it does not deselect again.
                        ApplyMarketResponse(array, args);
                        RefreshMarketSlots();

                    }
                    else
                    {
                        // A success response without "market" leaves both lists empty, and the
                        // refresh that follows shows only the bare placeholders.
                        ItemsByCurrency[Ecurrency.gold].Clear();
                        ItemsByCurrency[Ecurrency.shrooms].Clear();
                        RefreshMarketSlots();
                    }

                    // The answer only sets MarketHandler.m_NeedUpdateItems, so the hero bag is
                    // rebuilt the next time the sell tab is opened.
                    ServerHandler.QueuePacket(new CurrentItemsPacket(), new EventHandler(OnCurrentItemsLoaded));
                }
            }

            SelectFirst();
        }
    }

    private void OnCurrentItemsLoaded(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        MarketHandler.m_NeedUpdateItems = true;
    }

    /// <summary>
    /// обновление 
    /// </summary>
    private void OnRefreshClick()
    {
        // Shows the spinner and adds the "WAIT" lock; OnMarketIndexLoaded removes both when the
        // response arrives.
        if (canRefresh)
        {
            World.Instance.m_SpinnerHandler.SetState("WAIT", true);
            World.AddLock("WAIT");
            ServerHandler.QueuePacket(new MarketIndexPacket(), new EventHandler(OnMarketIndexLoaded));
        }
    }

    /// <summary>
    /// обновление
    /// </summary>
    private void OnMarketIndexLoaded(object sender, EventArgs ev)
    {
        // The spinner and lock are released before the destroyed-handler check, so the UI does not
        // stay locked if the window closed while waiting.
        World.Instance.m_SpinnerHandler.SetState("WAIT", false);
        World.RemoveLock("WAIT");

        if (this == null)
        {
            return;
        }

        // Restarting the timer starts the countdown that Update uses to re-enable refreshing.
        refreshTimer = 0;

        ApplyMarketResponse(sender, ev);

        RefreshMarketSlots();

        canRefresh = false;

        m_RefreshButton.IsEnable = false;
        // The countdown bar is shown only if this handler's object is active; Update hides it
        // again when the interval ends.
        TransformTools.SetActiveRecursively(m_Progress.gameObject, gameObject.active);

        SelectFirst();

    }

    /// <summary>
    /// Picks the first slot under MarketInv that holds an item, makes it SlotHandler.selectedSlot
    /// and shows it. GetComponentsInChildren skips inactive children by default. If no slot holds
    /// an item, nothing changes and the empty state stays.
    /// </summary>
    void SelectFirst()
    {
        if (this == null || MarketInv == null)
        {
            return;
        }

        SlotHandler[] slots = MarketInv.transform.GetComponentsInChildren<SlotHandler>();

        if (slots != null && slots.Length > 0)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null &&
                    slots[i].GetItem() != null &&
                    slots[i].GetItem().item != null)
                {
                    slots[i].SetSelected(true);

                    SlotHandler.DeselectAll();
                    SlotHandler.selectedSlot = slots[i];
                    SlotHandler.selectedSlot.SetSelected(true);
                    SelectItem(slots[i].GetItem());
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A checkbox change refills the grid for the newly chosen currency and re-prices the current
    /// selection in that currency.
    /// </summary>
    private void OnActivate(UICheckbox chk)
    {
        RefreshMarketSlots();

        if (SlotHandler.selectedSlot != null &&
            SlotHandler.selectedSlot.GetItem() != null &&
            SlotHandler.selectedSlot.GetItem().item != null)
        {
            ShowPrice(SlotHandler.selectedSlot.GetItem().item);
        }
    }

    /// <summary>
    /// The timer runs every frame whether or not refreshing is enabled. The bar shows the remaining
    /// whole seconds as mm:ss. For example, with refreshTimer at 45.7, fd is 74.3, truncated to 74,
    /// which shows 01:14.
    /// </summary>
    void Update()
    {
        refreshTimer += Time.deltaTime;

        // Passing the interval resets the timer, enables refreshing and the button, and hides the
        // bar.
        if (refreshTimer > RefreshInterval)
        {
            refreshTimer = 0;
            EnableRefresh();
            m_RefreshButton.IsEnable = true;
            TransformTools.SetActiveRecursively(m_Progress.gameObject, false);
        }

        if (m_Progress.gameObject.active)
        {
            m_Progress.SetMaxValue((int)RefreshInterval);
            float fd = (float)RefreshInterval - refreshTimer;
            m_Progress.SetValue((int)fd);

            TimeSpan span = new TimeSpan(0, 0, (int)fd);


            m_Progress.LabelStyle = UIProgressBarColored.ELabelStyle.CustomText;
            m_Progress.CustomText = span.Minutes.ToString().PadLeft(2, '0') + ":" + span.Seconds.ToString().PadLeft(2, '0');
        }
    }


    /// <summary>
    /// Builds nine new placeholder items on every call, none with prices. They are i_001 to i_008,
    /// then e_001. Each has the ingredient placeholder, invalid holders, title and description ids
    /// from the lookup tables, and displayName equal to its key, which MarketBuySelectedItemHandler
    /// uses as the texture name.
    /// </summary>
    private List<ValueItem> CreateDefaultItems()
    {
        List<ValueItem> items = new List<ValueItem>();

        for (int i = 1; i < 9; i++)
        {
            // PadLeft pads the counter to three digits, so i = 7 gives "i_007".
            string key = "i_" + i.ToString().PadLeft(3, '0');

            Item item = Item.CreateCopy();
            item.displayName = key;
            item.key = key;
            item.placeHolder = EPlaceHolder.ingredient;
            item.PrimaryHolders(ItemHolders.invalid);
            item.SecondaryHolders(ItemHolders.invalid);
            item.titleIds = GetTitleIds(key);
            item.descriptionId = GetDescriptionId(key);

            ValueItem value = new ValueItem();
            value.m_item = item;
            items.Add(value);
        }
        string id = "e_001";

        Item essence = Item.CreateCopy();
        essence.displayName = id;
        essence.key = id;
        essence.placeHolder = EPlaceHolder.ingredient;
        essence.PrimaryHolders(ItemHolders.invalid);
        essence.SecondaryHolders(ItemHolders.invalid);
        essence.titleIds = GetTitleIds(id);
        essence.descriptionId = GetDescriptionId(id);

        ValueItem essenceValue = new ValueItem();
        essenceValue.m_item = essence;
        items.Add(essenceValue);

        return items;
    }

    /// <summary>
    /// Returns a one-element list for the nine known keys and an empty list for any other key.
    /// </summary>
    private List<int> GetTitleIds(string key)
    {
        List<int> lev = new List<int>();
        switch (key)
        {
            case "e_001":
                lev.Add(30383);
                break;
            case "i_001":
                lev.Add(30375);
                break;
            case "i_002":
                lev.Add(30376);
                break;
            case "i_003":
                lev.Add(30377);
                break;
            case "i_004":
                lev.Add(30378);
                break;
            case "i_005":
                lev.Add(30379);
                break;
            case "i_006":
                lev.Add(30380);
                break;
            case "i_007":
                lev.Add(30381);
                break;
            case "i_008":
                lev.Add(30382);
                break;
        }

        return lev;
    }

    /// <summary>
    /// Returns 0 for any key outside the nine known ones.
    /// </summary>
    private int GetDescriptionId(string key)
    {
        switch (key)
        {
            case "e_001":
                return 30392;
            case "i_001":
                return 30384;
            case "i_002":
                return 30385;
            case "i_003":
                return 30386;
            case "i_004":
                return 30387;
            case "i_005":
                return 30388;
            case "i_006":
                return 30389;
            case "i_007":
                return 30390;
            case "i_008":
                return 30391;
        }
        return 0;
    }
}
