/*
 * Ends the tutorial on the client as soon as the packet is built: it removes the tutorial lock,
 * clears the first-launch and character flags, and sends the current action step.
 */
using System;

class EndTutorialPacket : Packet
{
    internal EndTutorialPacket()
    {
        World.RemoveLock("tutorial");
        World.IsFirstLaunch = false;
        World.Instance.Character.SetIsActive(false);
        // A step of 0 gets SetFlags(1) first; the step sent is read again afterwards.
        if (World.ActiveAction.GetStep() == 0)
            World.ActiveAction.SetFlags(1);
        string str;
        str = World.ActiveAction.GetStep().ToString();
        m_form.AddField("step", str);
    }

    override internal String GetAddUrl()
    {
        return "player/end_tutorial/";
    }

    override internal string GetModelName()
    {
        return "current_user";
    }
}
