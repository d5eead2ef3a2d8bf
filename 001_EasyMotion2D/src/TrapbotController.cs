/*
 * Declares the internal callback delegates and numbered enums used by other code, together with
 * ParameterizedAction. ParameterizedAction reads a list of entries that each hold an "event" map.
 * For every map with a "kind" it builds a KindedData and starts a coroutine on World.Instance,
 * choosing ShowDragonOutro for the two dragon kinds and EventsEx for all the others. When the list
 * has been walked, it hands the whole list to the optional handler. TutorialFlags is a 64-bit set
 * of bits, and ServerErrorCode groups its numbers into ranges that each begin at an explicit
 * value.
 */
using System;
using UnityEngine;

internal delegate void SenderHandler(object sender);

/// <summary>
/// lvl is a byte, so a level passed through this handler is limited to 0 to 255.
/// </summary>
internal delegate void ScreenLevelHandler(EScreenID id, byte lvl);

internal delegate void TimerHandler2(ETimer tm);

internal delegate void IntArrayIndexHandler(int[] vl, int i);

internal enum InventoryChange
{
    ContainsBagChanged,
    ContainsEquipChanged
}

internal enum ProcessState
{
    invalid,
    begin,
    process,
    Done
}

internal delegate bool ConditionCheck();

/// <summary>
/// count is 9, the number of members declared before it.
/// </summary>
internal enum PurchaseResult
{
    success,
    low_level,
    not_enought_money1,
    not_enought_money2,
    not_enought_money3,
    full_health,
    fail,
    next,
    boost_type,
    count
}

internal delegate void GenderHandler(EGender gg);

/// <summary>
/// Because val is passed by ref, the callee can both test the caller's int and change it.
/// </summary>
internal delegate bool IntRefPredicate(ref int val);

internal enum VerticalAlignment
{
    top,
    middle,
    bottom
}

internal delegate void ProgressHandler(int vl, int max);

internal delegate void IntArrayHandler(int[] vl);

internal delegate void SkillValueHandler(SkillID id, int val);

internal delegate bool SenderEventPredicate(object sender, EventArgs e);

/// <summary>
/// invalid sits in the middle at 4, and Spot comes after it at 5.
/// </summary>
internal enum UiLayer
{
    canva,
    screenbase,
    hud,
    dlgbutton,
    invalid,
    Spot
}

internal enum EndpointKind
{
    start,
    end,
    invalid,
}

internal enum HeroPosture
{
    invalid,
    fly,
    sitting
}

internal delegate void NameHandler(string name);

internal delegate void RaceHandler(ERace rc);

internal enum InfoPanelTab
{
    herostats,
    heroinventory,
    petstats,
    effects
}

internal enum TaskStatus
{
    invalid,
    process,
    canceled
}

/// <summary>
/// Each member is a single bit, so steps combine with | and are tested with &amp;. For example,
/// STEP_0 | STEP_2 is 5. The underlying type is ulong because the forge flags lie above bit 31.
/// </summary>
[Flags]
internal enum TutorialFlags : ulong
{
    STEP_0 = 1uL,
    STEP_1 = 2uL,
    STEP_2 = 4uL,
    STEP_3 = 8uL,
    STEP_4 = 0x10,
    STEP_5 = 0x20,
    STEP_6 = 0x40,
    STEP_7 = 0x80,
    VILLAGE = 0x100,
    TAVERN = 0x200,
    CAVE = 0x400,
    GUARDING = 0x800,
    LEVEL_UP = 0x1000,
    MANSION = 0x2000,
    FIRST_PART_SLOTMACHINE = 0x4000,
    GAMBLING = 0x8000,
    GAMBLING_CLICK = 0x10000,
    SLOT_MACHINE_BEGIN = 0x20000,
    MINIGAME = 0x40000,
    MINIGAME_HO = 0x80000,
    MINIGAME_15 = 0x100000,
    MINIGAME_PZ = 0x200000,
    MINIGAME_NONE = 0x400000,
    ARENA = 0x800000,
    MINIGAME_ST2 = 0x1000000,
    FIRST_TIME_QUEST = 0x2000000,
    /// <summary>
    /// SLOTMACHINE is bit 26. Bits 27 to 29 have no member, and TUTOR_CANCEL takes bit 30.
    /// </summary>
    SLOTMACHINE = 0x4000000,
    TUTOR_CANCEL = 0x40000000,
    NEW_SYSTEM = 0x80000000,
    /// <summary>
    /// This is bit 32, the first value that does not fit in 32 bits. The forge flags continue up to
    /// bit 42.
    /// </summary>
    VILLAGE_FORGE_FIRST = 0x100000000,
    VILLAGE_FORGE_SMITH_FIRST = 0x200000000,
    VILLAGE_FORGE_FIRST_3X3 = 0x400000000,
    VILLAGE_FORGE_FIRST_START_3X3 = 0x800000000,
    VILLAGE_FORGE_FIRST_4X4 = 0x1000000000,
    VILLAGE_FORGE_FIRST_3X3_START = 0x2000000000,
    VILLAGE_FORGE_FIRST_LOSE_ORE = 0x4000000000,
    VILLAGE_FORGE_FIRST_CRAFT_METAL = 0x8000000000,
    VILLAGE_FORGE_FIRST_3X3_GET_ORE = 0x10000000000,
    VILLAGE_FORGE_FIRST_TRIMER_STEEL = 0x20000000000,
    VILLAGE_FORGE_FIRST_SCREEN_KOVKA = 0x40000000000
}

