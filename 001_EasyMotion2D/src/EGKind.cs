using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Numbers guild log entry kinds. Each value is set explicitly, from INVALID at 0 to 9, so
/// reordering the members leaves the numbers unchanged.
/// </summary>
public enum EGKind
{
    INVALID = 0,
    GUILD_LOG_UPGRADE_BUILDING = 1,
    GUILD_LOG_PUT_MONEY = 2,
    GUILD_LOG_NEW_MEMBER = 3,
    GUILD_LOG_KICK_MEMBER = 4,
    GUILD_LOG_USER_LEFT_GUILD = 5,
    GUILD_LOG_NEW_ALTERNATE = 6,
    GUILD_LOG_LEADER_DROP_ALTERNATE = 7,
    GUILD_LOG_LEADER_HAS_CHANGED = 8,
    GUILD_LOG_LEADER_CHANGE_GUILD_INFO = 9
}
