/*
 * Base class for game screens, covering the dragon popup and background music. Start records the
 * latest started screen in a static field, subscribes to level and amulet changes, and decides
 * whether to show the dragon. Music is picked per screen by GetScreenTrack, may be replaced by a
 * holiday track, and is then played by InitMusic. InitMusic uses fixed volumes for some mini-game
 * and fair screens.
 */
#region Using Directives

using System;
using UnityEngine;
#endregion
public class BaseScreenHandler : MonoBehaviour
{

    /// <summary>
    /// Latest started screen. RefreshActiveScreenMusic does nothing while it is null, and OnDestroy
    /// sets it back to null.
    /// </summary>
    private static BaseScreenHandler instance = null;
    public static bool UpdateItemsFromServer = false;
    /// <summary>
    /// Last chosen track name. InitMusic(string) plays this field, not its argument, for the
    /// screens that have a fixed volume.
    /// </summary>
    internal static string currentMusicTrack = string.Empty;
    /// <summary>
    /// Set at the end of Start. Unity calls OnEnable before Start the first time, so without this
    /// flag the popup would be shown twice on the first activation.
    /// </summary>
    bool isActiveStart = false;
    static BaseScreenHandler()
    {
        currentMusicTrack = string.Empty;
    }

    #region Инициализация

    protected virtual void Start()
    {
        instance = this;
        World.GetCharacter().LevelChanged += OnLevelChanged;
        CharacterInfo.AddDragonChanged(OnAmuletEvent);
        ShowPopupDragon();
        isActiveStart = true;
    }//void Start
    #endregion

    #region Музыка
    internal static void RefreshActiveScreenMusic()
    {
        if (instance != null) instance.RefreshMusic();
    }
    /// <summary>
    /// If CheckDragonIntro returns false, the music is refreshed here.
    /// </summary>
    void ShowPopupDragon()
    {
        bool processDone = false;
        //pick right dragon to show or show none

        if (!World.Instance.CheckDragonIntro(ref processDone))
        {
            RefreshMusic();
        }
        // The dragon is shown only if its timer is still ahead of server time and the intro did
        // not handle it.
        if (World.GetDragonTimer() > World.GetServerTime() && !processDone)
        {
            bool toProcess = true;
            // Within the last 120 seconds the dragon is shown only if the character's guild damage
            // is non-zero. For example, 90 seconds left and damage 0 skips it, while damage 5
            // shows it.
            if (World.GetDragonTimer() - World.GetServerTime() < 60 * 2)//при убийстве проскакивало диалоговое окно с уроном, не надо показывать сразу после этого
            {
                if (World.GetCharacter().guildData.Damage == 0)
                    toProcess = false;

            }
            if (toProcess)
            {
                ShowDragon();
            }
        }
    }