internal enum IngredientRequirement
{
    invalid,
    ingridients
}

internal enum ItemAction
{
    buy,
    buy_and_use,
    sell,
    take_on,
    take_off,
    use,
    buy_b_015,
    buy_and_use_b_015
}

internal enum WarningKind
{
    invalid,
    low_life,
    low_level
}

internal delegate void IntHandler(int vl);

internal enum TargetScope
{
    Another,
    Self
}

/// <summary>
/// Add2 is another name for add, so both equal 1.
/// </summary>
internal enum AmountOperation
{
    substract,
    add,
    Add2 = add
}

internal delegate bool ButtonResultHandler(object sender, EButton result);

internal delegate void BoolHandler(bool b);

internal delegate void ObjectFlagHandler(object o, bool from_vars);

/// <summary>
/// count is 3, one past the three currency values.
/// </summary>
internal enum CurrencyKind
{
    money1,
    money2,
    money3,
    count
}

internal enum ReportCategory
{
    invalid,
    battle,
    war_status,
    items
}

/// <summary>
/// A constructor that does all its work: it sends out one coroutine per event-bearing entry and
/// then calls the handler.
/// </summary>
internal class ParameterizedAction : Action
{
    /// <summary>
    /// Holds the event map of the entry being read. After the constructor returns, it holds the map
    /// of the last entry.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> parameters;

    /// <summary>
    /// The top-level last_events list: each entry {"event":{"kind":..}} is shown as its own event
    /// once the interface is free, then the list goes to the handler.
    /// </summary>
    internal ParameterizedAction(System.Collections.ArrayList list, System.EventHandler e)
    {
        // Entries are handled in list order, so the coroutines start in the same order as the
        // events in the list.
        for (int i = 0; i < list.Count; i++)
        {
            // Each entry must be a Dictionary<string, object> whose "event" value is another such
            // dictionary. Otherwise the cast throws InvalidCastException, or the indexer throws
            // KeyNotFoundException, and the loop stops before the handler runs.
            parameters = (System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)list[i])["event"];
            // An entry without "kind" starts no coroutine, but it still reaches the handler as
            // part of the list.
            if (parameters.ContainsKey("kind"))
            {
                KindedData data = new KindedData();
                // Convert.ToInt32 accepts a boxed long, double or numeric string. For example, a
                // kind stored as 7L becomes 7 before the cast to EKind.
                data.Kind = (EKind)System.Convert.ToInt32(parameters["kind"]);
                // Params refers to the same dictionary object as the entry, so a change made
                // through one shows through the other.
                data.Params = parameters;
                // A dragon's end plays its outro, then its reward or its loss (World.ShowDragonOutro).
                if (data.Kind == EKind.DRAGON_WIN || data.Kind == EKind.DRAGON_LOSE)
                    World.Instance.StartCoroutine("ShowDragonOutro", new KindedTable(parameters, data.Kind));
                else
                    World.Instance.StartCoroutine("EventsEx", data);
            }
        }
        // When no handler is given, the entries are only turned into coroutines.
        if (e != null)
        {
            // The handler receives the list as sender and null EventArgs. Unity runs each started
            // coroutine up to its first yield inside StartCoroutine, so those first steps have
            // already run by the time the handler is called.
            e(list, null);
        }
    }
}

