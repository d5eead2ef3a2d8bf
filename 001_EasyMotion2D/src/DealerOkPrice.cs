/// <summary>
/// Price whose config source is dealer_dollar_to_ok; the constructor unboxes rate, so o must be a
/// boxed int.
/// </summary>
internal class DealerOkPrice : PriceBase
{
    public int rate;

    internal override GameConfigKey Source
    {
        get
        {
            return GameConfigKey.dealer_dollar_to_ok;
        }
    }

    internal DealerOkPrice(object o)
    {
        this.rate = (int)o;
    }
}
