/*
 * Turns fight action codes into animation clip names and action types. A code is a digit from "0"
 * to "5", with an optional "_N" variant suffix. SetAnimationClip and the Add*Clip methods append
 * clip names to one list and EActionType values to another. The name prefix is "hero", or a boss
 * prefix picked by body number in quest fights. GetClipAction picks a segment name, with its
 * variant, inside a loaded clip. Both SetAction and GetClipAction use the lazily built
 * stringValues table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ClipManager
{
    /// <summary>
    /// Maps code strings "0"–"5" to numbers; whichever of SetAction and GetClipAction runs first
    /// creates it.
    /// </summary>
    static Dictionary<string, int> stringValues = null;
    /// <summary>
    /// Only the part before the first underscore counts, so "2_1" adds "hero_block" and block. An
    /// unknown code such as "9" adds "hero_idle" to list but nothing to actions, so the two lists
    /// can differ in length.
    /// </summary>
    public static void SetAnimationClip(List<string> list, string clipCode, bool isQuest, int boss_body, bool withIdle, List<EActionType> actions)
    {
        // A blank or all-space code adds nothing, not even the idle clip.
        if (clipCode.Trim()==String.Empty) return;

        if (!clipCode.Contains("_"))
        {
            if (withIdle)
                AddIdleClip(list, isQuest, boss_body, actions);

            list.Add(ClipManager.getBodyClipName(clipCode, isQuest, boss_body));

            SetAction(actions, clipCode);
        }
        else
        {
            if (withIdle)
                AddIdleClip(list, isQuest, boss_body, actions);

            list.Add(ClipManager.getBodyClipName(clipCode.Split('_')[0].ToString(), isQuest, boss_body));

            SetAction(actions, clipCode.Split('_')[0].ToString());
        }
    }

    //получение имени клипа по его коду
    private static string getBodyClipName(string code, bool isQuest, int boss_body)
    {
        string bodyPrefix = "hero";

        if (isQuest)
        {
            bodyPrefix = getBossPrefix(boss_body);
        }

        switch (code)
        {
            //attack
            case "0":
                return bodyPrefix + "_attack";
            //critical
            case "1":
                return bodyPrefix + "_critical";
            //block
            case "2":
                return bodyPrefix + "_block";
            //dodge
            case "3":
                return bodyPrefix + "_dodge";
            //hurt
            case "4":
                return bodyPrefix + "_hurt";
            //knockout
            case "5":
                return bodyPrefix + "_knockout";
            //idle
            default:
                // Any code other than "0"–"5" maps to the idle clip.
                return bodyPrefix + "_idle";
        }
    }
    //добавление клипа idle
    public static void AddIdleClip(List<string> list, bool isQuest, int boss_body, List<EActionType> actions)
    {
        string bodyPrefix = "hero";

        if (isQuest)
        {
            bodyPrefix = getBossPrefix(boss_body);
        }
        list.Add(bodyPrefix + "_idle");

        actions.Add(EActionType.idle);
    }
    //добавление клипа win
    public static void AddWinClip(List<string> list, bool isQuest, int boss_body, List<EActionType> actions)
    {
        string bodyPrefix = "hero";

        if (isQuest)
        {
            bodyPrefix = getBossPrefix(boss_body);
        }
        list.Add(bodyPrefix + "_win");

        actions.Add(EActionType.win);
    }
    //добавление клипа lose
    public static void AddLoseClip(List<string> list, bool isQuest, int boss_body, List<EActionType> actions)
    {
        string bodyPrefix = "hero";

        if (isQuest)
        {
            bodyPrefix = getBossPrefix(boss_body);
        }
        list.Add(bodyPrefix + "_lose");

        actions.Add(EActionType.lose);
    }
    //получение имени клипа для сообщения о раунде
    public static string GetRoundClip()
    {
        return "arena_round_header";
    }
    //получить префикс босса
    private static string getBossPrefix(int boss_body)
    {
        // Body numbers outside 1–8 fall back to the same prefix as 1.
        string bodyPrefix = "boss_barbarian";
        switch (boss_body)
        { 
            case 1:
                bodyPrefix = "boss_barbarian"; break;
            case 2:
                bodyPrefix = "boss_rat"; break;
            case 3:
                bodyPrefix = "boss_unicorn"; break;
            case 4:
                bodyPrefix = "boss_skeleton"; break;
            case 5:
                bodyPrefix = "boss_trash"; break;
            case 6:
                bodyPrefix = "boss_succub"; break;
            case 7:
                bodyPrefix = "boss_troll"; break;
            case 8:
                bodyPrefix = "boss_granny"; break;
        }
        return bodyPrefix;
    }
    //получить тип действия по коду
    public static void SetAction(List<EActionType> actions, string prefix)
    {
        if (stringValues == null)
        {
            stringValues = new Dictionary<string, int>(6) {
			    { "0", 0 },
			    { "1", 1 },
                { "2", 2 },
                { "3", 3 },
                { "4", 4 },
                { "5", 5 }
		    };
        }
        int num;
        // A null or unknown code adds no action type.
        if (prefix != null && stringValues.TryGetValue(prefix, out num))
        {
            switch (num)
            {
                case 0:
                    actions.Add(EActionType.attack); break;
                case 1:
                    actions.Add(EActionType.critical_attack); break;
                case 2:
                    actions.Add(EActionType.block); break;
                case 3:
                    actions.Add(EActionType.dodge); break;
                case 4:
                    actions.Add(EActionType.hurt); break;
                case 5:
                    actions.Add(EActionType.knockout); break;
            }
        }

    }

    //получить клип по классу игрока
    public static SpriteAnimationClip GetClipByUser(CharacterInfo char_info)
    {
        string clipName = "hero_clip";

        if (char_info.CurrRace == ERace.boss)
        {
            // Bosses load a clip named after their body prefix; every other race loads
            // "hero_clip".
            clipName = getBossPrefix(char_info.GetBody())+"_clip";
        }
        return SpriteAnimationUtility.LoadClipFromFile(clipName);
    }
    //получение имени действия клипа
    public static string GetClipAction(SpriteAnimationClip clip, string action)
    {
        string prefix = "0";
        string add_code = string.Empty;
        int add_code_int = 0;
        string clipName = string.Empty;

        string[] par = action.Split('_');

        if (par.Length > 1)
        {
            prefix = par[0].Trim();
            add_code = par[1].Trim();
            if (add_code.Trim() == "0") add_code = string.Empty;
        }
        else
            prefix = par[0].Trim();

        // An empty suffix fails to parse and leaves 0, the same as suffix 0.
        int.TryParse(add_code, out add_code_int);

        string defaultAction = string.Empty;
       
        if (stringValues == null)
            {
			    stringValues = new Dictionary<string, int>(6) {
			        { "0", 0 },
			        { "1", 1 },
                    { "2", 2 },
                    { "3", 3 },
                    { "4", 4 },
                    { "5", 5 }
		        };
		    }
		    int num;
            if (stringValues.TryGetValue(prefix, out num)) {
                switch (num) {
                    case 0:
                        clipName = "attack";
                        defaultAction = GetRandomClip("attack", 3, add_code_int);
                        break;
                    case 1:
                        clipName = "critical";
                        defaultAction = GetRandomClip("critical", 3, add_code_int);
                        break;
                    case 2:
                        clipName = "block";
                        defaultAction = "block";
                        break;
                    case 3:
                        clipName = "dodge";
                        defaultAction = GetRandomClip("dodge", 3, add_code_int);
                        break;
                    case 4:
                        clipName = "hurt";
                        defaultAction = GetRandomClip("hurt", 2, add_code_int);
                        break;
                    case 5:
                        clipName = "knockout";
                        defaultAction = GetRandomClip("knockout", 2, add_code_int);
                        break;
                }
		    }

        // A clip that is not blank returns the base segment name without a variant; only a blank
        // clip is checked for the variant segment.
        if (clip != null && !clip.isBlankClip)
        {
            return clipName;
        }
        if (clip != null && clip.ContainsSegment(defaultAction)) return defaultAction;

        return clipName;
    }

    /// <summary>
    /// Suffix 0 or 1 gives the plain name; higher values step through "_1" up to "_(count-1)".
    /// Examples: add 3 with count 3 gives "_2", and add 5 with count 2 is clamped to "_1".
    /// </summary>
    public static string GetRandomClip(string name, int count, int add_code_int)
    {
        if (count == 0) return name;

        add_code_int--;
        int t = Mathf.Clamp(add_code_int, 0, count - 1);
        return name + ((t == 0) ? string.Empty : "_" + t.ToString());

    }

    /// <summary>
    /// The opponent's dodge beats their block, and both beat the user's critical; only the part
    /// before the first underscore is compared. Example: ("1", "2") gives block.
    /// </summary>
    public static EActionType GetActionType(string userAction, string opponentAction)
    {
        string user = userAction.Split('_')[0];
        string opponent = opponentAction.Split('_')[0];
        if (opponent == "3")
            return EActionType.dodge;
        else if (opponent == "2")
            return EActionType.block;
        else if (user == "1")
            return EActionType.critical_attack;

        return EActionType.unknow;
    }
}