/// <summary>
/// Each range begins with an explicit value, and the members after it count up by one. Inserting a
/// member inside a run therefore shifts every later implicit value in that run.
/// </summary>
internal enum ServerErrorCode
{
    HACK_ATTEMPT = 0,
    INVALID_PARAMETRS_FOR_LOGIN = 1,
    UPDATE_ON_SERVER = 2,
    LAST_RESOURCES_VERSION = 3,
    REDIRECT = 4,
    BLOCKED_SCREEN = 6,
    GLOBAL_SERVER_ERROR = 666,
    GLOBAL_NOT_ENOUGH_MONEY1 = 10000,
    GLOBAL_NOT_ENOUGH_MONEY2,
    /// <summary>
    /// Follows MONEY2, so it is 10002. MONEY3 is set apart at 10014.
    /// </summary>
    GLOBAL_NOT_ENOUGH_MONEY4,
    GLOBAL_NOT_ENOUGH_HEALTH,
    GLOBAL_METHOD_IS_DEPRECATED = 10010,
    GLOBAL_CANT_FIND_OPPONENT,
    GLOBAL_IN_ACTIVITY,
    GLOBAL_USER_NOT_FOUND,
    /// <summary>
    /// 10014 is the number right after GLOBAL_USER_NOT_FOUND at 10013.
    /// </summary>
    GLOBAL_NOT_ENOUGH_MONEY3 = 10014,
    AUTHORIZATION_MISSING_DEVICE_ID = 11000,
    AUTHORIZATION_WRONG_CLIENT_VERSION,
    AUTHORIZATION_NEED_TO_LOG_IN,
    AUTHORIZATION_WRONG_CHECKSUM,
    AUTHORIZATION_LOGIN_IS_BUSY,
    AUTHORIZATION_LOGIN_CANT_BE_BLANK,
    AUTHORIZATION_LOGIN_IS_TOO_SHORT,
    AUTHORIZATION_LOGIN_IS_TOO_LONG,
    AUTHORIZATION_LOGIN_CONTAINS_SPECIAL_SYMBOLS,
    AUTHORIZATION_CHOOSE_HERO,
    AUTHORIZATION_EMPTY_RESOURCES,
    AUTHORIZATION_WRONG_RACE_ID,
    AUTHORIZATION_WRONG_SCREEN_ID,
    AUTHORIZATION_MAIL_ALREADY_EXISTS,
    AUTHORIZATION_WRONG_MAIL_OR_PASSWORD,
    AUTHORIZATION_PLAYING_FROM_OTHER_DEVICE,
    AUTHORIZATION_USER_NOT_EXISTS,
    AUTHORIZATION_MAIL_NOT_VALID,
    AUTHORIZATION_PASSWORD_REQUIRED,
    AUTHORIZATION_MAIL_AND_PASSWORD_BLANK,
    AUTHORIZATION_FORCE_MAIL_AND_PASS,
    AUTHORIZATION_GO_TO_INIT,
    AUTHORIZATION_NEED_TO_CONFIRM_MAIL,
    AUTHORIZATION_PASSWORD_TOO_LONG,
    AUTHORIZATION_MAIL_BLANK,
    AUTHORIZATION_PASSWORD_CONTAINS_SPECIAL_SYMBOLS,
    AUTHORIZATION_PASSWORD_BLANK,
    AUTHORIZATION_WRONG_CLIENT_VERSION_FOR_CLONE,
    AUTHORIZATION_TANGO_AUTH_TOKEN_EXPIRED,
    /// <summary>
    /// 11029 has no member. This value is 11030, so the members after it run 11031 to 11036.
    /// </summary>
    AUTHORIZATION_FACEBOOK_ACCESS_TOKEN_NOT_VALID = 11030,
    AUTHORIZATION_YOUR_MAIL_MUST_BE_BLANK,
    AUTHORIZATION_IOS_CANT_LOGIN_VIA_UDID_OR_IFA,
    AUTHORIZATION_NEED_TO_SET_AUTH_METHOD,
    AUTHORIZATION_CANT_LOGIN_AS_GUEST,
    AUTHORIZATION_CANT_DELETE_LAST_AUTH_METHOD,
    AUTHORIZATION_TANGO_AUTH_FAILURE,
    SHOP_THING_MAX_LEVEL_REACHED = 12000,
    SHOP_THING_CANT_SELL_ITEM,
    SHOP_THING_DONT_HAVE_ITEM,
    SHOP_THING_ALREADY_USING,
    SHOP_THING_CANT_USE,
    /// <summary>
    /// 12005 to 12008 have no member. This is 12009, and the next member is 12010.
    /// </summary>
    SHOP_NOT_ENOUGH_SPACE_FOR_ITEMS = 12009,
    SHOP_NOT_ENOUGH_SPACE_FOR_POTIONS,
    SHOP_THING_CANT_TAKE_OFF = 12012,
    SHOP_THING_CANT_BUY = 12014,
    SHOP_THING_WILL_BE_DEACTIVATED,
    SHOP_THING_CANT_USE_INVISIBILITY_POTION,
    SHOP_MINING_DONT_HAVE_SHOVEL = 12050,
    /// <summary>
    /// Its position in the source does not set its number: this run is 11100 to 11102, then 11104.
    /// </summary>
    USER_ALREADY_HAVE_REFERER = 11100,
    NO_REFERER_WITH_THIS_INVITE_CODE,
    INVITE_CODE_CANT_BE_BLANK,
    INVITE_CODE_CANT_SUBMIT = 11104,
    GUARD_USE_TIME_MORE_THAN_AVAILABLE = 12500,
    ACTIVITY_IN_GUARD_ACTIVITY,
    ACTIVITY_GUARD_CANT_GO_GUARD_LESS_THAN_ONE_HOUR,
    ACTIVITY_GUARD_SKIP_OR_CANCEL,
    ACTIVITY_GUARD_CONFIRM_CANCEL,
    ACTIVITY_GUARD_BLOCKED_REPEATING,
    ACTIVITY_GUARD_USE_TIME_MORE_THAN_AVAILABLE,
    ACTIVITY_SHROOMS_CAVE_LOW_LEVEL = 12510,
    ACTIVITY_QUEST_NOT_ENOUGH_ENERGY = 12520,
    ACTIVITY_QUEST_ALREADY_QUEST,
    ACTIVITY_QUEST_NOT_ENOUGH_HEALTH,
    ACTIVITY_BARTENDER_HAVE_MAX_ENERGY = 12525,
    ACTIVITY_IN_FIGHT_ACTIVITY = 12530,
    ACTIVITY_IN_SLOT_MACHINE_ACTIVITY = 12540,
    ACTIVITY_MATCH3_HAS_NO_ESSENCE = 12550,
    ACTIVITY_MATCH3_LOW_LEVEL,
    /// <summary>
    /// These small codes are set directly. UNKNOWN_SHROOMS_PACKAGE shares 6 with BLOCKED_SCREEN.
    /// </summary>
    WRONG_SKILL_NAME = 5,
    UNKNOWN_SHROOMS_PACKAGE = 6,
    YOU_DONT_HAVE_SHOVEL = 17,
    CANT_FIGHT = 20,
    FACEBOOK_ACCESS_TOKEN_NOT_VALID = 22,
    FIGHT_CANT_FIGHT = 13000,
    FIGHT_YOU_HAVE_RING_OF_NOOB,
    FIGHT_NOT_ENOUGH_HEALTH,
    FIGHT_OPPONENT_HAVE_RING_OF_NOOB,
    FIGHT_OPPONENT_AVOIDED_BATTLE,
    FIGHT_OPPONENT_IS_TOO_WEAK,
    FIGHT_OPPONENT_IS_TOO_STRONG,
    FIGHT_OPPONENT_WAIT_1_HOUR,
    FIGHT_OPPONENT_IN_ACTIVITY,
    FIGHT_OPPONENT_LEFT_1_WEEK_AGO,
    FIGHT_CANT_FIGHT_NO_FIGHTS,
    FIGHT_LOG_IS_NOT_FOUND = 13012,
    FIGHT_OPPONENT_IS_INVISIBLE = 13013,
    BANNED_CHAT = 13100,
    BANNED_GAME,
    BANNED_GAME_FOREVER,
    FRIENDSHIP_REQUEST_ALREADY_SENT = 13201,
    FRIENDSHIP_REQUEST_ALREADY_FRIENDS,
    SUPPORT_LIMIT = 13300,
    GUILD_ALREADY_IN_GUILD = 13400,
    GUILD_NAME_IS_BUSY,
    GUILD_NAME_IS_TOO_LONG,
    GUILD_NAME_IS_TOO_SHORT,
    GUILD_NOT_EXISTS,
    GUILD_LOW_LEVEL_FOR_CREATION,
    GUILD_NAME_CONTAINS_SPECIAL_SYMBOLS,
    GUILD_DESC_IS_TOO_LONG,
    GUILD_DESC_IS_TOO_SHORT,
    GUILD_DESC_CONTAINS_SPECIAL_SYMBOLS,
    GUILD_UPDATE_PERMISSION_NOT_ALLOW,
    GUILD_REQUEST_ALREADY_SENT,
    GUILD_USER_NOT_IN_GUILD,
    GUILD_WRONG_FLAG_DATA,
    GUILD_WRONG_WRONG_FLAG_FORM,
    GUILD_WRONG_FLAG_STYLE_COLOR,
    GUILD_WRONG_FLAG_LAYER1,
    GUILD_WRONG_FLAG_LAYER2,
    GUILD_WRONG_FLAG_LAYER3,
    GUILD_WRONG_FLAG_HERB,
    GUILD_WRONG_FLAG_HERB_COLOR,
    GUILD_NOT_ENOUGH_MONEY1,
    GUILD_NOT_ENOUGH_MONEY2,
    GUILD_REQUEST_LIMIT,
    CHAT_NEWBIE_SHUT = 13470,
    CHAT_IGNORE_USER_NOT_EXISTS,
    CHAT_IGNORE_USER_ALREADY_IN_LIST,
    /// <summary>
    /// ITEM_ALREADY_TODO and MARKET_ALREADY_IN_MARKET both equal 13500, so a single switch cannot
    /// use both as case labels.
    /// </summary>
    ITEM_ALREADY_TODO = 13500,
    /// <summary>
    /// 13450 falls between the guild run (13400 to 13423) and the chat run (13470 to 13472).
    /// </summary>
    PASSWORD_RESTORE_WRONG_MAIL = 13450,
    MARKET_ALREADY_IN_MARKET = 13500,
    MARKET_YOU_CANT_SELL_THIS_ITEM,
    MARKET_CANT_TAKE_OFF,
    MARKET_NOT_FOR_SALE,
    MARKET_PRICE_CANT_BE_NULL,
    MARKET_LOWER_THEN_MIN_PRICE,
    MARKET_SOLD,
    MARKET_ITEM_NOT_FOUND,
    MARKET_CANT_BE_SOLD_FOR_MONEY1,
    MARKET_CANT_BE_SOLD_FOR_MONEY2,
    MARKET_SELLS_LIMIT,
    /// <summary>
    /// 13511 is the same value that implicit counting after MARKET_SELLS_LIMIT at 13510 would give.
    /// </summary>
    MARKET_BUYS_LIMIT = 13511,
    GIFT_SHUT_UP = 13600,
    MINI_GAME_BULLS_AND_COW_WRONG_LENGTH = 13700,
    MINI_GAME_WHEEL_WAIT_1_DAY = 13750,
    DRAGON_HAS_NOT_ARRIVED = 13900,
    DRAGON_FIGHT_NOT_ENOUGH_HEALTH,
    TOURNAMENTS_LOW_LEVEL = 13950,
    TOURNAMENTS_YOU_ARE_NOT_PARTICIPATING,
    TOURNAMENTS_TIME_IS_UP,
    OAUTH_FACEBOOK_USER_ALREADY_REGISTERED = 14000,
    OAUTH_TANGO_USER_ALREADY_REGISTERED,
    OAUTH_FACEBOOK_USER_CANT_CHANGE,
    OAUTH_TANGO_USER_CANT_CHANGE
}

