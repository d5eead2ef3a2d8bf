/*
 * Controls the drag and drop of an inventory item icon. When the mouse is released during a drag,
 * OnPress raises ItemReleased and raycasts under the cursor for an inventory and a slot. The icon
 * is then offered to that inventory's TryAcceptItem, or it tweens back to HomePosition. When the
 * tween ends, a callback reparents the icon to mOldParent, rebuilds its texture, strips the drag
 * collider and notifies parents through SendMessage. SetItem binds an item, starts loading its
 * texture and sets up the optional timer label. The static DraggingItem is resolved by
 * OnDragReleased.
 */
using System;
using UnityEngine;

public class ItemHandler : MonoBehaviour
{
	/// <summary>
	/// Raised with a null sender and null args from OnPress, before the drop target is searched.
	/// </summary>
	internal static EventHandler ItemReleased = null;
	
	[SerializeField]
	private ItemHolders m_curr = ItemHolders.invalid;
	
	[SerializeField]
	private ItemHolders m_start = ItemHolders.invalid;
	
	internal Vector3 HomePosition = Vector3.zero;
	
	internal Vector3 OriginalLocalPosition = Vector3.zero;
	
	/// <summary>
	/// Zero means no override. RebuildTexture(false) applies this scale only when it is non-zero.
	/// </summary>
	private Vector3 scaleOverride = Vector3.zero;
	
	/// <summary>
	/// The parent the icon is put back under when either return tween finishes.
	/// </summary>
	[SerializeField]
	internal Transform mOldParent;
	
	internal bool IsDragging;
	
	internal Item item;
	
	/// <summary>
	/// Scale given to new icon textures in SetItem, and the size box that OnTextureLoaded fits
	/// loaded textures into.
	/// </summary>
	internal static Vector3 IconScale = new Vector3(50f, 50f, 1f);
	
	internal Transform CallbackTarget;
	
	internal string CallbackFunction = string.Empty;
	
	/// <summary>
	/// Read and cleared by OnDragReleased. Each path through it that finds an item sets it back to
	/// null.
	/// </summary>
	internal static ItemHandler DraggingItem = null;
	
	internal MarketItemTimer MarketTimer;
	
	internal UILabel TimerLabel;
	
	internal UITexture TimerBackground;
	
	internal Vector3 GetScaleOverride()
	{
		return scaleOverride;
	}
	
	internal void SetScaleOverride(Vector3 value)
	{
		scaleOverride = value;
	}
	
	public ItemHolders StartHolder
	{
		get
		{
			return m_start;
		}

		set
		{
			m_start = value;
		}
	}
	
	public ItemHolders CurrHolder
	{
		get
		{
			return m_curr;
		}

		set
		{
			m_curr = value;
		}
	}
	
	/// <summary>
	/// The texture is shrunk to fit within 1.2 times sc_item, keeping its aspect ratio, and is
	/// never enlarged. Example: a 120x30 texture with sc_item 50x50 gives limits of 60x60, ratio.x
	/// 0.5 and ratio.y 1, so the current scale is multiplied by 0.5. If there is no material or
	/// texture, a zero vector is returned.
	/// </summary>
	internal static Vector3 ComputeFitScale(UITexture txt, Vector2 sc_item)
	{
		Vector2 textureSize = Vector2.zero;
		if (txt == null || txt.material == null || txt.material.mainTexture == null) return textureSize;
		
		textureSize.x = (float)txt.material.mainTexture.width;
		textureSize.y = (float)txt.material.mainTexture.height;
		
		Vector3 maxSize = (Vector3)(sc_item * 1.2f);
		Vector2 ratio = Vector2.one;
		if (textureSize.x > maxSize.x) ratio.x = maxSize.x / textureSize.x;
		if (textureSize.y > maxSize.y) ratio.y = maxSize.y / textureSize.y;
		return txt.transform.localScale * (ratio.y < ratio.x ? ratio.y : ratio.x);
	}
	
