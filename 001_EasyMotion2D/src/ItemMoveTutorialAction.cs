using UnityEngine;
using SimpleJSON;



partial class ItemMoveTutorialAction : TBaseAction
{
    #region Field

    /// <summary>
    /// Перемещаемый предмет.
    /// </summary>
    internal Item TargetItem;

    TutorItemMove item_move;
	GameObject dropSlot;
	GameObject itemObject;
    #endregion

    #region Constructor

    protected override void Init(ElementTutorial et)
    {
        // Plain assignment replaces any earlier handler; ResetLocks sets these back to null.
        MerchantHandler.m_EquipChanged = OnEquipedItem;

		itemObject = World.LoadGuiObject ("GUITutorItemMove", "move", false);
		item_move = itemObject.GetComponent<TutorItemMove>();

		Vector3 vec = itemObject.transform.localPosition;
		// Pushes the guide object to z -22 in local space.
		vec.z = -22;
		itemObject.transform.localPosition = vec;

		GameObject from = GameObject.Find(et.m_MovedItem.from);
		GameObject to = GameObject.Find(et.m_MovedItem.to);
		
		SlotHandler.ItemPicked = SlotClick;
		ItemHandler.ItemReleased = ItemClick;

		item_move.Init (from.transform.localPosition, to.transform.localPosition, et.m_MovedItem.name);
		
		dropSlot = GameObject.Find (et.m_MovedItem.help_game_object);
		BoxCollider bc = dropSlot.transform.parent.gameObject.GetComponent<BoxCollider> ();
		Vector3 center = bc.center;
		// The help slot collider depth is moved to the value given by the tutorial step.
		center.z = et.m_MovedItem.slot_collider_Z;
		bc.center = center;
    }

    #endregion

    #region Method

    /// <summary>
    /// The item has been put on: the step is done.
    /// </summary>
    void OnEquipedItem(object sender, System.EventArgs e)
    {
        m_Stop = true;
    }

    /// <summary>
    /// The player has picked an item up: the hand of the hint hides while it is carried.
    /// </summary>
    void SlotClick(object sender, System.EventArgs e)
    {
        if (itemObject != null)
            itemObject.BroadcastMessage("EnableHand", false, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The item has been let go: the hand shows again until the item is put on.
    /// </summary>
    void ItemClick(object sender, System.EventArgs e)
    {
        if (itemObject != null)
            itemObject.BroadcastMessage("EnableHand", true, SendMessageOptions.DontRequireReceiver);
    }

    protected override void Stop()
    {
        if (m_et.CallFuncClose != string.Empty)
            World.GetCurrentScreenBase().CallFunc(m_et.CallFuncClose);

        // Handlers are released before listeners are notified of the end.
        ResetLocks();
        Notify(null, null);
    }

    internal override void ResetLocks()
    {
        MerchantHandler.m_EquipChanged = null;
        SlotHandler.ItemPicked = null;
        ItemHandler.ItemReleased = null;
        // Marks the step stopped before its objects are destroyed.
        m_Stop = true;

		GameObject.Destroy (dropSlot);
		GameObject.Destroy (itemObject);
    }
    #endregion
}
