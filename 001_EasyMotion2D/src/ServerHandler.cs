/*
 * Sends the game's requests to the server one at a time as form POSTs and turns the JSON replies
 * into queued Action objects. Callers hand a Packet to the static QueuePacket overloads, and the
 * SendPacketQueue coroutine sends it through a WebClientEx. The client's completion event only
 * stores the result; MessageQueueClientEx picks it up, and WWWCompleted either parses it through
 * ServerParseData and Vars2Table into queue_evt or records the failed packet for PacketProc to
 * resend. Awake must run first, because it sets instance, Config, the client and e_WWWCompleted,
 * and Start must run before any reply is parsed, because it creates queue_evt and starts the
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using static GoogleAnalytics;
using System;
using bugreport;
using System.IO;

/// <summary>
/// Every static helper reaches per-scene state through instance, so this component is meant to
/// exist once; the last one to run Awake wins.
/// </summary>
public class ServerHandler : MonoBehaviour
{
    private const string server_url_rel = "http://iphone.game-api.example/api/";

    private const string server_url_rel_russian = "http://game-api.example/api/";

    /// <summary>
    /// Sent connection maintenance
    /// </summary>
    private const float sent_keep_alive = 3;
    /// <summary>
    /// Inspector switch that is only read through IsCborEnabled, which reports false until Awake
    /// has set instance.
    /// </summary>
    public bool UseCBOR;

    internal static bool IsInitialized = true;
    /// <summary>
    /// Resend queue: only TryRepeatCachedPacket fills it and only PacketProc drains it.
    /// WWWCompleted clears it once a failing packet's counter has passed 3.
    /// </summary>
    private static Queue<PendingRequest> m_QueueCachePackets = new Queue<PendingRequest>();
    /// <summary>
    /// PacketProc adds Time.deltaTime to this before each cached send until it reaches
    /// sent_keep_alive (3), then resets it to zero.
    /// </summary>
    float m_TimerKeepAlive;

    /// <summary>
    /// The m_game configuration
    /// </summary>
    internal GameConfig Config;
    public string MAIL = string.Empty;

    /// <summary>
    /// Copied into the static SkipTimers in Awake, so other code can read the inspector value
    /// without holding this component.
    /// </summary>
    public bool m_SkipTimers;
    public static bool SkipTimers = false;

    /// <summary>
    /// Created in Awake and used only by RequestServer.
    /// </summary>
    private static Bug bug;
    private static ServerHandler instance;
    /// <summary>
    /// When true, SendQueuedRequest drops BlankPacket and SyncTimePacket sends instead of posting
    /// them. Assigning the field directly skips the logging that set_IsBlocked does.
    /// </summary>
    internal static bool IsBlocked = false;
    internal static EReferer Referer;
    internal static string ClientVersionText = string.Empty;
    internal static string PackageName = string.Empty;
    internal static string PendingServer = string.Empty;
    internal static string ServerUrl = string.Empty;
    // The answer string of a Tango call; World.WaitTangoCallback waits while it is null and clears it.
    internal static string StrTangoCallback = null;
    /// <summary>
    /// Backing store for RequestMode, which RequestServer passes along with the URL.
    /// </summary>
    private static int dialog_counter = 0;
    /// <summary>
    /// Created in Start, not in Awake. QueueVars, QueueCommand and EnqueueCallback all enqueue
    /// here, so a reply cannot be parsed before Start has run.
    /// </summary>
    private static Queue<Action> queue_evt;

    /// <summary>
    /// Holds the last fire-and-forget WWW request made on quit or by test_resend_packet; the old
    /// one is disposed before it is replaced.
    /// </summary>
    private UnityEngine.WWW www;

    [SerializeField]
    private int m_IntervalUpdate = 120;  // every 2 minutes is ok
    /// <summary>
    /// Idle marker for ClientUpdate, which flips it to 1 and back to 0 on alternate ticks, while
    /// every send in SendQueuedRequest resets it to 0. With the default interval of 120 s, a
    /// BlankPacket is queued only after two ticks in a row (about 240 s) pass with no request sent.
    /// </summary>
    float cache_timeout;
    /// <summary>
    /// True while a request from m_QueueUsualPackerts is in flight. SendPacketQueue sends nothing
    /// more until a processed reply or a dropped send sets it back to false.
    /// </summary>
    bool flag_cached_queue;

    /// <summary>
    /// FIFO of normal requests. EnqueuePacket keeps at most one unsent BlankPacket in it by merging
    /// later ones into the first.
    /// </summary>
    private Queue<PendingRequest> m_QueueUsualPackerts = new Queue<PendingRequest>();

    Queue<Packet> m_QueuePacket;

    /// <summary>
    /// The packet whose successful reply is being parsed. ServerParseData and Vars2Table read its
    /// id, callbacks and model names from here rather than from parameters.
    /// </summary>
    Packet last_packet;
    /// <summary>
    /// The packet of the most recent failed request. TryRepeatCachedPacket resends it, and any
    /// successful reply sets it to null.
    /// </summary>
    private static Packet last_cache_packet = null;
    /// <summary>
    /// Rebuilt by client_init at startup, before every resend and after a timeout, so a request
    /// that failed or stalled never leaves the next one on the same client.
    /// </summary>
    WebClientEx m_webClient;
    /// <summary>
    /// Hand-off between the client's completion event and the MessageQueueClientEx coroutine; it is
    /// created at the end of Awake.
    /// </summary>
    private static Queue<UploadResultHolder> e_WWWCompleted;
    bool server_can_repeat_last_packet;

    private static string s_ServerVersion = string.Empty;
    /// <summary>
    /// The setters of ServerVersion and ClientVersion keep these numeric forms in step with their
    /// strings through VersionProcess.VersionToNumber.
    /// </summary>
    internal static uint ServerVersionCode = 0;
    internal static uint ClientVersionCode = 0;
    /// <summary>
    /// Raw text of the last reply that passed ServerReturnNormal, stored before it is parsed.
    /// </summary>
    internal static string LastResponse = string.Empty;

    internal static bool get_IsBlocked()
    {
        return IsBlocked;
    }

    /// <summary>
    /// Logs every change together with the caller's stack trace, so it shows who blocked or
    /// unblocked requests.
    /// </summary>
    internal static void set_IsBlocked(bool value)
    {
        IsBlocked = value;
        Debug.LogError("-------------------------------------->>> " + IsBlocked + " " + StackTraceUtility.ExtractStackTrace());
    }

    internal static bool IsCborEnabled()
    {
        if (instance == null)
            return false;
        return instance.UseCBOR;
    }

    /// <summary>
    /// Another name for dialog_counter; its value is passed as the second argument in
    /// RequestServer.
    /// </summary>
    internal static int RequestMode
    {
        get
        {
            return dialog_counter;
        }

        set
        {
            dialog_counter = value;
        }
    }

    private static int send_timeout
    {
        get
        {
            return 3;
        }
    }

    /// <summary>
    /// Change url
    /// </summary>
    internal static void SetServer(string srv)
    {
        // In debug builds the host picked from Config.Hosts in Awake is kept, so only release
        // builds let a caller replace ServerUrl.
        if (!instance.Config.m_Debug)
            ServerUrl = srv;
    }

    /// <summary>
    /// Может ли сервер сменить адрес
    /// </summary>
    internal static bool IsReleaseBuild()
    {
        return !instance.Config.m_Debug;
    }

    /// <summary>
    /// Сборка для tango
    /// </summary>
    internal static bool IsTangoBuild()
    {
        // Decides by substring, so any package name containing "tango" counts. Awake applies the
        // same test to set World.UseTango and to pick the server.
        return instance.Config.PackageName.Contains("tango");
    }

    /// <summary>
    /// Posts one request as a form through the shared WebClientEx, asynchronously. The reply
    /// arrives later through WWWCompleted, with the packet returned as UserState.
    /// </summary>
    void SendQueuedRequest(PendingRequest pw)
    {
        // A BlankPacket is silently discarded, not requeued, under the type filter, for a temp
        // user or while blocked. flag_cached_queue is cleared so SendPacketQueue can move on to
        // the next request.
        if (pw.Request.GetType() == typeof(BlankPacket))
        {
            if (ResourceHandler.useTypeFilter || World.IsTempUser() || IsBlocked)
            {
                flag_cached_queue = false;
                return;
            }
        }

        // Time sync is also skipped while blocked, with the same flag release.
        if (pw.Request.GetType() == typeof(SyncTimePacket) && IsBlocked)
        {
            flag_cached_queue = false;
            return;
        }

        // IsSent true means Init rebuilds the packet's data before every send. Resends from
        // TryRepeatCachedPacket set it false, so the data prepared for the first attempt is
        // reused.
        if (pw.IsSent)
            pw.Request.Init();

        // Only cache (resent) packets and packets asking for a spinner lock the screen and show
        // the spinner; screen_spinner_off at the end of WWWCompleted undoes both.
        if (pw.Request.IsCache() || pw.Request.IsSendSpinner())
            screen_spinner_on();

        // The packet itself is passed as the upload's user state, which is how WWWCompleted knows
        // which packet failed or succeeded.
        WebRequestState _item = new WebRequestState();
        _item._data = pw.Request.GetDataParams();
        _item.pendingPacket = pw.Request;
        _item.m_uri = new Uri(pw.Request.GetURI());

        // Each send counts as activity and restarts ClientUpdate's two-tick idle count.
        cache_timeout = 0;
        m_webClient.UploadValuesAsync(_item.m_uri,
            "POST",
            _item._data,
            _item.pendingPacket);
    }

    /// <summary>
    /// Adds a request to the normal queue. Every packet type except BlankPacket locks the screen
    /// right away, and that lock is only released when a reply is handled.
    /// </summary>
    void EnqueuePacket(PendingRequest pw)
    {
        // BlankPacket is refused at enqueue time under the same filter and temp-user checks that
        // SendQueuedRequest applies.
        if (pw.Request.GetType() == typeof(BlankPacket))
        {
            if (ResourceHandler.useTypeFilter || World.IsTempUser())
            {
                return;
            }
        }
        else
        {
            add_screen_lock();
        }

        //добавляем кэш пакет в очередь - чтобы не отправлять 2 раза
        if (pw.Request is BlankPacket)
        {
            // If an unsent BlankPacket is already waiting, the new one's success handler is added
            // to it and the new packet is dropped. Two refresh requests queued back to back thus
            // produce one POST whose success calls both handlers. A BlankPacket already in flight
            // is no longer in the queue, so it is not merged.
            foreach (PendingRequest item in m_QueueUsualPackerts)
            {
                if (item.Request is BlankPacket)
                {
                    item.Request.onSuccess += pw.Request.onSuccess;
                    return;
                }
            }

        }

        m_QueueUsualPackerts.Enqueue(pw);
    }

    /// <summary>
    /// Cancels any pending upload and unsubscribes before disposing, so later completions of the
    /// old client no longer reach e_WWWCompleted. Only the new client's results are handled.
    /// </summary>
    void client_init()
    {
        //сбрасываем если надо
        if (m_webClient != null)
        {
            m_webClient.CancelAsync();
            m_webClient.UploadValuesCompleted -= WWWCompleted;
            m_webClient.Dispose();
            m_webClient = null;
        }

        m_webClient = new WebClientEx();
        m_webClient.UploadValuesCompleted += WWWCompleted;
    }

    internal static string GetEmptyValue()
    {
        return string.Empty;
    }

    /// <summary>
    /// Drops the packet when Awake has not set instance yet. IsSent true makes SendQueuedRequest
    /// call Init before posting.
    /// </summary>
    internal static void QueuePacket(Packet pc)
    {
        if (instance == null)
            return;
        PendingRequest pv = new PendingRequest();
        pv.Request = pc;
        pv.IsSent = true;
        instance.EnqueuePacket(pv);
    }

    /// <summary>
    /// Отправляем пакет
    /// </summary>
    internal static void QueuePacket(Packet pc, System.EventHandler onSuccess)
    {
        if (instance == null)
            return;
        PendingRequest pv = new PendingRequest();
        // Assigns rather than adds, so any handler already on the packet is replaced.
        pc.onSuccess = onSuccess;
        pv.Request = pc;
        pv.IsSent = true;
        instance.EnqueuePacket(pv);
    }

    /// <summary>
    /// Отправляем пакет
    /// </summary>
    internal static void QueuePacket(Packet pc, System.EventHandler onSuccess, System.EventHandler onError)
    {
        if (instance == null)
            return;
        PendingRequest pv = new PendingRequest();
        pc.onSuccess = onSuccess;
        // When onError stays null, Vars2Table falls back to onSuccess as the failure handler.
        pc.onError = onError;
        pv.Request = pc;
        pv.IsSent = true;
        instance.EnqueuePacket(pv);
    }


    /// <summary>
    /// Отправляем пакет. Без вызова init.
    /// Отправляем когда пакет уже подготовлен.
    /// </summary>
    internal static void QueuePacket(Packet pc, System.EventHandler evnt, bool use_init)
    {
        // Unlike the other overloads, this one has no instance check. With use_init false the
        // packet's current data is sent as prepared, without Init.
        PendingRequest pv = new PendingRequest();
        pc.onSuccess = evnt;
        pv.Request = pc;
        pv.IsSent = use_init;
        instance.EnqueuePacket(pv);
    }

    /// <summary>
    /// Provides the events.
    /// </summary>
    internal static void QueueVars(Dictionary<string, object> ht_table, Packet pc,  bool from_vars)
    {
        // An empty table makes a zero-length array, so nothing is turned into actions and only the
        // packet's success handler is queued.
        string[] myListKeys = new string[ht_table.Keys.Count];
        if (myListKeys == null || myListKeys.Length == 0)
        {
            EnqueueCallback(pc.onSuccess);
            return;
        }

        ht_table.Keys.CopyTo(myListKeys, 0);
        for (int i = 0; i < myListKeys.Length; i++)
        {
            // Each top-level key becomes one action built by Action.Create from the whole table;
            // keys it returns null for are skipped.
            Action act = Action.Create(myListKeys[i], ht_table, from_vars,pc);
           	if (act == null)
         		continue;
            queue_evt.Enqueue( act );
        }
        // This counts every action pending in queue_evt, not just those added here. The success
        // handler is called directly only when the whole queue is empty and the packet asks for
        // its event on every reply.
        if (queue_evt.Count == 0)
        {
            if (pc.onSuccess != null && pc.EventCallAllways())
                pc.onSuccess(null, null);
        }
    }

    /// <summary>
    /// Provides the events.
    /// </summary>
    internal static void QueueCommand(string cmd, Dictionary<string, object> ht_table, Packet pc,  bool from_vars)
    {
        // When no action exists for cmd, the success handler runs at once, but only for packets
        // whose EventCallAllways is true; for the others the callback is skipped.
        Action act = Action.Create(cmd, ht_table, from_vars, pc);
        if (act == null)
        {
            if (pc.EventCallAllways() && pc.onSuccess != null)
                pc.onSuccess(null, null);
            return;
        }
        queue_evt.Enqueue(act);
    }

    internal static void EnqueueCallback(System.EventHandler evnt)
    {
        // Wrapping the handler as an EventAction makes it run in order after the actions already
        // queued, instead of immediately.
        Action shop = new EventAction(evnt);
        queue_evt.Enqueue(shop);
    }

    internal static string GetEmptyText()
    {
        return string.Empty;
    }

    internal static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Sets instance first, because the helpers called below read instance.Config through it.
    /// </summary>
    void Awake()
    {
        instance = this;
        Config = GameConfig.Read();
        World.UseTango = Config.PackageName.Contains("tango");
        SkipTimers = m_SkipTimers;

        // Debug builds take the host named by Config.ActiveHost from Config.Hosts, or the default
        // API host when that entry is missing.
        if (Config.m_Debug)
        {
            if (Config.Hosts != null && Config.Hosts.ContainsKey(Config.ActiveHost))
            {
                ServerUrl = Config.Hosts[Config.ActiveHost];
            }
            else
            {
                ServerUrl = "http://game-api.example/api/";
            }
        }
        else
        {
            // Release builds reuse the server saved in the "Server" preference, which lets a
            // previously chosen server persist across launches.
            string old_server_url = PlayerPrefs.GetString("Server", string.Empty);
            // This one stored address makes the saved "Server" and "Locale" preferences be deleted
            // and saved.
            if (old_server_url == "http://beta.game-api.example:8080/api/") // old beta server url
            {
                PlayerPrefs.DeleteKey("Server");
                PlayerPrefs.DeleteKey("Locale");
                PlayerPrefs.Save();
            }
            // An empty or whitespace-only stored value falls back to the default API host.
            if (old_server_url.Trim() == string.Empty)
            {
                ServerUrl = "http://game-api.example/api/";
            }
            else
            {
                ServerUrl = old_server_url;
            }
        }
        // In release builds a package name containing "tango" always overrides the stored or
        // default server.
        if (!Config.m_Debug && GetPackageName().Contains("tango"))
        {
            ServerUrl = "http://iphone.game-api.example/api/";
        }

        Referer = (EReferer)Config.Referer;

        // Goes through the property setter, so ClientVersionCode is computed at the same time.
        ClientVersion = Config.Version;

        PackageName = Config.PackageName;
        bug = new Bug();

        m_QueuePacket = new Queue<Packet>();
        // Starts the analytics session with the package name and version.
        // GATracker.TrackSession(false) in OnApplicationQuit ends it.
        GoogleAnalytics.GATracker.StartSession("UA-XXXXXXXX-X", PackageName, ClientVersion);

        // The client has to exist before any coroutine started in Start can send.
        client_init();

        e_WWWCompleted = new Queue<UploadResultHolder>();
    }

    /// <summary>
    /// Queues the last failed packet for another try on a fresh client. Nothing is queued when it
    /// was already cleared by a success or by Clear_cached_packet.
    /// </summary>
    private static void TryRepeatCachedPacket()
    {
        instance.client_init();
        if (last_cache_packet != null)
        {
            // Marking it as cache makes SendQueuedRequest lock the screen and show the spinner for
            // the retry.
            if (!last_cache_packet.IsCache())
                last_cache_packet.AddCache();
            // WWWCompleted reads this counter to decide when to stop retrying silently. Starting
            // from 0, failures one to four each resend with the counter at 1, 2, 3 and 4. On the
            // fifth the counter is 4, which is more than 3, so the dialog appears, the counter
            // resets to 0 and the resend queue is cleared.
            last_cache_packet.counter++;
            PendingRequest pv = new PendingRequest();
            pv.Request = last_cache_packet;
            // IsSent false keeps SendQueuedRequest from calling Init again, so the same request
            // data goes out.
            pv.IsSent = false;
            m_QueueCachePackets.Enqueue(pv);
        }
    }

    /// <summary>
    /// Handler for the client's completion event. It only stores the result, so parsing, dialogs
    /// and game-state changes happen later in MessageQueueClientEx.
    /// </summary>
    private static void WWWCompleted(object sender, UploadValuesCompletedEventArgs e)
    {
        UploadResultHolder item = new UploadResultHolder();
        item.UploadArgs = e;
        e_WWWCompleted.Enqueue(item);
    }


    /// <summary>
    /// Synchronous request to ServerUrl plus the relative url, through bug; it bypasses the queues,
    /// locks and retry logic.
    /// </summary>
    internal static string RequestServer(string url)
    {
        string answer = bug._0x531(ServerUrl + url, RequestMode);
        return answer;
    }


    /// <summary>
    /// Gets or sets the Server version.
    /// </summary>
    public static string ServerVersion
    {
        get
        {
            return s_ServerVersion;
        }
        set
        {
            // Every assignment also recomputes ServerVersionCode.
            s_ServerVersion = value;
            ServerVersionCode = VersionProcess.VersionToNumber(value);
        }
    }
    /// <summary>
    /// Gets or sets the client version.
    /// </summary>
    public static string ClientVersion
    {
        get
        {
            return ClientVersionText;
        }
        set
        {
            ClientVersionText = value;
            ClientVersionCode =  VersionProcess.VersionToNumber(value);
        }
    }

    public static string GetPackageName()
    {
        return instance.Config.PackageName;
    }
    /// <summary>
    /// The coroutines are started by name, which is what lets OnApplicationQuit stop ClientUpdate
    /// with StopCoroutine("ClientUpdate").
    /// </summary>
    void Start()
    {
        queue_evt = new Queue<Action>();
        last_packet = null;
        // запускаем корутин который отправляет пакеты
        StartCoroutine("SendPacketQueue");
        // обрабатываем очередь ответов
        StartCoroutine("MessageQueueClientEx");
        // запускаем корутин который отправляет кэш пакеты
        StartCoroutine("PacketProc");
	
        // Starts the periodic idle refresh after the queues and send loops are ready.
        StartUpdating();
    }
	
    void StartUpdating()
    {
        StartCoroutine("ClientUpdate");
    }

    void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// On quit, any alchemy result and a logout are sent as WWW requests created without waiting
    /// for their results. The analytics session is then closed, ClientUpdate is stopped and the web
    /// client is cancelled and released.
    /// </summary>
    void OnApplicationQuit()
    {
        GATracker.TrackSession(false);

        // An AlchemyResultPacket is built from GUIAlchemyGameHandler.itemsWay and sent only when
        // that field holds something.
        if ( GUIAlchemyGameHandler.itemsWay != string.Empty )
        {
            Packet pc_alchemy = new AlchemyResultPacket ( GUIAlchemyGameHandler.itemsWay ) ;
            pc_alchemy.Init();
            WWW www_alchemy = new WWW( pc_alchemy.GetUrl(), pc_alchemy.GetForm() );
        }

        Packet pc = new LogoutPacket();
        pc.Init();
        if (www != null)
        {
            www.Dispose();
        }
        // The logout request is kept in www after any earlier request is disposed.
        www = new WWW(pc.GetUrl(), pc.GetForm());

        StopCoroutine("ClientUpdate");
        if (m_webClient != null)
        {
            m_webClient.CancelAsync();
            m_webClient.UploadValuesCompleted -= WWWCompleted;
            m_webClient.Dispose();
        }
    }
    /// <summary>
    /// Dialog button handler that quits whatever button was pressed.
    /// </summary>
    static bool OnClick(object sender, EButton eb)
    {
        Application.Quit();
        return true;
    }

    /// <summary>
    /// Used for dialogs that offer a retry: Ok resends the last failed packet, and Exit quits.
    /// </summary>
    static bool OnClickBtn(object sender, EButton eb)
    {
        if (eb == EButton.Ok)
        {
            TryRepeatCachedPacket();
        }
        if (eb == EButton.Exit)
        {
            Application.Quit();
            // Unity's GUIUtility.ExitGUI throws ExitGUIException to abort the current GUI event
            // after the quit request.
            GUIUtility.ExitGUI();
        }
        return true;

    }

    /// <summary>
    /// Has the event-handler signature, so it can be attached as a callback to drop the retry
    /// candidate.
    /// </summary>
    static void Clear_cached_packet(object sender, EventArgs e)
    {
        last_cache_packet = null;
    }

    /// <summary>
    /// Used when no retry is offered: only Exit does anything, so Ok just closes the dialog.
    /// </summary>
    static bool OnCancelCatch(object sender, EButton eb)
    {
        if (eb == EButton.Exit)
        {
            Application.Quit();
            GUIUtility.ExitGUI();
        }
        return true;
    }

    static WindowProperties win_prop(string caption, string content)
    {
        // Builds a modal decorated window with a 30% column for the notice icon and a 70% column
        // for the text, which is spliced into the markup's text attribute.
        return new WindowProperties
        {
            caption = caption,
            content = "<h>\r\n" +
                "                      <v width=30%;>\r\n" +
                "                      <f>\r\n" +
                "                      <i  width=17.6%; height=61.3%; scale=StretchToFill; src=ib_notice;>\r\n" +
                "                      <f>\r\n" +
                "                      </v>\r\n" +
                "                      <v width=70%;>\r\n" +
                "                      <f>\r\n" +
                "                      <t text=" + content + ";> \r\n" +
                "                      <f>\r\n" +
                "                      </v>\r\n" +
                "                      </h>",

            heigth = 45.0f,
            width = 70.0f,

            wndx = 0f,
            wndy = 0f,

            isModal = true,
            left = 4.0f,
            top = 5.0f,
            style = EWindowStyle.DecorFrame
        };
    }

    internal static void ShowInternetError(bool use_last_packet)
    {
        string caption = Locale.GetText(Key.INTERNET_PROBLEM);
        // Locale.GetText returns empty for a missing key, and English fallback text is used in
        // that case.
        if (caption == string.Empty)
            caption = "Internet problem";

        string text = Locale.GetText(Key.CONTENT_PROBLEM);
        if (text == string.Empty)
            text = "There was a problem with your internet connection. Please check your settings. This is online game and it requires a permanent internet connection.";

        ShowErrorDialog(caption, text, use_last_packet);
    }

    /// <summary>
    /// Both variants show Ok and Exit; use_last_packet only chooses whether Ok also resends the
    /// failed packet.
    /// </summary>
    internal static void ShowErrorDialog(string caption, string text, bool use_last_packet)
    {
        ButtonResultHandler a;
        if (use_last_packet)
        {
            a = new ButtonResultHandler(OnClickBtn);
        }
        else
        {
            a = new ButtonResultHandler(OnCancelCatch);
        }
        WrapWndParams wrapWndParams = new WrapWndParams
        {
			NoticeId = "ib_notice",
			Caption = caption,
			text = text,
			sound = EDialogSound.ui_negative,
			WindowId = 9999,
		};

		WrapWndParams wrapWndParams2 = wrapWndParams;
		ArrayList arrayList = new ArrayList
		{
			EButton.Ok,
			EButton.Exit
		};
		wrapWndParams2.Buttons = arrayList;
		wrapWndParams.Style = a;
		wrapWndParams.FlagTwo = true;
		// Fixed window id 9999, with the negative UI sound and the same notice icon as win_prop.
		DialogManager.ShowDialogWindowNGUI(wrapWndParams);
    }

    /// <summary>
    /// обработчик результата посылки сообщения 
    /// </summary>
    private void WWWCompleted(UploadResultHolder wd)
    {
        // Runs first for every reply, good or bad, so the lock taken in EnqueuePacket or
        // screen_spinner_on is always released.
        World.RemoveLock("ServerHandler");

        // Unity's overloaded == makes this == null true for a destroyed component, so replies that
        // arrive after destruction are ignored.
        if (wd == null || wd.UploadArgs == null || this == null)
        {
            if(World.UseDebugLog)
                Debug.LogError("wd == null || wd.data == null");
            return;
        }

        // Failure path: the packet is recorded for retry, and the switch below decides between a
        // silent resend and a dialog.
        if (wd.UploadArgs.Error != null)
        {
            World.ClearLocks();

            // The packet comes back from the user state set in SendQueuedRequest.
            Packet packet = (Packet)wd.UploadArgs.UserState;
            last_cache_packet = packet;

            // Errors that are not a WebException are always retried silently, without the counter
            // threshold or any dialog.
            if ((wd.UploadArgs.Error is WebException) == false)
            {
                if (World.UseDebugLog)
                    Debug.LogError("TRY ==  " + wd.UploadArgs.Error.ToString());
                TryRepeatCachedPacket();
                World.ClearLocks();
                return;
            }

            WebException we = (WebException)wd.UploadArgs.Error;
            if (World.UseDebugLog)
                Debug.LogError(" TTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTT 0 " + we.Status);
            // Every HTTP protocol error (a non-success status) is reported with the current
            // character. The response body is reported again further down.
            if (we.Status == WebExceptionStatus.ProtocolError)
            {
                ErrorReportException.SentFormattedMSG("ProtocolError" + World.GetCharacter(), string.Empty);
            }

            // The threshold is reached only after repeated failures of the same packet; see
            // TryRepeatCachedPacket for the count. Reaching it resets the counter and throws away
            // any queued resends.
            bool show_dialog_notofication = last_cache_packet.counter > 3;

            if (show_dialog_notofication)
            {
                last_cache_packet.counter = 0;
                m_QueueCachePackets.Clear();
            }

            string caption = string.Empty;
            string content = string.Empty;
            bool is_dialog_release = false;
            bool repeat_packet = true;
            switch (we.Status)
            {
                // A protocol error always shows the dialog and never auto-resends, so a request
                // the server rejects is not looped on. The retry happens only if the user presses
                // Ok.
                case WebExceptionStatus.ProtocolError:
                    {
                        World.ClearLocks();
                        show_dialog_notofication = true;
                        is_dialog_release = true;
                        repeat_packet = false;
                        //ловим какое именно сообщение вернул сервер
                        if (we.Response != null)
                        {
                            // The error body is read here only to report it together with the
                            // packet type and URI.
                            StreamReader sr = new StreamReader(we.Response.GetResponseStream());
                            string _server_res = sr.ReadToEnd();
                            if (_server_res == null)
                                _server_res = "NULL";
                            sr.Close();
                            if (World.UseDebugLog)
                                Debug.LogError("serv -- " + _server_res);
                            ErrorReportException.SentFormattedMSG("ExceptionStatus.ProtocolError  = " + _server_res, "pc = " + last_cache_packet.GetType() + " " + last_cache_packet.GetURI());
                        }
                        break;
                    }
                case WebExceptionStatus.ConnectFailure:
                    is_dialog_release = true;
                    break;
                case WebExceptionStatus.ConnectionClosed:
                    is_dialog_release = true;
                    break;
                /// Время соединения исчерпано 
                case WebExceptionStatus.Timeout:
                    {
                        // After a timeout the client is replaced, so the stalled connection is
                        // dropped before the next try.
                        client_init();
                        is_dialog_release = true;
                    }
                    break;
                case WebExceptionStatus.ReceiveFailure:
                    is_dialog_release = true;
                    break;
                case WebExceptionStatus.NameResolutionFailure:
                    is_dialog_release = true;
                    break;
                case WebExceptionStatus.UnknownError:
                    is_dialog_release = true;
                    break;
                default:
                    is_dialog_release = true;
                    break;
            }

            // Every status marks the dialog as allowed. Below the threshold it is not shown, and
            // the packet goes back into the resend queue instead.
            if (show_dialog_notofication)
            {
                /// the absence of a stable Internet connection
                if (is_dialog_release)
                {
                    caption = Locale.GetText(Key.INTERNET_PROBLEM);
                    if (caption == string.Empty)
                        caption = "Internet problem";

                    content = Locale.GetText(Key.CONTENT_PROBLEM);
                    if (content == string.Empty)
                        content = "There was a problem with your internet connection. Please check your settings. This is online game and it requires a permanent internet connection.";

                    ShowErrorDialog(caption, content, true);

                }
            }
            else
                if (repeat_packet)
                    TryRepeatCachedPacket();
            return;
        }

        // A good reply ends the retry cycle, so a later failure starts with a different packet.
        last_cache_packet = null;
        // On success the result is the response body as bytes, decoded as text by StreamReader.
        MemoryStream s2 = new MemoryStream((byte[])wd.UploadArgs.Result);

        StreamReader sr2 = new StreamReader(s2);
        string _sr2 = sr2.ReadToEnd();
        sr2.Close();
        s2.Close();
        s2.Dispose();
        if (World.UseDebugLog)
        {
            Debug.LogError(_sr2);
        }
        // Frees SendPacketQueue to send the next request.
        flag_cached_queue = false;
        // Only bodies that pass ServerReturnNormal are parsed; anything else shows dialog 106 and
        // logs an exception.
        if (ServerReturnNormal(_sr2))
        {
            LastResponse = _sr2;
            // Set before parsing, because ServerParseData and Vars2Table read the packet from
            // last_packet.
            last_packet = (Packet)wd.UploadArgs.UserState;
            // With debug logging on, parse exceptions are left uncaught. Otherwise they are caught
            // and reported with the packet's added URL.
            if (World.UseDebugLog)
            {
                ServerParseData(_sr2);
            }
            else
            {
                try
                {
                    ServerParseData(_sr2);
                }
                catch (Exception ecp)
                {
                    ErrorReportException.SentFormattedMSG(ecp.Message + " ## " + last_packet.GetAddUrl(), ecp.StackTrace);
                }
            }
        }
        else
        {
            screen_spinner_off();
            DialogManager.ShowDialogWindowNGUI(106);
            Debug.LogException(new Exception(" HTML "));
        }

        screen_spinner_off();
    }

    /// <summary>
    /// Sends at most one request at a time. When the queue is empty or a request is in flight it
    /// checks again every 0.5 s. With three packets queued, the second is posted only after the
    /// first reply has been processed and flag_cached_queue has been cleared.
    /// </summary>
    IEnumerator SendPacketQueue()
    {
        while (true)
        {
            if (m_QueueUsualPackerts.Count > 0 && flag_cached_queue == false)
            {
                flag_cached_queue = true;
                PendingRequest packet_obj = m_QueueUsualPackerts.Dequeue();
                SendQueuedRequest(packet_obj);
                // The short wait only ends this frame before the next check.
                yield return new WaitForSeconds(0.001f);
            }
            else
            {
                //выдаем единственный пакет раз в пол секунды
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// Handles the stored upload results on the main loop, at most one every 0.5 s, so bursts of
    /// replies are spread out.
    /// </summary>
    IEnumerator MessageQueueClientEx()
    {
        while (true)
        {
            if (e_WWWCompleted.Count > 0)
            {
                UploadResultHolder robj = e_WWWCompleted.Dequeue();
                WWWCompleted(robj);
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// Корутин который отправляет кэш пакеты
    /// </summary>
    IEnumerator PacketProc()
    {
        // Resends of failed packets go through this loop instead of SendPacketQueue.
        while (true)
        {
            if (m_QueueCachePackets.Count > 0)
            {
                // Before each cached send, it waits 0.1 s per pass and adds Time.deltaTime each
                // time until the timer reaches sent_keep_alive.
                while (m_TimerKeepAlive < sent_keep_alive)
                {
                    m_TimerKeepAlive += Time.deltaTime;
                    yield return new WaitForSeconds(0.1f);
                }

                m_TimerKeepAlive = 0;
                PendingRequest cache_packt_obj = m_QueueCachePackets.Dequeue();
                // A resend does not check flag_cached_queue, so it can go out while a normal
                // request is still in flight.
                SendQueuedRequest(cache_packt_obj);

                if (World.UseDebugLog)
                    Debug.LogError(" SEND  CACHE PACKET " + cache_packt_obj.Request.counter + " " + cache_packt_obj.Request.GetType() + " " + cache_packt_obj.Request.GetDbgInf());
            }
            //кэшированные пакеты обрабатываю реже
            yield return new WaitForSeconds(1);
        }
    }

    private bool ServerReturnNormal(string server_res)
    {
        if (this == null)
            return false;


        // Empty bodies and bodies shorter than 4 characters are rejected. "ok" fails the check,
        // while "exit" (4 characters) passes, so ServerParseData's exit branch can be reached.
        if (string.IsNullOrEmpty(server_res) || this == null || server_res.Length < 4)
            return false;

        // A case-insensitive search for error-page wording rejects server error and not-found
        // pages.
        return !server_res.ToLower().Contains("internal server") &&
            !server_res.ToLower().Contains("404 not found");
    }

    /// <summary>
    /// Dispatches a parsed reply. "exit" only calls the success handler. Owner packets receive the
    /// whole decoded object and nothing else happens. A reply with an "error" key becomes a single
    /// error command. Otherwise each top-level key is handled in turn.
    /// </summary>
    private void ServerParseData(string server_res)
    {
        if (this == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(server_res)) 
            return;

        // The id is read but not passed on; callEvent is the success handler of the packet just
        // answered.
        long last_packet_id = last_packet.GetID();
        System.EventHandler callEvent = last_packet.onSuccess;
        if (server_res == "exit")
        {
            /// Завершение данного соединения.

            if (callEvent != null)
                callEvent(null, null);
            return;
        }

        var data = (Dictionary<string,object>)MiniJSON.JsonDecode(server_res);
        // For owner packets the handler gets the decoded dictionary as its sender argument and no
        // actions are queued.
        if (last_packet.IsOwner() && callEvent != null)
        {
            /// Делегат собственного вызова.
            callEvent(data, null);
            return;
        }

        /// Ошибка выполнения транзакции.
        if (data.ContainsKey("error"))
        {
            // An error reply skips every other key in the same object.
            QueueCommand("error", data, last_packet,  false);
            return;
        }
        foreach (var item in data)
        {
            // "type" is never turned into a command.
            if (item.Key == "type")
            {
                /// Основная команда .
                continue;
            }

            if (item.Key == "vars")
            {
                if (item.Value!= null)
                {
                    // Vars2Table reads data["vars"] itself, so the whole reply is passed, not
                    // item.Value.
                    Vars2Table(data, last_packet);
                }
                else
                {
                    if (callEvent != null && last_packet.EventCallAllways())
                        callEvent(null,null);
                }
            }
            else
            {
                // Other keys are turned into a command named by the key. data2 stays empty unless
                // a branch fills it, and an empty data2 queues nothing.
                string cmd = item.Key;
                var data2 = new Dictionary<string, object>();
                // The event list is an array, so it is wrapped under its own key to give the
                // command a dictionary.
                if (cmd == "last_events")
                {
                    ArrayList data3 = (ArrayList)item.Value;
                    data2 = new Dictionary<string, object>{ { cmd, data3} };
                }
                else
                    if (cmd == "users_online")
                    {
                        // Only updates the HUD value; data2 stays empty, so no command is queued.
                        World.HudState = (int)item.Value;
                    }
                    else
                        if (cmd == "dragon_arrived")
                        {
                            var dragon_arrived_val = item.Value;
                            // A bool value means the dragon has arrived: the timer and damage are
                            // reset and a notification is raised.
                            if (dragon_arrived_val is bool)
                            {
                                World.SetDragonTimer(0);
                                World.GetCharacter().dragon_info.Damage = 0;
                                World.GetCharacter().call_notification(ENotificationType.dragon);

                            }
                            else
                                if (dragon_arrived_val is int)
                                {
                                    int dragon_live = (int)item.Value;
                                    // An int value is compared with server time. With dragon_live
                                    // 300 s ahead of server time, 300 ≥ 120, so the timer is set,
                                    // and the notification is shown now on the dragon screen or
                                    // deferred with next_iteration elsewhere.
                                    if ((dragon_live - World.GetServerTime()) >= 2 * 60)//120 sec
                                    {
                                        World.SetDragonTimer(dragon_live);

                                        if (World.GetCurrentScreen() != EScreenID.game_dragon)
                                        {
                                            World.GetCharacter().next_iteration(ENotificationType.dragon);
                                        }
                                        else
                                        {
                                            World.GetCharacter().call_notification(ENotificationType.dragon);
                                        }
                                    }
                                    else
                                    {
                                        // Less than 120 s left: the timer is still kept if damage
                                        // has been dealt; otherwise the dragon state is reset.
                                        if (World.GetCharacter().dragon_info.Damage > 0)
                                        {
                                            World.SetDragonTimer(dragon_live);

                                            if (World.GetCurrentScreen() != EScreenID.game_dragon)
                                            {
                                                World.GetCharacter().next_iteration(ENotificationType.dragon);
                                            }
                                            else
                                            {
                                                World.GetCharacter().call_notification(ENotificationType.dragon);
                                            }
                                        }
                                        else
                                        {
                                            World.GetCharacter().call_notification(ENotificationType.dragon);
                                            World.SetDragonTimer(0);
                                            World.GetCharacter().dragon_info.Damage = 0;
                                        }
                                    }
                                }
                        }
                        else
                            if (item.Value.GetType() == typeof(Dictionary<string, object>))
                            {
                                // Any other dictionary value becomes the command's payload as it
                                // is.
                                data2 = (Dictionary<string, object>)item.Value;
                            }
                // "time" carries a scalar, so it is wrapped under its key and queued as a command.
                if (cmd == "time")
                {
                    data2.Add(item.Key, item.Value);
                    QueueCommand(cmd, data2, last_packet,  false);
                }

                // For "current_user" the payload is the nested "user" dictionary.
                if ("current_user" == item.Key)
                {
                    data2 = (Dictionary<string, object>)data2["user"];
                }

                // Only non-empty payloads become commands, so scalar values other than those
                // handled above are dropped.
                if (data2.Count != 0)
                {
                    QueueCommand(cmd, data2, last_packet,  false);
                }
            }
        }
    }
    /// <summary>
    /// Відповідь сервера
    /// </summary>
    void Vars2Table(Dictionary<string, object> serv_resp, Packet pc)
    {
        // Routes the "vars" part of a reply. An array queues each dictionary in it through
        // QueueVars. A dictionary is split into named commands, with a fallback to QueueVars.
        System.EventHandler event_success = pc.onSuccess;
        // When no error handler was given, the success handler serves as the failure handler.
        System.EventHandler event_fail = pc.onError == null ? pc.onSuccess : pc.onError;

        Type tp = serv_resp["vars"].GetType();
        if (tp.Equals(typeof(ArrayList)))
        {
            ArrayList vars_arr = (ArrayList)(serv_resp["vars"]);
            if (vars_arr.Count != 0)
            {
                // Each element is handled like a separate vars table, in array order.
                foreach (Dictionary<string, object> item in vars_arr)
                {
                    if (item == null)
                        continue;

                    QueueVars(item, last_packet, true);
                }
            }
            else
            {
                // An empty array still completes the request by queueing its success handler.
                EnqueueCallback(event_success);
            }
            return;
        }

        Dictionary<string, object> dic = (Dictionary<string, object>)serv_resp["vars"];

        // An empty dictionary returns without calling or queueing any handler.
        if (dic.Count == 0)
            return;

        bool has_error = dic.ContainsKey("errorID");
        bool has_current_user = dic.ContainsKey("current_user");
        bool has_user = dic.ContainsKey("user");
        bool has_oppnonent = dic.ContainsKey("opponent");
        bool has_user_items = dic.ContainsKey("user_items");
        bool has_prices = dic.ContainsKey("prices");
        bool has_buy_cost = dic.ContainsKey("buy_cost");
        bool has_buy_and_use_cost = dic.ContainsKey("buy_and_use_cost");
        bool has_forecast_result = dic.ContainsKey("forecast_result");

        // This count is stored straight into the alchemy UI, not queued as a command.
        if (dic.ContainsKey("recipe_total_count"))
            GUIAlchemyCauldHandler.recipe_total_count = (int)dic["recipe_total_count"];

        // For packets that want a callback on every reply, GetModelName lists the expected keys
        // separated by ';'. With "user;prices;" and a reply holding only "time", neither key
        // matches, so onSuccess(null, null) is called right away, before the commands below are
        // queued.
        if (pc.EventCallAllways())
        {
            // Blank entries, such as the one after a trailing ';', are skipped by the check below.
            string[] myListKeys = last_packet.GetModelName().Split(';');
            bool has_items = false;
            foreach (string key in myListKeys)
            {
                if (string.IsNullOrEmpty(key.Trim()))
                    continue;
                if (dic.ContainsKey(key))
                {
                    has_items = true;
                    break;
                }
            }
            if (!has_items)
            {
                if (event_success != null)
                    event_success(null, null);
            }
        }

        // These commands receive the whole vars dictionary, and each action takes its own key out
        // of it.
        if (dic.ContainsKey("resources_url"))
            QueueCommand("resources_url", dic, last_packet,  true);

        if (dic.ContainsKey("recipes"))
            QueueCommand("recipes", dic, last_packet,  true);

        if (has_forecast_result)
            QueueCommand("forecast_result", dic, last_packet,  true);

        if (has_prices)
            QueueCommand("prices", dic, last_packet,  true);


        if (has_current_user)
        {
            // The command receives current_user's nested "user" dictionary, not the whole vars
            // table.
            Dictionary<string, object> current_user = (Dictionary<string, object>)(dic["current_user"]);
            Dictionary<string, object> user = ((Dictionary<string, object>)(current_user["user"]));
            QueueCommand("current_user", user, last_packet,  true);
        }

        if (has_user)
        {
            QueueCommand("user", dic, last_packet,  true);
        }

        if (has_oppnonent)
        {
            Dictionary<string, object> opponent = ((Dictionary<string, object>)(dic["opponent"]));
            QueueCommand("opponent", dic, last_packet,  true);
        }

        if (has_user_items)
        {
            QueueCommand("user_items", dic, last_packet,  true);
        }

        // Purchase quotes report their money2 price to analytics and then return. Replies with
        // either cost key therefore never reach the QueueVars fallback or the error handling
        // below.
        if (has_buy_cost)
        {
            Dictionary<string, object> buy_cost = ((Dictionary<string, object>)(dic["buy_cost"]));
            if (buy_cost.ContainsKey("price"))
            {
                Dictionary<string, object> price = ((Dictionary<string, object>)(buy_cost["price"]));
                if (price.ContainsKey("money2"))
                {
                    GATracker.TrackEvent("Shrooms", "Pay", "Merchant", (int)price["money2"]);
                }
            }
            return;
        }
        else
            if (has_buy_and_use_cost)
            {
                Dictionary<string, object> buy_and_use_cost = ((Dictionary<string, object>)(dic["buy_and_use_cost"]));
                if (buy_and_use_cost.ContainsKey("price"))
                {
                    Dictionary<string, object> price = ((Dictionary<string, object>)(buy_and_use_cost["price"]));
                    if (price.ContainsKey("money2"))
                    {
                        GATracker.TrackEvent("Shrooms", "Pay", "Merchant", (int)price["money2"]);
                    }
                }
                return;
            }

        // When none of the named keys is present, every key of the table goes through QueueVars as
        // a generic action.
        if (!has_current_user && !has_oppnonent && !has_user_items && !has_user && !has_error && !has_prices)
        {
            QueueVars(dic, last_packet, true);
        }

        // Error actions are queued last, after any commands queued above for the same reply.
        if (has_error)
            QueueVars(dic, last_packet,  true); // errrors are always at point at the end
    }

    /// <summary>
    /// Also releases the "ServerHandler" lock, pairing with screen_spinner_on.
    /// </summary>
    private void screen_spinner_off()
    {
        World.Instance.m_SpinnerHandler.set_active_spinner("packet", false);
        World.RemoveLock("ServerHandler");
    }

    private void screen_spinner_on()
    {
        add_screen_lock();
        World.Instance.m_SpinnerHandler.set_active_spinner("packet", true);
    }

    /// <summary>
    /// All locks from this class share one name, so World.RemoveLock("ServerHandler") at the start
    /// of WWWCompleted releases them under that name.
    /// </summary>
    private void add_screen_lock()
    {
        World.AddLock("ServerHandler");
    }

    /// <summary>
    /// Requires m_QueuePacket to hold a packet, because Queue.Dequeue throws on an empty queue. The
    /// packet is re-sent as a plain WWW request, outside the WebClientEx path.
    /// </summary>
    private void test_resend_packet()
    {
        // Locks the queue object itself while the packet is taken out and re-sent.
        lock (m_QueuePacket)
        {
            server_can_repeat_last_packet = true;
            last_packet = m_QueuePacket.Dequeue();

            if (World.UseDebugLog)
                Debug.LogWarning("REPEAT packet = " + last_packet.ToString());
            if (www != null)
            {
                www.Dispose();
            }
            www = new WWW(last_packet.GetUrl(), last_packet.GetForm());

            if (World.UseDebugLog)
                Debug.Log("REPEAT: www= url=" + www.url + " " + last_packet.ToString() + " " + World.GetCurrentScreen());

            screen_spinner_on();
        }
    }
    /// <summary>
    /// Periodic idle refresh: a BlankPacket is queued only when the player is not in the game
    /// process, the screen is not the merchant, data is cached, nothing is queued and no request
    /// was sent during the previous interval.
    /// </summary>
    IEnumerator ClientUpdate()
    {
        while (true)
        {
            // The wait comes first, so nothing is checked until one full interval after Start.
            yield return new WaitForSeconds(m_IntervalUpdate);

            if (World.IsNotInGameProcess())
            {
                ScreenBase screen = World.GetCurrentScreenBase();
                if (screen == null || screen.ScreenID != EScreenID.merchant)
                {
                    // A nonzero value means the previous tick was also idle. Any send between
                    // ticks resets it to 0 in SendQueuedRequest.
                    if (cache_timeout != 0)
                    {
                        cache_timeout = 0;
                        // Queued with a null success handler, so the refresh only takes effect
                        // through the actions its reply produces.
                        if (World.IsCached && m_QueueUsualPackerts.Count == 0)
                        {
                            BlankPacket user_info = new BlankPacket();
                            QueuePacket(user_info, null);
                        }
                    }
                    else
                    {
                        // First idle tick: mark it and wait one more interval.
                        cache_timeout = 1;
                    }
                }
            }
        }

    }
}
