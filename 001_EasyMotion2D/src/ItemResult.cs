/// <summary>
/// Carries an item with a success flag that starts as true.
/// </summary>
internal class ItemResult
{
    public bool result;
    public Item item;

    public ItemResult()
    {
        this.result = true;
    }
}
