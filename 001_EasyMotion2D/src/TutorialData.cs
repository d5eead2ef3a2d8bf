using UnityEngine;
using System;
using System.Collections.Generic;
using GUIJalrizo;

/// <summary>
/// Holds a dotted four-part version string and compares versions by packing the four parts into one
/// 32-bit number.
/// </summary>
internal class Version
{
    /// <summary>
    /// The sequence of four number.
    /// </summary>
    private byte[] m_value;
    private string m_str;

    /// <summary>
    /// Initialize Sequence of Four Numbers class.
    /// </summary>
    internal Version(string str_v)
    {
        m_value = new byte[4];
        m_str = string.Empty;

        // The original text is kept as given so ToString returns it unchanged, with no rebuilding
        // from the parsed bytes.
        m_str = str_v;

        string[] numbers = str_v.Split('.');
        for (int i = 0; i < m_value.Length; ++i)
            m_value[i] = byte.Parse(numbers[m_value.Length - 1 - i]);
    }

    public override string ToString()
    {
        return m_str;
    }


    internal UInt32 AsUInt32()
    {
        return (UInt32)m_value[3] << 24 |
                (UInt32)m_value[2] << 16 |
                (UInt32)m_value[1] << 8 |
               m_value[0];
    }

    // The comparison of the two version numbers.
    public static bool operator > (Version a, Version b) { return a.AsUInt32() > b.AsUInt32(); }
    public static bool operator < (Version a, Version b) { return a.AsUInt32() < b.AsUInt32(); }
}

/// <summary>
/// The class describing one step of the training class that prompts the need to do something right,
/// as in one pass the game is paused and activated by pressing the screen.
/// </summary>
internal partial class ScreenWaitAction : TBaseAction
{
    bool m_InitLock;
    bool m_TutorLock;

    public ScreenWaitAction() {
    }

    /// <summary>
    ///  Initialize actions.
    /// </summary>
    /// <param name="et"> Instructional data elements containing discription to perform actions.</param>
    protected override void Init(ElementTutorial et)
    {
        m_et = et;

        // With WaitScreen set, the step stays open until a back request arrives. Otherwise the
        // arrows are shown and the step reports itself started at once.
        if(et.WaitScreen)
        {
            World.AddBackRequested( 
								new EventHandler(OnScreenChanged));
        } else 
		{
            TutorialArrowsInit();
            StartDone();
        }

    }

    /// <summary>
    /// Stops the action.
    /// </summary>
    protected override void Stop()
    {
        Notify(null, null);
			
        // Removing a freshly made delegate still detaches the one added in Init, because delegates
        // are equal when their target and method match.
        World.RemoveBackRequested(
								new EventHandler(OnScreenChanged));
    }

    /// <summary>
    /// Only the stop flag is set here; this action has no scene state to restore.
    /// </summary>
    internal override void ResetLocks()
    {
        m_Stop = true;
    }

}

/// <summary>
/// The class storing the exchange rate of one dollar.
/// </summary>
internal class ArmDollarPrice : PriceBase
{
    /// <summary>
    /// Exchange rate of one dollar. 
    /// </summary>
    public int rate;

    /// <summary>
    /// Initializes the exchange rate.
    /// </summary>
    /// <param name="o"> Exchange rate value. </param>
    internal ArmDollarPrice(object o)
    {
        // The server value has to be a boxed int. Any other type throws InvalidCastException.
        rate = (int)o; 
    }

    /// <summary>
    ///  Returns the index in the table of prices.
    /// </summary>
    internal override GameConfigKey Source {
        get { 
            return GameConfigKey.dealer_dollar_to_arm; 
        }
    }
}

/// <summary>
/// The class sends the moves of an alchemy play to the server.
/// </summary>
internal class AlchemyResultPacket : Packet
{
    /// <param name="result"> Moves made by the player.</param>
    internal AlchemyResultPacket(string result)
    {
        // The moves go to the server as one string in the "moves" form field.
        m_form.AddField("moves", result);
    }

    /// <summary>
    /// Returns the request address.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "shrooms_cave/alchemy_play/";
    }

    /// <summary>
    ///  Returns the name of the parsed tables from the server response.
    /// </summary>
    internal override string GetModelName()
    {
        return "alchemy_result";
    }
}

/// <summary>
/// Class request a server alchemy elements
/// </summary>
internal class AlchemyPacket2 : Packet
{
    /// <summary>
    /// Initialize an object.
    /// </summary>
    internal AlchemyPacket2()
    {
    }


    /// <summary>
    /// Returns the request address.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "shrooms_cave/alchemy/";
    }

    /// <summary>
    ///  Returns the name of the parsed tables from the server response.
    /// </summary>
    internal override string GetModelName()
    {
        return "alchemy";
    }
}

/// <summary>
/// An action that does nothing.
/// </summary>
internal class NoopAction : Action
{

    /// <summary>
    /// Initializes the action.
    /// </summary>
    /// <param name="arr"> Action parameters. </param>
    internal NoopAction(string[] arr)
    {
    }

}

/// <summary>
/// The class storing prices to skip the quest timer.
/// </summary>
internal class SkipTimerPrice : PriceBase
{
    /// <summary>
    /// Prices Journal
    /// </summary>
    public int[] cost_;

    /// <summary>
    /// Initializes the skip cost.
    /// </summary>
    /// <param name="o"> Prices in different currencies. </param>
    internal SkipTimerPrice(object o)
    {
        cost_=new int[3];
        var dictionary = ((Dictionary<string, object>)o);
            var tbl_shortenPrice = ((Dictionary<string, object>)dictionary["price"]);
            // A currency the server leaves out keeps its price at 0.
            if ( tbl_shortenPrice.ContainsKey("money1") ) 
                cost_[0] = GetValue(tbl_shortenPrice["money1"]);

            if ( tbl_shortenPrice.ContainsKey("money2") ) 
                cost_[1] = GetValue(tbl_shortenPrice["money2"]);

            if ( tbl_shortenPrice.ContainsKey("money3") ) 
                cost_[1] += GetValue(tbl_shortenPrice["money3"]);
    }

    /// <summary>
    ///  Returns the index in the table of prices.
    /// </summary>
    internal override GameConfigKey Source {
        get { 
            return GameConfigKey.skip_quest_timer; 
        }
    }
}

/// <summary>
/// An empty class acting to end the group of actions. It is used in the training class tutorial.
/// </summary>
internal class DefaultAction : Action
{
    internal DefaultAction(string[] arr)
    {
    }
}

/// <summary>
/// The class describes a list of damage entries keyed by user id.
/// </summary>
internal class EntryCollection
{
    /// <summary>
    /// Entries by user id.
    /// </summary>
    internal Dictionary<int, DamageEntry> EntriesById;

