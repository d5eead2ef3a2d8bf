using UnityEngine;

/// <summary>
/// Результат мини-игры.
/// </summary>
class MiniGameResultPacket : Packet
{
    #region Constructor

    /// <summary>
    /// Шаги в мини-игре.
    /// </summary>
    /// <param name="result">Result.</param>
    internal MiniGameResultPacket(string result)
    {
        // The moves string is sent as is in the form field "moves".
        m_form.AddField("moves", result);
    }

    #endregion
    #region Override method

    /// <summary>
    /// Same endpoint and model name as MiniGameMovesPacket.
    /// </summary>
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
