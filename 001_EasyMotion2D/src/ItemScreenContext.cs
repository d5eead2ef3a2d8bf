/// <summary>
/// Pairs an item handler with the TransferKind that owns it.
/// </summary>
class ItemScreenContext
{
	internal ItemHandler Handler;
	internal TransferKind Owner;
}
