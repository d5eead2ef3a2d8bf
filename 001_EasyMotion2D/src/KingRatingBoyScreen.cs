/*
 * Holds server requests for the wins and level ratings, friend events and the player's own events,
 * plus the shell mini-game screen. Rating requests send the page and the level filter as 1 or 0.
 */
using UnityEngine;

class RatingByWinsPacket : Packet
{
    internal RatingByWinsPacket(string periodType, int page, bool filterByLevel)
    {
        m_form.AddField("period", periodType);
        m_form.AddIntField("page", page);
        // For the wins rating, period "month", page 0 and the filter off give period=month,
        // page=0, by_level=0.
        m_form.AddIntField("by_level", filterByLevel ? 1 : 0);
    }
    internal override string GetAddUrl()
    {
        return "info_board/rating_by_wins/";
    }
    internal override string GetModelName()
    {
        return "rating_by_wins";
    }
}
class RatingByLevelPacket : Packet
{
    internal RatingByLevelPacket(int page, bool filterByLevel)
    {
        // The level rating takes no period, only the page and the filter.
        m_form.AddIntField("page", page);
        m_form.AddIntField("by_level", filterByLevel ? 1 : 0);
    }
    internal override string GetAddUrl()
    {
        return "info_board/rating_by_level/";
    }
    internal override string GetModelName()
    {
        return "rating_by_level";
    }
}
class FriendEventsPacket : Packet
{
    public FriendEventsPacket(string id)
    {
        m_form.AddField("id", id);
    }
    /// <summary>
    /// Returns true for friend events. The base Packet decides what that changes.
    /// </summary>
    internal override bool EventCallAllways()
    {
        return true;
    }
    internal override string GetAddUrl()
    {
        return "info_board/friend_events/";
    }
    internal override string GetModelName()
    {
        return "friend_events";
    }
}
class ShellScreen : ScreenBase
{
    public ShellScreen()
    {
    }
    internal override bool IsSendBlank()
    {
        return(false);
    }
    internal override bool CanSetScreen()
    {
        return false;
    }
    internal override int GetStartStepTutorial(int step)
    {
        return(-1);
    }
    protected override bool IsPossibleTutorStep(int step)
    {
        return false;
    }
    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return (EScreenID.game_shell);
        }
    }
    /// <summary>
    /// The shell screen switches the HUD to back mode and loads its prefab. It takes no tutorial
    /// steps and refuses generic screen changes.
    /// </summary>
    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        m_ScreenGameObject = World.LoadGuiObject("GUIShell", PanelNames.GetShell(), false);
    }
}
class UserEventsPacket : Packet
{
    public UserEventsPacket()
    {
    }
    internal override string GetAddUrl()
    {
        return "info_board/user_events/";
    }
    internal override string GetModelName()
    {
        return "events";
    }
}