    internal List<DamageEntry> EntryList;

    /// <summary>
    /// Whether the collection is enabled.
    /// </summary>
    internal bool isEnabled = true;
    private static EventHandler m_OwnEntryAdded;
    private static EventHandler m_EntriesUpdated;

    /// <summary>
    /// Initializes the data.
    /// </summary>
    internal EntryCollection() { 
        EntriesById=new Dictionary<int, DamageEntry>();
        EntryList=new List<DamageEntry>();
    }

    // Subscriptions to the rebuilt list.
    internal static void AddEntriesUpdated(EventHandler value) { m_EntriesUpdated += value; }
    internal static void RemoveEntriesUpdated(EventHandler value) { m_EntriesUpdated -= value; }

    // Subscriptions to the player's own entry turning up.
    internal static void AddOwnEntryAdded(EventHandler value) { m_OwnEntryAdded += value; }
    internal static void RemoveOwnEntryAdded(EventHandler value) { m_OwnEntryAdded -= value; }

    public bool IsEmpty() {
        return this.EntriesById.Count == 0;
    }

    /// <summary>
    /// Initializes the class.
    /// </summary>
    /// <param name="sender">
    /// A <see cref="System.Object"/>
    /// </param>
    internal void Init(object sender)
    {
        // Input that is null or not an ArrayList returns early and leaves the previous entries
        // untouched. Both collections are cleared only for valid input.
        if ( sender == null || !(sender is System.Collections.ArrayList)) return;
        EntriesById.Clear();
        var data = sender as System.Collections.ArrayList;
        EntryList.Clear();
        for(int i = 0; i < data.Count; ++i)
        {
            var entry = new DamageEntry((Dictionary<string, object>) data[i]);

            EntryList.Add(entry);
            // A repeated UserId makes Dictionary.Add throw. By then the entry is already in
            // EntryList, so the two collections fall out of step.
            EntriesById.Add(entry.UserId, entry);

            // The own-entry event needs a subscriber, the player's own user id, and a bag lookup
            // result of 0. All three must hold.
            if( m_OwnEntryAdded != null && entry.UserId.ToString() == World.GetCharacter().m_UserID)
            {
                int pos = World.GetCharacter().m_Bag.bag.CountFreeSlots(HeroBagFiltr.bag);
                if (pos == 0)
                    m_OwnEntryAdded(null, null);
            }
        }

        // The update event fires once, after the whole list is rebuilt, not once per entry.
        if (m_EntriesUpdated != null)
            m_EntriesUpdated(null, null);
    }
}

/// <summary>
/// Class cost data repository. 
/// </summary>
internal class PriceRegistry
{
    /// <summary>
    /// List of costs.
    /// </summary>
    private static Dictionary<GameConfigKey, PriceBase> m_Prices;

    /// <summary>
    /// Initializes the data.
    /// </summary>
    static PriceRegistry()
    {
        m_Prices = new Dictionary<GameConfigKey, PriceBase>();
    }

    /// <summary>
    /// Returns the price of the given index.
    /// </summary>
    /// <param name="tp"> Price Index.</param>
    internal static PriceBase GetPrice(GameConfigKey tp)
    {
        // A missing key returns null, so callers must check for null. A missing first-pay bonus
        // table is expected and is not reported as an error.
        if (m_Prices.ContainsKey(tp))
            return m_Prices[tp];
        if (tp != GameConfigKey.money2_bonus_packs_first_pay)
            ErrorReportException.SentFormattedMSG("INVALID KEY " + tp.ToString(), StackTraceUtility.ExtractStackTrace());

        return null;
    }

    /// <summary>
    /// Initializes the prices received from the server.
    /// </summary>
    /// <param name="tbl"> The resulting server prices.</param>
    internal static void Init(System.Collections.Generic.Dictionary<string, object> tbl)
    {
        // Table entries that PriceBase.Create turns into null are skipped. When two entries map to
        // the same Source, the later one replaces the earlier.
        foreach (var i in tbl)
        {
            PriceBase p = PriceBase.Create(i.Key, i.Value);
            if (p != null)
            {
                if (m_Prices.ContainsKey(p.Source))
                    m_Prices[p.Source] = p;
                else
                    m_Prices.Add(p.Source, p);
            }
        }
    }

    /// <summary>
    /// Forgets the first-pay bonus price once the first purchase has used it up.
    /// </summary>
    internal static void ClearFirstPayBonus()
    {
        m_Prices.Remove(GameConfigKey.money2_bonus_packs_first_pay);
    }
}

/// <summary>
/// The class sends a request to join a tournament.
/// </summary>
internal class TournamentJoinPacket : Packet
{
    /// <param name="id"> Identifier of the tournament.</param>
    internal TournamentJoinPacket(int id)
    {
        // The tournament id is sent as the "id" form field.
        m_form.AddIntField("id", id);
    }

    /// <summary>
    /// Returns the request address.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "v1/tournament/join/";
    }

    /// <summary>
    ///  Returns the name of the parsed table from the server.
    /// </summary>
    internal override string GetModelName()
    {
        return "tournaments";
    }
}

/// <summary>
/// The class stores the price of resuming the guard.
/// </summary>
internal class GuardResumePrice : PriceBase
{
    /// <summary>
    /// Prices Journal
    /// </summary>
    public int[] cost_;

    /// <summary>
    /// Initializes the resume price.
    /// </summary>
    /// <param name="o"> Prices in different currencies. </param>
    internal GuardResumePrice(object o)
    {
        cost_=new int[3];
        var dictionary = ((Dictionary<string, object>)o);
            var tbl_price = ((Dictionary<string, object>)dictionary["price"]);
            if ( tbl_price.ContainsKey("money1") ) 
                cost_[0] = GetValue(tbl_price["money1"]);

            if ( tbl_price.ContainsKey("money2") ) 
                cost_[1] = GetValue(tbl_price["money2"]);

            if ( tbl_price.ContainsKey("money3") ) 
                cost_[1] += GetValue(tbl_price["money3"]);
    }

    /// <summary>
    ///  Returns the index in the table of prices.
    /// </summary>
    internal override GameConfigKey Source {
        get { 
            return GameConfigKey.guard_resume_price; 
        }
    }
}

/// <summary>
/// The class allows you to temporarily disable physical bodies on a scene.
/// </summary>
internal class ColliderToggleAction : TBaseAction
{

    public ColliderToggleAction()
    {
    }

    /// <summary>
    /// Turns off the body.
    /// </summary>
    protected override void Init(ElementTutorial et)
    {
        // Setting isTrigger makes the found collider stop blocking physics contacts while the step
        // runs. It is switched back in ResetLocks.
        GameObject target = GameObject.Find(PanelNames.bln());
        if (target != null)
            target.GetComponent<BoxCollider>().isTrigger = true;

        StartDone();
    }

