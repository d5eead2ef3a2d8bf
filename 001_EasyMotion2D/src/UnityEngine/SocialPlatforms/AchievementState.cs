/*
 * Achievement visibility states, internal to the assembly, with State_Unlocked as 0.
 */
namespace UnityEngine.SocialPlatforms
{
    internal enum AchievementState
    {
        State_Unlocked,
        State_Revealed,
        State_Hidden
    }
}
