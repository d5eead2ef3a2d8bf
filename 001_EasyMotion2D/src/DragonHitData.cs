/// <summary>
/// Serializes a dragon hit as a JSON fragment. The damage is written with the invariant culture,
/// and a comma follows if requested.
/// </summary>
internal class DragonHitData: PacketDataBase
{
    internal float Damage;

    public DragonHitData() : base() {}
	
    internal override string GetData(bool comma)
    {
    	return "{ \"dragon_hit\":{ \"damage\":"+Damage.ToString(System.Globalization.CultureInfo.InvariantCulture)+"} }" + (comma ? "," : string.Empty);
    }
}
