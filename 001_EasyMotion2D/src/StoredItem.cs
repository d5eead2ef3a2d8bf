/// <summary>
/// Pairs an Item with its EItemState for storage.
/// </summary>
public class StoredItem
{
	public Item m_Item ;
	public EItemState m_ItemState;	
}