    /// <summary>
    /// Restores the body and finishes the action.
    /// </summary>
    protected override void Stop()
    {
        // The collider is restored before Notify, so anything reacting to the notification already
        // sees the restored body.
        ResetLocks();
        Notify(null, null);
    }

    internal override void ResetLocks()
    {
        m_Stop = true;
        GameObject target = GameObject.Find(PanelNames.bln());
        if (target != null)
            target.GetComponent<BoxCollider>().isTrigger = false;
    }

}

/// <summary>
/// The class stores the data to play the dragon intro.
/// </summary>
internal class KindedTable
{
    /// <summary>
    /// Type dragon.
    /// </summary>
    public EKind Kind;

    /// <summary>
    /// Parameters.
    /// </summary>
    public Dictionary<string, object> m_table;

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="tbl">
    ///  Parameters.
    /// </param>
    internal KindedTable(Dictionary<string, object> tbl, EKind knd)
    {
        Kind = EKind.DRAGON_WIN;
        Kind = knd;
        m_table = tbl;
    }
}

/// <summary>
/// Class packet, request of the current player items.
/// </summary>
internal class CurrentItemsPacket : Packet
{

    /// <summary>
    /// Initializes an object.
    /// </summary>
    internal CurrentItemsPacket()
    {
    }

    /// <summary>
    /// Whether the spinner is shown while the packet is sent. 
    /// </summary>
    internal override bool IsSendSpinner()
    {
        // Returning false means no spinner is shown while this request is in flight.
        return false;
    }

    /// <summary>
    /// Returns the request address.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "v1/player/items/";
    }

    /// <summary>
    ///  Returns the name of the parsed table from the server.
    /// </summary>
    internal override string GetModelName()
    {
        // The response is read into the "current_user" table.
        return "current_user";
    }
}

/// <summary>
/// The class stores a kind and its parameters,
/// respectively <see cref="KindedTable"/>.
/// </summary>
internal class KindedData {
    internal EKind Kind;

    internal Dictionary<string, object> Params;

    public KindedData() {
        Params = new Dictionary<string, object>();
    }

}

/// <summary>
/// Class packet, request rating table of a tournament section in which 
/// is my character.
/// </summary>
internal class TournamentRatingPacket : Packet
{
    /// <param name="periodType"> Type of shown rating.</param>
    internal TournamentRatingPacket(string periodType)
    {
        m_form.AddField("period", periodType);
    }    

    /// <summary>
    /// Returns the request address.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "tournament/rating/";
    }

    /// <summary>
    ///  Returns the name of the parsed table from the server.
    /// </summary>
    internal override string GetModelName()
    {
        return "tournament_rating";
    }
}

/// <summary>
/// The screen that runs when you start the game and downloads the resources 
/// that are needed by the intro screen.
/// </summary>
internal partial class InitScreen : ScreenBase
{
    private const float game_LoadInCircles_BlockingScreenTimeout = 2f;
    private bool m_IsStarted;

	/// <summary>
	/// "Loader".
	/// </summary>
	private GameObject m_Loader;

	/// <summary>
	/// Text download.
	/// </summary>
	private UILabel m_LabelLoadRes;

	/// <summary>
	/// Current server address.
	/// </summary>
	internal static string CurrentServerUrl = string.Empty;

	/// <summary>
	/// Progress bar.
	/// </summary>
	private UIProgressBarColored m_Progress;

	/// <summary>
	/// The current screen.
	/// </summary>
	private EScreenID m_CurrentScreenID;

	/// <summary>
	/// Resource loader.
	/// </summary>
	private ResourcesProc m_LoadRecourse;

	/// <summary>
	/// Message block label.
	/// </summary>
	private GameObject m_LabelMessageBlock;

	/// <summary>
	/// Server addresses by locale.
	/// </summary>
	private Dictionary<SystemLanguage, string> m_ServerOurProfileURL;

	/// <summary>
	/// Data for the download screen.
	/// </summary>
	private StateFlags m_ParametrsInit;

	internal InitScreen()
	{
		m_CurrentScreenID = EScreenID.village;
		m_ServerOurProfileURL = new Dictionary<SystemLanguage, string>();
		// The test package gets only a Russian server entry. Any other package gets an English
		// entry and a Russian entry.
		if (ServerHandler.GetPackageName() == "com.angryheroesgame.test")
		{
			m_ServerOurProfileURL.Add(SystemLanguage.Russian, "http://beta.server.example:8080/api/");
		}
		else
		{
			m_ServerOurProfileURL.Add(SystemLanguage.English, "http://en.server.example/api/");
			m_ServerOurProfileURL.Add(SystemLanguage.Russian, "http://server.example/api/");
		}
	}

    /// <summary>
    /// Returns true if the screen contains a back button on iOS devices.
    /// </summary>
	protected override bool IsContainsBackBtn() {
		return false;
	}

    /// <summary>
    /// Returns true if the screen contains a help button
    /// </summary>
    protected override bool IsContainsHelpBtn()
	{
		return false;
	}

	internal override bool IsPossibleScreenForDragonIntro()
	{
		return false;
	}

	protected virtual bool IsSendScreenId()
	{
		return false;
	}

    /// <summary>
    /// Destroys the loader.
    /// </summary>
    protected override void OnDestroy()
	{
		GameObject.Destroy(m_Loader);
		m_Loader = null;
		m_LabelLoadRes = null;
	}

    /// <summary>
    /// Returns an indication of the current screen. Using only runtime.
    /// </summary>
	internal override EScreenID ScreenID {
		get {
			return EScreenID.init;
		}
	}

    /// <summary>
    /// Return step tutorial to start the screen.
    /// </summary>
	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

    internal override bool IsUseTransition {
		get {
			return false;
		}
	}

	/// <summary>
	/// Does nothing when no loader object exists. Each load source takes the progress bar and label
	/// from the loader. The init and web sources also show a random loading tip.
	/// </summary>
	void CreateLoaderObject(LoadSource load)
	{
		if (m_Loader != null)
		{
			LoaderHandler lc = m_Loader.GetComponent(typeof(LoaderHandler)) as LoaderHandler;
			lc.Init(load);
			switch (load)
			{
				case LoadSource.load:
					m_Progress = lc.m_Progress;
					m_LabelLoadRes = lc.m_LabelLoadRes;
					break;
				case LoadSource.init:
					m_Progress = lc.m_Progress;
					m_LabelLoadRes = lc.m_LabelLoadRes;

					// The tip is a random locale text from 20000 up to 20000 + count - 1, because
					// Random.Range with ints excludes its upper bound. With 15 texts in range, ids
					// 20000 to 20014 can appear. With 0 texts, 20000 itself is used.
					int i1 = Locale.GetCountInRange(20000, 21000);
					int v4 = UnityEngine.Random.Range(0, i1);

					// For init the tip goes to the game label. For web it goes to the resource
					// label instead.
					lc.m_LabelLoadGame.text = Locale.GetText(20000 + v4);
					break;
				case LoadSource.web:
					m_Progress = lc.m_Progress;
					m_LabelLoadRes = lc.m_LabelLoadRes;

					int i2 = Locale.GetCountInRange(20000, 21000);
					int v5 = UnityEngine.Random.Range(0, i2);
					m_LabelLoadRes.text = Locale.GetText(20000 + v5);
					break;
			}
		}
	}

