/// <summary>
/// Tracks one item moved between holders by recording where it started and where it is now; the
/// predicates classify the move from that pair. IsSale is true for any start other than the
/// merchant, whatever the current holder.
/// </summary>
public struct ValueItem
{
    public Item m_item;
    public bool IsBuy()
    {
        return ((this.m_StartHolder == ItemHolders.merchant) && (this.m_CurrentHolder == ItemHolders.bag));
    }

    public bool IsBuyAndUse()
    {
        return ((this.m_StartHolder == ItemHolders.merchant) && (this.m_CurrentHolder == ItemHolders.hero));
    }

    public bool IsTakeOn()
    {
        return ((this.m_StartHolder == ItemHolders.bag) && (this.m_CurrentHolder == ItemHolders.hero));
    }

    public bool IsTakeOff()
    {
        return ((this.m_StartHolder == ItemHolders.hero) && (this.m_CurrentHolder == ItemHolders.bag));
    }

    public bool IsSale()
    {
        return (this.m_StartHolder != ItemHolders.merchant);
    }

    public ItemHolders m_StartHolder { get; set; }

    public ItemHolders m_CurrentHolder { get; set; }
}
