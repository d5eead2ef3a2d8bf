using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System;
using System.Text.RegularExpressions;

public partial class World : MonoBehaviour
{
    #region Inititlize

    public static Texture2D LoadTextureAsync(string name, string url, bool from_web, WrapAssignDelegate wclb)
    {
        EnqueueLoad(new FieldWrapInfo()
        {
            KeyName = url,
            Assigner = wclb,
            name = name
        });
        return GetBlankTexture();
    }

    public static Texture2D LoadTextureAsync(string name, string url, bool from_web, bool unloaded)
    {
        Texture2D _t = GetBlankTexture();
        EnqueueLoad(new FieldWrapInfo()
        {
            TargetObject = _t,
            KeyName = url
        });
        return _t;
    }
    
    public static Material LoadMaterialAsync(string url, bool unloaded)
    {
        return ResourceHandler.CreateMaterial(Shader.Find("introsh"));
    }

    public static TextAsset LoadTextAssetAsync(string name, string url, out bool use_res, WrapAssignDelegate wclb)
    {
        use_res = false;
        TextAsset _t = null;
        EnqueueLoad(new FieldWrapInfo()
        {
            TargetObject = _t,
            KeyName = url,
            Assigner = wclb,
            name = name
        });
        return _t;
    }

    public static AudioClip LoadAudioClipAsync(string name, string url, WrapAssignDelegate wclb)
    {
        AudioClip _t = null;
        EnqueueLoad(new FieldWrapInfo()
        {
            TargetObject = _t,
            KeyName = url,
            Assigner = wclb,
            name = name
        });
        return _t;
    }

    public static GameObject LoadGameObjectAsync(string name, string url, WrapAssignDelegate wclb, out bool use_rez)
    {
        use_rez = false;
        FieldWrapInfo e       = new FieldWrapInfo();
        e.name                = name;
        e.TargetObject        = null;
        e.KeyName             = url;
        e.Assigner            = wclb;
        e.IsReady             = true;
        if (wclb != null && wclb.m_Params != null)
        {
            ScreenCacheEntry wgop = (ScreenCacheEntry) wclb.m_Params;
            if (wgop != null && wgop.WrapAssign != null && wgop.WrapAssign.m_Params != null && !(wgop.WrapAssign.m_Params is Placeholder))
            {
                e.IsReady = false;
            }
        }
        EnqueueLoad(e);
        return null;
    }
    
    public static Font LoadFontAsync(string name, string url, WrapAssignDelegate wclb, out bool use_rez)
    {
        use_rez = false;
        EnqueueLoad(new FieldWrapInfo()
        {
            TargetObject = null,
            KeyName = url,
            Assigner = wclb,
            name = name
        });
        return null;
    }

    private static void EnqueueLoad(FieldWrapInfo entry)
    {
        if (Instance != null)
        {
            Instance.StartCoroutine("LoadAssetBundle", entry);
        }
    }

    #endregion Inititlize

    #region Device Events

    void OnApplicationPause(bool pause)
    {
        if (!pause && !ServerHandler.IsBlocked)
        {
            NeedsReconnect = true;
        }

        if (IsQuestDone)
        {
            ShowPurchaseSuccessDialog();
            IsQuestDone = false;
        }

        if (UseDebugLog)
            Debug.Log("=====================================   OnApplicationPause =========================================" + pause + " " + m_UsePause);

        EnsureScreenHandler();

        if (m_UsePause)
        {
            if (pause == false)
            {
                string _s = NotificationPlugin.GetActiveNotification();
                if (string.Empty != _s)
                {
                    string[] notification = _s.Split('^');
                    if (notification.Length > 0 && notification[0] == "-1" && GetCurrentScreen() != EScreenID.arena)
                    {
                        ShowScreen(EScreenID.arena);
                    }
                }
            }
            else
            {
                if (UseDebugLog)
                    Debug.Log("-------------------------------" + ResourceHandler.useTypeFilter + " " + IsCached + " " + (GetCharacter() != null && GetCharacter().HasActiveTimer()));
                if (!ResourceHandler.useTypeFilter && IsCached)
                {
                    bool isBusy = false;
                    if (GetCharacter() != null)
                        isBusy = GetCharacter().HasActiveTimer();

                    if (!isBusy && !MerchantHandler.IsActive)
                    {
                        Packet _p = new BlankPacket();
                        ServerHandler.QueuePacket(_p);
                    }
                }
            }
        }
        else
        {
            if (ExitBlocked)
                return;
            Application.Quit();
        }
    }