	public static string ServerUrl
	{
		set
		{
			// The server address is written to both the login data and the request handler so they
			// always agree.
			LoginHandler.authData.m_ServerProfileUrl = value;
			ServerHandler.ServerUrl = value;
		}
	}

	public static string ConnectionParametr
	{
		set
		{
			if (World.UseDebugLog) Debug.Log("------------------------------------------->>" + value);

			// The format is "url#auth#uid#sessionKey", and every field after the url is optional.
			// For "u#ok#12#abc", the url is "u", the provider is taken from "ok", the uid is "12"
			// and the session key is "abc". The value "web" in the second field marks the login as
			// pending instead of naming a provider.
			string[] t = value.Split('#');
			if (t.Length > 0)
				ServerUrl = t[0];

			if (t.Length > 1) {
				if (t[1] == "web")
				{
					LoginHandler.IsPending = true;
				} else
				{
					AuthType = t[1];
				}
			}

			if (t.Length > 2)
				LoginHandler.authData.userId = t[2];
			if (t.Length > 3)
				LoginHandler.authData.SessionKeyParametr = t[3];

			// For this provider, the session key is also stored as the provider's parameters under
			// the key "ok".
			if (LoginHandler.authData.CurrentType() == AuthProvider.ok)
			{
				System.Collections.Generic.Dictionary<string, string> v = new System.Collections.Generic.Dictionary<string, string>();
				v.Add("ok", LoginHandler.authData.SessionKeyParametr);
				LoginHandler.authData.SetParametrs(AuthProvider.ok, v);
			}
		}
	}
	
	public static string AuthType 
	{
		set
		{
			// The first provider among values 0 to 6 whose name appears anywhere in the text wins,
			// so the enum order decides overlapping matches. If nothing matches, the previous
			// provider is kept.
			for (int i = 0; i < 7; i++)
			{
				if (value.Contains(((AuthProvider)i).ToString()))
				{
					LoginHandler.authData.SetCurrentType((AuthProvider)i);
					break;
				}
			}

		}
	}

    internal override void Init(System.Object state)
    {
        if (World.UseDebugLog) Debug.LogWarning("######################  ScreenInit Init  #######################");

        // On a first launch with no character, the HUD is created and then hidden at once.
        if (World.GetCharacter() == null)
        {
            World.CreateHud();
            World.GetCharacter().FadeIn(ViewVisibilityMode.hide);
        }

        World.SetTransitionVisible(false);

        // The state has to be a StateFlags. Any other object makes this cast throw.
        m_ParametrsInit = (StateFlags) state;

        World.Instance.CheckNewPass();

        // Launch finalization runs here only when no tutorial handler is taken over.
        if(!TryToGetTutorialHandler())
            InitializeLaunchFinalization();
    }

    private void InitResourceHandler(StateFlags st) {

        LastBundleVersionPacket load = new LastBundleVersionPacket();
		ServerHandler.QueuePacket(load, new EventHandler(OnResourceDownload));
	}

	private void InitLocale()
	{
		if (PlayerPrefs.HasKey("Locale"))
		{
            // A saved locale is used, except for the ok provider, which always uses the default
            // language.
            if(LoginHandler.authData.CurrentType() == AuthProvider.ok)
            {
                Locale.m_Locale = (int)GameSettings.default_language;
            }else
            {
                Locale.m_Locale = PlayerPrefs.GetInt("Locale");
            }
		}
		else
		{
			SystemLanguage deviceLanguage = (SystemLanguage)LanguageHandler.MapLanguageToLocale(Application.systemLanguage);
			Dictionary<int, string> locales = Locale.GetSupportedLocale();

            // On the first run the device language is used if it is supported, and English
            // otherwise. The ok provider overrides this with Russian. The choice is saved, so
            // later runs take the saved-locale branch.
            if (locales.ContainsKey((int)deviceLanguage))
                Locale.m_Locale = (int)deviceLanguage;
            else
                Locale.m_Locale = (int)SystemLanguage.English;

            if (LoginHandler.authData.CurrentType() == AuthProvider.ok)
            {
                Locale.m_Locale = (int)SystemLanguage.Russian;
            }

			PlayerPrefs.SetInt("Locale", Locale.m_Locale);
			PlayerPrefs.Save();
		}

		Locale.InitLocale();
	}

	static internal void OpenScreen(EScreenID id)
	{
		// The target screen is recorded before the init request so the login flow can open it
		// after initialising.
		if (LoginHandler.pendingScreen != null)
			LoginHandler.pendingScreen.m_Screen = id;

		LoginHandler.SendInitRequest(null, null);
	}

	/// <summary>
	/// A tutorial step still waiting in the scene (its handler object exists) is told that its
	/// action is done and leads on; true when there was one.
	/// </summary>
	private bool TryToGetTutorialHandler()
	{
		if (!TutorialHandler.isInstanceActive)
			return false;

		GameObject obj = GameObject.Find(PanelNames.GetTutorHandlerName());
		if (obj == null)
			return false;

		TutorialHandler handler = obj.GetComponent<TutorialHandler>();
		if (handler == null)
			return false;

		handler.ActionDone();
		return true;
	}

	/// <summary>
	/// The rest of the launch: the loader with a tip, the locale, then the resource check
	/// (OnResourceDownload carries on from its answer).
	/// </summary>
	private void InitializeLaunchFinalization()
	{
		m_Loader = GameObject.Find("Loader");
		CreateLoaderObject(LoadSource.init);
		InitLocale();
		m_IsStarted = true;
		InitResourceHandler(m_ParametrsInit);
	}

