/*
 * Holds one guild member's data. Setting status also sets statusSpriteName and containsStatusIcon,
 * so leader and viceleader get their icon names and any other status clears both. The constructor
 * starts with an empty name, level 1, life 1 and maxLife 100 until parsed values replace them.
 */
using UnityEngine;

public class GuildMember
{
    public int id;
    public string name;

    private EGuildMemberStatus currentStatus;

    public bool isOnline;
    public int level;
    public int life;
    public int maxLife;
    public int guildId;

    public string statusSpriteName;
    public bool containsStatusIcon;
    
	internal int extraFlags;
	
	public GuildMember()
	{
		name = string.Empty;
        level = 1;
        life = 1;
        maxLife = 100;
		statusSpriteName = string.Empty;
	}
	
    /// <summary>
    /// Until status is first set, currentStatus holds the enum default, statusSpriteName stays
    /// empty and containsStatusIcon stays false.
    /// </summary>
    public EGuildMemberStatus status
    {
        get { return currentStatus; }
        set
        {
            currentStatus = value;

            switch (currentStatus)
            {
                case EGuildMemberStatus.viceleader:
                    statusSpriteName = "guild_ic_vice_lead_on";
                    containsStatusIcon = true;
                    break;
                case EGuildMemberStatus.leader:
                    statusSpriteName = "guild_ic_lead";
                    containsStatusIcon = true;
                    break;
                default:
                    statusSpriteName = string.Empty;
                    containsStatusIcon = false;
                    break;
            }
        }
    }

    internal void Destroy()
    {	
    }
}