	/// <summary>
	/// A ServerResponse sender, for an item whose SecondaryHolders is 0, tries to move the item
	/// into a free bag slot and keeps the icon by tweening it home. If no slot is free, or the
	/// sender is something else, the icon is destroyed. For a non-response sender, an item with an
	/// id is put back into the bag first.
	/// </summary>
	internal static void OnDragReleased(object sender, EventArgs e)
	{
		if (DraggingItem != null) {
			if (sender is ServerResponse) {
				if (DraggingItem.item != null && (int)DraggingItem.item.SecondaryHolders() == 0) {
					// The bag's holder capacity is the bound given to FindFreeSlot. A result of -1
					// means no free slot and falls through to destroying the icon.
					int bagId = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
					int freeSlot = World.GetCharacter().GetItemBag().FindFreeSlot(bagId, DraggingItem.item);
					if (freeSlot != -1) {
						World.GetCharacter().GetItemBag().SetItemAt(DraggingItem.item, ItemContainer.bag, freeSlot);
						DraggingItem.ReturnToHomeQuick();
						DraggingItem = null;
						return;
					}
				}
			} else if (DraggingItem.item != null && !DraggingItem.item.HasNoId()) {
				World.GetCharacter().GetItemBag().PutItemBack(DraggingItem.item);
			}
			UnityEngine.Object.Destroy(DraggingItem.gameObject);
			DraggingItem = null;
		}
	}
	
	internal SlotHandler GetParentSlot()
	{
		// Returns null when the parent has no SlotHandler.
		return base.transform.parent.GetComponent<SlotHandler>();
	}
	
	internal bool CheckDropTarget(InventorySlotPair ds)
	{
		return ds.Inventory.TryAcceptItem(this, ds.Slots);
	}
	
	private void OnDestroy()
	{
		TimerLabel = null;
	}
	
	private void OnPress(bool pressed)
	{
		// Only the release of an active drag does anything. Presses and releases without dragging
		// are ignored.
		if (pressed) return;
		if (!IsDragging) return;
		if (ItemReleased != null) ItemReleased(null, null);
		InventorySlotPair target = RaycastDropTarget();
		// A hit slot that belongs to a different inventory than the one found is dropped, so
		// TryAcceptItem receives a null slot instead.
		if (target.Slots != null && target.Slots.transform.parent.GetComponent<InventoryHandler>() != target.Inventory) {
			target.Slots = null;
		}
		if (target.Inventory == null) {
			ReturnToHome();
		} else {
			// While the character's IsActive() is true, drops are only accepted by the hero inventory.
			if (World.GetCharacter().IsActive() && target.Inventory.mItemHolder != ItemHolders.hero) {
				ReturnToHome();
				return;
			}
			// The target inventory's tab is switched on before the accept attempt. A rejected item
			// tweens home.
			target.Inventory.TabButtonOn();
			if (!target.Inventory.TryAcceptItem(this, target.Slots)) ReturnToHome();
		}
	}
	
	/// <summary>
	/// The callback is stored before the return starts. OnEndTweenPosition sends it once and then
	/// clears both fields.
	/// </summary>
	internal void SetCallback(Transform _callBackObject, string _callBackFunction)
	{
		CallbackTarget = _callBackObject;
		CallbackFunction = _callBackFunction;
		ReturnToHome();
	}
	
	private void ReturnToHome()
	{
		if (this == null) return;
		if (base.gameObject == null) return;
		// The duration scales with distance at 2000 units per second, so 400 units away takes 0.2
		// seconds.
		float duration = (base.gameObject.transform.localPosition - HomePosition).magnitude / 2000f;
		TweenPosition tween = TweenPosition.Begin(base.gameObject, duration, HomePosition);
		// The tween finds OnEndTweenPosition by name on eventReceiver, so renaming that method
		// silently breaks the return.
		tween.callWhenFinished = "OnEndTweenPosition";
		tween.eventReceiver = base.gameObject;
	}
	
	internal void ReturnToHomeQuick()
	{
		if (this == null) return;
		if (base.gameObject == null) return;
		// Uses a fixed 0.3 second return and the Ex callback, which also resets CurrHolder to
		// StartHolder and re-registers the icon with its slot.
		TweenPosition tween = TweenPosition.Begin(base.gameObject, 0.3f, HomePosition);
		tween.callWhenFinished = "OnEndTweenPositionEx";
		tween.eventReceiver = base.gameObject;
	}
	
