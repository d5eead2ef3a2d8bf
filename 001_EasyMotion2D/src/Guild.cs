/*
 * Holds one guild's data and forwards every server operation to a GuildController created in the
 * constructor; the parameterless constructor passes only this guild, the other also passes a data
 * table. Several property setters have side effects. Setting either member count raises
 * m_MembersCountChanged with both counts. Setting a building level also updates the local
 * character, but only when the guild's political side is self. Setting creatorId can mark the
 * current user as leader. The public Action fields are hooks that listeners assign.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Guild
{
    /// <summary>
    /// Called with (membersCount, maxMembersCount) whenever either setter runs, even if the value
    /// did not change. For example, setting maxMembersCount to 30 while 12 members are stored calls
    /// it with (12, 30).
    /// </summary>
    public Action<int, int> m_MembersCountChanged;
    public Action<TreasuryIndex> onTreasuryIndex;
    public Action<ArrayList> onListContribute;
    public Action<bool> onGuildUpdated;
    public Action<bool> onGuildMembersUpdated;
    public Action<bool> onGuildBuildingUpgraded;
    public Action<bool> onGuildContribute;
    private int _creatorId;
    public String creatorName;
    public String name;
    public String description;
    public int id;
    private int _membersCount;
    private int _maxMembersCount;

    public String flag;
    public bool activeWar;
    public int warPointsPerOur;
    public int warPoints;
    public int fame;
    public int m_currentPaymentGold;
    public int m_currentPaymentShrooms;
    public bool is_summon;
    public int m_FriendGuildId;

    /// <summary>
    /// Written only by the creatorId setter, and only ever to true.
    /// </summary>
    private bool _isLeader;

    private int _barrack_level;
    private int _hq_level;
    private int _wall_level;
    private int _money1;
    private int _money2;

    private GuildController _controller;
    public List<GuildMember> m_GuildMembers;
    /// <summary>
    /// Left at the enum's default value when the guild is built with the parameterless constructor.
    /// </summary>
    private EPoliticalSide _politicalSide;

    public Guild()
    {
        creatorName = String.Empty;
        name = String.Empty;
        description = String.Empty;
        flag = String.Empty;
        m_GuildMembers = new List<GuildMember>();
        // The strings and the member list are initialised before the controller receives this, so
        // the controller never sees them null.
        _controller = new GuildController(this);
    }

    public Guild(Dictionary<string, object> tbl, EPoliticalSide side)
    {
        creatorName = String.Empty;
        name = String.Empty;
        description = String.Empty;
        flag = String.Empty;
        m_GuildMembers = new List<GuildMember>();
        // Assigned before the controller reads tbl, so any building-level setter run during that
        // construction already knows whether to sync to the character.
        _politicalSide = side;
        _controller = new GuildController(this, tbl);
    }

    public int creatorId
    {
        get
        {
            return _creatorId;
        }
        set
        {
            // Only a changed id is checked against the current user; assigning the same id again
            // leaves IAmLeader as it is.
            if (_creatorId != value)
            {
                _creatorId = value;
                if (_creatorId == World.GetCharacter().m_UserID_int)
                {
                    _isLeader = true;
                }
            }
        }
    }
    public int membersCount
    {
        get
        {
            return _membersCount;
        }
        set
        {
            // Raises the callback on every assignment, not only when the count changes.
            _membersCount = value;
            if (m_MembersCountChanged != null)
            {
                m_MembersCountChanged(_membersCount, _maxMembersCount);
            }
        }
    }

    public int maxMembersCount
    {
        get
        {
            return _maxMembersCount;
        }
        set
        {
            _maxMembersCount = value;
            if (m_MembersCountChanged != null)
            {
                m_MembersCountChanged(_membersCount, _maxMembersCount);
            }
        }
    }

    public bool IAmLeader
    {
        get
        {
            return _isLeader;
        }
    }

    public int barrack_level
    {
        get
        {
            return _barrack_level;
        }
        set
        {
            _barrack_level = value;
            // Only the player's own guild pushes its level into the character's building levels;
            // for other sides the value is stored here only.
            if (_politicalSide == EPoliticalSide.self)
                World.GetCharacter().SetBuildingLevel(EBuildings.guild_barrack, value);
        }
    }

    public int hq_level
    {
        get
        {
            return _hq_level;
        }
        set
        {
            _hq_level = value;
            if (_politicalSide == EPoliticalSide.self)
                World.GetCharacter().SetBuildingLevel(EBuildings.guild_hq, value);
        }
    }

    public int wall_level
    {
        get
        {
            return _wall_level;
        }
        set
        {
            _wall_level = value;
            if (_politicalSide == EPoliticalSide.self)
                World.GetCharacter().SetBuildingLevel(EBuildings.guild_wall, value);
        }
    }
 

    /// <summary>
    /// The treasury amounts: money1 is shown as gold and money2 as shrooms by SetTreasuryContent.
    /// </summary>
    public int money1
    {
        get
        {
            return _money1;
        }
        set
        {
            _money1 = value;
        }
    }
    
    public int money2
    {
        get
        {
            return _money2;
        }
        set
        {
            _money2 = value;
        }
    }

    /// <summary>
    /// Both Update overloads, and the other action methods below, delegate to the controller and
    /// return nothing here.
    /// </summary>
    public void Update()
    {
        _controller.UpdateGuild();
    }

    public void Update(Dictionary<string, object> tbl)
    {
        _controller.UpdateGuild(tbl);
    }

    public void UpdateMembers()
    {
        _controller.UpdateGuildMembers();
    }

    public void UpgradeBuilding(EBuildings building)
    {
        _controller.UpgradeGuildBuilding(building);
    }

    public void Contribute(int gold, int shrooms)
    {
        _controller.Contribute(gold, shrooms);
    }

    public void GetTreasuryIndex()
    {
        _controller.GetTreasuryIndex();
    }

    public void GetListContribute(String period)
    {
        _controller.GetListContribute(period);
    }


    /// <summary>
    /// Builds NGUI markup in which each colour code opens a colour, "[-]" closes it and each
    /// [i:...] tag is an icon. With money1 = 500 and money2 = 20 the text is locale 1857, then the
    /// gold colour and "500[-] [i:i_gold] ,", then the shrooms colour and "20[-] [i:i_shroo]".
    /// </summary>
    public void SetTreasuryContent(UILabel lbl)
    {
        lbl.text = Locale.GetText(1857) + " " + ColorManager.GetColorNGUI(EColor.gold) + " " + _money1.ToString() + "[-] [i:i_gold] , " + ColorManager.GetColorNGUI(EColor.shrooms) + " " + _money2.ToString() + "[-] [i:i_shroo]";
    }

    /// <summary>
    /// Reads through the properties; any building other than the three guild buildings returns 0.
    /// </summary>
    public int GetLevelBuilding(EBuildings building)
    {
        switch (building)
        {
            case EBuildings.guild_barrack:
                return barrack_level;
            case EBuildings.guild_hq:
                return hq_level;
            case EBuildings.guild_wall:
                return wall_level;
        }

        return 0;
    }
}