	/// <summary>
	/// Answer of get_last_bundle_version/: the reply block with update_time, link (base URL) and
	/// names (archives, "version/file"), size (bytes) being optional. The archives are downloaded
	/// and unpacked into the cache when the cached time stamp differs from update_time; then the
	/// login starts.
	/// </summary>
	private void OnResourceDownload(System.Object sender, EventArgs e)
	{
		Dictionary<string, object> tbl = sender as Dictionary<string, object>;
		if (tbl == null || !tbl.ContainsKey("update_time") || !tbl.ContainsKey("names"))
		{
			OnResourcesReady(null, null);
			return;
		}

		string time = ((int)tbl["update_time"]).ToString();
		string timePath = ResourcesProc.GetCachedDirectory() + "/" + ResourcesProc.GetTimeFileName();
		string cachedTime = System.IO.File.Exists(timePath) ? System.IO.File.ReadAllText(timePath).Trim() : string.Empty;
		System.Collections.ArrayList names = (System.Collections.ArrayList)tbl["names"];
		// clean_resources empties the cache (ClearCacheAction, for the same answer), so the cached
		// time stamp no longer counts.
		bool clean = tbl.ContainsKey("clean_resources") && (bool)tbl["clean_resources"];
		if (names.Count == 0 || (cachedTime == time && !clean))
		{
			OnResourcesReady(null, null);
			return;
		}

		int size = tbl.ContainsKey("size") ? (int)tbl["size"] : 0;
		// ClearCacheAction orders the archives by the version in their first path segment.
		new ClearCacheAction(time, (string)tbl["link"], names, false, size, new EventHandler(OnStartResourceLoad));
	}

	private void OnStartResourceLoad(System.Object sender, EventArgs e)
	{
		ScreenOpenArgs args = (ScreenOpenArgs)e;
		CreateLoaderObject(LoadSource.load);

		WrapData data = new WrapData();
		data.Label = args.m_BaseUrl;
		data.TimeString = (string)sender;
		data.Revision = args.m_Size;
		data.Files = args.m_links;
		data.PendingLinks = new System.Collections.ArrayList(args.m_links);
		data.ProgressBar = m_Progress;
		data.Completed = new EventHandler(OnResourcesReady);
		World.Instance.StartResourceLoad(data);
	}

	/// <summary>
	/// The cached resources are current: the bundle list and the cached locale texts are read,
	/// then the login starts.
	/// </summary>
	private void OnResourcesReady(System.Object sender, EventArgs e)
	{
		if (System.IO.File.Exists(ResourcesProc.GetCachedDirectory() + "/list_bundles.txt"))
			ResourceHandler.LoadBundleList();

		Locale.InitLocale();
		CreateLoaderObject(LoadSource.init);
		LoginHandler.OnGoToTryLogin(null, null);
	}

	/// <summary>
	/// A new password pushed by the device after a password reset (sender): the mail login is
	/// tried again with it.
	/// </summary>
	internal void LoginAfterForgotPassword(System.Object sender, EventArgs e)
	{
		Dictionary<string, string> prms = LoginHandler.authData.GetParametrs(AuthProvider.mail);
		if (!prms.ContainsKey("mail") || prms["mail"] == string.Empty)
			prms["mail"] = World.GetUserMail2();
		prms["password"] = (string)sender;

		LoginHandler.authData.SetCurrentType(AuthProvider.mail);
		LoginHandler.authData.SetParametrs(AuthProvider.mail, prms);
		LoginHandler.Login();
	}
}

/// <summary>
/// Class packet, reinitialization request with the device id.
/// </summary>
internal class ReinitPacket : Packet
{
    /// <summary>
    /// Initializes an object.
    /// </summary>
    internal ReinitPacket()
    {
        m_form.AddField("device_ID", ServerHandler.GetDeviceId());
        // The "hs" field is sent only when a pending server is set.
        if(!string.IsNullOrEmpty(ServerHandler.PendingServer))
        m_form.AddField("hs", ServerHandler.PendingServer);
    }

    /// <summary>
    ///  Returns the name of the parsed tables from the server response.
    /// </summary>
    internal override string GetModelName()
    {
        // The response fills two tables, named in one string separated by ';'.
        return "user;current_user";
    }

    /// <summary>
    /// Returns the request address.
    /// </summary>

    internal override string GetAddUrl()
    {
        return "reinit/";
    }
}

/// <summary>
/// Packet class that stores the address, and packet data object.
/// </summary>
internal class PendingRequest2
{
    /// <summary>
    /// Parameters to the request.
    /// </summary>
    internal string Name;

    /// <summary>
    /// Loads packet.
    /// </summary>
    internal Packet Packet;

    /// <summary>
    /// Initialization class PacketOperation.
    /// </summary>
    public PendingRequest2()
    {
        Name = string.Empty;
    }

}

/// <summary>
/// The comparator of sprites. Comparison is done by the key
/// compareKey.
/// </summary>
internal class SpritePrimitiveComparer : System.Collections.Generic.IComparer<SpritePrimitive>
{
    public static  SpritePrimitiveComparer comparer;

    /// <summary>
    /// Initialization comparator.
    /// </summary>
    static SpritePrimitiveComparer()
    {
        comparer = new SpritePrimitiveComparer();
    }

    /// <summary>
    /// Comparison of object parameters compareKey. The greater the key
    /// compareKey, the later the object is displayed.
    /// </summary>
    /// <param name="lhs"> The first one is the object to compare.</param>
    /// <param name="rhs"> The second one is the object to compare.</param>
    public int Compare(SpritePrimitive lhs, SpritePrimitive rhs)
    {
        // Only the sign of the difference is returned, so a larger compareKey sorts later and is
        // drawn later.
        long val = (long)(lhs.compareKey - rhs.compareKey);
        if (val > 0)
            return 1;
        else if (val <  0)
            return -1;
        else
            return 0;
    }
}

/// <summary>
/// The class stores the name, area and index of a texture region.
/// </summary>
internal class TextureRegion
{
    internal string name;

    internal Rect rect;

    internal int index;

    /// <summary>
    /// Initialize the name and coordinates of the region.
    /// </summary>
    /// <param name="pos">The initial position (pos.x, pos.y) of the region</param>
    /// <param name="txt">Texture of the region.</param>
    /// <param name="index">The index of the region.</param>
    /// <param name="name">Its Name.</param>
    internal TextureRegion(Vector3 pos, Texture2D txt, int index, string name)
    {
        this.name = string.Empty;

        rect = new Rect();
        this.index = -1;

        this.name = name;
        this.index = index;

        // Only x and y of the position are used, and z is dropped. The width and height come from
        // the texture size.
        rect.x = pos.x;
        rect.y = pos.y;

        rect.width = txt.width;
        rect.height = txt.height;
    }
}

/// <summary>
/// Link data screens to ensure its delayed initialization.
/// </summary>
internal class ScreenCacheEntry
{
    /// <summary>
    /// The index of the screen.
    /// </summary>
    public EScreenID ScreenId;

