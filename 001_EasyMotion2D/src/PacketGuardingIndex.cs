/// <summary>
/// Request packet for the path guard/index/ with model name guard_index; it adds no form fields of
/// its own.
/// </summary>
internal class PacketGuardingIndex : Packet
{
    internal PacketGuardingIndex()
    { }

    override internal string GetModelName()
    {
        return "guard_index";
    }

    internal override string GetAddUrl()
    {
        return "guard/index/";
    }        
}