	private InventorySlotPair RaycastDropTarget()
	{
		InventorySlotPair result = new InventorySlotPair();
		// Every hit along the cursor ray is examined in array order. Any hit tagged "ignore" ends
		// the search with no inventory.
		Ray r = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hitAll = Physics.RaycastAll(r, 100000f);
		InventoryHandler inventoryHandler = null;
		for (int i = 0; i < hitAll.Length; i++) {
			if (hitAll[i].collider != null && hitAll[i].collider.gameObject.tag == "ignore") {
				result.Inventory = null;
				return result;
			}
			if (result.Inventory == null) {
				inventoryHandler = hitAll[i].transform.GetComponent<InventoryHandler>();
				if (inventoryHandler != null) {
					// If the hit inventory rejects the item, its RootHolder's sibling handlers are
					// tried. Because that loop never breaks, the last sibling that allows the item
					// wins.
					if (inventoryHandler.IsItemAllowed(item)) {
						result.Inventory = inventoryHandler;
					} else if (inventoryHandler.RootHolder != null && inventoryHandler.RootHolder.InventoryHandlerList != null) {
						for (int j = 0; j < inventoryHandler.RootHolder.InventoryHandlerList.Count; j++) {
							if (inventoryHandler.RootHolder.InventoryHandlerList[j].IsItemAllowed(item)) {
								result.Inventory = inventoryHandler.RootHolder.InventoryHandlerList[j];
							}
						}
					}
				}
				RootInventoryHandler component = hitAll[i].transform.GetComponent<RootInventoryHandler>();
				// Falls back to the first handler of a RootInventoryHandler hit, without checking
				// IsItemAllowed.
				if (result.Inventory == null && component != null && component.InventoryHandlerList != null && component.InventoryHandlerList.Count > 0) {
					result.Inventory = component.InventoryHandlerList[0];
				}
			}
			if (result.Slots == null) {
				result.Slots = hitAll[i].transform.GetComponent<SlotHandler>();
			}
			// The loop stops as soon as both an inventory and a slot are known. Otherwise later
			// hits may still fill whichever is missing.
			if (result.Inventory != null && result.Slots != null) break;
		}
		return result;
	}
	
	private void OnEndTweenPositionEx()
	{
		World.PlayFx("ui_click");
		// Reparenting happens before the local position is restored, so OriginalLocalPosition is
		// measured in the old parent's space.
		base.transform.parent = mOldParent;
		base.transform.localPosition = OriginalLocalPosition;
		RebuildTexture(false);
		RemoveDragComponents();
		CurrHolder = StartHolder;
		// Puts the item's primary holder back to its secondary one, matching the CurrHolder reset
		// just above.
		if (item != null) item.PrimaryHolders(item.SecondaryHolders());
		ItemHandler component = base.transform.GetComponent<ItemHandler>();
		// Sent after reparenting so that the original parent receives UpdateItemRequire.
		base.transform.parent.SendMessage("UpdateItemRequire", SendMessageOptions.DontRequireReceiver);
		IsDragging = false;
		SlotHandler.curDraggedItem = null;
		// The slot is looked up after reparenting, so the icon re-registers with the slot it
		// returned to.
		SlotHandler slotHandler = component.GetParentSlot();
		if (slotHandler == null) return;
		slotHandler.SetItem(this);
	}
	