    /// <summary>
    /// Ссылка на псевдоним для присвоения данных на экран при его создании.
    /// </summary>
    public WrapAssignDelegate WrapAssign;

	/// <summary>
	/// Use caching
	/// </summary>
	public bool m_useCache;

    /// <summary>
    /// Initialization parameters.
    /// </summary>
    public ScreenCacheEntry()
    {
        // Caching is on unless a caller turns it off.
        ScreenId = EScreenID.init;
		m_useCache = true;;
    }
}

/// <summary>
/// The object that stores data of a part of the sprites drawn in one draw call.
/// </summary>
internal class SubMeshData
{
    // The initial index draw.
    public int indexBase;

    /// <summary>
    /// Material.
    /// </summary>
    public Material SubMaterial;

    /// <summary>
    /// The number of triangles.
    /// </summary>
    public int triangleCnt;

}

/// <summary>
/// The class describing one step of the training class that waits for an event
/// of the current screen.
/// </summary>
internal partial class WaitForEventAction : TBaseAction
{
    /// <summary>
    /// Locking library actions.
    /// </summary>
    bool m_InitLock;
    
    /// <summary>
    /// Labeled arrows.
    /// </summary>
    Texture2D m_TutorArrow;

    /// <summary>
    /// Target tracking arrows.
    /// </summary>
    ElementBase targetArrow;

    bool ResultTutorial;

    public WaitForEventAction() {
    }

    /// <summary>
    ///  Initialize actions.
    /// </summary>
    /// <param name="et"> Instructional data elements containing discription to perform actions.</param>
    protected override void Init(ElementTutorial et)
    {
        m_et = et;

        // When an event name is given, the current screen's click binding for it is redirected to
        // end this step. Its Tag carries an empty pair.
        if(m_et.WaitEvent != string.Empty)
        {
            ObjectPair ed = new ObjectPair();
            ed.First = null;
            ed.Second = null;


            ClickBinding binding = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
            binding.ClickHandler = new ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            binding.Tag = ed;
        }

        if (et.WaitScreen)
        {
            World.AddBackRequested( 
								new EventHandler(OnScreenChanged));
        } else 
		{
            TutorialArrowsInit();
            StartDone();
        }

    }

    private void OnStopStepTutorEx(System.Object sender, EventData e)
    {
        // The override is reset to -1 first, so an event that is neither "win" nor "loose" leaves
        // no override. "win" selects step 50 and "loose" selects step 51.
        TutorialHandler.pendingStepOverride = -1;
        m_Stop = true;

        if (e != null)
        {
            if (e.elementText == "win")        
                TutorialHandler.pendingStepOverride = 50;
            if (e.elementText == "loose")
                TutorialHandler.pendingStepOverride = 51;
        }
    }

    /// <summary>
    /// Stops the action.
    /// </summary>
    protected override void Stop()
    {
        Notify(null, null);
			
        World.RemoveBackRequested(
								new EventHandler(OnScreenChanged));
    }


    internal override void ResetLocks()
    {
        m_Stop = true;
    }
}

/// <summary>
/// Class AssetBundle contains inside a collection.
/// </summary>
internal class BundleHandle
{
    /// <summary>
    /// Ссылка на коллекцию AssetBundle полученную с сервера.
    /// </summary>
    public  AssetBundle m_Bundle;

    /// <summary>
    /// Initializes an object.
    /// </summary>
    public BundleHandle()
    {
    }
}

/// <summary>
/// Class structure for storing a texture region with its material.
/// </summary>
internal class RegionEntry
{
    /// <summary>
    /// Texture region.
    /// </summary>
    internal TextureRegion Region;

    /// <summary>
    /// Textures.
    /// </summary>
    internal Material Material;

    /// <summary>
    /// Whether the region is rotated.
    /// </summary>
    internal bool IsRotated;
}

/// <summary>
/// The class stores a text with its display time.
/// </summary>
internal class TimedText
{
    /// <summary>
    /// Time before resume.
    /// </summary>
	internal float time;
	
    /// <summary>
    /// Message to be displayed.
    /// </summary>
    internal string Text;
}

/// <summary>
/// Class of the wait state of a screen.
/// </summary>
internal class WaitState2
{
    /// <summary>
    /// Lock screen to receive server request.
    /// </summary>
    public bool wait;

    /// <summary>
    /// Status window was created.
    /// </summary>
    public bool IsDialog;

    /// <summary>
    /// Initializing an object.
    /// </summary>
    public WaitState2()
    {
        // A new wait state starts out blocking until the server answers.
        wait = true;
    }
}

/// <summary>
/// Storage structure of an animation clip and its skeleton elements.
/// </summary>
/// <seealso cref="SkeletonElement"/>
internal class ClipElements
{
    /// <summary>
    ///  Animation clip.
    /// </summary>
    public SpriteAnimationClip  clip;

    /// <summary>
    /// List of elements.
    /// </summary>
    public List<SkeletonElement> elements;

    /// <summary>
    /// Initializes an object.
    /// </summary>
    public ClipElements() { }
}

/// <summary>
/// Storage structure parameters of a level object.
/// </summary>
internal class LevelObject2
{
    /// <summary>
    /// Object ID.
    /// </summary>
    internal int Id;

    /// <summary>
    /// Level.
    /// </summary>
    internal int level;

    /// <summary>
    /// Vertices of the object.
    /// </summary>
    internal Vector3[] Vertices;

    /// <summary>
    /// Structure to data Textura.
    /// </summary>
    internal TextureData Texture;

    /// <summary>
    /// Class Name.
    /// </summary>
    internal string name;

    /// <summary>
    /// The initial position of the object.
    /// </summary>
    internal Vector3 Offset;

    /// <summary>
    /// Constructor.
    /// </summary>
    public LevelObject2()
    {
        name = string.Empty;
        Offset = Vector3.zero;
    }
}

/// <summary>
/// The class binds an event handler to an animation clip.
/// </summary>
internal class AnimEventEntry
{
    /// <summary>
    /// Description of animation
    /// </summary>
    public SpriteAnimationClip clip;

    public System.EventHandler m_evnt;

    public AnimEventEntry() { }
}

/// <summary>
/// The comparator frames in animation. The comparison is made by frameIndex.
/// </summary>
internal class KeyFrameComparer : System.Collections.Generic.IComparer<SpriteAnimationKeyFrame>
{
    public  static KeyFrameComparer comparer;

    /// <summary>
    /// Initialize comparator.
    /// </summary>
    static KeyFrameComparer()
    {
        comparer = new KeyFrameComparer();
    }

