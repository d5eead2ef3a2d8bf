/*
 * Achievement kinds, standard or incremental, internal to the assembly.
 */
namespace UnityEngine.SocialPlatforms
{
    internal enum AchievementType
    {
        Type_Standard,
        Type_Incremental
    }
}
