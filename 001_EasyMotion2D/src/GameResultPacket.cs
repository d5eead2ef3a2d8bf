/// <summary>
/// Packet that posts the result string as the "moves" field to the tavern mini-game endpoint.
/// </summary>
internal class GameResultPacket : Packet
{
    internal GameResultPacket(string result)
    {
        this.m_form.AddField("moves", result);
    }

    internal override string GetAddUrl()
    {
        return "tavern/play_mini_game/";
    }

    internal override string GetModelName()
    {
        return "minigame_result";
    }
}
