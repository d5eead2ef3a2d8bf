/*
 * Maps game enums (informer event kinds, skill IDs, icon kinds, opponent search types and drink
 * types) to the sprite names the UI looks up, and builds an outlined copy of a texture. The
 * mapping overloads are plain switches with no shared state. They differ only in what an unmatched
 * value returns: the informer kind falls back to a generic sprite, while the icon, opponent and
 * drink lookups return an empty string. The texture method allocates a new Texture2D on each call
 * and leaves the source unchanged.
 */
using UnityEngine;

public static class TextureManager
{
    #region [info informers]
    /// <summary>
    /// Several kinds share one sprite. User and opponent victories map to the same battle-victory
    /// name, every draw outcome uses one name, and admin gifts and bought shrooms reuse the
    /// cave-success sprite. Any kind not listed falls through to "inf_inf".
    /// </summary>
    public static string GetTexture(EKind kind)
    {
        switch (kind)
        {
            case EKind.FIGHT_USER_WON: return "inf_bat_vic";
            case EKind.FIGHT_USER_LOOSE: return "inf_bat_los";

            case EKind.FIGHT_OPPONENT_WON: return "inf_bat_vic";
            case EKind.FIGHT_OPPONENT_LOOSE: return "inf_bat_los";
            case EKind.SHROOMS_CAVE_SUCCESS: return "inf_cav_vic";
            case EKind.SHROOMS_CAVE_FAIL: return "inf_cav_los";

            case EKind.QUEST_SUCCESS: return "inf_que_vic";
            case EKind.QUEST_FAIL: return "inf_que_los";

            case EKind.GUARD_FINISHED: return "inf_guard";
            case EKind.GIFT: return "inf_gift";
            case EKind.FIGHT_USER_DRAW: return "inf_draw";
            case EKind.FIGHT_OPPONENT_DRAW: return "inf_draw";
            case EKind.FIGHT_ZOMBIE_USER_WON: return "inf_zom_vic";
            case EKind.FIGHT_ZOMBIE_USER_LOOSE: return "inf_zom_los";
            case EKind.FIGHT_ZOMBIE_DRAW: return "inf_draw";
            case EKind.FIGHT_OPPONENT_AVOID_BATTLE: return "inf_gotaway";
            case EKind.FIGHT_USER_AVOID_BATTLE: return "inf_gotaway";



            case EKind.LEVEL_UP: return "inf_lvl_up";
            case EKind.MANSION_UPDATE_BLD: return "inf_bui_up";
            case EKind.GAME_WELLCOME: return "inf_welcome";
            case EKind.SHROOMS_BOUGHT: return "inf_cav_vic";

            case EKind.TEMP_ERN_MONEY: return "inf_gold";
            case EKind.BUILDING_EXPIRE: return "inf_notreas";

            case EKind.GLOBAL_WON_MONEY2_JACKPOT: return "inf_jackpot";

            case EKind.GLOBAL_WON_MONEY1_JACKPOT: return "inf_jackpot_gold";


            // Stacked case labels send every friendship event to one sprite. The invite, market,
            // discount and guild groups below follow the same pattern.
            case EKind.FRIENDSHIP_CONFIRMED:
            case EKind.FRIENDSHIP_CANCELED:
            case EKind.FRIENDSHIP_REQUEST: return "inf_friends";
            case EKind.ITEM_EXPIRED:
                return "inf_end_boost";
            case EKind.YOU_INVITE:
            case EKind.YOU_HAVE_BEEN_INVITED:
            case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
            case EKind.BONUS_FOR_REFERRAL_REGISTRATION:
                return "inf_inv_friends";
            case EKind.MARKET_ITEM:
            case EKind.MARKET_ITEM_RETURNED:
                return "inf_alch_dealer";

            case EKind.DISCOUNT_EXPIRED:
            case EKind.DISCOUNT_USED:
            case EKind.DISCOUNT_USED_EXPIRED:
                return "inf_discount_time";

            case EKind.GIFT_FROM_ADMIN:
                return "inf_cav_vic";
            case EKind.DRAGON_WIN: return "inf_dragon_wi";
            case EKind.DRAGON_LOSE: return "inf_dragon_lo";
            case EKind.ORACUL_NOTE_EXPIRED:
                return "inf_book";
            case EKind.TOURNAMENT_IS_FINISHED:
                return "inf_fairboy";
            case EKind.TOURNAMENT_WEEKLY_IS_FINISHED:
                return "inf_fairgirl";
            case EKind.GLOBAL_DRAGON_FLY_OUT:
                return "inf_dragon_lo";
            case EKind.GLOBAL_DRAGON_KILLED:
                return "inf_dragon_wi";
            case EKind.SPONSOR_EARNED:
                return "inf_jackpot";
            case EKind.GUILD_KICKED:
            case EKind.GUILD_LEFT:
            case EKind.GUILD_REQUEST_DECLINED:
                return "inf_delfr";
            case EKind.GUILD_REQUEST_ACCEPTED:
                return "inf_add";


            case EKind.ITEM_EXTEND_FINISHED:
                return "inf_craftok";

            default: return "inf_inf";
        }
    }
    #endregion

