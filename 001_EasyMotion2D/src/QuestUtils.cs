/*
 * Builds a QuestInfo from a loosely typed dictionary of quest fields. ParseQuest copies each known
 * key when it is present and leaves the field untouched when it is absent. It flattens line breaks
 * in the name and description, passes the whole dictionary on to QuestMiniGame, and finally picks
 * a background track from the parsed location through GetBgMusic.
 */
using System;
using System.Collections.Generic;

public class QuestUtils
{
    public static QuestInfo ParseQuest( Dictionary<string, object> dic)
    {
        QuestInfo result = new QuestInfo();
        if (dic.ContainsKey("quest_name"))
        {
            result.Name = (string)dic["quest_name"];
        }
        // Line breaks become spaces, and each double-space pass rewrites non-overlapping pairs. A
        // run of three spaces therefore shrinks to two rather than one, so runs are narrowed, not
        // fully collapsed.
        result.Name = result.Name.Replace("\r\n", " ").Replace("  ", " ").Replace("\n", " ").Replace("  ", " ");
        if (dic.ContainsKey("quest_description"))
        {
            result.Description = (string)dic["quest_description"];
            result.Description = result.Description.Replace("\r\n", " ").Replace("  ", " ").Replace("\n", " ").Replace("  ", " ");
        }
        // The (int) casts unbox, so each value must be a boxed int; a boxed long or double throws
        // InvalidCastException.
        if (dic.ContainsKey("quest_duration"))
        {
            // quest_duration fills Duration; energy_cost fills EnergyCost below.
            result.Duration = (int)dic["quest_duration"];
        }
        if (dic.ContainsKey("quest_acceleration"))
        {
            result.quest_acceleration = (int)dic["quest_acceleration"];
        }
        if (dic.ContainsKey("energy_cost"))
        {
            result.EnergyCost = (int)dic["energy_cost"];
        }
        if (dic.ContainsKey("quest_location"))
        {
            result.Subtitle = (string)dic["quest_location"];
        }
        if (dic.ContainsKey("location"))
        {
            result.Location = (int)dic["location"];
        }
        // The mini-game reads its own keys from the same dictionary, so it is built whether or not
        // any of them are present.
        result.MiniGame = new QuestMiniGame(dic);
        if (dic.ContainsKey("skip_price"))
        {
            result.skip_price = (int)dic["skip_price"];
        }
        if (dic.ContainsKey("award_gold"))
        {
            result.GoldReward = (int)dic["award_gold"];
        }
        if (dic.ContainsKey("award_shrooms"))
        {
            result.ShroomReward = (int)dic["award_shrooms"];
        }
        if (dic.ContainsKey("award_experience"))
        {
            result.ExperienceReward = (int)dic["award_experience"];
        }
        if (dic.ContainsKey("award_minions"))
        {
            result.MinionReward = (int)dic["award_minions"];
        }
        if (dic.ContainsKey("award_jettons"))
        {
            result.money4 = (int)dic["award_jettons"];
        }
        // This runs after the location key is read, so the track follows the parsed Location.
        result.TrackingEventName = GetBgMusic(result.Location);
        return result;
    }

    /// <summary>
    /// Locations 1 and 8 map to the merchant track, and every other id, including unknown ones,
    /// maps to the quest track.
    /// </summary>
    public static string GetBgMusic(int LocationID)
    {
        switch (LocationID)
        {
            case 1:
                return "track_game_merchant";
            case 8:
                return "track_game_merchant";
            default:
                return "track_game_quest";
        }
    }
}
