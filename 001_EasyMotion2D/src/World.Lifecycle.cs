/*
 * Runs the World component's startup, per-frame work, device back-button handling, Android storage
 * checks and shutdown. Start builds a 2x2 white placeholder texture and default material, ensures
 * the cache directory exists, loads audio settings, and starts a one-second System.Timers
 * heartbeat whose Elapsed handler runs on a thread-pool thread and advances TimerService. Start
 * ends by setting NeedsReconnect, so the first Update queues a time-sync packet. Each Update
 * drains at most one pending dialog request, handles Escape, tracks orientation and fires the idle
 * event. On a root screen with nowhere to return, Escape shows a tooltip and calls
 * SetExitRequested(true), and Update quits when Escape is released while exitRequested is set.
 */
using System.Collections.Generic;

using System.Collections;
using System;
using System.IO;
using Object = System.Object;
using System.Timers;
using UnityEngine;

public partial class World : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (NerdGPG.Use)
        {
            NerdGPG.Instance();
        }

        GetIconAtlas().coordinates = UIBaseAtlas.Coordinates.TexCoords;
        ServerHandler.QueuePacket(new ConfigPacket());

        // A 2x2 all-white texture serves as the DefaultMaterial's texture until real textures are
        // assigned.
        PlaceholderTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        Color[] colors = new Color[]{Color.white, Color.white,Color.white,Color.white};
        PlaceholderTexture.SetPixels(colors);
        PlaceholderTexture.Apply();
        DefaultMaterial = ResourceHandler.CreateTransparentMaterial();
        DefaultMaterial.mainTexture = PlaceholderTexture;
        if (!Directory.Exists(ResourcesProc.GetCachedDirectory()))
        {
            Directory.CreateDirectory(ResourcesProc.GetCachedDirectory());
        }

        UiRoot = m_UIRoot.GetComponent<UIRoot>();
        RemoveLock("TEST_LOCK");
        SetAutorotation();
        UpdateOrientation();
        LoadAudioPrefs();

        ScreenHandler.currentScreenID = EScreenID.init;
        Camera.main.gameObject.AddComponent<AnimationEventController>();
        m_Facebook = gameObject.AddComponent<FacebookController>();
        appStartup = new FpsCounter();
        appStartup.Start();
        Application.targetFrameRate = 30;
        ResourceHandler.useTypeFilter = true;

        TimerService = new TimerManager();
        FillScreenReturnMap();
        if (UseDebugLog)
        {
            Debug.LogError("World Start");
        }
        
        AudioSourceFx2 = gameObject.AddComponent<AudioSource>();
        AudioSourceFx2.priority = 126;

        // AutoReset makes the timer fire every 1000 ms until OnApplicationQuit stops it.
        heartbeatTimer = new System.Timers.Timer(1000);
        heartbeatTimer.Elapsed += new ElapsedEventHandler(OnHeartbeatElapsed);
        heartbeatTimer.AutoReset = true;
        heartbeatTimer.Start();
        
        IsInitialized = true;

        GetMacAddress();
        NeedsReconnect = true;
    }

    /// <summary>
    /// Coroutine that polls once per frame until ServerHandler.StrTangoCallback is non-null, hands
    /// it to the callback through m_Params, then clears it so the next wait blocks again. If the
    /// value never arrives, the loop never ends.
    /// </summary>
    IEnumerator WaitTangoCallback(WrapAssignDelegate wd)
    {
        while(ServerHandler.StrTangoCallback == null)
        {
            yield return null;
        }
        wd.m_Params = ServerHandler.StrTangoCallback;
        wd.Callback(null, wd);
        ServerHandler.StrTangoCallback = null;
    }

    private void LoadAudioPrefs()
    {
        // PlayerPrefs.GetFloat returns 0 for a missing key, so these calls apply volume 0 before
        // the first-run branch below overrides them with 100.
        float mmv = PlayerPrefs.GetFloat("MusicVolume");
        SetMusicVolume(mmv);

        float fxv = PlayerPrefs.GetFloat("FXVolume");
        SetFxVolume(fxv);

        // The tooltip key marks whether settings were ever saved. With no key, all defaults are
        // applied. Otherwise the music and SFX flags are enabled only when their stored int is
        // exactly 1, and a missing key reads as 0, which means disabled.
        if (! PlayerPrefs.HasKey("isEnableTooltips"))
        {
            ApplyTooltipsSetting(true);
            SetFxVolume(100.0f);
            SetMusicVolume(100f);
            SetMusicEnabled2(true);
            SetSfxEnabled(true);
        
        }
        else
        {
            int flag = PlayerPrefs.GetInt("isEnableTooltips");
            ApplyTooltipsSetting(flag == 1 || flag == 0 ? true : false);
            flag = PlayerPrefs.GetInt("isEnableMusic");
            SetMusicEnabled2(flag == 1 ? true : false);
            flag = PlayerPrefs.GetInt("isEnableSFX");
            SetSfxEnabled(flag == 1 ? true : false);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Invokes ClickReceived with the new value, then writes it to the AudioSource of every object
    /// tagged "fx" that currently exists. Objects spawned later do not get this value from here.
    /// </summary>
    private void SetFxVolume2(float val)
    {
        if (ClickReceived != null)
        {
            ClickReceived(val);
        }
        GameObject[] objs = GameObject.FindGameObjectsWithTag("fx");
        foreach (GameObject obj in objs)
        {
        obj.audio.volume = val;
        }
    }



    private void SetMusicVolume2(float val)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("audio");
        foreach (GameObject obj in objs)
        {
                obj.audio.volume = val;
        }
    }

    /// <summary>
    /// Disabling destroys all current "fx"-tagged objects. Enabling only raises FxEnabledChanged
    /// and restarts nothing.
    /// </summary>
    private void SetFxEnabled(Boolean enable)
    {
        if (FxEnabledChanged != null)
        {
            FxEnabledChanged(enable);
        }

        if (!enable)
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("fx");
            foreach (GameObject obj in objs)
            {
                Destroy(obj);
            }
            return;
        }
    }

    //if not enable destroy all objects with tag "audio"
    private static void SetMusicEnabled(Boolean enable)
    {
        // Enabling clears StatusMessage and restarts music through BaseScreenHandler only when a
        // current screen base exists. Disabling destroys every "audio"-tagged object.
        if (enable)
        {
            if (GetCurrentScreenBase() != null)
            {
                StatusMessage = String.Empty;
                BaseScreenHandler.InitMusic();
            }
            return;
        }

        GameObject[] objs = GameObject.FindGameObjectsWithTag("audio");
        foreach (GameObject obj in objs)
        {
            Destroy(obj);
        }
    }

    void OnHeartbeatElapsed(System.Object sender, ElapsedEventArgs e)
    {
        // Elapsed seconds come from the timer's signal time minus the previous tick. At the 1000
        // ms interval sc is about 1.0, and a late tick yields a larger value, so TimerService
        // catches up.
        float  sc = (float )(e.SignalTime - lastTickTime).TotalSeconds;
        lastTickTime = DateTime.Now;
        if (TimerService != null)
        {
            TimerService.Tick(sc);
        }
        
    }
    
    internal static bool IsNotInGameProcess()
    {
        // Don't allow back input during the Alchemy game.
        if (AlchemyGameController.gameProcess) { return false; }

        return true;
    }

    void Update()
    {
        // One-shot flag: it is cleared before queuing, so SyncTimePacket is sent once per request
        // rather than on every frame.
        if (NeedsReconnect)
        {
            NeedsReconnect = false;

            ServerHandler.QueuePacket(new SyncTimePacket(), null);
        }
        // check interaction handlers
        ScreenCollider.enabled = (ActiveLocks.Count > 0) ? ColliderActive : false;

        // Check the message queue
        if (PendingDialogs.Count > 0 )
        {
            DelayedCall foo;
            // Count is read without the lock, but the dequeue happens under it, and only one item
            // is handled per frame. An entry with no request invokes its callback directly with
            // nulls instead of going to the server.
            lock (PendingDialogs) { foo = PendingDialogs.Dequeue(); }
            if (foo.request != null)
                ServerHandler.QueuePacket(foo.request, foo.callback);
            else
                foo.callback(null, null);
        }

        // Second stage of exit. Only after ShowBackToCloseTooltip has led to exitRequested does an
        // Escape release quit the application.
        if (exitRequested && Input.GetKeyUp(KeyCode.Escape))
        {
            NotificationPlugin.SetEnableNotification(IsBusy, true);
            Application.Quit();
        }

        HandleBackButton();



        // Check to see if screen orientation has changed
        if (CurrentOrientation != Input.deviceOrientation)
        {
            UpdateOrientation();
        }

        if(Character != null)
        {
            // Accumulates frame time only while a Character exists. For example, with
            // IdleThreshold at 30 and the 30 fps target set in Start, the bag refresh and
            // IdleElapsed fire about every 900 frames, and then the timer restarts at 0.
            idleTimer += Time.deltaTime; 
            if (idleTimer > IdleThreshold)
            {
                idleTimer = 0.0f;
                Character.UpdateItemBag();
                if (IdleElapsed != null)
                {
                    IdleElapsed(null, null);
                }
            }
        }

    }

    internal static bool IsExternalStorageAvailable()
    {
        // JNI call into the notification plugin's Java class. This only works on Android.
        using (var plugin = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName))
        {
            return plugin.CallStatic<bool>("isExternal");
        }
    }

    internal static bool IsExternalStorageMounted()
    {
        using (var environ = new AndroidJavaClass("android.os.Environment"))
        {
            AndroidJavaObject mounted = environ.GetStatic<AndroidJavaObject>("MEDIA_MOUNTED");
            AndroidJavaObject state = environ.CallStatic<AndroidJavaObject>("getExternalStorageState");
            // Compares the Java MEDIA_MOUNTED constant with the current external storage state
            // using Java equals.
            bool isMounted = mounted.Call<bool>("equals", state);
            return isMounted;
        }
    }

    internal static bool HasFreeSpaceMb(int size_in_mb)
    {
        IsExternalStorageMounted();
        using (var environ = new AndroidJavaClass("android.os.Environment"))
        {
            String str_os_directory = "getDataDirectory";
            // Measures external storage when the plugin reports it, and the data directory
            // otherwise.
            if (IsExternalStorageAvailable())
            {
                str_os_directory = "getExternalStorageDirectory";
            }
            
            AndroidJavaObject dir = environ.CallStatic<AndroidJavaObject>(str_os_directory);
            AndroidJavaObject path = dir.Call<AndroidJavaObject>("getPath");

            using (var stat_fs = new AndroidJavaObject("android.os.StatFs", path))
            {
                stat_fs.Call("restat", path);
                long block_size   = stat_fs.Call<int>("getBlockSize");
                long free_blocks  = stat_fs.Call<int>("getFreeBlocks");

                // Block size and free blocks are read as int and multiplied as long, so large
                // volumes do not overflow. For example, 4096 bytes times 500000 blocks is
                // 2,048,000,000 bytes, which is 1953 MB after integer division.
                long bytes = block_size * free_blocks;
                long mb    = bytes / 1048576;
                if (UseDebugLog)
                {
                    Debug.LogError("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<   FREE SPACE =  " + mb);
                }
                // Requires more than twice the requested space. In the example above, a 1000 MB
                // request fails because 1953 is not greater than 2000.
                if (mb > 2 * size_in_mb)
                {
                    return true;
                }
            }
        }
        return false;
    }
    // returns false if no other backBtnPress is allowed (cutscene running for example) else every other case this returns true;
    private Boolean CanHandleBackPress()
    {
        if (Instance.m_SpinnerHandler.IsLocked("REG_LOGIN_CLICK"))
        {
            return false;
        }

        if(ActiveLocks.ContainsKey("ArcheryShowResult"))
        {
            return false;
        }

        if (IsFirstLaunch)
        {
            return false;
        }
        if (DialogManager.GetDialogWnd(125) != null)
        {
            return false;
        }
        if (DialogManager.GetDialogWnd(160) != null)
        {
            return false;
        }
        if (DialogManager.GetDialogWnd(654) != null)
        {
            return false;
        }
        if (DialogManager.GetDialogWnd(12540) != null)
        {
            return false;
        }
        if (ScreenHandler.currentScreen == null)
        {
            return false;
        }
        if (!ScreenHandler.currentScreen.IsUseDeviceBackBtn())
        {
            return false;
        }
        if (DialogManager.GetDialogWnd(84) != null)
        {
            // Side effect inside the guard: an open dialog 84 is closed and navigation steps back,
            // and false is returned so HandleBackButton does nothing more for this press.
            DialogManager.RemoveDialog(84);
            GoBackScreen();
            return false;
        }
        if (CaveDlgHandler._cave_dlg_opened)
        {
            return false;
        }
        if (Transaction.IsTransaction)
        {
            return false;
        }
        // Debounce: a press within one second of the last handled press is ignored.
        if (Time.time - lastBackPressTime < 1.0f)
        {
            return false;
        }

        // In the quest game selector, back is refused while any of the three minigame tutorial
        // parts is pending.
        if (GUIQuestGameSelectorHandler.isActive)
        {
            Boolean _isHO = ActiveAction.IsPartPending(TutorialFlags.MINIGAME_HO.ToString());
            Boolean _isPZ = ActiveAction.IsPartPending(TutorialFlags.MINIGAME_PZ.ToString());
            Boolean _is15 = ActiveAction.IsPartPending(TutorialFlags.MINIGAME_15.ToString());

            if (_isHO || _isPZ || _is15)
            {
                return false;
            }
        }

        return true;
    }

    void HandleBackButton()
    {
        if (!HeroCreateHandler.IsUseBackBtn)
        {
            return;
        }

        Boolean canUseBackBtn = Input.GetKeyUp(KeyCode.Escape);

        // Presses are ignored once exit is already requested, because Update then handles Escape
        // as the quit confirmation.
        if (canUseBackBtn && !exitRequested)
        {
            if (!CanHandleBackPress())
            {
                return;
            }

            // Recorded only after all guards pass, so a refused press does not restart the
            // one-second debounce.
            lastBackPressTime = Time.time;

            // Priority order for a press: global dialogs first, then the alchemy and bow screens'
            // own back handlers, then dialogs on the current screen, and only then closing the
            // screen itself.
            if (DialogManager.ContainsOpenedDialogs())
            {
                DialogManager.OnEscape();
            }
            else
            {
                
                if (GetCurrentScreen() == EScreenID.alchemy || GetCurrentScreen() == EScreenID.game_bow)
                {
                    ScreenHandler.currentScreen.OnBackClick(null, null);
                    return;
                }

                Boolean containsOpenedDialogs = ScreenHandler.currentScreen.ContainsOpenedDialogs();
                if (containsOpenedDialogs)
                {
                    ScreenHandler.currentScreen.OnEscapeClick();
                }
                else
                {
                    // Any BackPressed subscriber can veto the press by returning false.
                    if(BackPressed != null && BackPressed.GetInvocationList().Length > 0)
                    {
                        if(!BackPressed())
                        {
                            return;
                        }
                    }
                    
                    if (ScreenHandler.currentScreen == null)
                    {
                        ShowBackToCloseTooltip();
                        return;
                    }
                    // A screen may refuse to close, which cancels the navigation.
                    if (!ScreenHandler.currentScreen.Close(null, true))
                    {
                        return;
                    }
                    // if its basic screen
                    if (ScreenHandler.currentScreen.ScreenID != EScreenID.village
                        && ScreenHandler.currentScreen.ScreenID != EScreenID.mansion
                        && ScreenHandler.currentScreen.ScreenID != EScreenID.init
                        && ScreenHandler.currentScreen.ScreenID != EScreenID.craft_hero)
                    {
                        GoBackScreen();
                        return;
                    }

					EScreenID go_screen = EScreenID.init;
					screenHistory.Clear();
					// A root screen with no mapping, or one mapped to init, has nowhere to go, so
					// it offers the exit tooltip instead.
					if (!ScreenReturnMap.ContainsKey(ScreenHandler.currentScreen.ScreenID))
					{
						ShowBackToCloseTooltip();
						return;
					}

					go_screen = ScreenReturnMap[ScreenHandler.currentScreen.ScreenID];
					if (go_screen == EScreenID.init)
					{
						ShowBackToCloseTooltip();
						return;
					}

					ShowScreenWithTag(go_screen, null, null);
                }
            }
        }
    }

    private void ShowBackToCloseTooltip()
    {
        TransformTools.SetActiveRecursively(Instance.Tooltip.gameObject, true);
        String txt = Locale.GetText(1162);
        // Falls back to built-in English text when locale entry 1162 is null or empty.
        if (txt == null || txt == string.Empty)
        {
            txt = "Tap 'Back' again to close the game.";
        }
        
        Instance.Tooltip.SendMessage("ShowMessage", txt);
        // Arms the second stage, so a following Escape release quits in Update.
        SetExitRequested(true);
    }

    internal static void Back(EScreenID m_curr)
    {
        if (UseDebugLog)
        {
            Debug.Log("TODO create---Back");
        }
        // Destroys the current screen before navigating back through the history.
        ScreenHandler.currentScreen.Destroy();
        GoBackScreen();
    }

    internal static string GetPlatformName()
    {
        switch (UnityEngine.Application.platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "iphone";
            case RuntimePlatform.OSXWebPlayer:
                return "osxw";
            case RuntimePlatform.WindowsWebPlayer:
                return "webplayer";
            // The editors and the Windows standalone player all report "webplayer". Any platform
            // not listed gets "unknown".
            case RuntimePlatform.OSXEditor:
                return "webplayer";
            case RuntimePlatform.WindowsEditor:
                return "webplayer";
            case RuntimePlatform.WindowsPlayer:
                return "webplayer";
        }
        return "unknown";
    }

    void OnApplicationQuit()
    {
        UIBaseAtlas.DestroyCache();
        Resources.UnloadUnusedAssets();
        UnityEngine.Camera.main.transform.parent = null;
        // Stops the heartbeat so no more Tick calls reach TimerService after quit.
        if (heartbeatTimer != null)
        {
            heartbeatTimer.Stop();
            heartbeatTimer.Close();
            heartbeatTimer.Enabled = false;
        }
        Instance = null;
    }

    void OnInitedDataFromiOSPlugin(string result)
    {
        if (!string.IsNullOrEmpty(result))
        {
            // Fields are positional and separated by '#'. Index 0 is ignored, and 1 through 4 fill
            // AuthToken, UserEmail, UserPassword and UserName. For example, "a#tok#mail" sets only
            // AuthToken="tok" and UserEmail="mail", and leaves the other two unchanged.
            string[] _data = result.Split('#');
            if (_data != null && _data.Length > 0)
            {
                if (_data.Length > 1)
                {
                    AuthToken = _data[1];
                }
                if (_data.Length > 2)
                {
                    UserEmail = _data[2];
                }

                if (_data.Length > 3)
                {
                    UserPassword = _data[3];
                }

                if (_data.Length > 4)
                {
                    UserName = _data[4];
                }
                if (UseDebugLog)
                {
                    Debug.Log("------------------------ifa=" + UserName + " ios_identifier=" + UserPassword + " ios_mac=" + AuthToken);
                }
            }
        }
    }

}
