/// <summary>
/// Pairs the item handler being taken off with the one being put on.
/// </summary>
class ItemMoveHandlers
{
    public ItemHandler m_takeOff;
    public ItemHandler m_takeOn;
}
