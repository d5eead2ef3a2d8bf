/*
 * Runs the market window, whose tabs are sell at index 0 and buy at index 1, and keeps the hero
 * bag grid in step with the character's inventory. Bag ingredients and essences are wrapped as
 * ValueItems and filled into HeroInv, then UpdateSlots styles each slot as open, busy or past the
 * character's slot count. The grid is rebuilt in Start, on MarketSellHandler selection changes,
 * when MarketBuyHandler.m_UpdateEvnts is raised, and when the sell tab opens after a purchase set
 * m_NeedUpdateItems. IsActive is true from Awake until OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MarketHandler : MonoBehaviour
{

    #region SERIALIZABLE FIELDS

    [SerializeField]
    private Transform[] MarketTabs;

    [SerializeField]
    private UITabButton[] m_Tabs;

    #endregion

    public InventoryHandler MarketInv;
    public InventoryHandler HeroInv;

    public RootInventoryHandler RootHeroInventory;

    /// <summary>
    /// окно сейчас активно
    /// </summary>
    public static bool IsActive = false;

    public BoxCollider m_InputCollider;
    public TweenValue m_Tween;
    public UIInput m_Input;

    private PositionedLocation location = null;
    private int currentTab = 0;


    /// <summary>
    /// Флаг для того чтобы перезагружал предметы в списке 
    /// </summary>
    public static bool m_NeedUpdateItems = false;

    /// <summary>
    /// Start reads the stored location's position to choose the first tab, so this must be called
    /// before Start to have any effect.
    /// </summary>
    internal void Init(PositionedLocation tg)
    {
        location = tg;
    }


    /// <summary>
    /// Named as the tween's callWhenFinished in Start, so input stays off until that tween
    /// completes.
    /// </summary>
    void OnTweenInputDone()
    {
        m_InputCollider.enabled = true;
        m_Input.enabled = true;
    }

    void OnUpdateSlotsEx()
    {
        OnSlotsChanged(null, null);
    }

    private void OnSlotsChanged(object sender, EventArgs e)
    {
        InitHeroItems();
        UpdateSlots(HeroInv.transform, ItemHolders.bag, HeroBagFiltr.bag);
    }

    /// <summary>
    /// The index goes into m_Tabs without a range check. Tab 0 shows the sell panel, rebuilds the
    /// hero bag only when m_NeedUpdateItems is set, and sends ShowStart to it. Tab 1 shows the buy
    /// panel and sends it SelectFirst, which reaches MarketBuyHandler.SelectFirst if that component
    /// sits there.
    /// </summary>
    public void SetWindow(int id)
    {

        if (m_Tabs != null)
        {
            m_Tabs[id].isSelected = true;
        }

        currentTab = id;

        // The selection is static on SlotHandler, so clearing it keeps a slot from one tab from
        // staying selected in the other.
        SlotHandler.DeselectAll();

        switch (id)
        {
            case 0:
                OnSellActivate();
                if (m_NeedUpdateItems)
                {
                    m_NeedUpdateItems = false;
                    InitHeroItems();
                    UpdateSlots(HeroInv.transform, ItemHolders.bag, HeroBagFiltr.bag);
                }
                SelectFirst();
                break;
            case 1:
                OnBuyActivate();
                break;
        }

    }


    internal PositionedLocation GetState()
    {
        return new PositionedLocation(currentTab, IngredientRequirement.ingridients);
    }

    /// <summary>
    /// Продать сеелектед 
    /// </summary>
    private void OnSellActivate()
    {
        NGUITools.SetActiveTransform(MarketTabs, 0);
    }

    private void OnBuyActivate()
    {
        NGUITools.SetActiveTransform(MarketTabs, 1);
        MarketTabs[1].gameObject.SendMessage("SelectFirst");
    }

    void Awake()
    {
        MarketSellHandler.AddSelectionChanged(new EventHandler(OnSlotsChanged));
        IsActive = true;
    }


    /// <summary>
    /// Unsubscribing with a new delegate works because delegate removal matches on target and
    /// method, not on instance.
    /// </summary>
    void OnDestroy()
    {
        IsActive = false;
        MarketBuyHandler.m_UpdateEvnts -= new EventHandler(OnSlotsChanged);
        MarketSellHandler.RemoveSelectionChanged(new EventHandler(OnSlotsChanged));
    }


    void SelectFirst()
    {
        MarketTabs[0].SendMessage("ShowStart");
    }

    /// <summary>
    /// The input collider stays disabled until the tween calls OnTweenInputDone. A tab is shown
    /// twice, once through SetWindow and again through SetActiveTransform.
    /// </summary>
    void Start()
    {
        m_InputCollider.enabled = false;

        m_Tween = TweenValue.Begin(gameObject, 1f, 0f);
        m_Tween.from = 0f;
        m_Tween.to = 1f;
        m_Tween.eventReceiver = gameObject;
        m_Tween.callWhenFinished = "OnTweenInputDone";
        m_Tween.enabled = true;

        MarketBuyHandler.m_UpdateEvnts += new EventHandler(OnSlotsChanged);

        int pos = 0;
        if (location != null)
        {
            pos = location.position;
        }

        SetWindow(pos);

        World.SetTransitionVisible(false);

        NGUITools.SetActiveTransform(MarketTabs, pos);

        InitHeroItems();
        UpdateSlots(HeroInv.transform, ItemHolders.bag, HeroBagFiltr.bag);
        SelectFirst();
    }


    /// <summary>
    /// Only hero bag items with the ingredient or essence placeholder are taken, and null entries
    /// are skipped. FillSlots runs with HeroInv forced active, then the earlier state is restored.
    /// It is skipped when the query returns no items.
    /// </summary>
    void InitHeroItems()
    {
        Inventory inv = World.GetCharacter().GetInventory();

        List<Item> items = inv.GetItemsByHolder(ItemContainer.hero, ItemHolders.bag,
            new List<EPlaceHolder> { EPlaceHolder.ingredient, EPlaceHolder.essence });

        List<ValueItem> item_list = new List<ValueItem>();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
                continue;

            ValueItem ve = new ValueItem();
            ve.m_CurrentHolder = items[i].PrimaryHolders();
            ve.m_StartHolder = items[i].SecondaryHolders();
            ve.m_item = items[i];

            item_list.Add(ve);
        }


        if (items.Count > 0)
        {
            bool state = HeroInv.gameObject.active;
            TransformTools.SetActiveRecursively(HeroInv.gameObject, true);

            Inventory.FillSlots(HeroInv.transform, item_list);
            TransformTools.SetActiveRecursively(HeroInv.gameObject, state);
        }
    }


    void OnExpandClick()
    {
        PositionedLocation loc = new PositionedLocation(0, IngredientRequirement.ingridients);

        World.ShowScreenWithData(EScreenID.tower,
            new ScreenSaveData(World.GetCurrentScreen(), loc));
    }



    /// <summary>
    /// Slot i at or past the character's slot count gets the locked look: a gray status sprite and
    /// a label with LocaleID 824. Below that count, i at or past used plus free slots is marked
    /// busy; otherwise the slot is open, with a transparent status sprite and stray labels removed.
    /// Used counts only items of the filter's types. For example, 10 slots, 3 ingredients and 5
    /// free gives slots 0 to 7 open, 8 and 9 busy, and any further slots locked.
    /// </summary>
    private void UpdateSlots(Transform trans, ItemHolders fltr, HeroBagFiltr bagFiltr)
    {
        int slotCount = World.GetCharacter().GetSlotCount(fltr);
        bool state = trans.gameObject.active;

        if (!state)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, true);
        }

        // Unity's GetComponentsInChildren skips inactive objects by default, so the grid is
        // activated first to find every slot, and its state is restored at the end.
        SlotHandler[] slots = trans.GetComponentsInChildren<SlotHandler>() as SlotHandler[];

        // Define Real Slot Count based on Filter
        int freeCount = World.GetCharacter().GetInventory().CountFreeSlots(bagFiltr);
        int statusCount = 0;

        switch (bagFiltr)
        {
            case HeroBagFiltr.bag:
                statusCount = World.GetCharacter().GetInventory().GetItemsByHolder(ItemContainer.hero, ItemHolders.bag, new List<EPlaceHolder> { EPlaceHolder.ingredient,
                        EPlaceHolder.essence}).Count;
                break;
            case HeroBagFiltr.magic:
                statusCount = World.GetCharacter().GetInventory().GetItemsByHolder(ItemContainer.hero, ItemHolders.bag, new List<EPlaceHolder> { EPlaceHolder.discounts}).Count;
                break;
        }

        UIBaseFont font = World.GetFontComponent();

        for (int i = 0; i < slots.Length; i++)
        {
            if (i < slotCount)
            {
                if (i >= statusCount + freeCount)
                {
                    slots[i].statusSprite.spriteName = "sl_white";
                    slots[i].IsBusy = true;

                }
                else
                {
                    UILabel dl = slots[i].transform.GetComponentInChildren<UILabel>() as UILabel;
                    // A slot without any label is skipped entirely and keeps its previous flags.
                    if (dl == null)
                        continue;
                    if (dl.name != PanelNames.GetSlotLabelName())
                    {
                        UnityEngine.Object.Destroy(dl.gameObject);
                    }

                    slots[i].isExpanded = true;
                    slots[i].statusSprite.spriteName = "sl_white";
                    slots[i].statusSprite.color = new Color(0f, 0f, 0f, 0f);
                }
            }
            else
            {
                slots[i].isExpanded = false;
                if (slots[i].SlotSprite != null)
                {
                    slots[i].SlotSprite.color = Color.white;
                }
                slots[i].statusSprite.color = Color.gray;

                UILabel ulbl = slots[i].gameObject.GetComponentInChildren<UILabel>() as UILabel;

                // A new label is added only when the first label found is missing or has another
                // LocaleID, so repeated calls do not stack 824 labels on one slot.
                bool c = ulbl == null;
                if (ulbl != null && ulbl.LocaleID != 824)
                {
                    c = true;
                }

                if (c)
                {
                    UILabel l = NGUITools.AddWidget<UILabel>(slots[i].gameObject);
                    l.font = font;
                    l.transform.localPosition = new Vector3(0f, 0f, -1f);
                    l.transform.localScale = new Vector3(14f, 14f, 1f);
                    l.LocaleID = 824;
                    l.lineWidth = 55;
                }
            }
        }

        if (state != trans.gameObject.active)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, state);
        }
    }


    private void AddHero(ItemHandler _item)
    {

    }

    private void PopHero(ItemHandler _item)
    {

    }

    private void Sell(ItemHandler _item)
    {
    }

    /// <summary>
    /// Changes only the visible panel; currentTab and m_Tabs are left as they were.
    /// </summary>
    private void OnSellActiveState(int id)
    {
        NGUITools.SetActiveTransform(MarketTabs, id);
    }


    private void ShowItemDescription(ItemHandler item)
    {
        if (this == null)
        {
            return;
        }

        // SendMessage also reaches private methods, so on the buy tab this calls
        // MarketBuyHandler.SelectItem.
        MarketTabs[currentTab].SendMessage("SelectItem", item);
    }
}
