/*
 * Inventory slot that holds an ItemHandler and turns pointer input into selection, double-clicks
 * and item drags. Every live slot is registered in a static dictionary, which lets DeselectAll
 * clear the selection across all slots and then fire the listeners added through AddSlotsChanged.
 * Selecting is done in OnClick; a second click within one second sends OnItemDblclick instead.
 * Holding a press for DragTouchTime makes Update call Grab, which lifts the item, or a clone for
 * consumables, onto the UI anchor. From then on Update makes the item follow the pointer. The
 * statics curDraggedItem, selectedSlot and cloneObject are shared by all slots. UpdateStatusSprite
 * colours the slot from its blocked, busy, selected and equippable flags.
 */
using System;
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

public class SlotHandler : MonoBehaviour
{
	
	/// <summary>
	/// Seconds a blocked slot waits in UpdateBlockData before it is checked for unblocking.
	/// </summary>
	private const float CLEAR_TIMEOUT = 1;
    /// <summary>
    /// Keyed by gameObject.GetHashCode(); filled in Awake, emptied in OnDestroy and walked by
    /// DeselectAll.
    /// </summary>
    static Dictionary<int, SlotHandler> m_SlotsDictionary = new Dictionary<int, SlotHandler>();

    [SerializeField]
    ItemHandler m_Item = null;
	
    internal ItemHandler GetItem() { return m_Item; }
    /// <summary>
    /// Changing the item recomputes whether it can be equipped and recolours the slot.
    /// </summary>
    internal void SetItem(ItemHandler value) { m_Item = value; UpdateItemRequire(); }
	
    public UISprite statusSprite;

    public UISprite SlotSprite;

	bool m_EquipCorrect = true;
    /// <summary>
    /// While this is set, other slots swallow new presses and skip their drag handling in Update.
    /// </summary>
    public static ItemHandler curDraggedItem;

    [SerializeField]
	public Transform SlotGroupRoot;
    [SerializeField]
	public bool isCaptured = true;
    bool m_IsBusyForProcess = false;
    bool m_IsBlocked = false;
	
	/// <summary>
	/// Seconds a press must be held before Update starts a drag.
	/// </summary>
	public float DragTouchTime = 0.05f;
	
	bool m_OnPressed;
	float m_HoldingTime;

    internal static SlotHandler selectedSlot;

	internal static EventHandler ItemPicked;

	private static EventHandler m__OnFunctionClick;

    internal static GameObject cloneObject = null;
	public bool isExpanded = true;
	public bool isClone = true;
	
	public bool isHeroSlot ;
	
    public bool IsBusy { get { return m_IsBusyForProcess; } set { m_IsBusyForProcess = value; UpdateStatusSprite(); } }
    public bool isBlocked { get { return m_IsBlocked; } set { m_IsBlocked = value; UpdateStatusSprite(); } }
	
	
	Vector3 m_onPressPosition = Vector3.zero;
	
	internal bool shouldReturnToSlot = true;
	
	Vector2 dragDelta = Vector2.zero;
	
	/// <summary>
	/// Accumulated OnDrag distance beyond which a press that has not yet grabbed anything has its
	/// hold start cleared.
	/// </summary>
	float PUSH_OFF_DRAG_DELTA = 20f;
	