    private void ShowPurchaseSuccessDialog()
    {
        DialogManager.ShowDialogWindowNGUI(new WrapWndParams()
        {
            NoticeId = "ib_success",
            Caption = Locale.GetText(1319),
            text = Locale.GetText(1320),
            sound = EDialogSound.ui_positive,
            WindowId = 1320
        });
    }

    private void OnFocusChanged(bool focus)
    {
        EnsureScreenHandler();
    }

    private void EnsureScreenHandler()
    {
        if (CurrentScreen == null)
        {
            CurrentScreen = gameObject.AddComponent<ScreenHandler>();
        }
    }

    IEnumerator CheckBalance()
    {
        while (true)
        {
            if (UseDebugLog)
                Debug.LogWarning("CheckBalance >>>>>>>>>>>>>>>  PacketBlank");

            BlankPacket _P = new BlankPacket();
            ServerHandler.QueuePacket(_P);
            yield return new WaitForSeconds(20);
        }
    }

    internal static EBuildings BuildingFromScreen(EScreenID id)
    {
        if (((null == ScreenBuildings) || (0 == ScreenBuildings.Count)))
        {
            LoadBuildData();
        }
        if ((ScreenBuildings.ContainsKey(id) == true))
        {
            return ScreenBuildings[id];
        }
        return EBuildings.invalid;
    }

    internal static EScreenID ScreenFromBuildingName(string bld)
    {
        if (((null == ScreenBuildings) || (0 == ScreenBuildings.Count)))
        {
            LoadBuildData();
        }
        foreach (var entry in ScreenBuildings)
        {
            if ((entry.Value.ToString() == bld))
            {
                return entry.Key;
            }
        }
        return EScreenID.init;
    }

    internal static EScreenID ScreenFromBuilding(EBuildings bld)
    {
        return ScreenFromBuildingName(bld.ToString());
    }

    internal static string GetBuildingEntryName(EBuildings bd, int lvl)
    {
        if (((null == BuildingDataMap) || (0 == BuildingDataMap.Count)))
        {
            LoadBuildData();
        }
        if ((BuildingDataMap.ContainsKey(bd) == false))
        {
            return string.Empty;
        }
        if ((BuildingDataMap[bd].m_EntryNames.Length <= lvl))
        {
            if ((0 == BuildingDataMap[bd].m_EntryNames.Length))
            {
                return string.Empty;
            }
            string _str_tmp = BuildingDataMap[bd].m_EntryNames[(BuildingDataMap[bd].m_EntryNames.Length - 1)];
            return _str_tmp;
        }
        return BuildingDataMap[bd].m_EntryNames[lvl];
    }