internal enum TutorialStepType
{
    screentap,
    elementclick,
    nextlocation,
    clicksceneobject,
    screentapex,
    moveitemtoequip,
    confirmaction,
    skillbonus,
    external,
    elementclickex,
    elementclicksimple,
    tapscreenortopels,
    waitevent,
    waiteventnowindow,
}

internal enum AuthFormMode
{
    invalid,
    // No login form pending; the same state as invalid.
    none = invalid,
    /// <summary>
    /// login is 1, because none reuses 0 and takes no number of its own.
    /// </summary>
    login,
    pass,
    login_pass,
    register,
    authoriz,
    empty
}

internal enum Axis
{
    X,
    Y
}

/// <summary>
/// Init is 2, after End, and invalid is 3.
/// </summary>
internal enum LifecyclePhase
{
    Start,
    End,
    Init,
    invalid
}

internal enum MixingResult
{
    impossible,
    mixing,
    change,
    invalid
}

internal enum ListingChange
{
    buy,
    sold,
    remove
}

internal enum SaveLoadStatus
{
    begin,
    loaded,
    load_error,
    save_error,
    check_error,
    invalid
}

internal enum PlacementResult
{
    next,
    success,
    fail,
    old_place
}

internal delegate void TextHandler(string str);

/// <summary>
/// count is 7, one past hidden at 6.
/// </summary>
internal enum InventoryCategory
{
    weapon,
    outfit,
    potions,
    boost,
    special,
    gifts,
    hidden,
    count
}