	/// <summary>
	/// Synchronized on a static method locks on the type, so adding and removing listeners run one
	/// at a time.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	internal static void AddSlotsChanged(EventHandler value)
	{
		m__OnFunctionClick = (EventHandler)System.Delegate.Combine(m__OnFunctionClick, value);
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	internal static void RemoveSlotsChanged(EventHandler value)
	{
		m__OnFunctionClick = (EventHandler)System.Delegate.Remove(m__OnFunctionClick, value);
	}
	
	/// <summary>
	/// The slot counts as not equippable when the item needs a higher level, or when it is a shovel
	/// the player does not own. An empty slot counts as equippable.
	/// </summary>
	internal void UpdateItemRequire()
	{
		if (GetItem() != null && GetItem().item != null)
		{
			EEquipState state = GetItem().item.GetEquipState();
			m_EquipCorrect = !(state == EEquipState.req_level);
			
			if(GetItem().item.IsShovel() && !GetItem().item.m_IsOwner)
				m_EquipCorrect = false;
		}
		else
		{
			m_EquipCorrect = true;
		}
		
		
		UpdateStatusSprite();
	}
	
	internal bool IsEquippable()
	{
		return m_EquipCorrect;	
	}
	
	internal void SetEquippable( bool value )
	{
		// Recolours only when the value actually changes.
		if( m_EquipCorrect != value )
		{
			m_EquipCorrect = value;
		
			UpdateStatusSprite();
		}
	}
	
	internal bool IsSelected()
	{
		return m_IsChoosed;
	}
    private bool m_IsChoosed;
	
	
	internal void SetSelected( bool value )
	{
		if( m_IsChoosed != value )
		{
			m_IsChoosed = value;

            // Hero slots hide their background sprite, alpha 0, while selected and show it again
            // when deselected.
            if (SlotSprite != null && isHeroSlot)
			{
                Color a = SlotSprite.color;
                a.a = m_IsChoosed ? 0 : 1;
                SlotSprite.color = a;
				
			}
			
			UpdateStatusSprite();
		}
	}
	
    void Start()
    {
        // Starting the clock here lets the first click be measured against Start time in OnClick.
        m_StartPressTime = Time.realtimeSinceStartup;

        if (GetItem() == null)
        {
            SetItem(gameObject.GetComponentInChildren<ItemHandler>());
        }

        if (statusSprite == null)
        {
            statusSprite = gameObject.GetComponentInChildren<UISprite>();
        }

        // With no group root set, a parent holding a UIGrid becomes the root; OnClick clears the
        // selection of every slot under it.
        if (SlotGroupRoot == null && transform.parent != null && transform.parent.GetComponent<UIGrid>() != null)
        {
            SlotGroupRoot = transform.parent;
        }

        UpdateItemRequire();
	}
    void OnPress(bool pressed)
    {
        // Slots with isCaptured off ignore presses entirely, so they can never start a drag.
        if (!isCaptured) return;
		
        m_OnPressed = pressed;
		
        if (pressed)
        {
            // Another slot is already dragging, so this press is dropped.
            if (curDraggedItem != null)
            {
                m_OnPressed = false;
                return;
            }
			
            m_HoldingTime = Time.time;
            // The slot's position at press time lets Update cancel the hold if the slot itself
            // moves, for example when its panel scrolls.
            m_onPressPosition = transform.position;

            dragDelta = Vector2.zero;
        }
        else
        {
            m_HoldingTime = 0;

            // Passes the release to the item being dragged so the item runs its own drop handling.
            if (GetItem() != null && GetItem().IsDragging)
            {
                GetItem().gameObject.SendMessage("OnPress", false);
            }
			
			// Sends drag events to the panel again; OnDrag turns this off while an item is being
			// dragged.
			UIDragPanelContents contentP = (UIDragPanelContents)transform.GetComponent<UIDragPanelContents>();
			if(contentP != null)
				contentP.sendDragToPanel = true;

        }
    }
	
	float blockTime = 0;
    internal void Reset()
	{}
	
 	/// <summary>
 	/// Adds frame time until CLEAR_TIMEOUT passes, then resets. A non-free item is unblocked and
 	/// its timer label destroyed; a free item stays blocked and the wait starts over. Update calls
 	/// this only when the slot holds an item with data.
 	/// </summary>
 	void UpdateBlockData()
	{
		if( blockTime > CLEAR_TIMEOUT)
		{
			blockTime = 0;
				
			if(!GetItem().item.is_free)
			{
				isBlocked = false;

				if (GetItem().TimerLabel != null)
					Destroy(GetItem().TimerLabel.gameObject);
			}
		}
		else
		{					
            blockTime += Time.deltaTime;
		}
	}

	void Update () 
	{
        // An empty slot cannot stay blocked; its block is lifted here before any drag checks.
        if (GetItem() != null && GetItem().item != null)
        {
 			if(isBlocked)
				UpdateBlockData();
				
		}
        else if (isBlocked)
		{
			isBlocked = false;
			UpdateStatusSprite();
		}

        if (!m_OnPressed)
            return;

        if (curDraggedItem != null && curDraggedItem != GetItem())
            return;

        // Clearing m_HoldingTime to 0, as OnDrag does, makes this check pass at once.
        if (GetItem() != null && (Time.time - m_HoldingTime) >= DragTouchTime )
        {
            // If the slot has moved more than 0.08 units since the press, the press is treated as
            // a scroll and cancelled.
            if ((m_onPressPosition - transform.position).magnitude > 0.08f)
            {
                m_HoldingTime = 0;
                m_OnPressed = false;
                return;
            }

            DeselectAll();

            if (isBlocked)
                return;

            // curDraggedItem is set before the grab checks. If the grab is refused it is cleared,
            // and the early return skips the position update.
            curDraggedItem = GetItem();

            // Only the first qualifying frame grabs; later frames just move the lifted item.
            if( !GetItem().IsDragging )
            {
                if(isBlocked)
                    return;

                if(isCaptured && GetItem().item != null && GetItem().item.CanBeGrabbed())
				{
                    Grab();
				}
				else
				{
					curDraggedItem = null;
					return;
				}
            }

			// Follows the pointer at z -5, the same depth Grab gives the item.
			Vector3 newDragPosition = UIAnchor.CalcPosition(Input.mousePosition);
	        newDragPosition.z = -5;
			
			GetItem().transform.localPosition = newDragPosition;
        }
    }

    void Grab()
    {
        // Grab needs an item with data and an unblocked slot; it returns early otherwise.
        if (GetItem() == null || GetItem().item == null)
            return;

        if (isBlocked) return;

        World.PlayFx("ui_shmotka");

        if (SlotHandler.ItemPicked != null)
            SlotHandler.ItemPicked(null, null);

        // Consumables are cloned when isClone is set, so a copy stays in the slot while the
        // original is dragged.
        bool is_need_clone = InventoryHandler.IsConsumableItem(GetItem().item);

        World.GetUiRoot().BroadcastMessage("ShowItemDescription", GetItem(), SendMessageOptions.DontRequireReceiver);

        if (is_need_clone && isClone)
        {
            cloneObject = (GameObject)Instantiate(GetItem().gameObject);
            cloneObject.name = GetItem().gameObject.name;

            ItemHandler handler = cloneObject.GetComponent<ItemHandler>();

            handler.IsDragging = false;
            handler.StartHolder = GetItem().StartHolder;
            handler.CurrHolder = GetItem().CurrHolder;
            handler.item = GetItem().item;

            cloneObject.transform.parent = GetItem().transform.parent;
            cloneObject.transform.localScale = GetItem().transform.localScale;
            cloneObject.transform.localPosition = GetItem().transform.localPosition;
        }


        GetItem().PrepareDrag();

        // The original position and parent are saved before reparenting so the item can be put
        // back later.
        GetItem().OriginalLocalPosition = GetItem().transform.localPosition;
        GetItem().mOldParent = GetItem().transform.parent;
        
        if (GetItem().mOldParent == null && World.UseDebugLog)
            Debug.Log("<<<<<<<<<<<<  mItem.mOldParent == null");

        // The scale of the child UITexture is read before the item is reparented and its scale
        // reset to one.
        GetItem().SetScaleOverride(GetItem().transform.GetComponentInChildren<UITexture>().transform.localScale);

        GetItem().transform.parent = World.Instance.m_UIAnchor.transform;
        GetItem().transform.localScale = Vector3.one;

        GetItem().IsDragging = true;

        Vector3 mouse_pos = Input.mousePosition;

        // Converts the pointer from screen pixels to centred UI units: on a 1280x720 screen, the
        // point (640, 360) becomes (0, 0, -5) before scaling by UIRoot.coeff.
        mouse_pos.x -= Screen.width * 0.5f;
        mouse_pos.y -= Screen.height * 0.5f;
        mouse_pos.z = -5f;

        mouse_pos *= UIRoot.coeff;

        GetItem().HomePosition = mouse_pos;

        GetItem().transform.localPosition = mouse_pos;

        GetItem().RebuildTexture(true);

        m_EquipCorrect = true;

        UpdateStatusSprite();
		
		// False only when a consumable was cloned; every other grab expects the item to go back to
		// this slot.
		shouldReturnToSlot = (is_need_clone) ? !isClone : true;
		
		if(World.UseDebugLog)
		    Debug.LogError(" " + GetItem().StartHolder+ " "+ GetItem().CurrHolder + " " + GetItem().item.GetWeight() + " " + GetItem().item.GetPriceSub());

        // Tells the parent containers which side lost the item: hero or no holder sends PopHero,
        // merchant sends PopMerch.
        if (GetItem().CurrHolder == ItemHolders.hero || GetItem().CurrHolder == ItemHolders.none)
        {
            gameObject.SendMessageUpwards("PopHero", GetItem(), SendMessageOptions.DontRequireReceiver);
        }
        if (GetItem().CurrHolder == ItemHolders.merchant)
        {
            gameObject.SendMessageUpwards("PopMerch", GetItem(), SendMessageOptions.DontRequireReceiver);
        }
        
    }

    void OnDrag( Vector2 delta )
	{
		dragDelta += delta;
		
        // A pointer moved far enough before any grab clears the hold start, which lets Update
        // start the drag at once.
        if (curDraggedItem == null && dragDelta.magnitude > PUSH_OFF_DRAG_DELTA)
        {
            m_HoldingTime = 0;
        }

        if (curDraggedItem != null)
        {
            UIDragPanelContents contentP = (UIDragPanelContents)transform.GetComponent<UIDragPanelContents>();
            if (contentP != null)
                contentP.sendDragToPanel = false;
        }
	}

	bool CreateGrooveEffectTime;

    float m_StartPressTime;


    /// <summary>
    /// CreateGrooveEffectTime marks that a first click happened. A second click within one second
    /// of real time counts as a double-click. A later second click restarts the timer and is
    /// handled as a single click.
    /// </summary>
    void OnClick()
    {
        if (CreateGrooveEffectTime)
        {
            if (m_StartPressTime + 1 > Time.realtimeSinceStartup)
            {
                CreateGrooveEffectTime = false;

                if (GetItem() == null || GetItem().item == null)
                    return;

                if (transform.parent != null)
                {
                    cloneObject = null;

                    InventoryHandler _Inventory = transform.parent.GetComponent<InventoryHandler>() as InventoryHandler;

                    // The inventory is looked up on the parent first, then on the grandparent.
                    if (_Inventory == null)
                        _Inventory = transform.parent.parent.GetComponent<InventoryHandler>() as InventoryHandler;

                    if (_Inventory != null)
                    {
                        SlotInventoryPair handl_info = new SlotInventoryPair();

                        handl_info.Inventory = _Inventory;
                        handl_info.Slots = this;

                        gameObject.SendMessageUpwards("OnItemDblclick", handl_info, SendMessageOptions.DontRequireReceiver);
                    }
                }

                return;
            }
        }
        else
        {
            CreateGrooveEffectTime = true;
        }

        m_StartPressTime = Time.realtimeSinceStartup;


        // Selects the slot only if it is not already selected, holds an item and is not dragging.
        // Siblings under the group root are cleared first, then every registered slot.
        if ( !IsSelected() && GetItem() != null && !GetItem().IsDragging)
	    {
	        if( SlotGroupRoot != null )
            {
                SlotHandler[] slots = SlotGroupRoot.GetComponentsInChildren<SlotHandler>();
                for (int i = 0; i < slots.Length; ++i)
                    slots[i].SetSelected(false);
            }


	        DeselectAll();

	        SetSelected(true);
	    
            selectedSlot = this;

			BaseScreenInventoryHandler.NotifySlotSelected(GetItem());

			World.GetUiRoot().BroadcastMessage("ShowItemDescription", GetItem(), SendMessageOptions.DontRequireReceiver);
	    }

	    // Clicking an empty slot that is not expanded asks the parents to expand.
	    if( GetItem() == null && !isExpanded )
	    {
			gameObject.SendMessageUpwards("OnExpandClick", SendMessageOptions.DontRequireReceiver);
	    }
    }

    /// <summary>
    /// Checks run in priority order: blocked, busy, selected and equippable, selected but not
    /// equippable, not equippable, then expanded. An unselected, equippable, unexpanded slot keeps
    /// its current colour.
    /// </summary>
    void UpdateStatusSprite()
    {
        if (statusSprite == null)
            return;

        if (m_IsBlocked)
        {
            statusSprite.color = (IsSelected()) ? Color.yellow : Color.gray;
        }
        else if (m_IsBusyForProcess)
        {
            statusSprite.color = new Color(0.6f, 0f, 0f, 1f);

        }
        else if (IsSelected() && IsEquippable() )
        {
            statusSprite.color = Color.yellow;
        }
        else if (!IsEquippable() && IsSelected())
        {
            statusSprite.color = new Color(1, 2.3831775f, 0);
        }
        else if (!IsEquippable())
        {
            statusSprite.color = Color.red;
        }
        else if (isExpanded)
        {
            statusSprite.color = new Color(0, 0, 0, 0);
        }

    }

    /// <summary>
    /// Clears selectedSlot and every selected registered slot, then notifies the listeners even
    /// when nothing was selected.
    /// </summary>
    internal static void DeselectAll()
    {
        selectedSlot = null;

        foreach (KeyValuePair<int, SlotHandler> thr_data in m_SlotsDictionary)
        {
            if (thr_data.Value.IsSelected() == true)
            {
                thr_data.Value.SetSelected(false);
                thr_data.Value.UpdateStatusSprite();
            }
        }

        EventHandler tep_handler = m__OnFunctionClick;
        if (tep_handler != null) tep_handler(null, null);
    }


    void Awake()
    {
        selectedSlot = null;

        // A repeat key is not added again, so the entry registered first is kept.
        int instance = (gameObject).GetHashCode();

        if (!m_SlotsDictionary.ContainsKey(instance))
        {
            m_SlotsDictionary.Add(instance, this);
        }
    }

    void OnDestroy()
    {
        m_SlotsDictionary.Remove((gameObject).GetHashCode());
    }
}
