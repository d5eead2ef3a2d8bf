/// <summary>
/// Шаги в мини-игре.
/// </summary>
class MiniGameMovesPacket : Packet
{
    #region Constructor

    /// <summary>
    /// Шаги в мини-игре.
    /// </summary>
    /// <param name="result">Result.</param>
    internal MiniGameMovesPacket(string result)
    {
        // Same endpoint as MiniGameResultPacket.
        m_form.AddField("moves", result);
    }

    #endregion
    #region Override method

    internal override string GetAddUrl()
    {
        return "tavern/play_mini_game/";
    }

    internal override string GetModelName()
    {
        return "minigame_result";
    }
    #endregion
}
