/*
 * Handles the building, treasury, quest and start-up screen flows of World, and plays its sound
 * effects and music. Building requests check requirements locally, queue a BuyBuildingPacket, and
 * open the treasury screen when the server replies. Start-up runs as a chain of callbacks:
 * RestoreLastScreen, then CurrentItemsPacket, OnPrefsRestored, OnScreensLoaded, the Changed event
 * into OnInitComplete, ApplyStartScreen, and last Merchant.RequestItems into OnLoginFinished.
 * Sound helpers load clips through ResourceHandler with a callback and play each one on its own
 * GameObject, whose name and tag ("FX: "/"fx", "Audio: "/"audio") later lookups depend on. Volume
 * and on/off settings are kept in static fields and saved to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class World : MonoBehaviour
{
#region MONOBEHAVIOUR
    /// <summary>
    /// Checks the building's requirements with a -1 argument, unlike RequestTreasureOpen, which
    /// passes 1. Only when that check passes is a purchase packet queued. The reply opens the gold
    /// treasury screen for gold_treasury and the shrooms treasury screen for any other building.
    /// </summary>
    private void RequestBuildingCollect(EBuildings m_Building)
    {
        PriceHolder price;
        if (BuildingWindowController.CheckUpgradeRequirements(out price, -1, m_Building))
        {
            var wswa = new BuyBuildingPacket(m_Building.ToString());

            EventHandler eventHandler = null;
            if (m_Building == EBuildings.gold_treasury)
            {
                eventHandler = OpenGoldTreasure;
            }
            else
            {
                eventHandler = OpenShroomsTreasure;
            }

            ServerHandler.QueuePacket(wswa, eventHandler);
        }
    }

    /// <summary>
    /// Dialog 93 is removed before any screen switch. Buttons other than Cave, Dealer and Arena
    /// only do that removal. The handler returns true in every case.
    /// </summary>
    private bool OnScreenButtonPressed(object sender, EButton bt)
    {
        DialogManager.RemoveDialog(93);
        switch (bt)
        {
            case EButton.Cave: ShowScreenWithData(EScreenID.cave, new ScreenSaveData()); break;
            case EButton.Dealer: ShowScreenWithData(EScreenID.shrooms, new ScreenSaveData()); break;
            case EButton.Arena: ShowScreenWithData(EScreenID.arena, new ScreenSaveData()); break;
        }
        return true;
    }

    /// <summary>
    /// Queues a purchase of the building when the requirements pass. The reply goes to a check
    /// handler, which may queue a second purchase before it opens the treasury screen.
    /// </summary>
    private void RequestTreasureOpen(EBuildings m_Building)
    {
        PriceHolder price;
        if (BuildingWindowController.CheckUpgradeRequirements(out price, 1, m_Building))
        {
            var wswa = new BuyBuildingPacket(m_Building.ToString());

            // Defaults to the shrooms handler, so any building other than gold_treasury is routed
            // there.
            var eventHandler = new EventHandler(OnShroomsTreasureCheck);
            if (m_Building == EBuildings.gold_treasury)
            {
                eventHandler = new EventHandler(OnGoldTreasureCheck);
            }

            ServerHandler.QueuePacket(wswa, eventHandler);
        }
    }

    /// <summary>
    /// The server reply can arrive after this MonoBehaviour is destroyed. Unity's overloaded ==
    /// then reports it as null, and the handler stops.
    /// </summary>
    private void OnShroomsTreasureCheck(object sender, EventArgs e)
    {
        if (this == null)
            return;

        // While the treasury is below its maximum, one more purchase is queued and the screen
        // opens on that reply. Otherwise the screen opens at once with no sender or args.
        if (Character.IsBuildingBelowMax(EBuildings.shrooms_treasury))
        {
            var wswa = new BuyBuildingPacket(EBuildings.shrooms_treasury.ToString());
            ServerHandler.QueuePacket(wswa, new EventHandler(OpenShroomsTreasure));
        }
        else
        {
            OpenShroomsTreasure(null, null);
        }
    }

    private void OpenShroomsTreasure(object sender, EventArgs e)
    {
        if (this == null)
            return;

        ShowBuildingScreen(EBuildings.shrooms_treasury, null);
    }

    private void OpenGoldTreasure(object sender, EventArgs e)
    {
        if (this == null)
            return;

        ShowBuildingScreen(EBuildings.gold_treasury, null);
    }

    /// <summary>
    /// Looks up the character's current index for the building and passes it to
    /// BuildingWindowController.ShowUpgradeError, which shows the building window.
    /// </summary>
    private void ShowBuildingScreen(EBuildings m_Building, object sender)
    {
        var Character_level = Character.GetBuildingIndex(m_Building);
        BuildingWindowController.ShowUpgradeError(Character_level, m_Building);
    }

    /// <summary>
    /// Works like OnShroomsTreasureCheck for gold_treasury, but without the destroyed-object guard
    /// before it touches Character.
    /// </summary>
    private void OnGoldTreasureCheck(object sender, EventArgs e)
    {
        if (Character.IsBuildingBelowMax(EBuildings.gold_treasury))
        {
            var wswa = new BuyBuildingPacket(EBuildings.gold_treasury.ToString());
            ServerHandler.QueuePacket(wswa, new EventHandler(OpenGoldTreasure));
        }
        else
        {
            OpenGoldTreasure(null, null);
        }
    }

    /// <summary>
    /// The incoming event data is not read. The dialog always shows the same notice id and
    /// localized text.
    /// </summary>
    private void ShowNoticeDialog(KindedData eh)
    {
        DialogManager.ShowDialogWindowNGUI(new WrapWndParams()
        {
            sound = EDialogSound.ui_pop_up,
            NoticeId = "ib_notice",
            text = Locale.GetText(1483)
        });
    }

    /// <summary>
    /// A MansionPacket is queued before any dialog, so the mansion data is refreshed whatever
    /// building the reply names.
    /// </summary>
    private void OnTreasureReply(KindedData eh)
    {
        Packet indt = new MansionPacket();
        ServerHandler.QueuePacket(indt);

        Dictionary<string, string> textParams = new Dictionary<string, string>();
        // When "userbuilding" is missing, the key stays empty. The location name for the empty key
        // is still added to the text parameters, but neither dialog below matches.
        string keyUpgradeString = String.Empty;
        if (eh.Params.ContainsKey("userbuilding"))
        {
            keyUpgradeString = (string)eh.Params["userbuilding"];
        }

        textParams.Add("userbuilding", GetScreenLocationName(keyUpgradeString));

        // The two checks cannot both match, because the enum names differ. Gold uses dialog 148
        // and shrooms uses dialog 149, each with its own button handler.
        if (keyUpgradeString == EBuildings.gold_treasury.ToString())
        {
            DialogManager.ShowDialogWindowNGUI(148, textParams, new ButtonResultHandler(OnGoldTreasuryButton));
        }

        if (keyUpgradeString == EBuildings.shrooms_treasury.ToString())
        {
            DialogManager.ShowDialogWindowNGUI(149, textParams, new ButtonResultHandler(OnShroomsTreasuryButton));
        }
    }

    /// <summary>
    /// The arena notification is cleared before the dialog, so it is gone even if dialog 123 never
    /// appears.
    /// </summary>
    private void ShowNewsArenaWindow(KindedData eh)
    {
        GetCharacter().ClearNotification(ENotificationType.arena);
        if (UseDebugLog)
            Debug.LogWarning(" ########   ShowNewsArenaWindow");

        // The literal "name" is the fallback. When both keys are present, "user_name" wins,
        // because it is checked second.
        string name = "name";
        if (eh.Params.ContainsKey("name"))
        {
            name = (string)eh.Params["name"];
        }

        if (eh.Params.ContainsKey("user_name"))
        {
            name = (string)eh.Params["user_name"];
        }

        Dictionary<string, string> textParams = new Dictionary<string, string>();
        textParams.Add("name", name);
        DialogManager.ShowDialogWindowNGUI(123, textParams, null);
    }

    /// <summary>
    /// Runs as the callback that WaitForQuestScreen hands to the WaitWhileSpecificScreen coroutine.
    /// The event data travels in wd.m_Params.
    /// </summary>
    private void OnQuestAssigned(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        KindedData eh = (KindedData)wd.m_Params;

        GetCharacter().ClearNotification(ENotificationType.quest);
        // Stops early when the event's fight_log_id equals QuestBattleFieldHandler.openCount, so
        // that fight is not opened again.
        if (eh.Params.ContainsKey("fight_log_id") &&
            QuestBattleFieldHandler.openCount == (int)eh.Params["fight_log_id"])
        {
            return;
        }

        if (UseDebugLog)
            Debug.Log(" + QuestHandle + ");
        // On the quest screen the battlefield opens directly. If the battlefield is already
        // showing, it is reassigned with the new parameters. On any other screen the player is
        // asked first.
        if (GetCurrentScreen() == EScreenID.quest)
        {
            if (UseDebugLog)
                Debug.Log(" + QuestHandle + 2");
            ShowScreenWithTag(EScreenID.battlefield_quest, null, eh.Params);
        }
        else
        {
            if (UseDebugLog)
                Debug.Log(" + QuestHandle + 3");
            if (GetCurrentScreen() == EScreenID.battlefield_quest)
            {
                if (UseDebugLog)
                    Debug.Log(" + QuestHandle + 4");
                AssignScreen(EScreenID.battlefield_quest, null, eh.Params, true, true);
            }
            else
            {
                // The parameters are kept in questData, so OpenBattlefieldQuest can use them after
                // the dialog closes.
                questData = eh.Params;
                Dictionary<string, string> p = new Dictionary<string, string>();
                if (questData.ContainsKey("quest_name"))
                {
                    p.Add("questname", questData["quest_name"].ToString());
                }

                // During the tutorial, dialog 213 is shown with no button handler, so no answer
                // leads to the battlefield. Otherwise dialog 115 routes the answer to
                // OnQuestDialogResult.
                if (GetCharacter().isInTutorial)
                {
                    DialogManager.ShowDialogWindowNGUI(213, p, null);
                }
                else
                {
                    DialogManager.ShowDialogWindowNGUI(115, p, new ButtonResultHandler(OnQuestDialogResult));
                }
            }
        }
    }

    /// <summary>
    /// Wraps OnQuestAssigned together with the event and starts the named coroutine with it.
    /// </summary>
    private void WaitForQuestScreen(KindedData e)
    {
        WrapAssignDelegate dels = new WrapAssignDelegate(new AssignDelegate(OnQuestAssigned), e);
        StartNamedCoroutine("WaitWhileSpecificScreen", dels);
    }

    private void OpenBattlefieldQuest(object sender, EventArgs e)
    {
        ShowScreenWithTag(EScreenID.battlefield_quest, new ScreenSaveData(), questData);
    }

    /// <summary>
    /// Yes closes the current screen and passes OpenBattlefieldQuest as the close callback. When
    /// Close returns true, OpenBattlefieldQuest is also called right away. Any other button closes
    /// only a merchant screen, with a no-op handler.
    /// </summary>
    private bool OnQuestDialogResult(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            if (GetCurrentScreenBase().Close(new EventHandler(OpenBattlefieldQuest), false))
            {
                OpenBattlefieldQuest(null, null);
            }
        }
        else
        {
            var cs = GetCurrentScreenBase();
            if (cs.ScreenID == EScreenID.merchant)
            {
                cs.Close(new EventHandler(OnMerchantClosed), false);
            }
        }

        return true;
    }

    private void OnMerchantClosed(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// The screen comes from the saved "LastScreen" preference, cast to EScreenID, with 25 as the
    /// default. The passed id is not read.
    /// </summary>
    internal void RestoreLastScreen(EScreenID id)
    {
        int id_int = PlayerPrefs.GetInt("LastScreen", 25);
        currentScreen = (EScreenID)id_int;
        if (UseDebugLog)
            Debug.LogWarning("Restore Screen from Prefs ######### >>>>> = " + id_int + " " + currentScreen);

        var wswa = new CurrentItemsPacket();

        // The CurrentItemsPacket reply continues start-up through OnPrefsRestored into
        // OnScreensLoaded.
        ServerHandler.QueuePacket(wswa, new EventHandler(OnPrefsRestored));
    }

    private void OnPrefsRestored(object sender, EventArgs e)
    {
        OnScreensLoaded(null, null);
    }
#endregion


    /// <summary>
    /// Sets OnInitComplete as the Changed handler, then asks the server for the player's own gifts.
    /// OnGiftsRequested handles that reply.
    /// </summary>
    private void OnScreensLoaded(object sender, EventArgs e)
    {
        IsCached = true;

        this.Changed = new EventHandler(OnInitComplete);

        var wswa = new GiftsPacket(true, new String[] { GetCharacter().m_UserID });

        ServerHandler.QueuePacket(wswa, new EventHandler(OnGiftsRequested));
    }

    /// <summary>
    /// Clears Changed first, so a later raise of the event does not run start-up again. Then it
    /// applies the start screen.
    /// </summary>
    private void OnInitComplete(object sender, EventArgs e)
    {
        this.Changed = null;
        ApplyStartScreen(null, null);

        IsCached = true;
    }

    private void OnNotificationsIdle(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Picks the screen to open after login. A pending notification-plugin result can override it,
    /// and some screens are remapped. It then fills screenHistory with the path back to village,
    /// and finally requests merchant items, which continue into OnLoginFinished.
    /// </summary>
    internal void ApplyStartScreen(object sender, EventArgs e)
    {
        bool isNotifications = false;
        // With no saved preference, notifications count as enabled and the plugin is switched on.
        // Otherwise the saved value must be exactly 1.
        if (!PlayerPrefs.HasKey("isEnableNotifications"))
        {
            isNotifications = true;
            NotificationPlugin.SetEnableNotification(true, true);
        }
        else
        {
            isNotifications = PlayerPrefs.GetInt("isEnableNotifications", 0) == 1;
        }

        if (isNotifications)
        {
            string pluginResult = string.Empty;
            // rezultfromplugin is consumed here. It is emptied, so a later call does not apply the
            // same result again.
            if (rezultfromplugin != string.Empty)
            {
                pluginResult = rezultfromplugin;
                rezultfromplugin = string.Empty;
            }

            if (pluginResult.Trim() != string.Empty)
            {
                // The plugin result is '^'-separated. The first part picks the screen code. For
                // the quest codes, the second part is JSON, decoded into both CurrentQuest and the
                // screen parameters. Codes not listed leave currentScreen as it is.
                string[] parts = pluginResult.Split('^');
                switch (parts[0])
                {
                    case "-3":
                        currentScreen = EScreenID.chat;
                        ChatHandler.currWndID = 0;
                        break;
                    case "-1":
                        currentScreen = EScreenID.arena;
                        break;
                    case "3":
                    case "4":
                    case "15":
                        currentScreen = EScreenID.inf_board;
                        break;
                    case "26":
                        currentScreen = EScreenID.inf_board;
                        InfoboardHandler.currWndID = 2;
                        InfoboardHandler.currFrWndID = 0;
                        break;
                    case "5":
                    case "6":
                        currentScreen = EScreenID.cave;
                        break;
                    case "7":
                    case "8":
                        currentScreen = EScreenID.battlefield_quest;
                        CurrentQuest = new QuestInfo((Dictionary<string, object>)MiniJSON.JsonDecode(parts[1]));
                        ShowScreenWithTag(EScreenID.battlefield_quest, new ScreenSaveData(), (Dictionary<string, object>)MiniJSON.JsonDecode(parts[1]));
                        break;
                    case "9":
                        currentScreen = EScreenID.guard;
                        break;
                }
            }
        }

        SetNotificationsEnabled(isNotifications);

        // EScreenID.used means keep the screen that is currently shown.
        EScreenID screen = currentScreen;
        if (currentScreen == EScreenID.used)
        {
            screen = GetCurrentScreen();
        }

        // Guild screens fall back to village when the character has no guild id.
        if (GetCharacter() != null && GetCharacter().GetGuildId() == 0 && GuildHandler.IsGuildScreen(screen))
        {
            screen = EScreenID.village;
        }

        List<ScreenSaveData> screenChain = new List<ScreenSaveData>();
        if (screen == EScreenID.intro)
        {
            screen = EScreenID.village;
        }

        if (screen == EScreenID.facebook_synch)
        {
            screen = EScreenID.village;
        }

        // This checks currentScreen, not screen, and moves both to the games lobby when a single
        // game was saved.
        if (currentScreen == EScreenID.game_fortune || currentScreen == EScreenID.game_shell || currentScreen == EScreenID.game_bow)
        {
            currentScreen = EScreenID.games;
            screen = EScreenID.games;
        }

        if (screen == EScreenID.game_dragon)
        {
            screen = EScreenID.village;
        }

        currentScreen = screen;

        // Walks ScreenReturnMap from the start screen up to village. Each step adds the parent
        // together with the layout of the child it was reached from. The guard ends the loop after
        // 100 passes. A screen with no map entry never changes, so the loop only logs until the
        // guard stops it.
        int guard = 0;
        while (screen != EScreenID.village)
        {
            guard++;
            if (guard > 100)
            {
                break;
            }

            if (!ScreenReturnMap.ContainsKey(screen))
            {
                if (UseDebugLog)
                    Debug.LogError("!m_TreeScreens.ContainsKey(tmp) tmp = " + screen);
            }
            else
            {
                ScorePoint layout = GetScreenLayout(screen);
                screen = ScreenReturnMap[screen];
                // A parent of none counts as village, which also ends the walk.
                if (screen == EScreenID.none)
                {
                    screen = EScreenID.village;
                }
                screenChain.Add(new ScreenSaveData(screen, layout));
            }
        }

        // Pushed in reverse, so the nearest parent ends on top. For the path arena→cave→village,
        // the chain is [(cave, layout of arena), (village, layout of cave)]. Village is pushed
        // first and cave last.
        for (int i = screenChain.Count - 1; i >= 0; i--)
        {
            screenHistory.Push(screenChain[i]);
        }

        Merchant.RequestItems(new EventHandler(OnLoginFinished));
        StartCheckPurchases();
        CheckWheelOfFortune();
    }

    /// <summary>
    /// Asks the Android side for installed package names, separated by ';'. If any name is a key of
    /// PackageIds, it offers to remove those clones. The app's own package is removed from
    /// PackageIds only after the scan. A package name containing "tango" clears the flag.
    /// </summary>
    void CheckClonedApps()
    {
        bool isTvStatusExist = false;
        if (AndroidBridge != null)
        {
            string installedPackages = string.Empty;

            installedPackages = AndroidBridge.CallStatic<string>("getInstalledPackageNames", "angryheroesgame");

            if (!string.IsNullOrEmpty(installedPackages))
            {
                installedPackageNames = installedPackages.Split(';');
                if (installedPackageNames != null && installedPackageNames.Length > 0)
                {
                    for (int i = 0; i < installedPackageNames.Length; i++)
                    {
                        if (installedPackageNames[i] != null && PackageIds.ContainsKey(installedPackageNames[i]))
                        {
                            isTvStatusExist = true;
                            break;
                        }
                    }
                }
            }

            var ttf = ServerHandler.GetPackageName();
            PackageIds.Remove(ttf);
            if (ttf.Contains("tango"))
            {
                isTvStatusExist = false;
            }
        }

        if (isTvStatusExist)
        {
            WrapWndParams wwp = new WrapWndParams();
            wwp.WindowId = -500;
            wwp.Caption = Locale.GetText(1997);
            wwp.text = Locale.GetText(1998);
            wwp.Buttons = new ArrayList() { EButton.Yes, EButton.No };
            wwp.Style = new ButtonResultHandler(OnCloneRemoveConfirmed);
            DialogManager.ShowDialogWindowNGUI(wwp);
        }
    }

    /// <summary>
    /// On Yes, calls removeClone for every stored package name still in PackageIds. The app's own
    /// name was taken out of PackageIds earlier, so it is skipped here. The handler returns true
    /// for any button.
    /// </summary>
    bool OnCloneRemoveConfirmed(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            if (AndroidBridge != null && installedPackageNames != null && installedPackageNames.Length > 0)
            {
                for (int i = 0; i < installedPackageNames.Length; i++)
                {
                    if (PackageIds.ContainsKey(installedPackageNames[i]))
                    {
                        AndroidBridge.CallStatic("removeClone", installedPackageNames[i]);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Raises the wheel-of-fortune event when at least 24 hours have passed since the last play, by
    /// server time. It also needs the dragon timer at 0, no open dragon game, and a character
    /// outside the tutorial. For example, last play at 10:00 and server time 09:59 the next day
    /// give 23.98 hours, so there is no event. At 10:00 the span is 24 hours and the event fires.
    /// </summary>
    internal void CheckWheelOfFortune()
    {
        if (Instance != null &&
            GetCharacter() != null &&
            !GetCharacter().isInTutorial)
        {
            var currentDateTime = Utility.GetDateTimeFromUnixTime((uint)GetServerTime());
            var dataTime_wheel_last_play_time = Utility.GetDateTimeFromUnixTime((uint)GetCharacter().wheel_last_play_time);
            var span = currentDateTime - dataTime_wheel_last_play_time;
            if (span.TotalHours >= 24 && GetDragonTimer() == 0 && GetCurrentScreen() != EScreenID.game_dragon)
            {
                var e = new KindedData();
                e.Kind = EKind.CAN_PLAY_WHEEEL_OF_FORTUNE;
                Instance.StartCoroutine("EventsEx", e);
            }
        }
    }

    /// <summary>
    /// The using block disposes the Java class reference once clearReferral returns.
    /// </summary>
    private void ClearReferralNotification(object sender, EventArgs e)
    {
        using (AndroidJavaClass aj = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName))
        {
            aj.CallStatic("clearReferral");
        }
    }

    /// <summary>
    /// Final start-up step. The first block sets currentScreen to used whenever CurrentServer is
    /// not none, and that stops ShowScreen from running. A saved dragon game opens village instead.
    /// </summary>
    private void OnLoginFinished(object sender, EventArgs e)
    {
        if (Instance != null && CurrentServer != AuthFormMode.none)
        {
            CurrentServer = AuthFormMode.invalid;
            currentScreen = EScreenID.used;
        }

        if (currentScreen != EScreenID.used)
        {
            if (currentScreen == EScreenID.game_dragon)
            {
                currentScreen = EScreenID.village;
            }

            ShowScreen(currentScreen);
        }

        // isOnline is set before the step starts, so this tutorial resume runs once per session.
        if (Character.isInTutorial && !Character.isOnline)
        {
            Character.isOnline = true;

            uint step = (uint)ActiveAction.GetStep();
            StartTutorialStep(step);
        }

        IsHudVisible = true;

        if (DialogOpened != null)
            DialogOpened(null, null);

        if (Instance != null && CurrentServer != AuthFormMode.none)
        {
            if (UseDebugLog)
            {
                Debug.LogError("World.ThisWorld.m_LoginHandler.m_state = " + CurrentServer);
            }
            CurrentServer = AuthFormMode.invalid;
        }

        if (ScreenShown != null)
        {
            ScreenShown(null, null);
        }

        m_UIAnchor.SendMessage("SetOffsetIPone");

        // The short-key panel is loaded only when no short_panel object exists in the scene.
        var q = GameObject.Find("short_panel");
        if (q == null)
        {
            LoadShortKeyPanel();
        }
    }

    #region ZVUK
    /// <summary>
    /// Stores the 0–100 value in SfxVolume, which GetMusicVolume returns and the music paths check.
    /// It saves it under "MusicVolume" and applies it as 0–1, so 75 becomes 0.75.
    /// </summary>
    internal static void SetMusicVolume(float volume)
    {
        SfxVolume = volume;
        PlayerPrefs.SetFloat("MusicVolume", SfxVolume);
        PlayerPrefs.Save();
        if (Instance != null)
        {
            Instance.SetMusicVolume2(SfxVolume == 0 ? 0f : SfxVolume / 100f);
        }
    }
    /// <summary>
    /// Stores the value in MusicVolume, which GetFxVolume returns and the effect paths check. It is
    /// saved under "FXVolume" and scaled by 1/100 when applied.
    /// </summary>
    internal static void SetFxVolume(float volume)
    {
        MusicVolume = volume;
        PlayerPrefs.SetFloat("FXVolume", MusicVolume);
        PlayerPrefs.Save();
        if (Instance != null)
            Instance.SetFxVolume2(MusicVolume == 0 ? 0f : MusicVolume / 100f);
    }
    #endregion

    /// <summary>
    /// Saves the enabled flag and sets IsBusy. Unlike SetNotificationsEnabled, it does not call the
    /// notification plugin.
    /// </summary>
    internal static void EnableNotifications()
    {
        IsBusy = true;
        PlayerPrefs.SetInt("isEnableNotifications", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps IsBusy, the saved preference and the plugin all matching the given state.
    /// </summary>
    internal static void SetNotificationsEnabled(bool _enable)
    {
        IsBusy = _enable;
        PlayerPrefs.SetInt("isEnableNotifications", _enable ? 1 : 0);
        PlayerPrefs.Save();
        NotificationPlugin.SetEnableNotification(_enable);
    }

    /// <summary>
    /// Saves 1 for on and 2 for off, so an off setting is still a stored key.
    /// </summary>
    internal static void ApplyTooltipsSetting(bool _enable)
    {
        TooltipsEnabled = _enable;
        PlayerPrefs.SetInt("isEnableTooltips", _enable ? 1 : 2);
        PlayerPrefs.Save();
    }

    internal static float GetMusicVolume()
    {
        return SfxVolume;
    }

    internal static float GetFxVolume()
    {
        return MusicVolume;
    }

    internal static void SetMusicEnabled2(bool isEnable)
    {
        isEnableMusic = isEnable;
        PlayerPrefs.SetInt("isEnableMusic", isEnable ? 1 : 0);
        PlayerPrefs.Save();
        SetMusicEnabled(isEnable);
    }

    internal static void SetSfxEnabled(bool isEnable)
    {
        isEnableSFX = isEnable;
        PlayerPrefs.SetInt("isEnableSFX", isEnable ? 1 : 0);
        PlayerPrefs.Save();
        if (Instance != null)
        {
            Instance.SetFxEnabled(isEnable);
        }
    }

    internal static bool IsNotificationsEnabled()
    {
        var intN = PlayerPrefs.GetInt("isEnableNotifications", 0);

        return intN == 1;
    }

    /// <summary>
    /// Backed by the static IsConnected field. Reading or writing tooltips goes through that field.
    /// </summary>
    internal static bool TooltipsEnabled
    {
        get
        {
            return IsConnected;
        }

        set
        {
            IsConnected = value;
        }
    }

    /// <summary>
    /// The getter reads only the preference, with off as the default. The setter also copies the
    /// value into IsDirty.
    /// </summary>
    internal static bool FartsSoundEnabled
    {
        get
        {
            var intF = PlayerPrefs.GetInt("isEnableFartsSound", 0);

            return intF == 1;
        }

        set
        {
            IsDirty = value;
            PlayerPrefs.SetInt("isEnableFartsSound", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

#region FX_SOUNDS
    /// <summary>
    /// skipIfPlaing returns early when an object named "Audio: " plus the clip name exists.
    /// OnMusicLoaded gives its music objects names like that.
    /// </summary>
    public static void PlayFx(string clip_name, EFXflag fxFlag)
    {
        if (fxFlag == EFXflag.skipIfPlaing)
        {
            if (GameObject.Find("Audio: " + clip_name) != null)
            {
                return;
            }
        }
        World.PlayFx(clip_name);
    }

    /// <summary>
    /// PlayShortFx renames any clip whose name starts with "fart" to the object name "fart".
    /// Destroying that object first means only the newest such sound plays.
    /// </summary>
    public static void PlayFartFx(string clip_name)
    {
        var oldFartGO = GameObject.Find("fart");
        if (oldFartGO != null)
        {
            Component.Destroy(oldFartGO);
        }
        World.PlayFx(clip_name);
    }

    /// <summary>
    /// MinVolume -1 is the marker for using the saved effects volume, scaled from 0–100 to 0–1.
    /// </summary>
    public static void PlayShortFx(AudioClip clip)
    {
        AudioDataWrap pt = new AudioDataWrap();
        pt.MinVolume = -1f;
        PlayShortFx(clip, pt);
    }

    /// <summary>
    /// Plays the clip in a loop on a new "fx"-tagged object. The object is destroyed after adw.time
    /// seconds only when that time is positive. With 0 it keeps looping until something else
    /// destroys it.
    /// </summary>
    public static void PlayShortFxCicle(AudioClip clip, AudioDataWrap adw)
    {
        if (clip == null)
        {
            return;
        }

        GameObject go = new GameObject("FX: " + clip.name);
        go.AddComponent<AudioOnGameObject>();
        go.tag = "fx";

        AudioSource auds = go.AddComponent<AudioSource>();
        auds.clip = clip;

        if (adw.MinVolume != -1f)
        {
            auds.volume = adw.MinVolume;
        }
        else
        {
            auds.volume = GetFxVolume() / 100f;
        }

        auds.loop = true;
        auds.Play();

        if (adw.time > 0)
        {
            Component.Destroy(go, adw.time);
        }
    }

    /// <summary>
    /// A time of 0 makes the loop endless, because PlayShortFxCicle schedules no destroy in that
    /// case.
    /// </summary>
    public static void PlayFxCicle(string clip_name)
    {
        PlayFxCicle(clip_name, -1f, 0f);
    }

    public static void PlayFxCicleTime(string clip_name, float time)
    {
        PlayFxCicle(clip_name, -1f, time);
    }
    /// <summary>
    /// Does nothing when the value returned by GetFxVolume is 0 or effects are off. The clip loads
    /// through ResourceHandler, and the loop starts in OnFxLoadedForLoop.
    /// </summary>
    public static void PlayFxCicle(string clip_name, float volume, float time)
    {
        if (MusicVolume == 0 || !isEnableSFX)
            return;

        if (clip_name != null && clip_name != String.Empty)
        {
            AudioDataWrap pt = new AudioDataWrap();
            pt.MinVolume = volume;
            pt.time = time;

            WrapAssignDelegate dels = new WrapAssignDelegate(OnFxLoadedForLoop, pt);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);
        }
    }

    private static void OnFxLoadedForLoop(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        World.PlayShortFxCicle((AudioClip)assigned, (AudioDataWrap)wd.m_Params);
    }

    /// <summary>
    /// Plays a clip once on its own "fx"-tagged object. adw.MaxVolume is used as the pitch.
    /// adw.time is the start position when PlayFromPosition is set, and also the lifetime when it
    /// is non-zero. For example, a 2.5-second clip with time 0 is destroyed after 2.5 seconds.
    /// </summary>
    public static void PlayShortFx(AudioClip clip, AudioDataWrap adw)
    {
        if (clip == null)
        {
            return;
        }

        GameObject go = new GameObject("FX: " + clip.name);

        if (clip.name.StartsWith("fart"))
        {
            go.name = "fart";
        }

        go.AddComponent<AudioOnGameObject>();
        go.tag = "fx";

        AudioSource auds = go.AddComponent<AudioSource>();
        auds.loop = adw.Loop;
        auds.clip = clip;

        auds.pitch = adw.MaxVolume;
        if (adw.PlayFromPosition)
            auds.time = adw.time;


        if (adw.MinVolume != -1f)
        {
            auds.volume = adw.MinVolume;
        }
        else
        {
            auds.volume = GetFxVolume() / 100f;
        }
        auds.Play();

        Component.Destroy(go, adw.time == 0 ? clip.length : adw.time);
    }

    /// <summary>
    /// Passes -1 as the volume, so the saved effects volume is used.
    /// </summary>
    public static void PlayFx(string clip_name)
    {
        PlayFx(clip_name, -1f);
    }

    public static void PlayFx(string clip_name, AudioDataWrap awd)
    {
        if (MusicVolume == 0 || !isEnableSFX)
            return;

        if (clip_name != null && clip_name != String.Empty)
        {
            WrapAssignDelegate dels = new WrapAssignDelegate(OnFxLoaded, awd);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);
        }
    }

    /// <summary>
    /// The pitch is carried in MaxVolume, which PlayShortFx applies as AudioSource.pitch.
    /// </summary>
    public static void PlayFx(string clip_name, float volume, float pitch)
    {
        if (MusicVolume == 0 || !isEnableSFX)
            return;

        if (clip_name != null && clip_name != String.Empty)
        {
            AudioDataWrap pt = new AudioDataWrap();

            pt.MaxVolume = pitch;
            pt.MinVolume = volume;
            WrapAssignDelegate dels = new WrapAssignDelegate(OnFxLoaded, pt);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);
        }
    }

    public static void PlayFx(string clip_name, float volume)
    {
        if (MusicVolume == 0 || !isEnableSFX)
            return;

        if (clip_name != null && clip_name != String.Empty)
        {
            AudioDataWrap pt = new AudioDataWrap();

            pt.MinVolume = volume;
            WrapAssignDelegate dels = new WrapAssignDelegate(OnFxLoaded, pt);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);
        }
    }

    private static void OnFxLoaded(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        World.PlayShortFx((AudioClip)assigned, (AudioDataWrap)wd.m_Params);
    }

    /// <summary>
    /// Plays a looping effect on the one shared AudioSourceFx2. When UseResources is false, the
    /// handler is also called directly with the object Load returned.
    /// </summary>
    public static void PlayFx2(string clip_name)
    {
        if (MusicVolume == 0 || !isEnableSFX)
            return;

        if (clip_name != null && clip_name != String.Empty)
        {
            var audioPacket = new AudioDataWrap();
            WrapAssignDelegate dels = new WrapAssignDelegate(OnFxSecondSourceLoaded, audioPacket);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);

            if (!World.UseResources) {
                OnFxSecondSourceLoaded(result, dels);
            }
        }
    }

    /// <summary>
    /// The old shared source is stopped and destroyed at once, and a new one is added to the World
    /// object. Only one such loop exists at a time. It plays at the saved effects volume.
    /// </summary>
    private static void OnFxSecondSourceLoaded(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        AudioSourceFx2.Stop();
        AudioSourceFx2.clip = null;
        DestroyImmediate(AudioSourceFx2);
        AudioSourceFx2 = Instance.gameObject.AddComponent<AudioSource>();
        AudioSourceFx2.clip = (AudioClip)assigned;
        var pt = (AudioDataWrap)wd.m_Params;

        AudioSourceFx2.loop = true;
        AudioSourceFx2.volume = World.GetFxVolume() / 100f;
        AudioSourceFx2.Play();
    }

#endregion

    #region MUSIC
    internal static void StopMusicPlayback()
    {
        SetMusicEnabled(false);
    }

    /// <summary>
    /// Passes 1 as the volume, so the music object's custom volume is left at full scale.
    /// </summary>
    internal static void PlayMusicPositioned(string clip_name, bool loop, bool fromPosition, bool force_destroy)
    {
        PlayMusicWithVolume(clip_name, loop, fromPosition, force_destroy, 1f);
    }

    /// <summary>
    /// StatusMessage holds the name of the music last requested. A new name loads the clip. The
    /// same name only updates the existing "Audio: " object's volume and, when there is a callback,
    /// restarts it with PlayAgain and hands over its AudioSource.
    /// </summary>
    internal void PlayMusicWithCallback(string clip_name, bool loop, float volumepercent, AssignDelegate dlg)
    {
        if (SfxVolume == 0 || !isEnableMusic)
            return;

        if (clip_name != StatusMessage)
        {
            StatusMessage = clip_name;

            AudioDataWrap param = new AudioDataWrap()
            {
                PlayFromPosition = true,
                Loop = loop,
                MinVolume = volumepercent,
                AssignCallback = dlg
            };

            WrapAssignDelegate dels = new WrapAssignDelegate(OnMusicLoaded, param);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);


            if (!World.UseResources) {
                OnMusicLoaded(result, dels);
            }

        }
        else
        {
            GameObject go = GameObject.Find("Audio: " + clip_name);
            if (go != null)
            {
                var aog = go.GetComponent<AudioOnGameObject>();
                aog.customPercentVolume = volumepercent;
                aog.UpdateVolume();

                if (dlg != null)
                {
                    var audioSource = aog.PlayAgain();
                    dlg(audioSource, null);
                }
            }

        }
    }

    /// <summary>
    /// Works like PlayMusicWithCallback. For the same clip it also tags the existing object "audio"
    /// again, so the next new track can find and fade it.
    /// </summary>
    internal static void PlayMusicWithVolume(string clip_name, bool loop, bool fromPosition, bool force_destroy, float volumepercent)
    {
        if (SfxVolume == 0 || !isEnableMusic)
            return;

        if (clip_name != StatusMessage)
        {
            StatusMessage = clip_name;

            AudioDataWrap param = new AudioDataWrap() {
                PlayFromPosition = fromPosition,
                Loop = loop,
                MinVolume = volumepercent
            };

            WrapAssignDelegate dels = new WrapAssignDelegate(OnMusicLoaded, param);
            UnityEngine.Object result = ResourceHandler.Load(clip_name, dels);

            if (!World.UseResources) {
                OnMusicLoaded(result, dels);
            }
        }
        else
        {
            GameObject go = GameObject.Find("Audio: " + clip_name);
            if (go != null)
            {
                go.tag = "audio";
                var aog = go.GetComponent<AudioOnGameObject>();
                aog.customPercentVolume = volumepercent;
                aog.UpdateVolume();
            }
        }
    }
    #endregion

    /// <summary>
    /// Fades out every "audio"-tagged object, then creates and tags the new one. That order keeps
    /// the new track out of the fade-out. Each old volume is cut to two decimals first, so 0.567
    /// becomes 0.56.
    /// </summary>
    private static void OnMusicLoaded(UnityEngine.Object assigned, WrapAssignDelegate wd)
    {
        if (assigned == null)
        {
            return;
        }

        AudioClip clip = (AudioClip)assigned;
        if (clip == null)
        {
            return;
        }

        var pt = (AudioDataWrap)wd.m_Params;

        GameObject[] go_list = GameObject.FindGameObjectsWithTag("audio");
        foreach (GameObject go in go_list)
        {
            AudioOnGameObject asc = go.GetComponent<AudioOnGameObject>();
            asc.SetCustomVolume((int)(asc.audio.volume*100)/100f);
            asc.StartFadeOut();
        }

        GameObject new_go = new GameObject("Audio: " + clip.name);
        AudioOnGameObject auds = new_go.AddComponent<AudioOnGameObject>();
        new_go.tag = "audio";
        AudioSource gko = new_go.AddComponent<AudioSource>();
        gko.clip = clip;
        gko.volume = GetFxVolume() / 100f;
        gko.Play();
        if (pt.AssignCallback != null)
        {
            pt.AssignCallback(gko, null);
        }

        // With PlayFromPosition set, playback resumes at the time stored in TimerValues for this
        // clip name. Otherwise it starts at 0.
        if (pt.PlayFromPosition && gko.clip != null && TimerValues.ContainsKey(gko.clip.name))
        {
            gko.time = TimerValues[clip.name];
        }
        else
        {
            gko.time = 0f;
        }

        gko.loop = pt.Loop;

        // The target volume for the fade comes from SfxVolume on a 0–1 scale. The source starts
        // silent, and FadeInMusic raises it unless UsePathList is set.
        musicFadeVolume = SfxVolume / 100f;
        gko.volume = 0f;
        gko.Play();
        auds.SetCustomVolume(pt.MinVolume);
        if (!World.UsePathList)
        {
            Instance.StartCoroutine("FadeInMusic", new_go);
        }
    }

    /// <summary>
    /// Waits 0.1 seconds, then raises the volume in steps every 0.1 seconds. The step value starts
    /// at the share of the clip already played and grows by 0.1 each time. The volume is the target
    /// times that value over 100, so at 50% of a clip the first step gives 50.1% of the target. The
    /// coroutine stops early when the object, source or clip is gone, or when maybe_destroy is set.
    /// </summary>
    private IEnumerator FadeInMusic(GameObject go)
    {
        const float AFTER_SECONDS = 0.1f;
        const float PIECE_OF_FADE = 0.1f;

        AudioSource gk = go.GetComponent<AudioSource>();
        float nwPerc = 0f;
        gk.volume = 0f;
        yield return new WaitForSeconds(AFTER_SECONDS);

        float startVolume = musicFadeVolume;

        if (go == null || gk == null || gk.clip == null)
            yield break;

        var totalSec = gk.clip.length;
        var currPercent = gk.time / totalSec * 100;

        nwPerc = currPercent;
        while (nwPerc < 100)
        {
            if (go == null || gk == null || gk.clip == null)
                yield break;

            if (nwPerc > 99f)
            {
                nwPerc = 99f;
            }
            var destroyer = go.GetComponent<AudioOnGameObject>();
            if (destroyer.maybe_destroy)
            {
                yield break;
            }

            currPercent = gk.time / totalSec * 100;

            nwPerc += PIECE_OF_FADE;
            gk.volume = startVolume * (nwPerc / 100);

            yield return new WaitForSeconds(AFTER_SECONDS);
        }

        currPercent = gk.time / totalSec * 100;

        gk.volume = startVolume;
    }
}
