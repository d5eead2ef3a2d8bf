/// <summary>
/// Sends the number of guard hours to v1/guard/start/, logging the hours and the current screen
/// when World.UseDebugLog is set.
/// </summary>
internal class GuardStartPacket : Packet
{
    internal GuardStartPacket(int hours)
    {
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.Log("PacketGuardingStart  == " + hours);
        }
        m_form.AddIntField("hours", hours);
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.Log(World.GetCurrentScreen());
        }
    }

    internal override string GetAddUrl()
    {
        return "v1/guard/start/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