    /// <summary>
    /// An operator that compares two objects and returns their relative value of each other. 
    /// </summary>
    /// <param name="lhs"> The first one is the object to compare.</param>
    /// <param name="rhs"> The second one is the object to compare.</param>
    public int Compare(SpriteAnimationKeyFrame lhs, SpriteAnimationKeyFrame rhs)
    {
        // Frames sort by ascending frameIndex.
        return (lhs.frameIndex - rhs.frameIndex);
    }
}

/// <summary>
/// Class packet, request of the guard timer.
/// </summary>
internal class GuardTimerPacket : Packet
{
    /// <summary>
    /// Initializes an object.
    /// </summary>
    internal GuardTimerPacket()
    {
    }

    /// <summary>
    /// Returns the request address.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "guard/timer/";
    }

    /// <summary>
    ///  Returns the name of the two tables being parsed from server.
    /// </summary>
    internal override string GetModelName()
    {
        return "current_user;user";
    }
}

/// <summary>
/// The class stores the production upgrade parameters.
/// </summary>
internal class ProductionTable : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public ProductionTable() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data on the upgrades
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        // Each header gives the column position in the server data, the locale text id for the
        // label, and optionally the currency of the column. Headers without a currency use
        // Ecurrency.count.
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("money_per_hour", new TableHeader(1, 890));
        m_HeaderOrder.Add("money1", new TableHeader(2, 901, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(3, 893, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// Класс хранит данные поиска нужного здания, для строительного эктора.
/// </summary>
internal class BuildingInfo
{
    /// <summary>
    /// Номер ячейки строительного эктора.
    /// </summary>
    internal int Id;

    /// <summary>
    /// Тип здания.
    /// </summary>
    internal EBuildings Building;

    /// <summary>
    /// Initializes the data.
    /// </summary>
    public BuildingInfo() {
        Id = -1;
    }
}

/// <summary>
/// The class stores the road and battle avoidance upgrade parameters.
/// </summary>
internal class RoadAvoidTable : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public RoadAvoidTable() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data on the upgrades
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        // The server column names are rewritten to the "_percent" names before parsing so they
        // match the headers below. Replace works on the whole raw text, not only the header row.
        data = data.Replace("chance_to_disable_road", "chance_to_disable_road_percent");
        data = data.Replace("chance_to_avoid_battle", "chance_to_avoid_battle_percent");
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("chance_to_disable_road_percent", new TableHeader(1, 890));
        m_HeaderOrder.Add("chance_to_avoid_battle_percent", new TableHeader(2, 899));
        m_HeaderOrder.Add("money1", new TableHeader(3, 900, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(4, 893, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// The class stores the duration and savings upgrade parameters.
/// </summary>
internal class DurationSavesTable : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public DurationSavesTable() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data on the upgrades
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("duration", new TableHeader(1, 890));
        m_HeaderOrder.Add("saves_money1_percent", new TableHeader(2, 901));
        m_HeaderOrder.Add("saves_money1", new TableHeader(3, 901));
        m_HeaderOrder.Add("money1", new TableHeader(4, 893, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(5, 0, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// The class stores a named handler with a count.
/// </summary>
internal class NamedAction
{
    /// <summary>
    /// Handler.
    /// </summary>
    internal EventHandler Handler;

    /// <summary>
    /// Name.
    /// </summary>
    internal string name;

    /// <summary>
    /// Count.
    /// </summary>
    internal int Count;

    /// <summary>
    /// Initializing an object.
    /// </summary>
    public NamedAction()
    {
        name = string.Empty;
        Count = 1;
    }
}

/// <summary>
/// The class stores the defence upgrade parameters of the player during 
/// the battle with the bot.
/// </summary>
internal class DefenceTable2 : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public DefenceTable2() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data aimed at the protection
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("defence", new TableHeader(1, 890));
        m_HeaderOrder.Add("defence_percent", new TableHeader(2, 891));
        m_HeaderOrder.Add("money1", new TableHeader(3, 893, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(4, 0, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// A class containing a label and a value.
/// </summary>
internal class KeyValueItem
{
    /// <summary>
    /// Label.
    /// </summary>
    internal string Label;

    /// <summary>
    /// Value.
    /// </summary>
    internal object Value;

    /// <summary>
    /// Initializes an object.
    /// </summary>
    public KeyValueItem() { 
        Label=string.Empty;
    }
}

/// <summary>
/// The class stores the savings upgrade parameters.
/// </summary>
internal class SavesMoney2Table : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public SavesMoney2Table() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data on the upgrades
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("duration", new TableHeader(1, 890));
        m_HeaderOrder.Add("saves_money2_percent", new TableHeader(2, 901));
        m_HeaderOrder.Add("saves_money2", new TableHeader(3, 901));
        m_HeaderOrder.Add("saves_money4", new TableHeader(4, 901));
        m_HeaderOrder.Add("saves_money4_percent", new TableHeader(5, 901));
        m_HeaderOrder.Add("money1", new TableHeader(6, 893, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(7, 0, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// The class stores the quest acceleration upgrade parameters.
/// </summary>
internal class QuestAccelerationTable : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public QuestAccelerationTable() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data on the upgrades.
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("quest_acceleration_percent", new TableHeader(1, 890));
        m_HeaderOrder.Add("money1", new TableHeader(2, 896, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(3, 893, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// The class stores the item and potion slot upgrade parameters
/// </summary>
internal class SlotsTable : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public SlotsTable() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data on item and potion slots
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("item_slots", new TableHeader(1, 890));
        m_HeaderOrder.Add("potion_slots", new TableHeader(2, 894));
        m_HeaderOrder.Add("money1", new TableHeader(3, 895, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(4, 893, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// Class for storing data to create a visual effect.
/// </summary>
internal class SpawnPoint
{

	/// <summary>
	/// The initial position.
	/// </summary>
	internal Vector3 pos;
    /// <summary>
    /// Velocity.
    /// </summary>
    internal Vector3 Velocity;
    /// <summary>
    /// Target.
    /// </summary>
    internal Vector3 Target;

    /// <summary>
    /// The name of creating objects.
    /// </summary>
    internal string name;

    public SpawnPoint() { }
}

/// <summary>
/// The class stores the wall upgrade parameters of the player during battle with the bot.
/// </summary>
internal class OpponentWallTable : ServerTbl
{
    /// <summary>
    ///Initializes the data.
    /// </summary>
    public OpponentWallTable() { }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="data">
    /// Data wall protection
    /// </param>
    /// <returns>
    /// parsed table data
    /// </returns>
    internal override  Dictionary<int, Dictionary<string, string>> Init(string data)
    {
        // The server's column name is changed to its "_percent" form so it matches the header
        // added below.
        data = data.Replace("chance_to_disable_opponent_wall", "chance_to_disable_opponent_wall_percent");
        m_HeaderOrder.Add("level", new TableHeader(0, 0));
        m_HeaderOrder.Add("additional_gold_percent", new TableHeader(1, 890));
        m_HeaderOrder.Add("chance_to_disable_opponent_wall_percent", new TableHeader(2, 897));
        m_HeaderOrder.Add("money1", new TableHeader(3, 898, Ecurrency.gold));
        m_HeaderOrder.Add("money2", new TableHeader(4, 893, Ecurrency.shrooms));

        return InitData(data);
    }
}

/// <summary>
/// Class describes a column header of a server table.
/// </summary>
internal class TableHeader
{
    /// <summary>
    /// Position column in a table.
    /// </summary>
    public int index;

    /// <summary>
    /// Locale text index of the column.
    /// </summary>
    public int locale;

    public Ecurrency m_Currency;

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="i">
    /// Column index in the table.
    /// </param>
    /// <param name="l">
    /// Locale text index.
    /// </param>
    internal TableHeader(int i, int l, Ecurrency cr)
    {
        // Ecurrency.count stands for "no currency". The two-argument constructor uses it.
        m_Currency = Ecurrency.count;
        Init(i, l, cr);
    }

    internal TableHeader(int i, int l)
    {
        m_Currency = Ecurrency.count;
        Init(i, l, Ecurrency.count);
    }

    private void Init(int i, int l, Ecurrency cr)
    {
        index = i;
        locale = l;
        m_Currency = cr;
    }
}

/// <summary>
/// Symbolic comparison object.
/// </summary>
/// <seealso cref="EasyMotion2D.FontChar"/>
internal class FontCharComparer : System.Collections.Generic.IComparer<EasyMotion2D.FontChar>
{
    public static  FontCharComparer comparer;

    /// <summary>
    /// Initialize comparator.
    /// </summary>
    static FontCharComparer()
    {
        comparer = new FontCharComparer();
    }

    /// <summary>
    /// Compares the characters by codes. 
    /// </summary>
    /// <param name="lhs"> The first one is the object to compare.</param>
    /// <param name="rhs"> The second one is the object to compare.</param>
    public int Compare(EasyMotion2D.FontChar lhs, EasyMotion2D.FontChar rhs)
    {
        // Characters sort by ascending code.
        return (lhs.id - rhs.id);
    }

}

/// <summary>
/// Class of a cost table by name.
/// </summary>
internal class CostMapPrice : PriceBase
{
    /// <summary>
    /// Costs by name.
    /// </summary>
    public Dictionary<string, int> cost;

    /// <summary>
    /// Initializes the costs.
    /// </summary>
    /// <param name="o"> List of costs by name.</param>
    internal CostMapPrice(object o)
    {
        var dictionary = ((Dictionary<string, object>)o);

        cost = new Dictionary<string, int>();
        foreach (var i in dictionary)
        {
            // Null keys are skipped. Every value has to be a boxed int, or the cast throws.
            if (i.Key != null)
                cost.Add(i.Key, (int)i.Value);
        }
    }

    /// <summary>
    ///  Returns the index in the table of prices.
    /// </summary>
    internal override GameConfigKey Source {
        get { 
            return GameConfigKey.money2_bonus_packs_first_pay; 
        }
    }
}

/// <summary>
/// Pool of arrays of fixed sizes.
/// </summary>
internal class FixedArrayPool<T> where T : new()
{
    /// <summary>
    /// A description of the array.
    /// </summary>
    public struct FixedArrayInfo<T1> where T1 : new()
    {
        public int fixedSize;

        public T1[] array;
    }

    private static List<FixedArrayInfo<T>> m_Arrays;

    /// <summary>
    /// Initialize data.
    /// </summary>
    static FixedArrayPool()
    {
        m_Arrays = new List<FixedArrayInfo<T>>();
    }

    /// <summary>
    /// Building a series of arrays of variable size with a specified range.
    /// </summary>
    /// <param name="minSize"> Minimum size.</param>
    /// <param name="maxSize"> The maximum size.</param>
    /// <param name="step"> Step size.</param>
    public static void AddArray(int minSize, int maxSize, int step)
    {
        // Sizes from minSize up to but not including maxSize, in steps of step. For (16, 64, 16)
        // the sizes are 16, 32 and 48. A size is added only when GetArray finds no existing entry
        // that is large enough. That lookup also allocates the array of any entry it does find.
        for (int i = minSize; i < maxSize; i += step)
        {
            FixedArrayInfo<T> newEl = GetArray(i);

            if (newEl.fixedSize == 0)
            {
                newEl = new FixedArrayInfo<T>();
                newEl.fixedSize = i;
                m_Arrays.Add(newEl);
            }
        }
    }

    /// <summary>
    /// Building a series of arrays of variable size with a specified range.
    /// </summary>
    /// <param name="minSize"> Minimum size.</param>
    /// <param name="maxSize"> The maximum size.</param>
    /// <param name="baseStep"> Early step size.</param>
    /// <param name="ratio">The intensity of increase.</param>
    public static void AddArray(int minSize, int maxSize, int baseStep, int ratio)
    {
        // This adds maxSize - minSize entries with sizes baseStep, baseStep*ratio, and so on,
        // without checking existing entries. For (0, 3, 8, 2) the sizes are 8, 16 and 32.
        for (int i = minSize; i < maxSize; ++i)
        {
            int size = baseStep;
            var newEl = new FixedArrayInfo<T>();
            newEl.fixedSize = size;
            m_Arrays.Add(newEl);
            baseStep *= ratio;
        }
    }

    /// <summary>
    /// Clearing data.
    /// </summary>
    public static void Clear()
    {
        m_Arrays.Clear();
    }

    /// <summary>
    /// Returns an array of the specified size.
    /// </summary>
    /// <returns>
    /// Required array.
    /// </returns>
    /// <param name='size'>
    /// Required array size.
    /// </param>

    public static FixedArrayInfo<T> GetArray(int size)
    {
        FixedArrayInfo<T> retVal = new FixedArrayInfo<T>();

        // The lookup returns the first entry in list order whose size is at least the requested
        // size, so the order in which entries were added decides which one is picked. Every caller
        // asking for a given size gets the same shared array.
        for(int i = 0, n = m_Arrays.Count; i < n; ++i)
        {
            FixedArrayInfo<T> current = m_Arrays[i];
            if (current.fixedSize >= size)
            {
                if (current.array == null)
                {
                    // Arrays are allocated on first request. The changed struct copy has to be
                    // written back into the list, or the allocation would be lost on the next
                    // lookup.
                    current.array = new T[current.fixedSize];
                    m_Arrays[i] = current;
                }
                return current;
            }
        }

        // If no entry is large enough, the result has fixedSize 0 and a null array.
        return retVal;
    }
}