    void OnEnable()
    {
        if (isActiveStart)
        {
            ShowPopupDragon();
        }
    }
    /// <summary>
    /// Attaches the active dragon's audio to this screen and deactivates the holiday decoration on
    /// it. The music is refreshed whether or not a dragon exists.
    /// </summary>
    void ShowDragon()
    {
        if (this == null) return;
        if (World.Instance.activeDragon != null && transform != null)
        {
            //Подключаем аудио для дракона
            EScreenID scid = World.GetCurrentScreen();
            World.Instance.activeDragon.AttachScreenTo(scid, transform);
            //проверка на праздник
            if (World.Instance.activeHoliday != null) World.Instance.activeHoliday.SetScreenActive(World.Instance.activeHoliday.GetScreen(World.GetCurrentScreen()), false);
        } RefreshMusicStatic();
    }
    /// <summary>
    /// Unlike RefreshMusicStatic, this version also attaches the holiday to the screen's transform,
    /// and it applies the holiday track even while the dragon intro is active.
    /// </summary>
    internal void RefreshMusic()
    {
        if (this == null) return;
        currentMusicTrack = GetScreenTrack(World.GetCurrentScreen());
        if (World.Instance.activeHoliday != null && transform != null)
        {
            World.Instance.activeHoliday.AttachScreenTo(World.GetCurrentScreen(), transform);
            currentMusicTrack = World.Instance.activeHoliday.GetScreenSound(World.GetCurrentScreen(), currentMusicTrack);
        }
        InitMusic(currentMusicTrack);
    }
    /// <summary>
    /// The character is checked for null before unsubscribing from it.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        if (World.GetCharacter() != null) World.GetCharacter().LevelChanged -= OnLevelChanged;
        CharacterInfo.RemoveDragonChanged(OnAmuletEvent);
    }
    private void OnLevelChanged(object sender, EventArgs e)
    {
        RefreshMusic();
    }
    //При изменении амулета
    private void OnAmuletEvent(object sender, EventArgs e)
    {
        ShowDragon();
    }

    /// <summary>
    /// The screen's own Back: the current screen goes back as the HUD Back button does.
    /// </summary>
    protected void OnBackClick()
    {
        // Goes through the current ScreenBase when there is one, so it behaves like the HUD Back
        // button; otherwise it goes straight back a screen.
        ScreenBase sc = World.GetCurrentScreenBase();
        if (sc != null)
            sc.OnBackClick(null, null);
        else
            World.GoBackScreen();
    }

    /// <summary>
    /// Holiday music is skipped while DragonIntroHandler is active, so the normal screen track
    /// plays.
    /// </summary>
    internal static void RefreshMusicStatic()
    {
        currentMusicTrack = GetScreenTrack(World.GetCurrentScreen());
        //проверка на праздник
        if (World.Instance.activeHoliday != null && !DragonIntroHandler.isActive) currentMusicTrack = World.Instance.activeHoliday.GetScreenSound(World.GetCurrentScreen(), currentMusicTrack);
        InitMusic(currentMusicTrack);
    }
    /// <summary>
    /// Plays the track of the given screen, with its holiday replacement, through
    /// PlayMusicPositioned directly, without the per-screen volumes.
    /// </summary>
    internal static void InitMusic(EScreenID scID)
    {
        string music = GetScreenTrack(scID);
        if (World.Instance.activeHoliday != null) music = World.Instance.activeHoliday.GetScreenSound(scID, music);
        World.PlayMusicPositioned(music, true, true, false);
    }

    internal static void InitMusic()
    {
        InitMusic(currentMusicTrack);
    }

    /// <summary>
    /// The screens listed here play currentMusicTrack at a fixed volume and ignore name. For
    /// example, fair plays at 0.6 and game_shell at 0.42.
    /// </summary>
    internal static void InitMusic(string name)
    {
        switch (World.GetCurrentScreen())
        {
            //игровое пространство мультибой
            case EScreenID.slot_mashine:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.4f);
                return;
            case EScreenID.game_shell:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.42f);
                return;
            case EScreenID.game_fortune:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.42f);
                return;
            case EScreenID.fair:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.6f);
                return;
            case EScreenID.fair_games:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.42f);
                return;
            case EScreenID.fair_tournaments:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.4f);
                return;
            case EScreenID.quest:
                // Quest screens play the current quest's TrackingEventName. Without a quest the
                // case breaks out and name is played positioned.
                if (World.CurrentQuest != null)
                {
                    World.PlayMusicWithVolume(World.CurrentQuest.TrackingEventName, true, true, true, 0.4f);
                    return;
                }
                break;
            case EScreenID.game_dragon:
                World.PlayMusicWithVolume(currentMusicTrack, true, true, true, 0.4f);
                return;
        }
        World.PlayMusicPositioned(name, true, true, false);
    }

    /// <summary>
    /// Maps each screen to its music track name. Unlisted screens fall back to the village track.
    /// </summary>
    internal static string GetScreenTrack(EScreenID id)
    {
        switch (id)
        {
            case EScreenID.arena:
                return "arena_filter";
            case EScreenID.cage:
                return "track_game_village";
            case EScreenID.craft_hero:
                return "track_game_village";
            case EScreenID.landscape:
                return "track_game_village";
            case EScreenID.mansion:
                return "track_game_village";
            case EScreenID.road:
                return "track_game_village";
            case EScreenID.stable:
                return "track_game_village";
            case EScreenID.tower:
                return "track_game_village";
            case EScreenID.shrooms_treasury:
                return "track_game_village";
            case EScreenID.gold_treasury:
                return "track_game_village";
            case EScreenID.village:
                return "track_game_village";
            case EScreenID.wall:
                return "track_game_village";
            case EScreenID.golden_mine:
                return "track_game_village";
            case EScreenID.guard:
                return "track_game_guard";
            case EScreenID.guarding:
                return "loc_sfx_guard2";
            case EScreenID.hero:
                return "track_game_village";
            case EScreenID.inf_board:
                return "track_game_village";
            case EScreenID.market:
                return "track_game_mansion";
            case EScreenID.merchant:
                return "track_game_mansion";
            case EScreenID.shrooms:
                return "track_game_shrooms";
            case EScreenID.tavern:
                return "track_game_tavern";
            case EScreenID.slot_mashine:
                return "track_game_tavern";
            case EScreenID.forge_village:
                return "track_forge";
            case EScreenID.forge_village_forger:
                return "track_forge";
            case EScreenID.forge_village_rent:
                return "track_forge";
            case EScreenID.forge_village_stithy:
                return "track_forge";
            case EScreenID.forge_mansion_board:
                return "track_forge";
            case EScreenID.forge_mansion_rent:
                return "track_forge";
            case EScreenID.forge_mansion_stithy:
                return "track_forge";
            case EScreenID.forge_mansion_table:
                return "track_forge";
            case EScreenID.game_forge_metal:
                return "track_forge";
            case EScreenID.game_forge_ore:
                return "track_forge";
            case EScreenID.game_forge_metal_man:
                return "track_forge";
            case EScreenID.game_forge_ore_man:
                return "track_forge";
            case EScreenID.facebook_synch:
                return "track_game_village";
            case EScreenID.treasury:
                return "track_game_village";
            case EScreenID.guild:
                return "track_game_village";
            case EScreenID.table_cost:
                return "track_game_village";
            // The debriefing uses the same fight track as the battlefield.
            case EScreenID.battle_debriefing:
                return "fight_fon";
            case EScreenID.cave:
                return "track_game_village";
            case EScreenID.shroomsmine:
                return "loc_sfx_cave";
            case EScreenID.bartender:
                return "track_game_tavern";
            case EScreenID.suspicious_stranger:
                return "track_game_tavern";
            case EScreenID.hero_edit:
                return "track_game_village";
            case EScreenID.battlefield://тренировка и подземелье
                return "fight_fon";
            case EScreenID.battlefield_quest:
                return "track_game_quest";
            case EScreenID.chat:
                return "track_game_village";
            case EScreenID.tasks:
                return "track_game_village";
            case EScreenID.alchemy:
                return "track_game_village";
            case EScreenID.alchemy_cauld:
                return "track_game_village";
            case EScreenID.alchemy_room:
                return "track_game_village";
            case EScreenID.guild_barracks:
                return "track_guild";
            case EScreenID.guild_hq:
                return "track_guild";
            case EScreenID.guild_walls:
                return "track_guild";
            case EScreenID.guild_treasury:
                return "track_guild";
            case EScreenID.fair:
                return "track_game_fair";
            case EScreenID.fair_games:
                return "track_game_fair";
            case EScreenID.fair_tournaments:
                return "track_game_fair";
            case EScreenID.tournament_weekly:
                return "track_game_fair";
            case EScreenID.game_shell:
                return "track_game_fair";
            case EScreenID.game_fortune:
                return "track_game_fair";
            case EScreenID.game_bow:
                return "track_archery";
            case EScreenID.game_dragon:
                return "track_dragon_fight";
            default:
                return "track_game_village";
        }
    }
    #endregion
}
