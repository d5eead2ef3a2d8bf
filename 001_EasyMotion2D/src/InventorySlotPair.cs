/// <summary>
/// Plain holder pairing an InventoryHandler with a SlotHandler.
/// </summary>
internal class InventorySlotPair
{
	public InventoryHandler Inventory;

	public SlotHandler Slots;
}
