/// <summary>
/// Writes a switch_tumbler JSON fragment naming the chosen switch, with an optional trailing comma.
/// In the enum shield is 3 and trajectory 4. Id is fixed at 1 and is not written.
/// </summary>
internal class SwitchTumblerData : PacketDataBase
{
    public enum SwitchEnum
    {
        invalid,

        shield = 3,

        trajectory
    }

    internal SwitchTumblerData(SwitchEnum bt)
    {
        this.Id = 1;
        this.Switch = bt;
    }

    internal override string GetData(bool comma)
    {
        return "{ \"switch_tumbler\": \"" + this.Switch + "\"}" + (comma ? "," : string.Empty);
    }

    internal SwitchEnum Switch;

    internal int Id;
}