	private void OnEndTweenPosition()
	{
		World.PlayFx("ui_click");
		base.transform.parent = mOldParent;
		base.transform.localPosition = OriginalLocalPosition;
		RebuildTexture(false);
		RemoveDragComponents();
		ItemHandler component1 = base.transform.GetComponent<ItemHandler>();
		base.transform.parent.SendMessage("UpdateItemRequire", SendMessageOptions.DontRequireReceiver);
		// Merchant items go upward as an AddMerch context. Hero items are first stored in equip
		// slot placeHolder minus 1, so placeHolder 3 goes to slot 2. Bag items use AddHero with
		// the default options, which require a receiver.
		switch (component1.CurrHolder) {
			case ItemHolders.merchant:
			ItemScreenContext context = new ItemScreenContext();
			context.Owner = TransferKind.invalid;
			context.Handler = component1;
			base.gameObject.SendMessageUpwards("AddMerch", context, SendMessageOptions.DontRequireReceiver);
			break;
			case ItemHolders.hero:
			World.GetCharacter().GetItemBag().SetItemAt(component1.item, ItemContainer.equip, (int)component1.item.placeHolder - 1);
			base.gameObject.SendMessageUpwards("AddHero", component1, SendMessageOptions.DontRequireReceiver);
			break;
			case ItemHolders.bag:
			base.gameObject.SendMessageUpwards("AddHero", component1);
			break;
		}
		// The callback fires at most once per SetCallback, because both fields are cleared right
		// after sending.
		if (CallbackTarget != null && !string.IsNullOrEmpty(CallbackFunction)) {
			CallbackTarget.SendMessage(CallbackFunction, SendMessageOptions.DontRequireReceiver);
			CallbackTarget = null;
			CallbackFunction = string.Empty;
		}
		IsDragging = false;
		SlotHandler.curDraggedItem = null;
	}
	
	internal void PrepareDrag()
	{
		// Stops the parent's draggable panel from scrolling with this drag. It then adds a solid
		// collider so the icon receives press events and can be hit by rays.
		UIDragPanelContents uIDragPanelContents = base.transform.parent.GetComponent<UIDragPanelContents>();
		if (uIDragPanelContents != null) {
			if (uIDragPanelContents.draggablePanel != null) 
				uIDragPanelContents.draggablePanel.SkipDrag();
		}
		NGUITools.AddWidgetCollider(base.gameObject).isTrigger = false;
	}
	
	internal void RemoveDragComponents()
	{
		if (this == null) return;
		if (base.transform == null) return;
		UIDragObject uIDragObject = base.transform.GetComponent<UIDragObject>();
		if (uIDragObject != null) UnityEngine.Object.DestroyImmediate(uIDragObject);
		// DestroyImmediate removes the drag components at once, rather than at the end of the
		// frame, so they are gone before the next raycast.
		UnityEngine.Object.DestroyImmediate(base.collider);
	}
	
	internal void RebuildTexture(bool forDrag)
	{
		// Replaces the child UITexture with a fresh component on the same object, carrying over
		// only TextureName.
		UITexture componentInChildren = base.transform.GetComponentInChildren<UITexture>();
		string textureName = componentInChildren.TextureName;
		Transform transform = componentInChildren.transform;
		UnityEngine.Object.DestroyImmediate(componentInChildren);
		UITexture uITexture = transform.gameObject.AddComponent<UITexture>();
		uITexture.m_UseAutoPixelPerfect = forDrag;
		// While dragging, the texture sits at z -10, in front of other widgets, and uses auto
		// pixel-perfect. At rest it goes back to z -1.
		uITexture.transform.localPosition = !forDrag ? new Vector3(0f, 0f, -1f) : new Vector3(0f, 0f, -10f);
		uITexture.TextureName = textureName;
		if (!forDrag) {
			if (transform != null) UnityEngine.Object.DestroyImmediate(transform.gameObject.GetComponent<BoxCollider>());
			if (GetScaleOverride() != Vector3.zero) uITexture.transform.localScale = GetScaleOverride();
			SlotHandler.curDraggedItem = null;
			World.PlayFx("ui_click");
		} else {
			BoxCollider boxCollider = NGUITools.AddWidgetCollider(uITexture.gameObject);
			// The drag copy gets a fixed 100x100 collider, whatever the texture's size.
			boxCollider.size = new Vector3(100f, 100f, 0f);
			boxCollider.isTrigger = false;
		}
	}
	