    #region [skills textures]
    /// <summary>
    /// The name comes from the enum member's identifier with a prefix, so SkillID members and
    /// sprite names must match exactly. For example, a member named Foo yields "i_Foo", and
    /// renaming a member changes the sprite it expects.
    /// </summary>
    public static string GetTexture(SkillID skill)
    {
        return "i_" + skill.ToString();
    }

    /// <summary>
    /// The small size uses the bare identifier. Middle and the size spelled lagre both return the
    /// "i_"-prefixed name, the same one the single-argument overload gives.
    /// </summary>
    public static string GetTexture(SkillID skill, ESkillsGroupIconSize size)
    {
        switch (size)
        {
            case ESkillsGroupIconSize.small:
                return skill.ToString();

            case ESkillsGroupIconSize.middle:
                return "i_" + skill.ToString();

            case ESkillsGroupIconSize.lagre:
                return "i_" + skill.ToString();
        }

        // Reached only for a size value outside the three listed cases, such as an integer cast to
        // the enum.
        return string.Empty;
    }
    #endregion

    #region [icons]
    /// <summary>
    /// The big, midle and small variants use the prefixes "ib_", "i_" and "i_s_", except that big
    /// shrooms has its own name.
    /// </summary>
    public static string GetTexture(EIcons icon)
    {
        switch (icon)
        {
            case EIcons.shrooms_big:
                return "ib_shr_find";
            case EIcons.shrooms_midle:
                return "i_shroo";
            case EIcons.shrooms_small:
                return "i_s_shroo";
            case EIcons.gold_big:
                return "ib_gold";
            case EIcons.gold_midle:
                return "i_gold";
            case EIcons.gold_small:
                return "i_s_gold";
            case EIcons.minion:
                return "minion";
        }
        return string.Empty;
    }

    public static string GetTexture(ESearchOpponentType icon)
    {
        switch (icon)
        {
            case ESearchOpponentType.weak:
                return "b_i_weak";
            case ESearchOpponentType.equal:
                return "b_i_even";
            case ESearchOpponentType.strong:
                return "b_i_strong";
            case ESearchOpponentType.random:
                return "b_i_rand";
            case ESearchOpponentType.zombie:
                return "b_i_zomb";
        }
        return string.Empty;
    }

    /// <summary>
    /// Ale and beer share one sprite.
    /// </summary>
    public static string GetTexture(EDrinkType icon)
    {
        switch (icon)
        {
            case EDrinkType.ale: return "bar_ale";
            case EDrinkType.cocktail: return "bar_cos";
            case EDrinkType.beer: return "bar_ale";
            case EDrinkType.shot: return "bar_fla";
        }
        return string.Empty;
    }
    #endregion

    #region KISS methods


    /// <summary>
    /// Copies the source pixels into a new texture, then colours yellow every fully transparent
    /// pixel whose right-hand neighbour in the same row has any alpha. This draws a one-pixel line
    /// along the left edges of opaque shapes. For a row with alpha 0,0,1,1, only the second pixel
    /// turns yellow. The source must be readable, because GetPixels is called on it.
    /// </summary>
    public static Texture2D GetGlowTexture(Texture2D texture, Color glowColor)
    {
        Texture2D tex = new Texture2D(texture.width, texture.height);
        Color[] pix = texture.GetPixels(0, 0, texture.width, texture.height);
        tex.SetPixels(pix);
        // The column bound stops one short of the width so that i + 1 stays inside the texture,
        // which means the last column is never recoloured. Reading back from tex is not affected
        // by earlier writes, because each test reads column i + 1, which has not been visited yet.
        for (int i = 0; i < texture.width - 1; i++)
        {
            for (int j = 0; j < texture.height; j++)
            {
                if (tex.GetPixel(i, j).a == 0)
                {
                    if (tex.GetPixel(i + 1, j).a != 0)
                    {
                        tex.SetPixel(i, j, Color.yellow);
                    }
                }
            }
        }
        // Apply uploads the SetPixel edits to the GPU; without it the changes stay in CPU memory
        // and are not rendered.
        tex.Apply();
        return tex;
    }
    #endregion
}
