/// <summary>
/// Carries an item, whether to use it, its view (null at start) and a ready flag.
/// </summary>
internal class ItemUseState
{
	internal ItemHandler itemView;

	internal Item Item;

	internal bool useItem;

	internal bool isReady;

	internal ItemUseState(Item it, bool use)
	{
		Item = it;
		useItem = use;
		itemView = null;
	}
}