	private void OnEnable()
	{
		// Re-initializes the market timer when an icon that already has a label is enabled again,
		// adding the timer component if it is missing.
		if (TimerLabel != null) {
			MarketTimer = TimerLabel.gameObject.GetComponent<MarketItemTimer>();
			if (MarketTimer == null) MarketTimer = TimerLabel.gameObject.AddComponent<MarketItemTimer>();
			MarketTimer.Init(item, MarketItemTimer.EMarketItemTimerType.label, null, GetParentSlot());
		}
	}
	
	internal void ResetTimerLabel()
	{
		if (MarketTimer != null) MarketTimer.ResetTimer();
		if (TimerLabel != null) UnityEngine.Object.DestroyImmediate(TimerLabel.gameObject);
	}
	
	internal void SetItem(ValueItem _item)
	{
		// Binds the item and registers the icon with its parent slot before the texture starts
		// loading.
		item = _item.m_item;
		UITexture componentInChildren = base.transform.GetComponentInChildren<UITexture>();
		if (componentInChildren == null) 
			componentInChildren = NGUITools.AddWidget<UITexture>(base.gameObject);
		componentInChildren.transform.localScale = ItemHandler.IconScale;
		StartHolder = item.SecondaryHolders();
		CurrHolder = item.PrimaryHolders();
		base.transform.parent.GetComponent<SlotHandler>().shouldReturnToSlot = false;
		base.transform.parent.GetComponent<SlotHandler>().SetItem(this);
		componentInChildren.m_UseAutoPixelPerfect = true;
		// The load handler is attached before TextureName is set, so the load event is not missed.
		// OnTextureLoaded detaches it after one call.
		componentInChildren.m_EventTextureLoad += new EventHandler(OnTextureLoaded);
		componentInChildren.TextureName = item.displayName;
		// A timer is shown when either time is positive. Otherwise the label is destroyed and the
		// background hidden.
		if (item.unblockTime > 0 || item.blockEndTime > 0) {
			CreateTimerLabel();
		} else {
			ResetTimerLabel();
			if (TimerBackground != null) TransformTools.SetActiveRecursively(TimerBackground.gameObject, false);
		}
		SlotHandler slotHandler = GetParentSlot();
		if (slotHandler == null) return;
		slotHandler.isBlocked = item.isBlocked;
	}
	
	private void CreateTimerLabel()
	{
		// Existing widgets are reused. Both sit at y -16, with the label at z -6 in front of the
		// background at z -2.
		if (TimerLabel == null) TimerLabel = NGUITools.AddWidget<UILabel>(base.gameObject);
		if (TimerBackground == null) TimerBackground = NGUITools.AddWidget<UITexture>(base.gameObject);
		TransformTools.SetActiveRecursively(TimerBackground.gameObject, true);
		TimerBackground.material = World.DefaultMaterial;
		TimerBackground.transform.localPosition = new Vector3(0f, -16f, -2f);
		TimerBackground.transform.localScale = new Vector3(46f, 16f, 1f);
		TimerBackground.name = PanelNames.bkj();
		TimerLabel.transform.localScale = Vector3.one * 18f;
		TimerLabel.color = new Color(0f, 0f, 0f, 1f);
		TimerLabel.transform.localPosition = new Vector3(0f, -16f, -6f);
		TimerLabel.font = World.GetFontComponent();
		TimerLabel.name = PanelNames.bkk();
		MarketTimer = TimerLabel.gameObject.GetComponent<MarketItemTimer>();
		if (MarketTimer == null) MarketTimer = TimerLabel.gameObject.AddComponent<MarketItemTimer>();
		MarketTimer.Init(item, MarketItemTimer.EMarketItemTimerType.label, null, GetParentSlot());
	}
	
	private void OnTextureLoaded(object sender, EventArgs e)
	{
		UITexture obj = (UITexture)sender;
		// Unsubscribes first so each subscription fits the texture only once. Turning off auto
		// pixel-perfect keeps it from overriding the fitted scale.
		obj.m_EventTextureLoad -= new EventHandler(OnTextureLoaded);
		obj.m_UseAutoPixelPerfect = false;
		((UITexture)sender).transform.localScale = ComputeFitScale((UITexture)sender, ItemHandler.IconScale);
	}
	
}
