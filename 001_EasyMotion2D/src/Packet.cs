/// <summary>
/// Base for every server request packet. The constructor gives each instance an empty form and a
/// fresh id from IdGenerator. Subclasses supply the URL path through GetAddUrl and add their own
/// fields. Init stamps request-wide fields into the same form: a per-path code from
/// ServerHandler.RequestServer as cw, and the screen id as sc_id. GetUrl joins
/// ServerHandler.ServerUrl with the path, adding a pending-server suffix when one is set. UseEvent
/// tracks the command names this packet has seen.
/// </summary>
internal abstract class Packet
{
    internal const int MAX_QUERY = 3;

    internal System.EventHandler onSuccess;
    /// <summary>
    /// Error callback; GetErrorEvent falls back to onSuccess when this is null, so callers always
    /// get a single handler for either outcome.
    /// </summary>
    internal System.EventHandler onError;

    internal string code;
    /// <summary>
    /// Command names this packet has already seen, filled by UseEvent; each key maps to itself.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> m_cmds;

    internal int counter;

    // Add страница запроса
    protected string add_url;
    // Данные запроса
    protected FormParams m_form;

    /// <summary>
    /// Shared by all packets; when not zero, Init sends it as sc_id instead of the normalized
    /// current screen.
    /// </summary>
    internal static EScreenID ScreenToSend;
    // id-шник запроса
    private long m_id;

    internal abstract string GetAddUrl();

    internal Packet()
    {
        code = string.Empty;
        m_cmds = new System.Collections.Generic.Dictionary<string, string>();
        add_url = string.Empty;
        m_form = new FormParams();

        m_id = IdGenerator.GetID();

        // skip_timers is added only when both debug logging and ServerHandler.SkipTimers are on.
        if (World.UseDebugLog && ServerHandler.SkipTimers)
            m_form.AddField("skip_timers", "1");
    }

    // return error Event if exist else success Event
    internal System.EventHandler GetErrorEvent()
    {
        return (onError == null) ? onSuccess : onError;
    }

    internal bool IsCache()
    {
        // Tests only that a cache field exists, not its value: after AddCache writes 0, IsCache
        // returns true.
        return m_form.HasField("cache");
    }

    internal virtual bool IsOwner()
    {
        return false;
    }

    internal virtual bool EventCallAllways()
    {
        return false;
    }

    // get information for adding to debugg screen
    internal string GetDbgInf()
    {
        return m_form.BuildQueryString();
    }

    // Заполнение строки запроса стандартными данными
    static internal void InitForm(FormParams m_form, string last_up_time)
    {
        if (!World.UseResources)
            m_form.AddField("debug", "1");

        m_form.AddField("package_name", ServerHandler.GetPackageName());
        m_form.AddField("client_version", ServerHandler.ClientVersion);
        // lud is sent only for a non-null, non-empty value.
        if (last_up_time != null && last_up_time != string.Empty)
            m_form.AddField(@"lud", last_up_time);

        m_form.AddField("lng",Locale.GetCurrentLocaleShortDescription());
        m_form.AddField(@"os", World.GetPlatformName());
        m_form.AddField("device_ID", ServerHandler.GetDeviceId());
        string s = ScreenScaler.GetScreenType().ToString();
        m_form.AddField(@"res", EScreenTypes.screen800x480.ToString());

        string pattern = World.GetUserMail2();
        // is_market=1 is added only when the second user mail is not blank after trimming; a mail
        // made only of spaces counts as blank.
        if (pattern.Trim() != string.Empty)
        {
            m_form.AddIntField("is_market", 1);
        }
    }

    // Adds the standard fields of InitForm to this packet's own form, with the same last-update
    // value that SetFacebookPacket sends.
    protected void AddFormType()
    {
        InitForm(m_form, InitScreen.CurrentServerUrl);
    }

    internal void AddCache()
    {
        m_form.AddIntField("cache", 0);
    }


    /// <summary>
    /// Returns false and records cmd the first time a name is seen, and true on every later call
    /// with that name: UseEvent("a") gives false, then true.
    /// </summary>
    internal bool UseEvent(string cmd)
    {
        if (m_cmds.ContainsKey(cmd))
            return true;

        m_cmds.Add(cmd, cmd);
        return false;
    }


    internal virtual string GetModelName()
    {
        return string.Empty;
    }

    protected virtual bool IsSendScreenId()
    {
        return true;
    }

    internal virtual bool IsSendSpinner()
    {
        return true;
    }

    // id-шник запроса
    internal long GetID()
    {
        return m_id;
    }

    /// <summary>
    /// Query prefix that GetUrl puts between the path and ServerHandler.PendingServer.
    /// </summary>
    internal virtual string GetHS()
    {
        return "?hs=";
    }

    internal string GetURI()
    {
        return GetUrl(); 
    }

    internal System.Collections.Generic.Dictionary<string, string> GetDataParamsWeb()
    {
        return m_form.GetDataParamsWeb();
    }

    /// Данные записанные в форму
    internal System.Collections.Specialized.NameValueCollection GetDataParams()
    {
        return m_form.GetDataParams();
    }

    protected virtual void AddCRC(string cw) { }

    /// <summary>
    /// Every packet except SyncTimePacket fetches a code for its path, adds it as cw and bumps
    /// ServerHandler.RequestMode, though GenerateNamePacket skips the bump. A SyncTimePacket keeps
    /// an empty code.
    /// </summary>
    internal void Init()
    {
        if (!(this is SyncTimePacket))
        {
            if (!(this is GenerateNamePacket))
            {
                int i = ServerHandler.RequestMode + 1;
                ServerHandler.RequestMode = i;
                ServerHandler.RequestMode = i;
            }

            string s = GetAddUrl();
            // Ensures a trailing slash before asking for the code: "guard/index" becomes
            // "guard/index/", while an empty path stays empty.
            if (s.Length > 0 && s[s.Length - 1] != '/')
                s += "/";
            code = ServerHandler.RequestServer(s);

            m_form.AddField("cw", code);
            // Subclass hook given the same code that was written as cw; the base does nothing.
            AddCRC(code);
        }

        if (World.UseDebugLog)
            UnityEngine.Debug.LogError("pppppppppppppp  ===========  " + GetType().ToString() + " " + code + " " + ServerHandler.RequestMode);

        if (IsSendScreenId())
        {
            string screen;
            // The enum is compared against zero: a zero ScreenToSend means none was set.
            if (Packet.ScreenToSend != 0)
                screen = ((int)ScreenToSend).ToString();
            else
                screen = ((int)World.GetNormalizedScreen()).ToString();
            m_form.AddField("sc_id", screen);
        }
    }

    internal string GetUrl()
    {
        // With no pending server the URL is ServerUrl plus path; otherwise it is ServerUrl + path
        // + GetHS() + PendingServer, e.g. "player/set_mail/?hs=" followed by the pending value.
        // The path here is used as GetAddUrl returns it, without the slash handling in Init.
        if (string.IsNullOrEmpty(ServerHandler.PendingServer))
            return ServerHandler.ServerUrl + GetAddUrl();
        else
        {
            string dsk = GetAddUrl();
            string s = ServerHandler.ServerUrl + dsk + GetHS() + ServerHandler.PendingServer;

            return s;
        }
    }

    // получить HTTP-запрос
    internal UnityEngine.WWWForm GetForm()
    {
        return m_form.GetWwwForm();
    }
}
