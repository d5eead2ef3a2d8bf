/// <summary>
/// Holds the same two handlers as InventorySlotPair, declared in the other order.
/// </summary>
internal class SlotInventoryPair
{
	public SlotHandler Slots;

	public InventoryHandler Inventory;
}
