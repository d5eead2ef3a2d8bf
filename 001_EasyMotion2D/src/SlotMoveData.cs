/// <summary>
/// Holds a source slot and a category filter that starts at InventoryCategory.count.
/// </summary>
class SlotMoveData
{
    public InventoryCategory m_Filtr;
    public SlotHandler src;

    public SlotMoveData()
    {
        m_Filtr = InventoryCategory.count;
    }
}