    private static void LoadBuildData()
    {
        ScreenBuildings = new Dictionary<EScreenID, EBuildings>();
        BuildingDataMap = new Dictionary<EBuildings, BuildingData>();
        TextAsset _TA = (TextAsset) ResourceHandler.Load ("BuildData");
        string[] filelines = _TA.text.Split(("\r\n").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        foreach (var fl in filelines)
        {
            BuildingData bd_d = new BuildingData();
            bd_d.Load(fl);
            ScreenBuildings.Add(bd_d.m_screen, bd_d.m_TypeBuild);
            BuildingDataMap.Add(bd_d.m_TypeBuild, bd_d);
        }
    }
    
    internal static bool HasGoogleAccount()
    {
#if UNITY_ANDROID
        string acc_name = string.Empty;

        using (AndroidJavaClass accountManager = new AndroidJavaClass("android.accounts.AccountManager"))
        using (AndroidJavaClass u3dObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = u3dObj.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplication");
            AndroidJavaObject am = accountManager.CallStatic<AndroidJavaObject>("get", context);
            AndroidJavaObject obj = am.Call<AndroidJavaObject>("getAccountsByType", "com.google");
            AndroidJavaObject[] acc = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(obj.GetRawObject());
            if(acc.Length > 0)
            {
                acc_name = acc[ 0 ].Get<string>( "name" );
            }
        }

        return (acc_name != string.Empty);
#endif
        return (false);
    }

    internal static string GetGoogleAccountName()
    {
#if UNITY_ANDROID
        using (AndroidJavaClass accountManager = new AndroidJavaClass("android.accounts.AccountManager"))
        using (AndroidJavaClass u3dObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = u3dObj.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplication");
            AndroidJavaObject am = accountManager.CallStatic<AndroidJavaObject>("get", context);
            AndroidJavaObject obj = am.Call<AndroidJavaObject>("getAccountsByType", "com.google");
            AndroidJavaObject[] acc = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(obj.GetRawObject());
            if(acc.Length > 0)
            {
                return acc[ 0 ].Get<string>( "name" );
            }
        }
#endif
        return (string.Empty);
    }

    internal static string GetUserMail2()
    {
        string mail = PlayerPrefs.GetString("user_mail", string.Empty);
        if(mail.Trim() != string.Empty)
            return (mail);

        mail = GetGoogleAccountName();
        if(mail != string.Empty)
            return (mail);

        return (ServerHandler.GetEmptyValue());
    }

    internal static bool IsValidPassword(string pass)
    {
        bool res = Regex.IsMatch(pass, "^[A-Za-z0-9]+$") &&
                pass.Length <= 16;
        return (res);
    }

    /// <summary>
    /// Checks if the string is Alphabetic.
    /// </summary>
    /// <param name="input">The string to check</param>
    /// <returns>Returns true if it is Alphabetic</returns>
    public static bool IsAlpha(string input)
    {
        Regex objAlphaPattern = new Regex(@"[^a-zA-Z]");
        return !objAlphaPattern.IsMatch(input);
    }

    /// <summary>
    /// Checks if the string is Alphanumeric.
    /// </summary>
    /// <param name="input">The string to check</param>
    /// <returns>Returns true if it is Alphanumeric</returns>
    public static bool IsAlphaNumeric(string input)
    {
        Regex objAlphaNumericPattern = new Regex(@"[^a-zA-Z0-9]");
        return !objAlphaNumericPattern.IsMatch(input);
    }

    /// <summary>
    /// Checks if the string is Alphanumeric or contains Underscores.
    /// </summary>
    /// <param name="input">The string to check</param>
    /// <returns>Returns true if it is Alphanumeric or contains underscores</returns>
    public static bool IsAlphaNumericWithUnderscores(string input)
    {
        Regex objAlphaNumericPattern = new Regex(@"[^a-zA-Z0-9_*]");
        return !objAlphaNumericPattern.IsMatch(input);
    }

    /// <summary>
    /// Updates a string removing non Alphanumeric or Character
    /// </summary>
    /// <param name="input">The string to update</param>
    /// <returns>Returns the update string.</returns>
    public static string MakeAlphaNumericWithUnderscores(string input)
    {
        Regex objAlphaNumericPattern = new Regex(@"[^a-zA-Z0-9_]*");
        return objAlphaNumericPattern.Replace(input, "");
    }

    /// <summary>
    /// Checks if the string contains whitespace or asterisks.
    /// </summary>
    /// <param name="input">The string to check</param>
    /// <returns>Returns true if it contains whitespace or asterisks</returns>
    public static bool ContainsSpaces(string input)
    {
        Regex objAlphaNumericPattern = new Regex(@"[\s*]");
        return objAlphaNumericPattern.IsMatch(input);
    }

    /// <summary>
    /// metod for buying shrooms in in-app store
    /// </summary>
    /// <param name="shr_count"></param>
    public static void InAppBuyShrooms(int shr_count)
    {
        if (UseDebugLog)
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>> count " + shr_count);
        if (UseAmazon)
        {
            if (AndroidBridge != null)
                AndroidBridge.CallStatic("setInappMode", true);
            
            SetRunInBackground(true);
            AmazonIAP.initiateItemDataRequest(new string[]{   "shr_pack_01", 
                                                              "shr_pack_02", 
                                                              "shr_pack_03", 
                                                              "shr_pack_04", 
                                                              "shr_pack_05", 
                                                              "shr_pack_06", 
                                                              "shr_pack_07", 
                                                              "shr_pack_08", 
                                                              "shr_pack_09"});
            string nom = "1";
            switch (shr_count)
            {
                case 1: nom = "1"; break;
                case 3: nom = "2"; break;
                case 5: nom = "3"; break;
                case 10: nom = "4"; break;
                case 15: nom = "5"; break;
                case 35: nom = "6"; break;
                case 50: nom = "7"; break;
                case 100: nom = "8"; break;
                case 200: nom = "9"; break;
            }
            AmazonIAP.initiatePurchaseRequest("com.angryheroesgame.amazon.shr_pack_0" + nom); 
        }
        else
        {
            if (AndroidBridge != null)
            {
                string id = Instance.Character.m_UserID;
                AndroidBridge.CallStatic<bool>("ShroomsPurchase", shr_count, id);
            }
        }
    }

    public static void FinishAmazonPurchase()
    {
        if (AndroidBridge != null)
            AndroidBridge.CallStatic("setInappMode", false);
        SetRunInBackground(false);
    }

    #region Facebook

    public static void SendInvite(string subjText, string bodyText)
    {
    }

    internal void OnInviteResult(string result)
    {

        if (string.IsNullOrEmpty(result))
        {
            ShowPurchaseSuccessDialog();
        }
        else
        {
            Debug.Log( "Error:" + result );
        }
    }

    #endregion Facebook

    public static void ClearNotifycations()
    {
    }

    /// <summary>
    /// callback with the new password
    /// </summary>
    public void OnGetNewPass(string newPass)
    {
        PlayerPrefs.SetString("password", newPass);
        PlayerPrefs.Save();
        if (GetCurrentScreen() == EScreenID.init && newPass.Trim() != string.Empty)
        {
            DialogManager.RemoveDialog(666);
            ((InitScreen)GetCurrentScreenBase()).LoginAfterForgotPassword(newPass, null);
        }
        if (AndroidBridge != null)
            AndroidBridge.CallStatic("ClearNewPass");
    }

    /// <summary>
    /// check java static variable new pass, mail
    /// </summary>
    public void CheckNewPass()
    {
        string par = string.Empty;
        if (AndroidBridge != null)
            par = AndroidBridge.CallStatic<string>("GetNewPass");

        if (par != String.Empty)
        {
            string[] userBalance = par.Split('&');
            if (userBalance != null)
            {
                string newPass = string.Empty;
                if (userBalance.Length > 0)
                    newPass = userBalance[0];

                string mail = string.Empty;
                if (userBalance.Length > 1)
                    mail = userBalance[1].Replace("mail=", string.Empty);

                PlayerPrefs.SetString("password", newPass);
                PlayerPrefs.Save();

                LoginHandler.authData.ResetParams(AuthProvider.mail);

                Dictionary<string, string> _params = new Dictionary<string, string>();
                _params.Add("mail", mail);
                _params.Add("password", newPass);
                LoginHandler.authData.SetParametrs(AuthProvider.mail, _params);

            }
        }

        if (AndroidBridge != null)
            AndroidBridge.CallStatic("ClearNewPass");
    }

    #endregion Device Events 

    #region Purchases

    public static long GetFreeMemory()
    {
        long mem = 100;
        if (AndroidBridge != null)
            mem = AndroidBridge.CallStatic<long>("GetFreeMemory");
        return mem;
    }

    int GetDefaultValue()
    {
        return 0;
    }

    public static string OpenUrl(string url, string method, string[] _params)
    {
        string res = string.Empty;
        if (AndroidBridge != null)
        {
            res = AndroidBridge.CallStatic<string>("openUrl", url, method, _params);
        }
        return (res);
    }

    public static void LowMemory()
    {
        if (AndroidBridge != null)
            AndroidBridge.CallStatic<long>("LowMemory");
    }

    public static void OpenWebView(string callbackObject, string callbackMethod, string url)
    {
        if (AndroidBridge != null)
            AndroidBridge.CallStatic("openWebView", callbackObject, callbackMethod, url);
    }

    public static void CloseWebView()
    {
        if (AndroidBridge != null)
            AndroidBridge.CallStatic("closeWebView");
    }

    public static void OpenMarket()
    {
        if (AndroidBridge != null)
            AndroidBridge.CallStatic("OpenMarket");
    }

    /// <summary>
    /// callback from java (low memory on device)
    /// </summary>
    public void OnLowMemory(string param)
    {
        DialogManager.ShowDialogWindowNGUI(new WrapWndParams()
        {
            NoticeId = "ib_notice",
            Caption = Locale.GetText(1467),
            text = Locale.GetText(1468),
            sound = EDialogSound.ui_negative,
            WindowId = 1468
        });
    }

    #endregion Purchases

    #region Language

    /// <summary>
    /// Use this function to broadcast message to update texts on screens
    /// NOTE: only visible objects will process message
    /// </summary>
    public void UpdateLocale()
    {
        if (m_UIAnchor != null)
            m_UIAnchor.BroadcastMessage("UpdateLocale", SendMessageOptions.DontRequireReceiver);
    }

    #endregion Language

    public void OnRedirectUrl(string url)
    {
        if (this != null && SocialPlugin.currentSocial != null)
        {
            SocialPlugin.currentSocial.OnRedirectUrl(url);
        }
    }
    
    /// <summary>
    /// call java
    /// </summary>
    internal void StartCheckPurchases()
    {
        if (AndroidBridge != null)
            AndroidBridge.CallStatic("StartCheckPurchases");         
    }

	public void checkPurchaseInApp3(string str)
	{
		string[] strm = str.Split('\n');
		
		if(strm.Length == 2)
		{
			Packet _p = new BuyShroomsMarketPacket2(strm[0],strm[1]);
			ServerHandler.QueuePacket(_p, ConsumePurchaseResult);
		}

	}

    void ConsumePurchaseResult(object sender, System.EventArgs e)
    {
        if ((sender == null) || (this == null))
            return;

        Dictionary<string, object> logdata = (Dictionary<string, object>)sender;
        if (logdata.ContainsKey("token"))
        {
            string token = logdata["token"].ToString();
            if (logdata.ContainsKey("result"))
            {
                if ((bool) logdata["result"])
                {
                    if (AndroidBridge != null)
                        AndroidBridge.CallStatic("consume", token);
                }
            }
        }
    }

    public void PlayButtonSound1(object sender)
    {
        if (FartsSoundEnabled)
        {
            PlayFartFx("fart0" + UnityEngine.Random.Range(1, 9).ToString());
        }
        else
        {
            PlayFx("ui_click");
        }
    }

    public static void PlayButtonSound(object sender)
    {
        if (Instance != null)
            Instance.PlayButtonSound1(sender);
    }

    #region screens

    public static UnityEngine.Vector2 GetTouchPosition()
    {
        Vector3 v = UIAnchor.CalcPosition(Input.mousePosition);
        Vector2 v2 = Vector2.zero;
        v2.x = v.x + 400;
        v2.y = 240f - v.y;
        return v2;
    }

    internal static int GetScreenResourceId(EScreenID sc)
    {
        switch (sc)
        {
            case EScreenID.arena: return 627;
            case EScreenID.cave: return 702;
            case EScreenID.guard: return 651;
            case EScreenID.guild: return 652;
            case EScreenID.inf_board: return 647;
            case EScreenID.mansion: return 650;
            case EScreenID.market: return 645;
            case EScreenID.merchant: return 644;
            case EScreenID.shrooms: return 700;
            case EScreenID.tavern: return 648;
            case EScreenID.wall: return 657;
            case EScreenID.village: return 625;
            case EScreenID.road: return 658;
            case EScreenID.tower: return 659;
            case EScreenID.golden_mine: return 660;
            case EScreenID.stable: return 661;
            case EScreenID.landscape: return 662;
            case EScreenID.treasury: return 1093;
            case EScreenID.fair: return 1847;
            case EScreenID.forge_village: return 646;

            default: return 0;
        }
    }

    #endregion screens

    internal static string ValidateMethodName(string method_name)
    {
        string clb = "empty";
        if (Instance.ReservedCommands.Contains(method_name))
        {
            clb = method_name;
        }
        return (clb);
    }

    #region Callbacks

    private static void OnReinitComplete(object sender, System.EventArgs e)
    {
        ScreenBase _screen = GetCurrentScreenBase();
        if (_screen != null)
        {
            _screen.Reinit();
        }

        if (UserIdAction.sharedHandler != null)
        {
            ServerResponse response = new ServerResponse();
            response.error = 11003;
            UserIdAction.sharedHandler.Invoke(response, null);
        }
        UserIdAction.sharedHandler = null;
    }

    private void empty()
    {
    }

    private void reinit()
    {
        Packet _p = new ReinitPacket();
        ServerHandler.QueuePacket(_p, OnReinitComplete);
    }

    private void set_prev_screen()
    {
        GoBackScreen();
    }

    private void DisableUiElements()
    {
        if (GetCharacter() != null)
        {
            UIDisableObject disabler = GetCharacter().GetComponent<UIDisableObject>();
            disabler.DisableElements(false);
        }
    }

    private void EnableSearchButtons()
    {
        ScreenBase screen = GetCurrentScreenBase();
        if (screen != null)
        {
            GameObject screenObject = screen.GetScreenGameObject();
            screenObject.SendMessage("SetEnableSearchButtons", true);
        }
    }

    #endregion Callbacks

    #region Coroutines

    IEnumerator CheckResourcesRoutine(object param)
    {
        WrapAssignDelegate callback = (WrapAssignDelegate)param;
        StringHolder holder = (StringHolder)callback.m_Params;
        ResourcesProc.CheckAllResources(out holder.Text);
        if (callback != null && callback.Callback != null)
        {
            callback.Callback.Invoke(null, callback);
        }
        yield return 0;
    }

    IEnumerator WaitCloneCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            EScreenID screen = GetCurrentScreen();
            if (screen == EScreenID.village || screen == EScreenID.mansion)
                break;
        }
        CheckClonedApps();
        yield return 0;
    }

    IEnumerator ShowDragonOutro(KindedTable info)
    {
        EScreenID screen = GetCurrentScreen();
        bool isDragonScreen = screen == EScreenID.game_dragon;
        if (!isDragonScreen && !DragonMapHandler.IsClosing)
        {
            GoBackScreen();
        }

        bool isVillageOrMansion = false;
        while (!isVillageOrMansion)
        {
            screen = GetCurrentScreen();
            isVillageOrMansion = screen == EScreenID.village || screen == EScreenID.mansion;
            if (isDragonScreen && GetDragonTimer() == 0)
                break;
            yield return new WaitForSeconds(1f);
        }

        GameObject outro = LoadGuiObject("GUIDragonOutro", PanelNames.GetDialogPanel(), false);
        DragonOutroHandler outroHandler = outro.GetComponent<DragonOutroHandler>();
        outroHandler.Init(info.Kind == EKind.DRAGON_WIN);
        Vector3 outroPosition = outro.transform.localPosition;
        outroPosition.z = -100f;
        outro.transform.localPosition = outroPosition;

        while (outroHandler != null)
        {
            yield return new WaitForSeconds(2f);
        }

        if (isDragonScreen)
        {
            GoBackScreen();
        }

        if (info.Kind == EKind.DRAGON_WIN || info.Kind == EKind.DRAGON_LOSE)
        {
            if (info.m_table.ContainsKey("dragon_id"))
            {
                int firstPlaceId = 0;
                if (info.m_table.ContainsKey("first_place_id"))
                {
                    firstPlaceId = (int)info.m_table["first_place_id"];
                    if (GetCharacter().m_UserID_int == firstPlaceId)
                    {
                        ServerHandler.QueuePacket(new CurrentItemsPacket());
                    }
                }
                if (info.Kind == EKind.DRAGON_WIN)
                {
                    ShowDragonReward(info.m_table);
                }
            }
        }

        if (info.Kind == EKind.DRAGON_LOSE)
        {
            int totalMoney = 0;
            int totalUsers = 0;
            if (info.m_table.ContainsKey("total_money"))
                totalMoney = (int)info.m_table["total_money"];
            if (info.m_table.ContainsKey("total_users"))
                totalUsers = (int)info.m_table["total_users"];

            WrapWndParams resultParams = DialogManager.GetWndParams(249, null);
            resultParams.AddExtra("count", totalMoney.ToString());
            resultParams.AddExtra("value", totalUsers.ToString());
            DialogManager.ShowDialogWindowNGUI(resultParams);
        }

        yield return 0;
    }

    #endregion Coroutines
}