internal delegate void FloatHandler(float f);

internal enum LoadSource
{
    invalid,
    load,
    init,
    web
}

internal enum ChangeState
{
    change,
    invalid
}

internal enum GameConfigKey
{
    cancel_fight_timer,
    skip_quest_timer,
    shrooms_cave_instances,
    change_skin_price,
    guard_reward_per_unit,
    shop_new_items_price,
    guard_resume_price,
    money2_bonus_packs,
    rate_for_one_dollar,
    dealer_dollar_to_arm,
    dealer_dollar_to_ok,
    SearchOpponent,
    money2_bonus_packs_first_pay,
    magic_books,
    predication_price,
    guild_create_price,
    restore_fights_price
}

internal enum ShopFilter
{
    old,
    buy,
    all,
    applied
}

internal enum ExistenceState
{
    invalid,
    exist,
    exist_better,
    possible
}

/// <summary>
/// invalid is 3 and basehit comes after it at 4.
/// </summary>
internal enum ProjectileKind
{
    rock,
    fire,
    shot,
    invalid,
    basehit
}

internal enum ViewVisibilityMode
{
    hide,
    avatar,
    back,
    back_chat,
    tutor,
    everythinghide
}

internal enum ActivityMode
{
    invalid,
    structure,
    chat,
    edit,
    war
}

/// <summary>
/// count is 7, one past guest at 6.
/// </summary>
internal enum AuthProvider
{
    mail,
    mgates,
    ok,
    vk,
    fb,
    tango,
    guest,
    count
}

internal enum NavigationDirection
{
    next,
    prev
}

internal enum TransferKind
{
    invalid,
    from_merch_to_merch,
    from_merch_to_hero,
    from_hero_to_hero,
    from_hero_to_merch
}

internal enum InboxMessageKind
{
    ib_merch_bad,
    ib_notice,
    ib_alch_dealer
}

internal enum ItemContainer
{
    invalid,
    equip,
    bag,
    merchant,
    // Names the callers use for the hero's bag.
    hero = bag,
    /// <summary>
    /// main, plus_value and potions also equal bag (2), so formatting that value as text can yield
    /// any of these names.
    /// </summary>
    main = bag,
    plus_value = bag,
    potions = bag
}

internal enum DialogResponse
{
    close,
    ok,
    repeat
}

internal enum ItemOwnership
{
    purchased,
    sold,
    self,
    applied,
    invalid
}

/// <summary>
/// Blue is 3 and is declared after invalid.
/// </summary>
internal enum QualityRating
{
    good,
    bad,
    invalid,
    Blue
}
