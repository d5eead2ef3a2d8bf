/*
 * Holds one character's state and keeps it in step with server tables. The character is either the
 * local player (side self) or another player shown in a profile. ApplyTable sends each key of a
 * user table through valueHandlers to setters such as SetMoneyOne, SetLife and SetBuildingLevel,
 * then handles the money, auth, timer and tutorial keys itself. ApplyItemsFromServer rebuilds the
 * Inventory bag and the boost bonus skills from an item list. Most setters compare with the stored
 * value and raise their delegate only on a change, so the HUD and screens subscribe through the
 * Add/Remove pairs. The from_vars flag decides whether a key missing from a table is left alone
 * (true) or reset to zero (false).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CharacterInfo
{
	public const int MIN_NAME_LENGTH = 3;

	public const int MAX_NAME_LENGTH = 16;

	/// <summary>
	/// Static, so one flag serves every CharacterInfo. While RandomizeAppearance runs, the gender,
	/// race, body and head setters of all instances hold back their per-field events.
	/// </summary>
	internal static bool isRandomizing;

	private string playerName;

	private int moneyOne;

	private int moneyTwo;

	/// <summary>
	/// The part of moneyTwo that came from the server's money3 key. ApplyTable adds it into
	/// moneyTwo, and GetMoneyTwoBase subtracts it out again.
	/// </summary>
	private int moneyTwoOnly;

	private int moneyThree;

	private int unusedMoney;

	private int energy;

	private int life;

	private int mailCount;

	private int guildId;

	private bool activeState;

	private int wallDefenceBonus;

	private int wall_defence;

	public string m_UserID;

	public int m_UserID_int;

	internal bool isFriendly;

	internal int tutorialStep;

	internal string goldTreasuryActiveTill;

	internal string shroomsTreasuryActiveTill;

	internal bool isInTutorial;

	/// <summary>
	/// Written by the screen_id handler; the constructor starts it at craft_hero.
	/// </summary>
	internal EScreenID screenId;

	public BackUpCharacterInfo m_BackUpChar;

	/// <summary>
	/// Passed as the second argument of energyChanged, so listeners can draw energy against it; the
	/// constructor starts it at 120.
	/// </summary>
	internal int maxEnergy;

	/// <summary>
	/// The raw dictionary replaced as a whole by SetItemsFromServer; the Data property hands out
	/// this same reference.
	/// </summary>
	internal Dictionary<string, object> serverVars;

	internal string facebook_nick_name;

	internal string mail;

	internal string encryptedPassword;

	internal string inviteCode;

	internal Friends friends;

	internal string tangoId;

	internal string tangoName;

	internal bool isTemp;

	/// <summary>
	/// A unix time. It is read and written only through GetCantBeAttackedTill and
	/// SetCantBeAttackedTill, so protectionChanged fires on every real change.
	/// </summary>
	private int cant_be_attacked_till;

	internal bool friendlyFlag;

	internal bool is_mail_confirmed;

	/// <summary>
	/// Fed by the in_tutorial key of a user table through SetIsActive. The separate active key goes
	/// to activeState instead.
	/// </summary>
	private bool isActive;

	internal bool isOnline;

	private bool mailDialogShown;

	internal string itemKey;

	/// <summary>
	/// Lower experience bound of the current level. GetLevelExperienceSpan and GetExperienceInLevel
	/// measure against it.
	/// </summary>
	internal int prevLevelExperience;

	/// <summary>
	/// Upper experience bound of the current level, sent as the maximum with every
	/// experienceChanged call.
	/// </summary>
	internal int nextLevelExperience;

	/// <summary>
	/// Filled by OnStatisticsReceived with one entry per EStatistics value, including zeros for
	/// keys the server left out.
	/// </summary>
	internal Dictionary<EStatistics, int> statistics;

	internal int created_at;

	internal int referer_id;

	internal int wheel_last_play_time;

	internal int max_available_fights;

	internal int max_fights;

	internal int fights;

	internal bool isOnlineFlag;

	/// <summary>
	/// Serves as the maximum life. OnMaxLife stores the server's max_life here, SetLife reports it
	/// with each change, and UsePotion caps life at it.
	/// </summary>
	private int itemChance;

	internal int newMessages;

	/// <summary>
	/// ApplyTable appends the ids parsed from the item_title key to this list.
	/// </summary>
	internal List<int> itemTitles;

	internal string itemTitle;

	internal static bool isChatOpen;

	private bool dragonActive;

	internal PlayerStats guildData;

	internal EntryCollection cityData;

	/// <summary>
	/// self for the local player, opponent for a profile copy. Many setters notify, or touch World
	/// and login state, only when this is self.
	/// </summary>
	private EPoliticalSide side;

	/// <summary>
	/// Created by CreateBag with 30 slots. Most item methods of this class forward to it.
	/// </summary>
	internal Inventory bag;

	/// <summary>
	/// Maps a user-table key to its handler. RegisterValueHandlers fills it once per instance;
	/// Dictionary.Add throws if the same key is registered twice.
	/// </summary>
	private Dictionary<string, ObjectFlagHandler> valueHandlers;

	/// <summary>
	/// Bag size per tower level, indexed by the level stored under the tower key. LoadTowerTable
	/// fills it from column 1 of the tower cost table.
	/// </summary>
	private int[] towerBagSizes;

	/// <summary>
	/// Tower value per tower level, from column 2 of the same table. GetTowerValue and
	/// GetPotionsLimit read it.
	/// </summary>
	private int[] towerValues;

	/// <summary>
	/// Becomes true with the first user table applied to the self side. Until then SetSkillsLevel
	/// skips the level-up analytics, event and price reload, so the initial load does not count as
	/// a level up.
	/// </summary>
	private bool isLoaded;

	/// <summary>
	/// Static. Awake clears it and SetBuildingsInfo sets it. The constructor calls Awake, so
	/// creating any CharacterInfo, an opponent copy included, marks the user state as not
	/// initialized again.
	/// </summary>
	internal static bool isInitialized;

	internal BuildingConfig buildingCatalog;

	internal HeroHeadBuilder appearanceCatalog;

	public HeroSkills m_Skils;

	public HeroSkills m_BoostBonusSkills;

	private EGender gender;

	private ERace race;

	private int body;

	private int head;

	/// <summary>
	/// Building levels keyed by the EBuildings name as a string, such as "tower". GetBuildingValue
	/// adds any unknown key with level 0 on first read.
	/// </summary>
	private Dictionary<string, int> buildings;

	/// <summary>
	/// When false, ApplyTable parks the incoming table in pendingTable instead of applying it;
	/// ApplyPendingData sets it back and replays the table.
	/// </summary>
	internal bool isFieldsReady;

	/// <summary>
	/// Only the latest parked table is kept; a second table arriving while fields are not ready
	/// overwrites the first.
	/// </summary>
	private Dictionary<string, object> pendingTable;

	private bool pendingFromVars;

	/// <summary>
	/// A single slot. A second UpdateStatictics call before the first reply replaces the first
	/// caller's callback.
	/// </summary>
	private EventHandler statisticsCallback;

	/// <summary>
	/// Static and set by RequestPlayerProfile. Overlapping profile requests therefore show the
	/// button choices of the latest request.
	/// </summary>
	private static bool profileAttackButton;

	private static bool profileMessageButton;

	private static bool profileFriendsButton;

	private EventHandler levelChanged;

	/// <summary>
	/// Static, so its listeners hear SetDragonActive changes from any instance.
	/// </summary>
	private static EventHandler dragonChanged;

	private BoolHandler activeChanged;

	private EventHandler protectionChanged;

	private NameHandler nameChanged;

	private SkillValueHandler skillChanged;

	private SkillValueHandler boostChanged;

	private IntHandler levelSet;

	private IntHandler levelUp;

	private ProgressHandler energyChanged;

	private ProgressHandler lifeChanged;

	/// <summary>
	/// Called with the incoming life by reference before it is stored, so a subscriber can rewrite
	/// the value. SetLife clamps the result at zero again.
	/// </summary>
	private IntRefPredicate lifeFilter;

	private EventHandler mailCountChanged;

	private ProgressHandler moneyOneChanged;

	private ProgressHandler moneyThreeChanged;

	private ProgressHandler moneyTwoChanged;

	private RaceHandler raceChanged;

	private GenderHandler genderChanged;

	private IntHandler bodyChanged;

	private IntHandler headChanged;

	private EventHandler appearanceChanged;

	private ScreenLevelHandler screenLevelChanged;

	private ProgressHandler experienceChanged;

	private ProgressHandler fightsChanged;

	private EventHandler dataApplied;

	private EventHandler varsApplied;

	private EventHandler activeStateChanged;

	private EventHandler serverVarsChanged;

	private EventHandler itemsChanged;

	private IntHandler wallDefenceBonusChanged;

	private static Dictionary<string, int> buildingKeyMap;

	/// <summary>
	/// Built lazily by SetValue on first use and then shared by all instances.
	/// </summary>
	private static Dictionary<string, int> valueTypeMap;

	/// <summary>
	/// A listener list with no arguments, raised by NotifyMoneyChanged after any change of the
	/// three moneys.
	/// </summary>
	private EventHandler moneyChanged;

	/// <summary>
	/// The last view state requested through SetHudState. It is kept even when no HUD exists, so
	/// curr_hud still answers.
	/// </summary>
	private ViewVisibilityMode hudState = ViewVisibilityMode.avatar;

	/// <summary>
	/// False while the fortune wheel spins.
	/// </summary>
	internal bool deisSpin = true;

	/// <summary>
	/// Set when the app is paused in the middle of a fair bow round.
	/// </summary>
	internal bool fairBowRoundPaused;

	/// <summary>
	/// Sets empty strings and collections, the elf/male default look and 120 maximum energy, then
	/// builds the bag, skill sets, value handlers and building levels. Only the self side gets a
	/// Friends list.
	/// </summary>
	internal CharacterInfo(EPoliticalSide side)
	{
		m_UserID = string.Empty;
		playerName = string.Empty;
		goldTreasuryActiveTill = string.Empty;
		shroomsTreasuryActiveTill = string.Empty;
		screenId = EScreenID.craft_hero;
		maxEnergy = 120;
		facebook_nick_name = string.Empty;
		mail = string.Empty;
		encryptedPassword = string.Empty;
		inviteCode = string.Empty;
		tangoId = string.Empty;
		tangoName = string.Empty;
		isActive = true;
		itemKey = string.Empty;
		statistics = new Dictionary<EStatistics, int>();
		itemTitles = new List<int>();
		itemTitle = string.Empty;
		guildData = new PlayerStats();
		cityData = new EntryCollection();
		valueHandlers = new Dictionary<string, ObjectFlagHandler>();
		m_BoostBonusSkills = new HeroSkills();
		gender = EGender.male;
		race = ERace.elf;
		buildings = new Dictionary<string, int>();
		isFieldsReady = true;
		// Awake creates the bag before anything uses it. It also clears the static isInitialized
		// flag.
		Awake();
		Start();
		this.side = side;
		m_Skils = new HeroSkills();
		// Must run exactly once per instance, because each registration uses Dictionary.Add.
		RegisterValueHandlers();
		gender = EGender.male;
		race = ERace.elf;
		// The head builder is given this instance so it can read the current gender and race.
		appearanceCatalog = new HeroHeadBuilder(this);
		// Seeds the buildings map with level 0 for the eight enum values 13 to 20, before any
		// server data arrives.
		InitBuildings();
		if (side == EPoliticalSide.self)
		{
			friends = new Friends();
		}
	}

	/// <summary>
	/// Listeners receive the new level, boxed, as the sender and null event args.
	/// </summary>
	internal event EventHandler LevelChanged
	{
		// Synchronized locks on the instance for each add and remove (on the type for the static
		// dragon pair), so concurrent subscriptions do not drop delegates.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			levelChanged += value;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			levelChanged -= value;
		}
	}

	/// <summary>
	/// The dragon listeners are static and shared; any instance's SetDragonActive can raise them.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddDragonChanged(EventHandler value)
	{
		dragonChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void RemoveDragonChanged(EventHandler value)
	{
		dragonChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddActiveChanged(BoolHandler value)
	{
		activeChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveActiveChanged(BoolHandler value)
	{
		activeChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddProtectionChanged(EventHandler value)
	{
		protectionChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveProtectionChanged(EventHandler value)
	{
		protectionChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddNameChanged(NameHandler value)
	{
		nameChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveNameChanged(NameHandler value)
	{
		nameChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddSkillChanged(SkillValueHandler value)
	{
		skillChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveSkillChanged(SkillValueHandler value)
	{
		skillChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddBoostChanged(SkillValueHandler value)
	{
		boostChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveBoostChanged(SkillValueHandler value)
	{
		boostChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddLevelSet(IntHandler value)
	{
		levelSet += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveLevelSet(IntHandler value)
	{
		levelSet -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddLevelUp(IntHandler value)
	{
		levelUp += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveLevelUp(IntHandler value)
	{
		levelUp -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddEnergyChanged(ProgressHandler value)
	{
		energyChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveEnergyChanged(ProgressHandler value)
	{
		energyChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddLifeChanged(ProgressHandler value)
	{
		lifeChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveLifeChanged(ProgressHandler value)
	{
		lifeChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddLifeFilter(IntRefPredicate value)
	{
		lifeFilter += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveLifeFilter(IntRefPredicate value)
	{
		lifeFilter -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMailCountChanged(EventHandler value)
	{
		mailCountChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMailCountChanged(EventHandler value)
	{
		mailCountChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMoneyOneChanged(ProgressHandler value)
	{
		moneyOneChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMoneyOneChanged(ProgressHandler value)
	{
		moneyOneChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMoneyThreeChanged(ProgressHandler value)
	{
		moneyThreeChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMoneyThreeChanged(ProgressHandler value)
	{
		moneyThreeChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMoneyTwoChanged(ProgressHandler value)
	{
		moneyTwoChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMoneyTwoChanged(ProgressHandler value)
	{
		moneyTwoChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddRaceChanged(RaceHandler value)
	{
		raceChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveRaceChanged(RaceHandler value)
	{
		raceChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddGenderChanged(GenderHandler value)
	{
		genderChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveGenderChanged(GenderHandler value)
	{
		genderChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddBodyChanged(IntHandler value)
	{
		bodyChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveBodyChanged(IntHandler value)
	{
		bodyChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddHeadChanged(IntHandler value)
	{
		headChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveHeadChanged(IntHandler value)
	{
		headChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddAppearanceChanged(EventHandler value)
	{
		appearanceChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveAppearanceChanged(EventHandler value)
	{
		appearanceChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddScreenLevelChanged(ScreenLevelHandler value)
	{
		screenLevelChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveScreenLevelChanged(ScreenLevelHandler value)
	{
		screenLevelChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddExperienceChanged(ProgressHandler value)
	{
		experienceChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveExperienceChanged(ProgressHandler value)
	{
		experienceChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddFightsChanged(ProgressHandler value)
	{
		fightsChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveFightsChanged(ProgressHandler value)
	{
		fightsChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddDataApplied(EventHandler value)
	{
		dataApplied += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveDataApplied(EventHandler value)
	{
		dataApplied -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddVarsApplied(EventHandler value)
	{
		varsApplied += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveVarsApplied(EventHandler value)
	{
		varsApplied -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddActiveStateChanged(EventHandler value)
	{
		activeStateChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveActiveStateChanged(EventHandler value)
	{
		activeStateChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddServerVarsChanged(EventHandler value)
	{
		serverVarsChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveServerVarsChanged(EventHandler value)
	{
		serverVarsChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddItemsChanged(EventHandler value)
	{
		itemsChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveItemsChanged(EventHandler value)
	{
		itemsChanged -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddWallDefenceBonusChanged(IntHandler value)
	{
		wallDefenceBonusChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveWallDefenceBonusChanged(IntHandler value)
	{
		wallDefenceBonusChanged -= value;
	}

	/// <summary>
	/// Reads the name from World's tango object, not from the tangoName field, and returns an empty
	/// string when World or tango is missing.
	/// </summary>
	internal string GetTangoName()
	{
		if (World.Instance != null && World.Instance.tango != null)
		{
			return World.Instance.tango.tangoName;
		}
		return string.Empty;
	}

	internal int GetCantBeAttackedTill()
	{
		return cant_be_attacked_till;
	}

	/// <summary>
	/// The new time is passed as a boxed uint in the sender slot with null event args. Nothing
	/// fires when the value is unchanged.
	/// </summary>
	internal void SetCantBeAttackedTill(int value)
	{
		int previous = cant_be_attacked_till;
		cant_be_attacked_till = value;
		if (cant_be_attacked_till != previous && protectionChanged != null)
		{
			protectionChanged((uint)cant_be_attacked_till, null);
		}
	}

	internal bool IsActive()
	{
		return isActive;
	}

	/// <summary>
	/// activeChanged receives the new flag and fires only on a real change.
	/// </summary>
	internal void SetIsActive(bool value)
	{
		if (value != isActive)
		{
			isActive = value;
			if (activeChanged != null)
			{
				activeChanged(isActive);
			}
		}
	}

	internal static bool IsChatOpen()
	{
		return isChatOpen;
	}

	internal static void SetIsChatOpen(bool value)
	{
		isChatOpen = value;
	}

	internal bool IsDragonActive()
	{
		return dragonActive;
	}

	/// <summary>
	/// The World side effects run on every call, even when the value does not change; only
	/// dragonChanged is gated on an actual change.
	/// </summary>
	internal void SetDragonActive(bool value)
	{
		bool previous = dragonActive;
		dragonActive = value;
		if (dragonActive)
		{
			// Turning the dragon on hands the holiday slot to the dragon.
			World.Instance.AssignDragonHoliday();
		}
		else
		{
			// Turning it off finishes any running dragon. It then either re-shows the active
			// holiday's timer for the current screen, or activates the current holiday and
			// refreshes the screen music. Last, it clears activeDragon.
			if (World.Instance.activeDragon != null)
			{
				World.Instance.activeDragon.Finish();
			}
			if (World.Instance.activeHoliday != null)
			{
				World.Instance.activeHoliday.ShowTimer(World.Instance.activeHoliday.GetTimerForScreen(World.GetCurrentScreen()), true);
			}
			else
			{
				World.ActivateCurrentHoliday();
				BaseScreenHandler.RefreshActiveScreenMusic();
			}
			World.Instance.activeDragon = null;
		}
		if (previous != dragonActive && dragonChanged != null)
		{
			dragonChanged(null, null);
		}
	}

	internal int GetItemChance()
	{
		return itemChance;
	}

	/// <summary>
	/// Only the self side tells lifeChanged, sending the current life with the new maximum.
	/// </summary>
	internal void SetItemChance(int value)
	{
		if (itemChance != value)
		{
			itemChance = value;
			if (side == EPoliticalSide.self && lifeChanged != null)
			{
				lifeChanged(GetLife(), itemChance);
			}
		}
	}

	internal void SetWallDefence(int wd)
	{
		wall_defence = wd;
	}

	internal void RefreshItemBag()
	{
		bag.Refresh();
	}

	internal void UpdateItemBag()
	{
		if (bag != null)
		{
			bag.UpdateItems();
		}
	}

	/// <summary>
	/// Looks up the tower level and uses it as an index. With a 4-row tower table, level 2 returns
	/// towerBagSizes[2], and level 5 falls past the end and returns 0.
	/// </summary>
	internal int GetBagCapacity()
	{
		int index = buildings[EBuildings.tower.ToString()];
		if (towerBagSizes.Length > index)
		{
			return towerBagSizes[index];
		}
		return 0;
	}

	internal int GetTowerValue()
	{
		int index = buildings[EBuildings.tower.ToString()];
		if (towerValues.Length > index)
		{
			return towerValues[index];
		}
		return 0;
	}

	internal int GetGuildId()
	{
		return guildId;
	}

	/// <summary>
	/// Stores the id with no guild requests or World changes, unlike SetGuildId.
	/// </summary>
	internal void StoreGuildId(int value)
	{
		guildId = value;
	}

	/// <summary>
	/// Routes a real change through OnGuildId, which loads or clears the current guild for the self
	/// side.
	/// </summary>
	internal void SetGuildId(int gid)
	{
		if (gid != guildId)
		{
			OnGuildId(gid, false);
		}
	}

	internal bool GetActiveState()
	{
		return activeState;
	}

	/// <summary>
	/// The event fires before the store. Listeners must take the new value from the boxed sender,
	/// because GetActiveState still returns the old one inside the handler.
	/// </summary>
	internal void SetActiveState(bool value)
	{
		if (activeState != value && activeStateChanged != null)
		{
			activeStateChanged(value, null);
		}
		activeState = value;
	}

	/// <summary>
	/// Money two without its bonus part. With moneyTwo 70 and moneyTwoOnly 20 this gives 50.
	/// </summary>
	internal int GetMoneyTwoBase()
	{
		return GetMoneyTwo() - GetMoneyTwoOnly();
	}

	/// <summary>
	/// The level is kept as the point count of m_Skils; there is no separate level field.
	/// </summary>
	internal int GetLevel()
	{
		return m_Skils.GetPoints();
	}

	/// <summary>
	/// Nothing happens unless the level really changes. For a loaded self character, levelUp fires
	/// before m_Skils is updated, so GetLevel inside a levelUp handler still returns the old level.
	/// levelSet and levelChanged fire after the update.
	/// </summary>
	internal void SetSkillsLevel(int value)
	{
		if (m_Skils.GetPoints() != value)
		{
			if (isLoaded && side == EPoliticalSide.self)
			{
				// The analytics label pads the level to two digits, so level 5 is sent as "05".
				GoogleAnalytics.Instance.TrackEvent("User", "LeveUp", value.ToString().PadLeft(2, '0'), 0);
				if (levelUp != null)
				{
					levelUp(value);
				}
				// Starts a chain: prices, then current items, then the mansion index, then
				// merchant items. Each request is queued from the previous one's callback, so they
				// run one after another.
				ServerHandler.QueuePacket(new PricesPacket(), OnPricesLoaded);
			}
			m_Skils.SetPoints(value);
			if (levelSet != null)
			{
				levelSet(value);
			}
			if (levelChanged != null)
			{
				levelChanged(value, null);
			}
		}
	}

	internal void LoadItems(ArrayList list, EventHandler ev)
	{
		bag.LoadUserItems(list, ev);
	}

	/// <summary>
	/// A null cost is ignored and short arrays apply only the parts they have. Both index 1 and
	/// index 2 are booked on money two: adding {10, 5, 3} gives gold +10 and money two +8.
	/// Operations other than add and substract change nothing.
	/// </summary>
	internal void ApplyCost(int[] cost, AmountOperation over_action)
	{
		if (cost == null)
		{
			return;
		}
		switch (over_action)
		{
		case AmountOperation.add:
			if (cost.Length > 0)
			{
				SetMoneyOne(GetMoneyOne() + cost[0]);
			}
			if (cost.Length > 1)
			{
				SetMoneyTwo(GetMoneyTwo() + cost[1]);
			}
			if (cost.Length > 2)
			{
				SetMoneyTwo(GetMoneyTwo() + cost[2]);
			}
			break;
		case AmountOperation.substract:
			if (cost.Length > 0)
			{
				SetMoneyOne(GetMoneyOne() - cost[0]);
			}
			if (cost.Length > 1)
			{
				SetMoneyTwo(GetMoneyTwo() - cost[1]);
			}
			if (cost.Length > 2)
			{
				SetMoneyTwo(GetMoneyTwo() - cost[2]);
			}
			break;
		}
	}

	/// <summary>
	/// The wrong-screens table blocks a screen first unless World.IgnoreScreenRestrictions is set.
	/// Each screen then checks its own requirement. with_show only decides whether a refusal also
	/// opens a dialog; game_shell refuses without one.
	/// </summary>
	internal bool CanOpenScreen(EScreenID id, bool with_show)
	{
		if (this == null)
		{
			return false;
		}
		if (GameSettings.m_WrongScreens.ContainsKey(id) && !World.IgnoreScreenRestrictions)
		{
			if (with_show)
			{
				DialogManager.ShowDialogWindowNGUI(76);
			}
			return false;
		}
		switch (id)
		{
		case EScreenID.game_fortune:
		{
			// The wheel opens once 24 hours have passed since the last play, read from World's
			// current character rather than this instance. A last play at 10:00 and a server time
			// of 09:00 the next day is 23 hours and refuses; 10:00 passes.
			DateTime serverTime = Utility.GetDateTimeFromUnixTime((uint)World.GetServerTime());
			DateTime lastPlayTime = Utility.GetDateTimeFromUnixTime((uint)World.GetCharacter().wheel_last_play_time);
			return (serverTime - lastPlayTime).TotalHours >= 24.0;
		}
		case EScreenID.cave:
			return true;
		case EScreenID.alchemy:
			if (GetLevel() < 7)
			{
				if (with_show)
				{
					DialogManager.ShowDialogWindowNGUI(202);
				}
				return false;
			}
			return true;
		case EScreenID.slot_mashine:
			if (GetLevel() < 2)
			{
				if (with_show)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					// The level value carries a colour tag so the dialog shows it highlighted.
					dictionary.Add("level", "[fea388]2[-]");
					DialogManager.ShowDialogWindowNGUI(new WrapWndParams
					{
						NoticeId = "ib_notice",
						Caption = Locale.GetText(1412),
						text = Locale.GetText(1413),
						sound = EDialogSound.ui_negative,
						WindowId = 147,
						Extras = dictionary
					});
				}
				return false;
			}
			return true;
		case EScreenID.market:
			if (GetLevel() < GameSettings.market_min_level)
			{
				if (with_show)
				{
					DialogManager.ShowDialogWindowNGUI(248, null);
				}
				return false;
			}
			return true;
		case EScreenID.tournament_archery:
			if (GetLevel() < GameSettings.archer_min_level)
			{
				if (with_show)
				{
					DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1955)
					{
						NoticeId = "ib_fairboy",
						Caption = Locale.GetText(1954),
						text = Locale.GetText(1955),
						sound = EDialogSound.ui_pop_up,
						Buttons = new ArrayList
						{
							EButton.Back
						}
					});
				}
				return false;
			}
			return true;
		case EScreenID.game_shell:
			if (GetLevel() < 6)
			{
				return false;
			}
			return true;
		case EScreenID.shroomsmine:
			if (GetLevel() < 5)
			{
				if (with_show)
				{
					DialogManager.ShowDialogWindowNGUI(132);
				}
				return false;
			}
			return true;
		case EScreenID.golden_mine:
			if (GetLevel() < BuildingConfig.GetMinLevel(EBuildings.golden_mine))
			{
				if (with_show)
				{
					DialogManager.ShowDialogWindowNGUI(133, null);
				}
				return false;
			}
			return true;
		case EScreenID.oracul:
			// Needs an opponent already chosen by OraculHandler and no quest, guard, cave or
			// dragon-screen timer running on the current character.
			return OraculHandler.opponent != null && !World.GetCharacter().HasActiveTimer();
		default:
			return true;
		}
	}

	/// <summary>
	/// First link of the level-up reload chain started in SetSkillsLevel.
	/// </summary>
	private void OnPricesLoaded(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		ServerHandler.QueuePacket(new CurrentItemsPacket(), OnCurrentItemsLoaded);
	}

	private void OnCurrentItemsLoaded(object sender, EventArgs e)
	{
		ServerHandler.QueuePacket(new MansionIndexPacket(), OnMansionIndexLoaded);
	}

	private void OnMansionIndexLoaded(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		ServerHandler.QueuePacket(new MerchantItemsPacket(), Merchant.OnItemListReceived);
	}

	/// <summary>
	/// Returns the player name; GetName, GetCharName and curUserName forward here.
	/// </summary>
	internal string GetLocale()
	{
		return playerName;
	}

	/// <summary>
	/// Sets the player name and raises nameChanged only on a change.
	/// </summary>
	internal void SetLocale(string value)
	{
		if (playerName != value)
		{
			playerName = value;
			if (nameChanged != null)
			{
				nameChanged(playerName);
			}
		}
	}

	internal int GetMoneyOne()
	{
		return moneyOne;
	}

	/// <summary>
	/// Listeners get the previous amount and the delta: going from 100 to 150 sends (100, 50).
	/// moneyChanged follows.
	/// </summary>
	internal void SetMoneyOne(int value)
	{
		if (moneyOne != value)
		{
			int delta = value - moneyOne;
			int previous = moneyOne;
			moneyOne = value;
			if (moneyOneChanged != null)
			{
				moneyOneChanged(previous, delta);
			}
			NotifyMoneyChanged();
		}
	}

	internal int GetMailCount()
	{
		return mailCount;
	}

	/// <summary>
	/// The message badge is shown for a count above zero and hidden for zero or below.
	/// </summary>
	internal void SetMailCount(int value)
	{
		if (mailCount != value)
		{
			mailCount = value;
			if (mailCountChanged != null)
			{
				mailCountChanged(mailCount, null);
			}
			if (mailCount > 0)
			{
				World.GetNotificationCenter().ShowBadge(ENotificationType.message);
			}
			else
			{
				World.GetNotificationCenter().HideBadge(ENotificationType.message);
			}
		}
	}

	/// <summary>
	/// count_g is a per-unit cost that is multiplied by 8 here. With count_g 10, gold 200 and 50
	/// percent, the rest is 200 - 80 = 120, 60 is saved, and the text is "80 + 60". When gold does
	/// not exceed 80, the whole gold amount is shown with "+ 0".
	/// </summary>
	internal static string GetTowerSavingsText(int count_g, long saves_money1_percent)
	{
		long count = count_g;
		long rest = World.GetCharacter().GetMoneyOne() - count * 8;
		if (rest <= 0)
		{
			return "[e9b93d]" + World.GetCharacter().GetMoneyOne() + " +  0[-]";
		}
		long saved = rest * saves_money1_percent / 100;
		return "[e9b93d]" + count_g * 8 + " + " + saved + "[-]";
	}

	/// <summary>
	/// Builds the info lines for one building from its level. Tower levels index the tower arrays;
	/// other buildings read their level data from BuildingConfig. Unknown keys give an empty list.
	/// </summary>
	private List<string> GetBuildingLines(KeyValuePair<string, int> kv)
	{
		List<string> list = new List<string>();
		int value = kv.Value;
		switch (kv.Key)
		{
		case "tower":
			list.Add("[feb7b5]" + towerValues[value] + "[-] " + Locale.GetText(894));
			list.Add("[feb7b5]" + towerBagSizes[value] + "[-] " + Locale.GetText(895));
			break;
		case "road":
		{
			Dictionary<string, string> roadData = BuildingConfig.GetLevelData(EBuildings.road, value);
			list.Add("[feb7b5]" + roadData["additional_gold_percent"] + "% [-]" + Locale.GetText(1141));
			list.Add("[feb7b5]" + roadData["chance_to_disable_opponent_wall_percent"] + "% [-]" + Locale.GetText(1142));
			break;
		}
		case "gold_treasury":
		{
			Dictionary<string, string> treasuryData = BuildingConfig.GetLevelData(EBuildings.gold_treasury, value);
			GuardRewardPrice rewardPrice = (GuardRewardPrice)PriceRegistry.GetPrice(GameConfigKey.guard_reward_per_unit);
			// Level 1 shows the guard reward for 8 units. Level 2 passes the unit cost on, because
			// GetTowerSavingsText does the multiplying by 8 itself.
			int reward = rewardPrice.cost * 8;
			if (kv.Value == 1)
			{
				string smallText = Locale.GetText(1137);
				smallText = smallText.Replace("&count_g", reward.ToString());
				list.Add(smallText);
			}
			else if (kv.Value == 2)
			{
				string largeText = Locale.GetText(1138);
				string savings = GetTowerSavingsText(rewardPrice.cost, long.Parse(treasuryData["saves_money1_percent"]));
				largeText = largeText.Replace("&count_g", savings);
				list.Add(largeText);
			}
			break;
		}
		case "golden_mine":
			// Below the golden mine's minimum level no line is added. A level entry without
			// money_per_hour shows 0.
			if (GetLevel() >= BuildingConfig.GetMinLevel(EBuildings.golden_mine))
			{
				Dictionary<string, string> mineData = BuildingConfig.GetLevelData(EBuildings.golden_mine, value);
				if (mineData != null)
				{
					string moneyPerHour = "0";
					if (mineData.ContainsKey("money_per_hour"))
					{
						moneyPerHour = mineData["money_per_hour"];
					}
					list.Add("[e9b93d]" + moneyPerHour + " [-]" + Locale.GetText(1148));
				}
			}
			break;
		case "landscape":
		{
			Dictionary<string, string> landscapeData = BuildingConfig.GetLevelData(EBuildings.landscape, value);
			list.Add("[feb7b5]" + landscapeData["chance_to_avoid_battle_percent"] + "% [-]" + Locale.GetText(900));
			list.Add("[feb7b5]" + landscapeData["chance_to_disable_road_percent"] + "% [-]" + Locale.GetText(899));
			break;
		}
		case "shrooms_treasury":
		{
			Dictionary<string, string> shroomsData = BuildingConfig.GetLevelData(EBuildings.shrooms_treasury, value);
			if (kv.Value == 1)
			{
				string smallText = Locale.GetText(1139);
				int saved = int.Parse(shroomsData["saves_money2"]);
				// With 100 protected and a base of 60, the text shows 60, since everything is
				// covered. With a base of 250 it shows the 100 cap.
				int rest = GetMoneyTwoBase() - saved;
				if (rest <= 0)
				{
					smallText = smallText.Replace("&count_s", "[feb7b5]" + GetMoneyTwoBase() + "[-]");
				}
				else
				{
					smallText = smallText.Replace("&count_s", "[feb7b5]" + shroomsData["saves_money2"] + "[-]");
				}
				list.Add(smallText);
			}
			else if (kv.Value == 2)
			{
				string largeText = Locale.GetText(1140);
				// Level 2 protects the level-1 amount plus a percentage of the rest. With 100
				// protected at level 1, a base of 300 and 20 percent, extra is 200 * 20 / 100 = 40
				// and the text is "100 + 40".
				Dictionary<string, string> firstLevelData = BuildingConfig.GetLevelData(EBuildings.shrooms_treasury, 1);
				int baseSaved = int.Parse(firstLevelData["saves_money2"]);
				int rest = GetMoneyTwoBase() - baseSaved;
				if (rest <= 0)
				{
					largeText = largeText.Replace("&count_s", "[dc66c2]" + GetMoneyTwoBase() + "[-]");
				}
				else
				{
					long extra = rest * long.Parse(shroomsData["saves_money2_percent"]) / 100;
					largeText = largeText.Replace("&count_s", "[dc66c2]" + baseSaved + " + " + extra + "[-]");
				}
				list.Add(largeText);
			}
			break;
		}
		case "stable":
		{
			Dictionary<string, string> stableData = BuildingConfig.GetLevelData(EBuildings.stable, value);
			list.Add(Locale.GetText(896) + " [feb7b5]" + stableData["quest_acceleration_percent"] + "% [-]");
			break;
		}
		case "wall":
		{
			Dictionary<string, string> wallData = BuildingConfig.GetLevelData(EBuildings.wall, value);
			string defence = wallData["defence"];
			string defencePercent = wallData["defence_percent"];
			// A defence of 50 with 10 percent reads "50 + 10%"; a percent of exactly "0" leaves
			// the plain number.
			if (defencePercent != "0")
			{
				defence = defence + " + " + defencePercent + "%";
			}
			list.Add("[feb7b5]" + defence + " [-]" + Locale.GetText(891));
			break;
		}
		}
		return list;
	}

	/// <summary>
	/// Adds boost item bonuses into the caller's dictionary. Flat-bonus items add their skill
	/// values directly. Other boost items compound a percentage on top of what is already collected
	/// for that skill plus the base skill level.
	/// </summary>
	internal void CollectBoostSkills(ShopFilter state, ref Dictionary<SkillID, int> skills_data)
	{
		List<Item> list = bag.GetBoostItems();
		foreach (Item item in list)
		{
			if (item.placeHolder != EPlaceHolder.boost)
			{
				continue;
			}
			if (Inventory.IsFlatBonusItem(item.key))
			{
				foreach (KeyValuePair<SkillID, int> skill in item.skillLevels)
				{
					// The level entry and skill id 0 are not skills to total.
					if (skill.Key == SkillID.level || (int)skill.Key == 0)
					{
						continue;
					}
					if (!skills_data.ContainsKey(skill.Key))
					{
						skills_data.Add(skill.Key, skill.Value);
					}
					else
					{
						skills_data[skill.Key] += skill.Value;
					}
				}
				continue;
			}
			foreach (KeyValuePair<SkillID, int> percent in item.skillBonusPercents)
			{
				int skillLevel = m_Skils.GetSkillLevel(percent.Key);
				int current = 0;
				if (skills_data.ContainsKey(percent.Key))
				{
					current = skills_data[percent.Key];
				}
				int val = 0;
				// With base skill 40 and a 10 percent boost, the first item gives (int)(40 * 10 /
				// 100f) = 4. A second 10 percent boost gives 4 + (int)((4 + 40) * 10 / 100f) = 8.
				if (current == 0)
				{
					val = (int)(skillLevel * percent.Value / 100f);
				}
				else
				{
					val = current + (int)((current + skillLevel) * percent.Value / 100f);
				}
				if (skills_data.ContainsKey(percent.Key))
				{
					skills_data[percent.Key] = val;
				}
				else
				{
					skills_data.Add(percent.Key, val);
				}
			}
		}
	}

	/// <summary>
	/// Row i of the tower cost table describes tower level i. int.Parse throws on a non-numeric
	/// cell. When no table exists, the arrays keep their previous contents.
	/// </summary>
	internal void LoadTowerTable()
	{
		TableManager.TableData costData = TableManager.GetCostData(EBuildings.tower);
		if (costData == null)
		{
			return;
		}
		towerValues = new int[costData.Table.Count];
		towerBagSizes = new int[costData.Table.Count];
		for (int i = 0; i < costData.Table.Count; i++)
		{
			towerValues[i] = int.Parse(costData.Table[i][2]);
			towerBagSizes[i] = int.Parse(costData.Table[i][1]);
		}
	}

	/// <summary>
	/// The cast throws if data is not a string-keyed dictionary; listeners are told with null
	/// arguments.
	/// </summary>
	internal void SetItemsFromServer(object data)
	{
		serverVars = (Dictionary<string, object>)data;
		if (serverVarsChanged != null)
		{
			serverVarsChanged(null, null);
		}
	}

	/// <summary>
	/// The treasury aggregate, cage, rock, village and the three guild buildings get no column. The
	/// golden mine appears only from its minimum level.
	/// </summary>
	internal List<ColumnInfo> GetInfoColumns()
	{
		List<ColumnInfo> list = new List<ColumnInfo>();
		foreach (KeyValuePair<string, int> item in buildings)
		{
			if (item.Key == "treasury" || item.Key == "cage" || item.Key == "rock" || item.Key == "village")
			{
				continue;
			}
			if (item.Key == "guild_barracks" || item.Key == "guild_wall" || item.Key == "guild_fortress")
			{
				continue;
			}
			if (item.Key == "golden_mine" && GetLevel() < BuildingConfig.GetMinLevel(EBuildings.golden_mine))
			{
				continue;
			}
			ColumnInfo column = new ColumnInfo();
			column.Title = World.GetScreenLocationName(item.Key) + " [i:i_level] " + item.Value;
			column.Columns = GetBuildingLines(item);
			list.Add(column);
		}
		// Items follow in this order: equipped items, boosts, then the single discount item. The
		// discount may be null, which the loop skips.
		List<Item> items = GetBagItems();
		items.AddRange(bag.GetBoostItems());
		items.Add(bag.GetDiscountItem());
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				// Plain potions are left out; only magic ones get a column.
				if (items[i].placeHolder == EPlaceHolder.potions && !items[i].IsMagic())
				{
					continue;
				}
				list.Add(items[i].BuildInfo());
			}
		}
		return list;
	}

	/// <summary>
	/// exists is always set to true; the markup is the columns' markup between fixed opening and
	/// closing tags.
	/// </summary>
	internal string GetInfoMarkup(out bool exists)
	{
		exists = true;
		List<ColumnInfo> list = GetInfoColumns();
		string text = "<s><v><p >";
		for (int i = 0; i < list.Count; i++)
		{
			text += list[i].ToMarkup();
		}
		text += "<f></v></s>";
		return text;
	}

	internal void ClearPending()
	{
	}

	internal List<Item> GetItemsList()
	{
		return bag.GetTakenOffItems();
	}

	internal void SetItemsList(List<Item> items)
	{
		bag.RemoveDuplicateHeroItems(items);
	}

	/// <summary>
	/// Sends the taken-off items only when there are any.
	/// </summary>
	internal void SendItemsToServer()
	{
		List<Item> list = GetItemsList();
		if (list.Count != 0)
		{
			Packet packet = new ShopTakeOffPacket(list);
			ServerHandler.QueuePacket(packet, null);
		}
	}

	/// <summary>
	/// Only the required-level state yields text; every other state gives an empty string.
	/// </summary>
	internal static string GetEquipStateText(EEquipState st, Item it)
	{
		switch (st)
		{
		default:
			return string.Empty;
		case EEquipState.req_level:
			return "[feb7b5]" + it.requiredLevel + " [feb7b5]" + Locale.GetText(1226);
		}
	}

	/// <summary>
	/// The single | operators evaluate every IsRunning call. A running dragon timer counts only
	/// while the dragon screen is shown.
	/// </summary>
	internal bool HasActiveTimer()
	{
		return World.Instance.TimerService.IsRunning(ETimer.quest_timer) | World.Instance.TimerService.IsRunning(ETimer.guard_timer) | (World.Instance.TimerService.IsRunning(ETimer.dragon_timer) && World.GetCurrentScreen() == EScreenID.game_dragon) | World.Instance.TimerService.IsRunning(ETimer.shrooms_cave_timer);
	}

	/// <summary>
	/// Later checks overwrite earlier ones, so the shrooms cave text wins over guard, and guard
	/// over quest. With no timer running, text id 0 is looked up.
	/// </summary>
	internal string GetTimerText()
	{
		int textId = 0;
		if (World.Instance.TimerService.IsRunning(ETimer.quest_timer))
		{
			textId = 935;
		}
		if (World.Instance.TimerService.IsRunning(ETimer.guard_timer))
		{
			textId = 936;
		}
		if (World.Instance.TimerService.IsRunning(ETimer.shrooms_cave_timer))
		{
			textId = 934;
		}
		return Locale.GetText(textId);
	}

	internal string GetTimerName()
	{
		return World.Instance.TimerService.GetActiveTimerName();
	}

	/// <summary>
	/// True while the building's level is under BuildingConfig's maximum for it.
	/// </summary>
	internal bool IsBuildingBelowMax(EBuildings bld)
	{
		return GetBuildingIndex(bld) < BuildingConfig.GetMaxLevel(bld);
	}

	internal string GetNoText()
	{
		return "<No>";
	}

	internal int GetDefaultValue()
	{
		return 0;
	}

	/// <summary>
	/// Only the non-null equip slots, so the count is the number of items actually worn.
	/// </summary>
	internal List<Item> GetBagItems()
	{
		List<Item> list = new List<Item>();
		foreach (Item item in bag.EquipSlots)
		{
			if (item != null)
			{
				list.Add(item);
			}
		}
		return list;
	}

	internal bool CheckBagState()
	{
		return bag.IsFull();
	}

	/// <summary>
	/// Unlike GetBagItems, empty equip slots are kept as null entries, so callers must skip nulls.
	/// </summary>
	internal List<Item> GetAllItems()
	{
		List<Item> list = new List<Item>();
		list.AddRange(bag.EquipSlots);
		List<Item> collection = GetItemBag().GetBoostItems();
		list.InsertRange(list.Count, collection);
		return list;
	}

	internal void UseItems(EventHandler OnUseItems)
	{
		List<Item> m_TempArrUsed = bag.GetUsedItems();
		SendUsedItems(OnUseItems, m_TempArrUsed);
	}

	/// <summary>
	/// With no used items, the callback still runs at once with null arguments and no packet is
	/// sent, so the caller's continuation runs on either path.
	/// </summary>
	internal void SendUsedItems(EventHandler OnUseItems, List<Item> m_TempArrUsed)
	{
		if (m_TempArrUsed == null || m_TempArrUsed.Count == 0)
		{
			if (OnUseItems != null)
			{
				OnUseItems(null, null);
			}
			return;
		}
		Packet packet = new UseItemsPacket(m_TempArrUsed);
		ServerHandler.QueuePacket(packet, OnUseItems);
	}

	/// <summary>
	/// Holds a World lock and spinner while the bag is emptied and rebuilt. tbl must contain
	/// user_items, because the indexer throws on a missing key.
	/// </summary>
	internal void ApplyItemsFromServer(Dictionary<string, object> tbl)
	{
		World.AddLock("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetSpinner("LOCK_OnItemsFromServer", true);
		if (bag == null)
		{
			CreateBag();
		}
		bag.Clear();
		ArrayList arrayList = (ArrayList)tbl["user_items"];
		SetItemsFromList(arrayList);
		if (itemsChanged != null)
		{
			itemsChanged(null, null);
		}
		World.RemoveLock("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetSpinner("LOCK_OnItemsFromServer", false);
	}

	/// <summary>
	/// Sends each server item to its place. Hero items go to boosts, potions, gifts, discounts or
	/// their equip slot; any other item goes to the first free bag slot out of 30. Afterwards the
	/// boost bonus skills are rebuilt from the items now held.
	/// </summary>
	internal void SetItemsFromList(ArrayList lst)
	{
		bool hasBoosts = false;
		if (lst != null)
		{
			for (int i = 0; i < lst.Count; i++)
			{
				Dictionary<string, object> dictionary = (Dictionary<string, object>)lst[i];
				Dictionary<string, object> data = (Dictionary<string, object>)dictionary["user_item"];
				Item item = Item.FromJson(data);
				int index = -1;
				ItemContainer from_place = ItemContainer.invalid;
				if (item.PrimaryHolders() == ItemHolders.hero)
				{
					if (item.placeHolder == EPlaceHolder.boost)
					{
						hasBoosts = true;
						bag.AddBoost(item, false);
					}
					else if (item.placeHolder == EPlaceHolder.potions)
					{
						bag.AddPotion(item);
					}
					else if (item.isGift)
					{
						bag.AddGift(item);
					}
					else if (item.placeHolder == EPlaceHolder.discounts)
					{
						bag.AddDiscount(item);
					}
					else
					{
						from_place = ItemContainer.equip;
						// Equip slots are the place holder value minus one, so place holder 3
						// lands in slot 2.
						index = (int)(item.placeHolder - 1);
						bag.SetItemAt(item, from_place, index);
					}
				}
				else
				{
					from_place = ItemContainer.bag;
					index = bag.FindFreeSlot(30, item);
					bag.SetItemAt(item, from_place, index);
				}
			}
			// A fresh HeroSkills makes the totals reflect only the items just loaded.
			// AddBoostBonus raises boostChanged for each boost skill it adds.
			m_BoostBonusSkills = new HeroSkills();
			List<Item> list = GetAllItems();
			foreach (Item item2 in list)
			{
				if (item2 == null)
				{
					continue;
				}
				foreach (KeyValuePair<SkillID, int> skill in item2.skillLevels)
				{
					if (item2.placeHolder == EPlaceHolder.boost && skill.Key != SkillID.level)
					{
						AddBoostBonus(skill.Key, skill.Value);
					}
				}
			}
		}
		// Boosts are sorted only when at least one was added.
		if (hasBoosts)
		{
			bag.SortBoosts();
		}
		if (itemsChanged != null)
		{
			itemsChanged(null, null);
		}
	}

	/// <summary>
	/// Items are applied before the user table, so level and skill listeners already see the new
	/// bag. The caller's callback runs next, and the chat flag is closed last.
	/// </summary>
	internal void ApplyServerData(Dictionary<string, object> tbl, EventHandler evnt, bool from_vars)
	{
		m_BoostBonusSkills = new HeroSkills();
		ApplyItemsFromServer(tbl);
		if (tbl.ContainsKey("current_user"))
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)tbl["current_user"];
			ApplyTable((Dictionary<string, object>)dictionary["user"], from_vars);
		}
		if (evnt != null)
		{
			evnt(null, null);
		}
		SetIsChatOpen(false);
	}

	/// <summary>
	/// Hero and merchant holders have a fixed 30 slots, the bag follows the tower level, and any
	/// other holder gives -1.
	/// </summary>
	internal int GetHolderCapacity(ItemHolders fltr)
	{
		switch (fltr)
		{
		case ItemHolders.hero:
			return 30;
		case ItemHolders.merchant:
			return 30;
		case ItemHolders.bag:
			return GetBagCapacity();
		default:
			return -1;
		}
	}

	private bool IsNotPotion(EPlaceHolder hl)
	{
		if (hl == EPlaceHolder.potions)
		{
			return false;
		}
		return true;
	}

	internal void AddItemHolderEvent(EventHandler e, InventoryChange tp)
	{
		bag.AddChangeListener(e, tp);
	}

	internal void RemoveItemHolderEvent(EventHandler e, InventoryChange tp)
	{
		bag.RemoveChangeListener(e, tp);
	}

	/// <summary>
	/// Heals by the item's flat amount. A non-zero percent then sets life to that share of the
	/// maximum instead of adding to it: with a maximum of 200 and 50 percent, life becomes 100
	/// whatever it was before. The result is capped at the maximum, and each SetLife call passes
	/// through lifeFilter.
	/// </summary>
	internal void UsePotion(Item it)
	{
		if (it.placeHolder == EPlaceHolder.potions)
		{
			SetLife(GetLife() + it.reduceHealth);
			if (it.reducePercentHealth != 0)
			{
				SetLife((int)((float)it.reducePercentHealth * (float)GetItemChance() / 100f));
			}
			if (GetLife() > GetItemChance())
			{
				SetLife(GetItemChance());
			}
			World.PlayFx("ui_drink");
		}
	}

	/// <summary>
	/// Only the local player outside the tutorial refreshes friends.
	/// </summary>
	internal void UpdateFriends(EventHandler callback)
	{
		if (side == EPoliticalSide.self && friends != null && !isInTutorial)
		{
			friends.UpdateFriends(callback);
		}
	}

	/// <summary>
	/// Runs when the bag reports an equip change. The item in the event args is taken off: with a
	/// bag attack bonus of 12 and a removed boost giving 5, the boost attack bonus becomes 7. The
	/// sender item is added once, using hasTimer as the marker that it was already counted. e must
	/// be ItemEventArgs, or the cast throws.
	/// </summary>
	private void OnEquipChanged(object sender, EventArgs e)
	{
		Item item = (Item)sender;
		ItemEventArgs itemArgs = (ItemEventArgs)e;
		if (itemArgs != null && itemArgs.m_Item != null)
		{
			foreach (KeyValuePair<SkillID, int> skill in itemArgs.m_Item.skillLevels)
			{
				if (skill.Value != 0)
				{
					int current = GetSkillFromBag(skill.Key);
					int value = current - skill.Value;
					if (itemArgs.m_Item.placeHolder == EPlaceHolder.boost)
					{
						SetBoostBonus(skill.Key, value);
					}
				}
			}
		}
		if (item != null && !item.hasTimer)
		{
			item.hasTimer = true;
			foreach (KeyValuePair<SkillID, int> skill2 in item.skillLevels)
			{
				if (skill2.Value != 0)
				{
					int current2 = GetSkillFromBag(skill2.Key);
					int value2 = current2 + skill2.Value;
					if (item.placeHolder == EPlaceHolder.boost)
					{
						SetBoostBonus(skill2.Key, value2);
					}
				}
			}
		}
	}

	internal bool IsBlocked()
	{
		return false;
	}

	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, so race is 1 to 3, gender 1 or 2, and
	/// body and head run up to the catalog counts minus one. The per-field events are held back,
	/// and one appearanceChanged fires at the end.
	/// </summary>
	internal void RandomizeAppearance()
	{
		isRandomizing = true;
		int bodyCount = appearanceCatalog.GetBodyCount();
		int headCount = appearanceCatalog.GetHeadCount();
		int randomValue = UnityEngine.Random.Range(1, 4);
		CurrRace = (ERace)randomValue;
		randomValue = UnityEngine.Random.Range(1, 3);
		CurrGender = (EGender)randomValue;
		SetBody(UnityEngine.Random.Range(0, bodyCount));
		SetHead(UnityEngine.Random.Range(0, headCount));
		isRandomizing = false;
		if (appearanceChanged != null)
		{
			appearanceChanged(null, null);
		}
	}

	/// <summary>
	/// Asks the server for a generated name unless the login provider is mgates. Otherwise eh is
	/// called at once, so eh must not be null on that path.
	/// </summary>
	internal void RequestInitialData(bool with_name, EventHandler eh)
	{
		RandomizeAppearance();
		if (with_name && LoginHandler.authData.GetCurrentProvider() != AuthProvider.mgates)
		{
			int levelsCount = 1;
			Packet packet = new GenerateNamePacket(CurrGender, levelsCount);
			ServerHandler.QueuePacket(packet, eh);
		}
		else
		{
			eh(null, null);
		}
	}

	internal int GetMoneyTwo()
	{
		return moneyTwo;
	}

	internal void SetMoneyTwo(int value)
	{
		if (moneyTwo != value)
		{
			int delta = value - moneyTwo;
			int previous = moneyTwo;
			moneyTwo = value;
			if (moneyTwoChanged != null)
			{
				moneyTwoChanged(previous, delta);
			}
			NotifyMoneyChanged();
		}
	}

	internal int GetMoneyTwoOnly()
	{
		return moneyTwoOnly;
	}

	/// <summary>
	/// The total in moneyTwo is not changed here, so listeners get the current moneyTwo with a
	/// delta of 0.
	/// </summary>
	internal void SetMoneyTwoOnly(int value)
	{
		if (moneyTwoOnly != value)
		{
			moneyTwoOnly = value;
			if (moneyTwoChanged != null)
			{
				moneyTwoChanged(moneyTwo, 0);
			}
			NotifyMoneyChanged();
		}
	}

	internal int GetMoneyThree()
	{
		return moneyThree;
	}

	/// <summary>
	/// The comparison uses the unclamped value. Setting -5 while 0 is stored keeps 0 but still
	/// fires. Both listener arguments are the new amount.
	/// </summary>
	internal void SetMoneyThree(int value)
	{
		if (moneyThree != value)
		{
			moneyThree = value;
			if (moneyThree < 0)
			{
				moneyThree = 0;
			}
			if (moneyThreeChanged != null)
			{
				moneyThreeChanged(moneyThree, moneyThree);
			}
			NotifyMoneyChanged();
		}
	}

	internal int GetEnergy()
	{
		return energy;
	}

	/// <summary>
	/// Listeners get the new energy with maxEnergy as the maximum.
	/// </summary>
	internal void SetEnergy(int value)
	{
		if (energy != value)
		{
			energy = value;
			if (energyChanged != null)
			{
				energyChanged(energy, maxEnergy);
			}
		}
	}

	internal int GetLife()
	{
		return life;
	}

	/// <summary>
	/// There is no equality check, so every call notifies. A value of -5 becomes 0. If a filter
	/// then rewrites 0 to -1, it is clamped back to 0 before storing.
	/// </summary>
	internal void SetLife(int value)
	{
		if (value < 0)
		{
			value = 0;
		}
		if (lifeFilter != null)
		{
			int filtered = value;
			lifeFilter(ref filtered);
			value = filtered;
			if (value < 0)
			{
				value = 0;
			}
		}
		life = value;
		if (lifeChanged != null)
		{
			lifeChanged(life, GetItemChance());
		}
	}

	internal int GetWallDefenceBonus()
	{
		return wallDefenceBonus;
	}

	/// <summary>
	/// Stores and notifies on every call, changed or not; this is the magic book count.
	/// </summary>
	internal void SetWallDefenceBonus(int value)
	{
		wallDefenceBonus = value;
		if (wallDefenceBonusChanged != null)
		{
			wallDefenceBonusChanged(wallDefenceBonus);
		}
	}

	/// <summary>
	/// appearanceChanged is raised only for the self side, while genderChanged is raised for either
	/// side. Both stay silent while isRandomizing is set.
	/// </summary>
	public EGender CurrGender
	{
		get
		{
			return gender;
		}

		set
		{
			gender = value;
			if (side == EPoliticalSide.self && appearanceChanged != null && !isRandomizing)
			{
				appearanceChanged(null, null);
			}
			if (genderChanged != null && !isRandomizing)
			{
				genderChanged(gender);
			}
		}
	}

	public ERace CurrRace
	{
		get
		{
			return race;
		}

		set
		{
			race = value;
			if (side == EPoliticalSide.self && appearanceChanged != null && !isRandomizing)
			{
				appearanceChanged(null, null);
			}
			if (raceChanged != null && !isRandomizing)
			{
				raceChanged(race);
			}
		}
	}

	/// <summary>
	/// Sets body, race and gender directly, with no per-field events and no isRandomizing check;
	/// the head is left as it was.
	/// </summary>
	internal void SetAppearance(int body, ERace race, EGender gender)
	{
		this.body = body;
		this.race = race;
		this.gender = gender;
		if (side == EPoliticalSide.self && appearanceChanged != null)
		{
			appearanceChanged(null, null);
		}
	}

	/// <summary>
	/// appearanceChanged goes out only for self, bodyChanged for any side, and neither during
	/// randomizing.
	/// </summary>
	internal void SetBody(int value)
	{
		body = value;
		if (side == EPoliticalSide.self && appearanceChanged != null && !isRandomizing)
		{
			appearanceChanged(null, null);
		}
		if (bodyChanged != null && !isRandomizing)
		{
			bodyChanged(value);
		}
	}

	internal int GetBody()
	{
		return body;
	}

	internal void SetHead(int value)
	{
		head = value;
		if (side == EPoliticalSide.self && appearanceChanged != null && !isRandomizing)
		{
			appearanceChanged(null, null);
		}
		if (headChanged != null && !isRandomizing)
		{
			headChanged(value);
		}
	}

	internal int GetHead()
	{
		return head;
	}

	/// <summary>
	/// For each building in the table, a missing level counts as 0 and the level is cast to byte.
	/// When a treasury is missing, its level is reset to 0. A present treasury must carry
	/// active_till, which is formatted for display. The static isInitialized flag is set at the
	/// end.
	/// </summary>
	internal void SetBuildingsInfo(Dictionary<string, object> tbl)
	{
		Dictionary<string, object> dictionary = null;
		int level = 0;
		if (tbl.ContainsKey("stable"))
		{
			dictionary = (Dictionary<string, object>)tbl["stable"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.stable, (byte)level);
		}
		if (tbl.ContainsKey("wall"))
		{
			dictionary = (Dictionary<string, object>)tbl["wall"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.wall, (byte)level);
		}
		if (tbl.ContainsKey("road"))
		{
			dictionary = (Dictionary<string, object>)tbl["road"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.road, (byte)level);
		}
		if (tbl.ContainsKey("landscape"))
		{
			dictionary = (Dictionary<string, object>)tbl["landscape"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.landscape, (byte)level);
		}
		if (tbl.ContainsKey("tower"))
		{
			dictionary = (Dictionary<string, object>)tbl["tower"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.tower, (byte)level);
		}
		if (tbl.ContainsKey("golden_mine"))
		{
			dictionary = (Dictionary<string, object>)tbl["golden_mine"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.golden_mine, (byte)level);
		}
		if (tbl.ContainsKey("shrooms_treasury"))
		{
			dictionary = (Dictionary<string, object>)tbl["shrooms_treasury"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.shrooms_treasury, (byte)level);
			shroomsTreasuryActiveTill = FormatDate((int)dictionary["active_till"]);
		}
		else
		{
			SetBuildingLevel(EBuildings.shrooms_treasury, 0);
		}
		if (tbl.ContainsKey("gold_treasury"))
		{
			dictionary = (Dictionary<string, object>)tbl["gold_treasury"];
			level = ((!dictionary.ContainsKey("level")) ? 0 : ((int)dictionary["level"]));
			SetBuildingLevel(EBuildings.gold_treasury, (byte)level);
			goldTreasuryActiveTill = FormatDate((int)dictionary["active_till"]);
		}
		else
		{
			SetBuildingLevel(EBuildings.gold_treasury, 0);
		}
		isInitialized = true;
	}

	/// <summary>
	/// The server's small and large treasury keys become the gold or shrooms treasury at level 1 or
	/// 2, and any active_till is formatted. For other keys a missing level means 0.
	/// </summary>
	internal void SetBuildingByKey(Dictionary<string, object> tbl)
	{
		string text = (string)tbl["key"];
		int level = 0;
		if (tbl.ContainsKey("level"))
		{
			level = (int)tbl["level"];
		}
		if (text == "shrooms_treasury" && tbl.ContainsKey("active_till"))
		{
			shroomsTreasuryActiveTill = FormatDate((int)tbl["active_till"]);
		}
		if (text == "gold_treasury" && tbl.ContainsKey("active_till"))
		{
			goldTreasuryActiveTill = FormatDate((int)tbl["active_till"]);
		}
		if (text == "small_treasury")
		{
			if (tbl.ContainsKey("active_till"))
			{
				goldTreasuryActiveTill = FormatDate((int)tbl["active_till"]);
			}
			text = EBuildings.gold_treasury.ToString();
			level = 1;
		}
		if (text == "large_treasury")
		{
			if (tbl.ContainsKey("active_till"))
			{
				goldTreasuryActiveTill = FormatDate((int)tbl["active_till"]);
			}
			text = EBuildings.gold_treasury.ToString();
			level = 2;
		}
		if (text == "small_shrooms_treasury")
		{
			if (tbl.ContainsKey("active_till"))
			{
				shroomsTreasuryActiveTill = FormatDate((int)tbl["active_till"]);
			}
			text = EBuildings.shrooms_treasury.ToString();
			level = 1;
		}
		if (text == "large_shrooms_treasury")
		{
			if (tbl.ContainsKey("active_till"))
			{
				shroomsTreasuryActiveTill = FormatDate((int)tbl["active_till"]);
			}
			text = EBuildings.shrooms_treasury.ToString();
			level = 2;
		}
		// A key that is not an EBuildings name leaves EBuildings.count, which SetBuildingLevel
		// then stores under that name.
		EBuildings eBuildings = EBuildings.count;
		try
		{
			eBuildings = (EBuildings)Enum.Parse(typeof(EBuildings), text);
		}
		catch (Exception)
		{
		}
		SetBuildingLevel(eBuildings, (byte)level);
	}

	/// <summary>
	/// Converts unix seconds to day.month.year text with two-digit day and month.
	/// </summary>
	internal static string FormatDate(int unix_sec)
	{
		return Utility.GetDateTimeFromUnixTime((uint)unix_sec).ToString("dd.MM.yyyy");
	}

	/// <summary>
	/// Only the first key of build_info is used. Its active_till is stored as the string the server
	/// sent, unlike SetBuildingByKey, which formats unix seconds.
	/// </summary>
	internal void SetTreasuryInfo(Dictionary<string, object> build_info)
	{
		if (build_info == null)
		{
			return;
		}
		string[] array = new string[build_info.Keys.Count];
		build_info.Keys.CopyTo(array, 0);
		if (array.Length > 0)
		{
			int lvl = (int)((Dictionary<string, object>)build_info[array[0]])["level"];
			EBuildings bld = EBuildings.count;
			try
			{
				bld = (EBuildings)Enum.Parse(typeof(EBuildings), array[0]);
			}
			catch (Exception)
			{
			}
			SetBuildingLevel(bld, (byte)lvl);
			if (array[0] == EBuildings.gold_treasury.ToString())
			{
				goldTreasuryActiveTill = (string)((Dictionary<string, object>)build_info[array[0]])["active_till"];
			}
			if (array[0] == EBuildings.shrooms_treasury.ToString())
			{
				shroomsTreasuryActiveTill = (string)((Dictionary<string, object>)build_info[array[0]])["active_till"];
			}
		}
	}

	internal void AddBuildingBonus(Dictionary<string, int> dic)
	{
		bag.RemovePotions(dic);
	}

	internal void RemoveBuildingBonus(Dictionary<string, int> dic)
	{
		bag.AddPotions(dic);
	}

	internal void RemoveItem(Item item)
	{
		bag.DeleteItem(item);
	}

	internal void ApplyUserWithCallback(ItemHolders fltr, ItemContainer from, int idx)
	{
		bag.RemoveItem(fltr, from, idx);
	}

	internal void MoveItemToHolder(Item it, ItemContainer to, int idx)
	{
		bag.SetItemAt(it, to, idx);
	}

	internal void UseItem(Item item)
	{
		bag.UseItem(item);
	}

	internal Item GetItemFromHolder(int idx, ItemContainer from)
	{
		return bag.GetItemAt(idx, from);
	}

	internal Inventory GetItemBag()
	{
		return bag;
	}

	/// <summary>
	/// Expects two entries. The first key of the first entry is a building level, and the first key
	/// of the second entry holds a user table, applied with from_vars false.
	/// </summary>
	internal void SetBuildingsList(ArrayList build_info)
	{
		if (build_info == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)build_info[0];
		string[] array = new string[dictionary.Keys.Count];
		dictionary.Keys.CopyTo(array, 0);
		if (array.Length > 0)
		{
			int lvl = (int)((Dictionary<string, object>)dictionary[array[0]])["level"];
			EBuildings bld = EBuildings.count;
			try
			{
				bld = (EBuildings)Enum.Parse(typeof(EBuildings), array[0]);
			}
			catch (Exception)
			{
			}
			SetBuildingLevel(bld, (byte)lvl);
		}
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)build_info[1];
		string[] array2 = new string[dictionary2.Keys.Count];
		dictionary2.Keys.CopyTo(array2, 0);
		ApplyTable((Dictionary<string, object>)dictionary2[array2[0]], false);
	}

	/// <summary>
	/// With NerdGPG in use, the level is also reported as an achievement percentage of the maximum:
	/// level 3 of 5 reports 60.
	/// </summary>
	internal void SetBuildingLevel(EBuildings bld, int lvl)
	{
		string text = bld.ToString();
		if (NerdGPG.Use)
		{
			NerdGPG.Instance().SetAchievementProgress(text, (int)(lvl * 100f / BuildingConfig.GetMaxLevel(bld)));
		}
		if (!buildings.ContainsKey(text))
		{
			buildings.Add(text, lvl);
		}
		else
		{
			buildings[text] = lvl;
		}
	}

	internal int GetBuildingIndex(EBuildings build)
	{
		return GetBuildingValue(build.ToString());
	}

	/// <summary>
	/// "treasury" is not stored itself; it answers with the higher of the shrooms and gold treasury
	/// levels. Any other unknown key is added with level 0, so the read changes the map.
	/// </summary>
	internal int GetBuildingValue(string build)
	{
		if (build == "treasury")
		{
			int shroomsLevel = buildings[EBuildings.shrooms_treasury.ToString()];
			int goldLevel = buildings[EBuildings.gold_treasury.ToString()];
			return Mathf.Max(shroomsLevel, goldLevel);
		}
		if (!buildings.ContainsKey(build))
		{
			buildings.Add(build, 0);
			return 0;
		}
		return buildings[build];
	}

	/// <summary>
	/// Both differences are taken against prevLevelExperience, which OnPrevLevelExperience sets.
	/// </summary>
	internal int GetLevelExperienceSpan()
	{
		// With prev 100 and next 250 the span is 150; an experience of 130 is 30 into the level.
		return nextLevelExperience - prevLevelExperience;
	}

	internal int GetExperienceInLevel()
	{
		return m_Skils.GetExperience() - prevLevelExperience;
	}

	internal int GetExperience()
	{
		return m_Skils.GetExperience();
	}

	internal int GetPartIndex(ETypePart part)
	{
		switch (part)
		{
		case ETypePart.Body:
			return GetBody();
		case ETypePart.Head:
			return GetHead();
		default:
			return 0;
		}
	}

	/// <summary>
	/// Returns the highest single skill level in m_Skils, not a sum.
	/// </summary>
	internal int GetSkillsBonusTotal()
	{
		return m_Skils.GetMaxSkillLevel();
	}

	/// <summary>
	/// Adds to the stored boost bonus and raises boostChanged with the new total.
	/// </summary>
	internal void AddBoostBonus(SkillID id, int val)
	{
		int total = m_BoostBonusSkills.GetSkillLevel(id);
		total += val;
		m_BoostBonusSkills.SetSkillLevel(id, total);
		if (boostChanged != null)
		{
			boostChanged(id, total);
		}
	}

	/// <summary>
	/// Overwrites the boost bonus and raises skillChanged, not boostChanged, so onSkillChangeCustom
	/// listeners hear it.
	/// </summary>
	internal void SetBoostBonus(SkillID id, int val)
	{
		m_BoostBonusSkills.SetSkillLevel(id, val);
		if (skillChanged != null)
		{
			skillChanged(id, val);
		}
	}

	internal void SetSkill(SkillID id, int val)
	{
		m_Skils.SetSkillLevel(id, val);
		if (skillChanged != null)
		{
			skillChanged(id, val);
		}
	}

	internal void SetExperience(int val)
	{
		m_Skils.SetExperience(val);
		if (experienceChanged != null)
		{
			experienceChanged(val, nextLevelExperience);
		}
	}

	internal int GetSkill(SkillID id)
	{
		return m_Skils.GetSkillLevel(id);
	}

	internal int GetSkillFromBag(SkillID id)
	{
		return bag.GetSkillBonus(id);
	}

	internal int GetBoostBonusSkill(SkillID id)
	{
		return m_BoostBonusSkills.GetSkillLevel(id);
	}

	/// <summary>
	/// Gives "+5" for 5, "-3" for -3 and an empty string for 0.
	/// </summary>
	internal string GetBoostSign(SkillID id)
	{
		int bonus = GetBoostBonusSkill(id);
		if (bonus == 0)
		{
			return string.Empty;
		}
		if (bonus > 0)
		{
			return "+" + bonus;
		}
		return "-" + Mathf.Abs(bonus);
	}

	internal string GetBoostText(SkillID id)
	{
		int bonus = m_BoostBonusSkills.GetSkillLevel(id);
		if (bonus == 0)
		{
			return string.Empty;
		}
		if (bonus > 0)
		{
			return "+" + bonus;
		}
		return "-" + Mathf.Abs(bonus);
	}

	/// <summary>
	/// Returns the upgrade cost m_Skils gives for that skill and level, not a stored level.
	/// </summary>
	internal int GetSkillLevel(SkillID id, int lvl)
	{
		return m_Skils.GetUpgradeCost(id, lvl);
	}

	private void InitBuildings()
	{
		// Enum values 13 to 20 inclusive, each set to level 0.
		for (int i = 13; i < 21; i++)
		{
			SetBuildingLevel((EBuildings)i, 0);
		}
	}

	/// <summary>
	/// Clears the static initialized flag and replaces the bag with a new empty one.
	/// </summary>
	internal void Awake()
	{
		isInitialized = false;
		CreateBag();
	}

	internal void CreateBag()
	{
		bag = new Inventory(30, this);
	}

	/// <summary>
	/// Any race without its own bar falls back to the elf bar.
	/// </summary>
	private string GetPowerBarName()
	{
		switch (race)
		{
		case ERace.orc:
			return "ProgressBarPowerOrc";
		case ERace.human:
			return "ProgressBarPowerHuman";
		case ERace.elf:
			return "ProgressBarPowerElf";
		default:
			return "ProgressBarPowerElf";
		}
	}

	/// <summary>
	/// For the self side, announces the current appearance and subscribes OnEquipChanged to equip
	/// changes in the bag.
	/// </summary>
	internal void Start()
	{
		if (side == EPoliticalSide.self)
		{
			NotifyAppearanceChanged();
		}
		switch (side)
		{
		case EPoliticalSide.self:
			bag.AddChangeListener(OnEquipChanged, InventoryChange.ContainsEquipChanged);
			break;
		case EPoliticalSide.opponent:
			break;
		}
	}

	internal void NotifyAppearanceChanged()
	{
		if (appearanceChanged != null)
		{
			appearanceChanged(null, null);
		}
	}

	internal void SetGenderValue(EGender _gender)
	{
		CurrGender = _gender;
	}

	internal void SetRaceValue(ERace _race)
	{
		CurrRace = _race;
	}

	/// <summary>
	/// Each key is a field of the user table. The handler receives the raw value and the from_vars
	/// flag. Note that max_life feeds the item chance (the life cap), active feeds SetActiveState,
	/// and magic_book feeds the wall defence bonus.
	/// </summary>
	private void RegisterValueHandlers()
	{
		RegisterValueHandler("level", OnLevel);
		RegisterValueHandler("health", OnHealth);
		RegisterValueHandler("luck", OnLuck);
		RegisterValueHandler("agility", OnAgility);
		RegisterValueHandler("defence", OnDefence);
		RegisterValueHandler("attack", OnAttack);
		RegisterValueHandler("money1", OnMoneyOne);
		RegisterValueHandler("experience", OnExperience);
		RegisterValueHandler("energy", OnEnergy);
		RegisterValueHandler("name", OnName);
		RegisterValueHandler("gender", OnGender);
		RegisterValueHandler("race", OnRace);
		RegisterValueHandler("body", OnBody);
		RegisterValueHandler("head", OnHead);
		RegisterValueHandler("id", OnId);
		RegisterValueHandler("life", OnLife);
		RegisterValueHandler("stable_level", OnStableLevel);
		RegisterValueHandler("cage_level", OnCageLevel);
		RegisterValueHandler("landscape_level", OnLandscapeLevel);
		RegisterValueHandler("shrooms_treasury_level", OnShroomsTreasuryLevel);
		RegisterValueHandler("tower_level", OnTowerLevel);
		RegisterValueHandler("golden_mine_level", OnGoldenMineLevel);
		RegisterValueHandler("road_level", OnRoadLevel);
		RegisterValueHandler("gold_treasury_level", OnGoldTreasuryLevel);
		RegisterValueHandler("wall_level", OnWallLevel);
		RegisterValueHandler("screen_id", OnScreenId);
		RegisterValueHandler("is_temp", OnIsTemp);
		RegisterValueHandler("next_level_experience", OnNextLevelExperience);
		RegisterValueHandler("prev_level_experience", OnPrevLevelExperience);
		RegisterValueHandler("new_message_count", OnNewMessageCount);
		RegisterValueHandler("max_life", OnMaxLife);
		RegisterValueHandler("locale", OnLocale);
		RegisterValueHandler("mail", OnMail);
		RegisterValueHandler("invite_code", OnInviteCode);
		RegisterValueHandler("guild_id", OnGuildId);
		RegisterValueHandler("active", SetActive);
		RegisterValueHandler("magic_book", OnMagicBook);
		RegisterValueHandler("fights", OnFights);
		RegisterValueHandler("max_fights", OnMaxFights);
		RegisterValueHandler("max_available_fights", OnMaxAvailableFights);
		RegisterValueHandler("is_online", OnIsOnline);
		RegisterValueHandler("item_chance", OnItemChance);
		RegisterValueHandler("moder", OnModerator);
	}

	private void AddValueHandler(string str, ObjectFlagHandler e)
	{
		valueHandlers.Add(str, e);
	}

	private void RegisterValueHandler(string str, ObjectFlagHandler e)
	{
		valueHandlers.Add(str, e);
	}

	/// <summary>
	/// Bodies run 0 to 4 and wrap: next after 4 is 0.
	/// </summary>
	internal void NextBody()
	{
		int nextBody = GetBody();
		nextBody++;
		if (nextBody > 4)
		{
			SetBody(0);
		}
		else
		{
			SetBody(nextBody);
		}
	}

	/// <summary>
	/// Previous before 0 wraps to 4.
	/// </summary>
	internal void PreviousBody()
	{
		int previousBody = GetBody();
		previousBody--;
		if (previousBody < 0)
		{
			SetBody(4);
		}
		else
		{
			SetBody(previousBody);
		}
	}

	/// <summary>
	/// Head cycling is kept by the head builder, not by this class's head field.
	/// </summary>
	internal void NextAppearance()
	{
		appearanceCatalog.NextHead();
	}

	internal void PreviousAppearance()
	{
		appearanceCatalog.PreviousHead();
	}

	private void SetValue(ref object val, string key, Dictionary<string, object> table)
	{
		if (!table.ContainsKey(key))
		{
			return;
		}
		string text = val.GetType().ToString();
		if (text != null)
		{
			if (valueTypeMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(4);
				dictionary.Add("int", 0);
				dictionary.Add("string", 1);
				dictionary.Add("EGender", 2);
				dictionary.Add("ERace", 3);
				valueTypeMap = dictionary;
			}
			int value;
			if (valueTypeMap.TryGetValue(text, out value))
			{
				switch (value)
				{
				case 0:
					val = Convert.ToInt32(table[key]);
					break;
				case 1:
					val = (string)table[key];
					break;
				case 2:
					val = (Convert.ToString(table[key]) != "f") ? EGender.male : EGender.female;
					break;
				case 3:
					val = (ERace)Convert.ToInt32(table[key]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Marks fields ready and replays the last parked table once, with the from_vars flag it came
	/// with, then drops it.
	/// </summary>
	internal void ApplyPendingData()
	{
		isFieldsReady = true;
		if (pendingTable != null)
		{
			ApplyTable(pendingTable, pendingFromVars);
			pendingTable = null;
		}
	}

	/// <summary>
	/// Static server callback for the local character, applied as vars, so keys absent from the
	/// table leave fields as they are. Items are applied only when the reply carries user_items.
	/// </summary>
	public static void OnPlayer(object sender, EventArgs e)
	{
		if (sender != null && sender is Dictionary<string, object>)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
			if (dictionary != null && dictionary.ContainsKey("user"))
			{
				Dictionary<string, object> tbl = (Dictionary<string, object>)dictionary["user"];
				World.Instance.Character.ApplyTable(tbl, true);
				if (dictionary.ContainsKey("user_items"))
				{
					World.Instance.Character.ApplyItemsFromServer(dictionary);
				}
			}
		}
	}

	internal void ApplyTable(Dictionary<string, object> table, bool from_vars)
	{
		// A null or empty table changes nothing; it is only logged when debug logging is on.
		if (table == null || table.Count == 0)
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("table.Count == 0");
			}
		}
		else if (HeroCreateHandler.IsCreateScreenOpen)
		{
			// While fields are not ready, the table is parked for ApplyPendingData and nothing
			// else runs.
			if (!isFieldsReady)
			{
				pendingTable = table;
				pendingFromVars = from_vars;
				return;
			}
			// Keys with a registered handler are applied first. The keys handled further down are
			// read directly from the table.
			foreach (KeyValuePair<string, object> item in table)
			{
				if (valueHandlers.ContainsKey(item.Key))
				{
					valueHandlers[item.Key](item.Value, from_vars);
				}
			}
			if (table.ContainsKey("item_key"))
			{
				itemTitle = (string)table["item_key"];
			}
			if (table.ContainsKey("item_title"))
			{
				string[] array = ((string)table["item_title"]).Split(';');
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] != string.Empty)
					{
						int titleId = int.Parse(array[i]);
						itemTitles.Add(titleId);
					}
				}
			}
			// Opponent copies stop here. They get stats, looks and buildings, but never touch
			// login, timers, money defaults or World state.
			if (side != EPoliticalSide.self)
			{
				return;
			}
			int timerStart = 0;
			int timerLength = 0;
			if (table.ContainsKey("resources_url"))
			{
				string szUrl = (string)table["resources_url"];
				// A resources_url starts a named coroutine that loads the locale from that link.
				World.Instance.StartNamedCoroutine("LoadLocaleByLink", szUrl);
			}
			if (table.ContainsKey("created_at"))
			{
				created_at = (int)table["created_at"];
			}
			if (table.ContainsKey("wheel_last_play_time"))
			{
				wheel_last_play_time = (int)table["wheel_last_play_time"];
			}
			if (table.ContainsKey("referer_id"))
			{
				referer_id = (int)table["referer_id"];
			}
			// Each login provider follows one rule: present key, set it; absent key in a vars
			// table, remove the provider; absent key otherwise, leave it.
			if (table.ContainsKey("auth_key"))
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("auth_key", (string)table["auth_key"]);
				LoginHandler.authData.SetParametrs(AuthProvider.guest, dictionary);
			}
			else if (from_vars)
			{
				LoginHandler.authData.RemoveProvider(AuthProvider.guest);
			}
			if (table.ContainsKey("facebook_token"))
			{
				Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
				dictionary2.Add("facebook_token", (string)table["facebook_token"]);
				if (!LoginHandler.authData.HasProvider(AuthProvider.fb))
				{
					EventHandler eventHandler = null;
					AuthSysInfo authSysInfo = new FacebookAuthInfo(eventHandler);
					LoginHandler.authData.AddProvider(AuthProvider.fb, authSysInfo);
				}
				LoginHandler.authData.SetParametrs(AuthProvider.fb, dictionary2);
				// Records that the user has a login method beyond a guest key.
				PlayerPrefs.SetInt("USER_KNOW_AUTH", 1);
			}
			else if (from_vars)
			{
				LoginHandler.authData.RemoveProvider(AuthProvider.fb);
			}
			if (table.ContainsKey("facebook_nick_name"))
			{
				facebook_nick_name = (string)table["facebook_nick_name"];
			}
			else if (from_vars)
			{
				facebook_nick_name = string.Empty;
			}
			if (table.ContainsKey("mail"))
			{
				mail = (string)table["mail"];
				if (from_vars && mail != string.Empty)
				{
					PlayerPrefs.SetInt("USER_KNOW_AUTH", 1);
				}
			}
			else if (from_vars)
			{
				mail = string.Empty;
			}
			if (table.ContainsKey("encrypted_password"))
			{
				encryptedPassword = (string)table["encrypted_password"];
			}
			else if (from_vars)
			{
				encryptedPassword = string.Empty;
			}
			if (from_vars)
			{
				// A mail provider needs both the mail and the encrypted password; with either
				// empty, it is removed.
				if (mail != string.Empty && encryptedPassword != string.Empty)
				{
					Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
					dictionary3.Add("mail", mail);
					dictionary3.Add("password", encryptedPassword);
					if (!LoginHandler.authData.HasProvider(AuthProvider.mail))
					{
						AuthSysInfo authSysInfo2 = AuthSysInfo.Get(AuthProvider.mail, new Dictionary<string, object>());
						authSysInfo2.SetParametrs(dictionary3);
						LoginHandler.authData.AddProvider(AuthProvider.mail, authSysInfo2);
					}
					else
					{
						LoginHandler.authData.SetParametrs(AuthProvider.mail, dictionary3);
					}
				}
				else
				{
					LoginHandler.authData.RemoveProvider(AuthProvider.mail);
				}
			}
			if (table.ContainsKey("request_num"))
			{
				// The first request number seen (while RequestMode is still 0) also becomes
				// RegisterPacket's default version.
				bool isFirstRequest = ServerHandler.RequestMode == 0;
				ServerHandler.RequestMode = (int)table["request_num"];
				if (isFirstRequest)
				{
					RegisterPacket.DefaultVersion = ServerHandler.RequestMode;
				}
			}
			if (table.ContainsKey("is_friendly"))
			{
				friendlyFlag = (bool)table["is_friendly"];
			}
			if (table.ContainsKey("in_tutorial"))
			{
				// The in_tutorial key drives isActive; a vars table without it sets isActive to
				// false.
				SetIsActive((bool)table["in_tutorial"]);
			}
			else if (from_vars)
			{
				SetIsActive(false);
			}
			if (table.ContainsKey("is_mail_confirmed"))
			{
				is_mail_confirmed = (bool)table["is_mail_confirmed"];
				// The unconfirmed-mail dialog shows at most once per CharacterInfo, because
				// mailDialogShown is never cleared.
				if (!is_mail_confirmed && !mailDialogShown)
				{
					mailDialogShown = true;
					string mailText = Locale.GetText(1460);
					mailText = mailText.Replace("&email", "[feb7b5]" + mail);
					mailText = mailText.Replace("&date", "[feb7b5]123");
					DialogManager.ShowDialogWindowNGUI(new WrapWndParams
					{
						NoticeId = "ib_shr_find",
						Caption = string.Empty,
						text = mailText,
						sound = EDialogSound.ui_negative,
						WindowId = 1460
					});
				}
			}
			else if (from_vars)
			{
				is_mail_confirmed = false;
			}
			if (!table.ContainsKey("is_temp") && from_vars)
			{
				isInTutorial = false;
			}
			// For full tables (not vars), a missing money key means zero.
			if (!table.ContainsKey("money1") && !from_vars)
			{
				SetMoneyOne(0);
			}
			// Money two is rebuilt as base plus bonus. With money2 50 and money3 20, moneyTwoOnly
			// becomes 20 and moneyTwo 70. A vars table with neither key keeps the old base and
			// re-adds the current bonus.
			int moneyTwoValue = from_vars ? GetMoneyTwoBase() : 0;
			if (!table.ContainsKey("money2") && !from_vars)
			{
				moneyTwoValue = 0;
			}
			if (!table.ContainsKey("money3") && !from_vars)
			{
				SetMoneyTwoOnly(0);
			}
			if (!table.ContainsKey("money4") && !from_vars)
			{
				SetMoneyThree(0);
			}
			if (table.ContainsKey("money2"))
			{
				moneyTwoValue = (int)table["money2"];
				if (moneyTwoValue < 0)
				{
					ErrorReportException.SentFormattedMSG("money_2_tmp < 0  ==== " + moneyTwoValue, string.Empty);
				}
			}
			if (table.ContainsKey("money3"))
			{
				SetMoneyTwoOnly((int)table["money3"]);
				if (GetMoneyTwoOnly() < 0)
				{
					ErrorReportException.SentFormattedMSG("PlayerMoney3 < 0  ==== " + GetMoneyTwoOnly(), string.Empty);
				}
			}
			// The bonus was set just above, so this sum uses the new moneyTwoOnly.
			moneyTwoValue += GetMoneyTwoOnly();
			SetMoneyTwo(moneyTwoValue);
			if (table.ContainsKey("money4"))
			{
				SetMoneyThree((int)table["money4"]);
			}
			if (!table.ContainsKey("energy") && !from_vars)
			{
				SetEnergy(0);
			}
			if (!table.ContainsKey("life") && !from_vars)
			{
				SetLife(0);
			}
			if (!table.ContainsKey("new_message_count") && !from_vars)
			{
				SetMailCount(0);
			}
			if (!table.ContainsKey("fights") && !from_vars)
			{
				OnFights(0, false);
			}
			if (table.ContainsKey("tango_id"))
			{
				tangoName = table["tango_id"].ToString();
			}
			// A timer is set only when both its start and length keys are present. A full table
			// missing them resets the timer to zero.
			if (table.ContainsKey("shrooms_cave_timer") && table.ContainsKey("shrooms_cave_timer_length"))
			{
				timerStart = Convert.ToInt32(table["shrooms_cave_timer"]);
				timerLength = Convert.ToInt32(table["shrooms_cave_timer_length"]);
				World.Instance.TimerService.SetTimer(ETimer.shrooms_cave_timer, timerStart, timerLength, null);
			}
			else if (!from_vars && !table.ContainsKey("shrooms_cave_timer_length"))
			{
				timerStart = 0;
				timerLength = 0;
				World.Instance.TimerService.SetTimer(ETimer.shrooms_cave_timer, timerStart, timerLength, null);
			}
			if (table.ContainsKey("fight_timer") && table.ContainsKey("fight_timer_length"))
			{
				timerStart = Convert.ToInt32(table["fight_timer"]);
				timerLength = Convert.ToInt32(table["fight_timer_length"]);
				World.Instance.TimerService.SetTimer(ETimer.fight_timer, timerStart, timerLength, null);
			}
			else if (!from_vars && !table.ContainsKey("fight_timer_length"))
			{
				timerStart = 0;
				timerLength = 0;
				World.Instance.TimerService.SetTimer(ETimer.fight_timer, timerStart, timerLength, null);
			}
			if (table.ContainsKey("guard_timer") && table.ContainsKey("guard_timer_length"))
			{
				timerStart = Convert.ToInt32(table["guard_timer"]);
				timerLength = Convert.ToInt32(table["guard_timer_length"]);
				World.Instance.TimerService.SetTimer(ETimer.guard_timer, timerStart, timerLength, null);
			}
			else if (!from_vars && !table.ContainsKey("guard_timer_length"))
			{
				timerStart = 0;
				timerLength = 0;
				World.Instance.TimerService.SetTimer(ETimer.guard_timer, timerStart, timerLength, null);
			}
			// The slot timer resets on any full table without both keys, whether or not the length
			// key alone is there.
			if (table.ContainsKey("slot_machine_timer") && table.ContainsKey("slot_machine_timer_length"))
			{
				timerStart = Convert.ToInt32(table["slot_machine_timer"]);
				timerLength = Convert.ToInt32(table["slot_machine_timer_length"]);
				World.Instance.TimerService.SetTimer(ETimer.slot_timer, timerStart, timerLength, null);
			}
			else if (!from_vars)
			{
				timerStart = 0;
				timerLength = 0;
				World.Instance.TimerService.SetTimer(ETimer.slot_timer, timerStart, timerLength, null);
			}
			if (table.ContainsKey("quest_timer") && table.ContainsKey("quest_timer_length"))
			{
				timerStart = Convert.ToInt32(table["quest_timer"]);
				timerLength = Convert.ToInt32(table["quest_timer_length"]);
				World.Instance.TimerService.SetTimer(ETimer.quest_timer, timerStart, timerLength, null);
			}
			else if (!from_vars && !table.ContainsKey("quest_timer_length"))
			{
				timerStart = 0;
				timerLength = 0;
				World.Instance.TimerService.SetTimer(ETimer.quest_timer, timerStart, timerLength, null);
			}
			if (table.ContainsKey("cant_be_attacked_till"))
			{
				SetCantBeAttackedTill(Convert.ToInt32(table["cant_be_attacked_till"]));
			}
			else if (!from_vars && !table.ContainsKey("cant_be_attacked_till"))
			{
				SetCantBeAttackedTill(0);
			}
			// Only the low byte is the step, and it is stored one lower. A raw 0x05 gives step 4.
			// A raw low byte of 0 gives 0 - 1 = 255 after masking, which becomes 0. Steps 24 and
			// 25 become 23. The upper bits are kept as flags.
			if (table.ContainsKey("tutorial_step"))
			{
				string stepText = (string)table["tutorial_step"];
				ulong result = 0uL;
				if (ulong.TryParse(stepText, out result))
				{
					ulong step = result & 0xFF;
					step--;
					step &= 0xFF;
					if (step == 25 || step == 24)
					{
						step = 23uL;
					}
					if (step == 255)
					{
						step = 0uL;
					}
					ulong flags = result & 0xFFFFFFFFFFFFFF00uL;
					result = (flags | step);
					if (isInTutorial)
					{
						// While in the tutorial the parsed value is replaced by the same fixed
						// value OnIsTemp starts a new action with.
						result = 2147483649u;
					}
					World.ActiveAction = new FlagSet(result);
				}
				else if (World.UseDebugLog)
				{
					Debug.Log("---------------------" + stepText);
				}
			}
			else if (from_vars && World.ActiveAction == null)
			{
				// A vars table without a step, when no action exists yet, starts an empty action
				// and shows the village.
				World.ActiveAction = new FlagSet(0uL);
				World.ShowScreen(EScreenID.village);
			}
			if (!isLoaded)
			{
				isLoaded = true;
			}
			// Vars tables raise varsApplied and full tables raise dataApplied, after every field
			// above is set.
			if (from_vars)
			{
				if (varsApplied != null)
				{
					varsApplied(null, null);
				}
			}
			else if (dataApplied != null)
			{
				dataApplied(null, null);
			}
			GoogleAnalytics.Instance.TrackSession(true);
		}
	}

	internal string GetAppearanceName()
	{
		return appearanceCatalog.BuildHeadName(CurrGender, CurrRace);
	}

	internal Texture2D GetAppearanceTexture()
	{
		return appearanceCatalog.GetHeadTexture(CurrGender, CurrRace);
	}

	/// <summary>
	/// Sums the five skills with ids 1 to 5.
	/// </summary>
	internal int GetSkillTotal()
	{
		int total = 0;
		for (int i = 1; i < 6; i++)
		{
			total += GetSkill((SkillID)i);
		}
		return total;
	}

	/// <summary>
	/// Boss bodies 1 to 8 have their own atlases; other boss bodies fall through to the generic
	/// name. Otherwise the name is built from gender, race ("human" shortened to "hum") and the
	/// body padded to two digits, such as atlas_female_hum_03.
	/// </summary>
	internal string GetAtlasName()
	{
		if (CurrRace == ERace.boss)
		{
			switch (GetBody())
			{
			case 1:
				return "atlas_boss_01";
			case 2:
				return "atlas_boss_rat";
			case 3:
				return "atlas_boss_unicorn";
			case 4:
				return "atlas_boss_skeleton";
			case 5:
				return "atlas_boss_trash";
			case 6:
				return "atlas_boss_succub";
			case 7:
				return "atlas_boss_troll";
			case 8:
				return "atlas_boss_granny";
			}
		}
		string raceName = (!(CurrRace.ToString() == "human")) ? CurrRace.ToString() : "hum";
		string genderName = CurrGender.ToString();
		int bodyIndex = GetBody();
		string bodyText = bodyIndex.ToString();
		bodyText = bodyText.PadLeft(2, '0');
		string atlasName = "atlas_" + genderName + "_" + raceName + "_" + bodyText;
		return atlasName;
	}

	/// <summary>
	/// Only bone types after ShadowCape in the enum get an entry; an empty string means nothing is
	/// worn there.
	/// </summary>
	internal Dictionary<EBoneType, string> GetBoneItems()
	{
		Dictionary<EBoneType, string> dictionary = new Dictionary<EBoneType, string>();
		foreach (EBoneType value in Enum.GetValues(typeof(EBoneType)))
		{
			if (value > EBoneType.ShadowCape)
			{
				string itemName = GetBoneItemName(value);
				dictionary.Add(value, itemName);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Helmet, armor, weapon and shield read equip slots 0, 2, 3 and 4. Any other bone asks for
	/// slot -1.
	/// </summary>
	private string GetBoneItemName(EBoneType bt)
	{
		int idx = -1;
		switch (bt)
		{
		case EBoneType.Helmet:
			idx = 0;
			break;
		case EBoneType.Weapon:
			idx = 3;
			break;
		case EBoneType.Shield:
			idx = 4;
			break;
		case EBoneType.Armor:
			idx = 2;
			break;
		}
		Item item = bag.GetItemAt(idx, ItemContainer.equip);
		if (item == null)
		{
			return string.Empty;
		}
		return World.GetResourceName(item.key, false);
	}

	private void OnLevel(object o, bool from_vars)
	{
		// Goes through SetSkillsLevel so level-up side effects run.
		SetSkillsLevel(Convert.ToInt32(o));
	}

	private void OnHealth(object o, bool from_vars)
	{
		SetSkill(SkillID.health, Convert.ToInt32(o));
	}

	private void OnLuck(object o, bool from_vars)
	{
		SetSkill(SkillID.luck, Convert.ToInt32(o));
	}

	private void OnAgility(object o, bool from_vars)
	{
		SetSkill(SkillID.agility, Convert.ToInt32(o));
	}

	private void OnDefence(object o, bool from_vars)
	{
		SetSkill(SkillID.defence, Convert.ToInt32(o));
	}

	private void OnAttack(object o, bool from_vars)
	{
		SetSkill(SkillID.attack, Convert.ToInt32(o));
	}

	/// <summary>
	/// Only the local player's gold is taken from the table; a negative result is reported but
	/// still stored.
	/// </summary>
	private void OnMoneyOne(object o, bool from_vars)
	{
		if (side == EPoliticalSide.self)
		{
			SetMoneyOne(Convert.ToInt32(o));
			if (GetMoneyOne() < 0)
			{
				ErrorReportException.SentFormattedMSG("PlayerMoney1 < 0 " + GetMoneyOne(), " ");
			}
		}
	}

	private void OnExperience(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		SetExperience(value);
	}

	private void OnEnergy(object o, bool from_vars)
	{
		SetEnergy(Convert.ToInt32(o));
	}

	private void OnMaxEnergy(object o, bool from_vars)
	{
		maxEnergy = Convert.ToInt32(o);
	}

	private void OnName(object o, bool from_vars)
	{
		// The name key goes to SetLocale, which holds the player name.
		SetLocale((string)o);
	}

	private void OnGender(object o, bool from_vars)
	{
		// Only "m" means male; any other value, an empty one included, means female.
		CurrGender = (Convert.ToString(o) != "m") ? EGender.female : EGender.male;
	}

	private void OnRace(object o, bool from_vars)
	{
		ERace eRace = (ERace)Convert.ToInt32(o);
		// Race 0 falls back to elf.
		CurrRace = (eRace != 0) ? eRace : ERace.elf;
	}

	private void OnBody(object o, bool from_vars)
	{
		SetBody(Convert.ToInt32(o));
	}

	private void OnHead(object o, bool from_vars)
	{
		SetHead(Convert.ToInt32(o));
	}

	private void OnLife(object o, bool from_vars)
	{
		SetLife(Convert.ToInt32(o));
	}

	private void OnStableLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.stable, Convert.ToInt32(o));
	}

	private void OnCageLevel(object o, bool from_vars)
	{
	}

	private void OnLandscapeLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.landscape, Convert.ToInt32(o));
	}

	private void OnShroomsTreasuryLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.shrooms_treasury, Convert.ToInt32(o));
	}

	private void OnTowerLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.tower, Convert.ToInt32(o));
	}

	private void OnGoldenMineLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.golden_mine, Convert.ToInt32(o));
	}

	private void OnRoadLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.road, Convert.ToInt32(o));
	}

	private void OnGoldTreasuryLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.gold_treasury, Convert.ToInt32(o));
	}

	private void OnWallLevel(object o, bool from_vars)
	{
		SetBuildingLevel(EBuildings.wall, Convert.ToInt32(o));
	}

	/// <summary>
	/// A null value ends the tutorial. true ensures an action exists and sets the new-system and
	/// step-0 tutorial flags on it.
	/// </summary>
	private void OnIsTemp(object o, bool from_vars)
	{
		if (o == null)
		{
			isInTutorial = false;
			return;
		}
		isInTutorial = (bool)o;
		if (isInTutorial)
		{
			if (World.ActiveAction == null)
			{
				World.ActiveAction = new FlagSet(2147483649uL);
			}
			World.ActiveAction.SetFlag(TutorialFlags.NEW_SYSTEM | TutorialFlags.STEP_0);
		}
	}

	private void OnScreenId(object o, bool from_vars)
	{
		screenId = (EScreenID)o;
	}

	private void OnId(object o, bool from_vars)
	{
		m_UserID = Convert.ToString(o);
		m_UserID_int = (int)o;
	}

	/// <summary>
	/// Resending the current experience lets listeners redraw against the new maximum.
	/// </summary>
	private void OnNextLevelExperience(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (nextLevelExperience != value)
		{
			nextLevelExperience = value;
			SetExperience(m_Skils.GetExperience());
		}
	}

	private void OnIsOnline(object o, bool from_vars)
	{
		bool flag = (bool)o;
		if (isOnlineFlag != flag)
		{
			isOnlineFlag = flag;
		}
	}

	private void OnItemChance(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (newMessages != value)
		{
			newMessages = value;
		}
	}

	/// <summary>
	/// A value of 1 sets the flag read as IsModerator; any other value leaves it as it was.
	/// </summary>
	private void OnModerator(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (value == 1)
		{
			isTemp = true;
		}
	}

	private void OnMaxAvailableFights(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (max_available_fights != value)
		{
			max_available_fights = value;
		}
	}

	/// <summary>
	/// Both fight handlers report (fights, max_fights) and fire only on a change.
	/// </summary>
	private void OnMaxFights(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (max_fights != value)
		{
			max_fights = value;
			if (fightsChanged != null)
			{
				fightsChanged(fights, max_fights);
			}
		}
	}

	private void OnFights(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (fights != value)
		{
			fights = value;
			if (fightsChanged != null)
			{
				fightsChanged(fights, max_fights);
			}
		}
	}

	/// <summary>
	/// Resends the experience so listeners redraw the bar against the new lower bound.
	/// </summary>
	private void OnPrevLevelExperience(object o, bool from_vars)
	{
		int value = Convert.ToInt32(o);
		if (prevLevelExperience != value)
		{
			prevLevelExperience = value;
			SetExperience(m_Skils.GetExperience());
		}
	}

	private void OnNewMessageCount(object o, bool from_vars)
	{
		SetMailCount(Convert.ToInt32(o));
	}

	/// <summary>
	/// For the self side the mail value goes to World.SetPasswordHash; the mail field itself is set
	/// in ApplyTable.
	/// </summary>
	private void OnMail(object o, bool from_vars)
	{
		if (side == EPoliticalSide.self)
		{
			World.Instance.SetPasswordHash((string)o);
		}
	}

	private void OnInviteCode(object o, bool from_vars)
	{
		inviteCode = (string)o;
	}

	private void SetActive(object o, bool from_vars)
	{
		SetActiveState((bool)o);
	}

	private void OnMagicBook(object o, bool from_vars)
	{
		SetWallDefenceBonus((int)o);
	}

	/// <summary>
	/// For the self side, joining a guild (a new non-zero id) loads it, and leaving (a non-zero id
	/// going to 0) clears World.CurrentGuild. The id is stored for either side.
	/// </summary>
	private void OnGuildId(object o, bool from_vars)
	{
		int newGuildId = (int)o;
		if (side == EPoliticalSide.self)
		{
			if (guildId != newGuildId && newGuildId != 0)
			{
				Packet packet = new GetGuildPacket();
				ServerHandler.QueuePacket(packet, OnGuildLoaded);
			}
			if (guildId != 0 && newGuildId == 0)
			{
				World.CurrentGuild = null;
			}
		}
		guildId = newGuildId;
	}

	/// <summary>
	/// Loads the guild's upgrade data once the guild itself has arrived.
	/// </summary>
	private void OnGuildLoaded(object sender, EventArgs e)
	{
		if (this != null)
		{
			Packet packet = new GuildUpgradeDataPacket();
			ServerHandler.QueuePacket(packet);
		}
	}

	private void OnRequestNum(object o, bool from_vars)
	{
		ServerHandler.RequestMode = (int)o;
	}

	private void OnMaxLife(object o, bool from_vars)
	{
		SetItemChance(Convert.ToInt32(o));
	}

	/// <summary>
	/// Runs only for the self side when the server locale differs from the current one. The name is
	/// parsed case-insensitively, falls back to English, is saved to PlayerPrefs, and then the
	/// locale is reloaded.
	/// </summary>
	private void OnLocale(object o, bool from_vars)
	{
		if (side != EPoliticalSide.self || !(Locale.GetCurrentLocaleShortDescription() != o.ToString()))
		{
			return;
		}
		if (World.UseDebugLog)
		{
			Debug.LogWarning("########## SetLocale = " + o);
		}
		SystemLanguageShort m_Locale = SystemLanguageShort.en;
		try
		{
			m_Locale = (SystemLanguageShort)Enum.Parse(typeof(SystemLanguageShort), o.ToString(), true);
		}
		catch
		{
			m_Locale = SystemLanguageShort.en;
		}
		Locale.m_Locale = (int)m_Locale;
		PlayerPrefs.SetInt("Locale", (int)m_Locale);
		PlayerPrefs.Save();
		Locale.InitLocale();
	}

	/// <summary>
	/// Queues a statistics request; the callback is kept in one slot until the reply.
	/// </summary>
	public void UpdateStatictics(EventHandler evnt)
	{
		statisticsCallback = evnt;
		Packet packet = new UserStatisticsPacket();
		ServerHandler.QueuePacket(packet, OnStatisticsReceived);
	}

	/// <summary>
	/// Guard minutes are divided by 60 and fight minutes by 5, with integer division: 125 guard
	/// minutes become 2 and 12 fight minutes become 2.
	/// </summary>
	private void OnStatisticsReceived(object sender, EventArgs e)
	{
		if (sender == null || !(sender is Dictionary<string, object>))
		{
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		foreach (EStatistics value in Enum.GetValues(typeof(EStatistics)))
		{
			int amount = 0;
			if (dictionary.ContainsKey(value.ToString()))
			{
				amount = (int)dictionary[value.ToString()];
			}
			switch (value)
			{
			case EStatistics.guard_spend_minutes:
				amount /= 60;
				break;
			case EStatistics.fight_spend_minutes:
				amount /= 5;
				break;
			}
			if (statistics.ContainsKey(value))
			{
				statistics[value] = amount;
			}
			else
			{
				statistics.Add(value, amount);
			}
		}
		if (statisticsCallback != null)
		{
			statisticsCallback(null, null);
		}
	}

	/// <summary>
	/// The button flags are stored statically and read back when the reply arrives.
	/// </summary>
	internal static void RequestPlayerProfile(int user_id, bool _attackBtn, bool _messageBtn, bool _friendsBtn)
	{
		profileAttackButton = _attackBtn;
		profileMessageButton = _messageBtn;
		profileFriendsButton = _friendsBtn;
		Packet packet = new PlayerInfoPacket(user_id.ToString(), true);
		ServerHandler.QueuePacket(packet, OnPlayerProfileReceived);
	}

	/// <summary>
	/// Builds a throwaway opponent character from the reply's vars.player data and shows it in a
	/// new profile window. The window is skipped if the prefab or its component is missing.
	/// </summary>
	private static void OnPlayerProfileReceived(object sender, EventArgs e)
	{
		if (sender == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)((Dictionary<string, object>)sender)["vars"];
		dictionary = (Dictionary<string, object>)dictionary["player"];
		CharacterInfo characterInfo = new CharacterInfo(EPoliticalSide.opponent);
		// Replaces the bag the constructor already made with a fresh empty one.
		characterInfo.CreateBag();
		Dictionary<string, object> playerData = dictionary;
		Dictionary<string, object> tbl = new Dictionary<string, object>();
		if (playerData != null)
		{
			if (playerData.ContainsKey("user"))
			{
				tbl = (Dictionary<string, object>)playerData["user"];
				// Applied as a full table, but the opponent side stops after the value handlers.
				characterInfo.ApplyTable(tbl, false);
			}
			if (playerData.ContainsKey("user_items"))
			{
				characterInfo.ApplyItemsFromServer(playerData);
			}
		}
		GameObject gameObject = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.GetMainPanel(), true, true);
		if (gameObject == null)
		{
			return;
		}
		UserProfileHandler component = gameObject.GetComponent<UserProfileHandler>();
		if (component == null)
		{
			return;
		}
		component.ShowProfile(characterInfo, profileAttackButton, profileMessageButton, profileFriendsButton);
	}

	// Members under the names their callers use. Most are other names for the data above; the
	// view-state ones reach the HUD, which shows this character.

	internal Inventory GetInventory() => bag;
	internal Inventory InventoryManager => bag;
	internal CharacterInfo m_Bag => this;
	internal PlayerStats playerStats => guildData;
	internal PlayerStats mController => guildData;
	internal PlayerStats dragonChecker => guildData;
	internal PlayerStats dragon_info => guildData;
	internal Dictionary<string, object> Data => serverVars;
	internal Friends TangoSocialFriendList => friends;
	internal EScreenID GoAfterLoadScr => screenId;
	internal string lastUserEmail => mail;
	internal int GuildId => guildId;
	internal int GetClanId() => GetGuildId();
	internal bool IsModerator => isTemp;

	internal bool AddFriendsPreference
	{
		get { return friendlyFlag; }
		set { friendlyFlag = value; }
	}

	internal double World_time => World.GetServerTime();

	// Names and avatar.

	internal string GetName() => GetLocale();
	internal string GetCharName() => GetLocale();
	internal string curUserName => GetLocale();
	internal string GetKingCritterDescription() => GetLocale();
	internal string GetPlayerName() => GetTangoName();
	internal string curUserAvatarURL => GetAppearanceName();
	internal int GetCurrentBodyIndex() => GetBody();
	internal int GetBodyIndex(ETypePart part) => GetPartIndex(part);
	internal void CycleNextChar() => NextBody();
	internal void CyclePrevChar() => PreviousBody();
	internal void RandomizeChar(bool with_name, EventHandler eh) => RequestInitialData(with_name, eh);

	// Money: gold is money one; shrooms are money two, of which money3 from the server is the bonus
	// part; tokens are money three.

	internal int GetMoney() => GetMoneyOne();
	internal int GetGold() => GetMoneyOne();
	internal int GetGoldCount() => GetMoneyOne();
	internal int GetCoins() => GetMoneyOne();
	internal int GetGemsCount() => GetMoneyOne();
	internal int gold => GetMoneyOne();
	internal int GetMoney2() => GetMoneyTwo();
	internal int GetShrooms() => GetMoneyTwo();
	internal int GetShroomsCount() => GetMoneyTwo();
	internal int GetCrystals() => GetMoneyTwo();
	internal int GetCash() => GetMoneyTwo();
	internal int GetBalance() => GetMoneyTwo();
	internal int GetKnowledgeExpPoints() => GetMoneyTwo();
	internal int Shroomies => GetMoneyTwo();
	internal int shroom => GetMoneyTwo();
	internal void SetMoney2(int value) => SetMoneyTwo(value);
	internal int GetGems() => GetMoneyTwoOnly();
	internal int GetShroomsBonus() => GetMoneyTwoOnly();
	internal int GetMoney4() => GetMoneyThree();
	internal int GetTokens() => GetMoneyThree();
	internal int GetTokenCount() => GetMoneyThree();
	internal void AddMoney(int[] cost, AmountOperation over_action) => ApplyCost(cost, over_action);

	/// <summary>
	/// Applies only the gold and shrooms parts of a price; the callers book the third part on money
	/// two themselves. Any operation other than substract adds.
	/// </summary>
	internal void ChangeMoney(int[] cost, AmountOperation over_action)
	{
		if (cost == null)
		{
			return;
		}
		// Subtracting {10, 5} takes 10 gold and 5 from money two; a third entry is ignored here.
		int sign = (over_action == AmountOperation.substract) ? -1 : 1;
		if (cost.Length > 0)
		{
			SetMoneyOne(GetMoneyOne() + sign * cost[0]);
		}
		if (cost.Length > 1)
		{
			SetMoneyTwo(GetMoneyTwo() + sign * cost[1]);
		}
	}

	/// <summary>
	/// Runs after every real change of any of the three moneys.
	/// </summary>
	private void NotifyMoneyChanged()
	{
		if (moneyChanged != null)
		{
			moneyChanged(null, null);
		}
	}

	// Mail count and skills.

	internal int CurrentCullChatCount
	{
		get { return GetMailCount(); }
		set { SetMailCount(value); }
	}

	internal int GetSkillValue(SkillID id) => GetSkill(id);
	internal int GetBaseSkillValue(SkillID id) => GetSkill(id);
	internal void SetSkillValue(SkillID id, int val) => SetSkill(id, val);
	internal int GetSkillValueOnly(SkillID id) => GetSkillFromBag(id);
	internal void GetAgregateSkills(ShopFilter state, ref Dictionary<SkillID, int> skills_data) => CollectBoostSkills(state, ref skills_data);
	internal int CalculateSummMainParam() => GetSkillTotal();

	/// <summary>
	/// The magic book count is the server's magic_book value, which SetWallDefenceBonus keeps.
	/// Buying book n brings the count to n.
	/// </summary>
	internal int GetMagicBookCount() => GetWallDefenceBonus();
	internal void withdrawShroom(int book_index) => SetWallDefenceBonus(book_index);
	internal int GetProtectionEndTime() => GetCantBeAttackedTill();
	internal int ShieldLeftTime => GetCantBeAttackedTill();

	/// <summary>
	/// The protection end time changed; listeners get the new unix time as the sender.
	/// </summary>
	internal event EventHandler TimeChanged
	{
		add { protectionChanged += value; }
		remove { protectionChanged -= value; }
	}

	// Buildings, slots and items.

	internal int GetBuildingLevel(EBuildings build) => GetBuildingIndex(build);
	internal int GetStage(EBuildings build) => GetBuildingIndex(build);
	internal int GetSlotCount(ItemHolders fltr) => GetHolderCapacity(fltr);
	internal int GetSlotCountByHolder(ItemHolders fltr) => GetHolderCapacity(fltr);
	internal int cellCountByHolderType(ItemHolders fltr) => GetHolderCapacity(fltr);
	internal bool IsBagFull() => CheckBagState();
	internal List<Item> GetEquippedItems() => GetBagItems();
	internal void SetItemIndexSlot(Item it, ItemContainer to, int idx) => MoveItemToHolder(it, to, idx);

	/// <summary>
	/// An item taken from the hero comes off it into the first free slot of the opened bag (with none free, it stays
	/// on); one in the bag stays where it is.
	/// </summary>
	internal void UnEquipItemSwitchingScreen(Item item)
	{
		// FindFreeSlot gives -1 when the bag is full. The item is deleted from the hero before
		// SetItemAt places it, so it is never held in both places.
		int idx = bag.FindFreeSlot(GetHolderCapacity(ItemHolders.bag), item);
		if (idx != -1 && bag.ContainsItem(ItemContainer.equip, item, false))
		{
			RemoveItem(item);
			MoveItemToHolder(item, ItemContainer.bag, idx);
		}
	}

	/// <summary>
	/// Items on the hero are the equipped ones; anywhere else means the bag.
	/// </summary>
	internal int GetItemCountInLocation(ItemHolders fltr)
	{
		if (fltr == ItemHolders.hero)
		{
			return GetBagItems().Count;
		}
		return bag.GetAllItems(ItemContainer.bag).Count;
	}

	/// <summary>
	/// The potions on the hero, which fill the tower's potion places.
	/// </summary>
	internal int GetPotionsCount()
	{
		// Counts the boosts and resources that report themselves as potions.
		return bag.GetBoostsAndResources().FindAll(x => x.IsPotions()).Count;
	}

	/// <summary>
	/// The potion slots come from the tower's level.
	/// </summary>
	internal int GetPotionsLimit() => GetTowerValue();
	internal int GetPlayerClan() => GetPotionsCount();
	internal int GetRoomClan() => GetPotionsLimit();

	/// <summary>
	/// The forge extension was paid off: the item is no longer being extended.
	/// </summary>
	internal void ForgeItemSkipTimeExt(Item item)
	{
		// Clears both extension times on the item and stops the single shared forge extension
		// timer.
		item.extending_time = 0;
		item.extending_end_time = 0;
		World.Instance.TimerService.StopTimer(ETimer.extending_forge_timer);
	}

	internal void ApplyCharacterTable(Dictionary<string, object> tbl, EventHandler evnt, bool from_vars) => ApplyServerData(tbl, evnt, from_vars);

	/// <summary>
	/// Items need querying until the first full user state has arrived.
	/// </summary>
	internal static bool IsNeedQueryUserProperties() => !isInitialized;
	internal static void Init(int user_id, bool _attackBtn, bool _messageBtn, bool _friendsBtn) => RequestPlayerProfile(user_id, _attackBtn, _messageBtn, _friendsBtn);
	internal static void GetPlayerProfile(int user_id, bool _attackBtn, bool _messageBtn, bool _friendsBtn) => RequestPlayerProfile(user_id, _attackBtn, _messageBtn, _friendsBtn);

	// Server updates: while they are not allowed, ApplyTable keeps the latest table, and
	// LateUpdateUser applies it.

	internal bool allowUpdate
	{
		// allowUpdate and allowUserUpdate are the same flag under two names.
		get { return isFieldsReady; }
		set { isFieldsReady = value; }
	}

	internal bool allowUserUpdate
	{
		get { return isFieldsReady; }
		set { isFieldsReady = value; }
	}

	internal void LateUpdateUser() => ApplyPendingData();
	internal bool IsLoading() => !isLoaded;

	/// <summary>
	/// The time left of the running activity; empty when there is none.
	/// </summary>
	internal string GetFixtureTimer() => World.Instance.TimerService.GetTimerText();
	/// <summary>
	/// A plain substring test on the package name.
	/// </summary>
	internal bool IsHalloween() => ServerHandler.GetPackageName().Contains("halloween");

	/// <summary>
	/// deisSpin is cleared while the fortune wheel spins.
	/// </summary>
	internal bool IsDialogOrWheelOn() => DialogManager.ContainsOpenedDialogs() || !deisSpin;
	internal bool isShowBetChip() => IsDialogOrWheelOn();
	internal bool IsPotionApplicable(EScreenID id, bool with_show) => CanOpenScreen(id, with_show);
	internal bool IsPossibleChangeScreen(EScreenID id, bool with_show) => CanOpenScreen(id, with_show);
	internal bool ChangeScreenWithDelay(EScreenID id, bool with_show) => CanOpenScreen(id, with_show);

	// The HUD: its view state, back button, notifications and components.

	internal ViewVisibilityMode curr_hud => hudState;

	/// <summary>
	/// Stores the state first, so curr_hud reflects it even when no HUD exists yet, then passes it
	/// to the HUD if there is one.
	/// </summary>
	internal void SetHudState(ViewVisibilityMode state)
	{
		hudState = state;
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.ApplyHudState(state);
		}
	}

	internal void OnHUD(ViewVisibilityMode state) => SetHudState(state);
	internal void SetState(ViewVisibilityMode state) => SetHudState(state);
	internal void SetViewMode(ViewVisibilityMode state) => SetHudState(state);
	internal void SetViewState(ViewVisibilityMode state) => SetHudState(state);
	internal void SetVisibilityMode(ViewVisibilityMode state) => SetHudState(state);
	internal void FadeIn(ViewVisibilityMode state) => SetHudState(state);

	/// <summary>
	/// Every HUD relay below does nothing when World has no HUD handler.
	/// </summary>
	internal void Reinit()
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.Reinit();
		}
	}

	internal void ReplaceAtlas(UIBaseAtlas win_atlas)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.ReplaceAtlas(win_atlas);
		}
	}

	/// <summary>
	/// Redraws the HUD's counters from this character.
	/// </summary>
	internal void InitCounter()
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.RefreshAll();
		}
	}

	internal void makeScreenShot() => InitCounter();

	internal void RefreshAvatar()
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.RefreshAvatar();
		}
	}

	internal void SetHelpButtonVisible(bool show)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.SetHelpButtonVisible(show);
		}
	}

	internal void AddBackClickedHandler(EventHandler value)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.AddBackClickedHandler(value);
		}
	}

	internal void RemoveBackClickedHandler(EventHandler value)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.RemoveBackClickedHandler(value);
		}
	}

	internal void SetNotification(ENotificationType type)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.AddNotification(type);
		}
	}

	internal void ClearNotification(ENotificationType type)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.RemoveNotification(type);
		}
	}

	internal void ShowButtonWithType(ENotificationType type) => SetNotification(type);
	internal void EmitNotification(ENotificationType type) => SetNotification(type);
	internal void next_iteration(ENotificationType type) => SetNotification(type);
	internal void call_notification(ENotificationType type) => ClearNotification(type);

	/// <summary>
	/// After a spin the wheel is no longer waiting to be played.
	/// </summary>
	internal void RefreshBattleButton() => ClearNotification(ENotificationType.fortune);

	/// <summary>
	/// Returns null when there is no HUD.
	/// </summary>
	internal T GetComponent<T>() where T : Component
	{
		HudHandler hud = World.GetHudHandler();
		return (hud != null) ? hud.GetComponent<T>() : null;
	}

	internal void SendMessage(string method, object value)
	{
		// RequireReceiver makes Unity report an error when no component on the HUD handles the
		// method.
		SendMessage(method, value, SendMessageOptions.RequireReceiver);
	}

	internal void SendMessage(string method, object value, SendMessageOptions options)
	{
		HudHandler hud = World.GetHudHandler();
		if (hud != null)
		{
			hud.SendMessage(method, value, options);
		}
	}

	// Change handlers under the names their callers use.

	internal void AddLevelChanged(IntHandler value) => AddLevelSet(value);
	internal void AddLevelChangedHandler(IntHandler value) => AddLevelSet(value);
	internal void AddEnergyChangedHandler(ProgressHandler value) => AddEnergyChanged(value);
	internal void AddLifeChangedHandler(ProgressHandler value) => AddLifeChanged(value);
	internal void AddHealthOutdateHandler(ProgressHandler value) => AddLifeChanged(value);
	internal void RemoveHealthOutdateHandler(ProgressHandler value) => RemoveLifeChanged(value);
	internal void AddHitHandler(IntRefPredicate value) => AddLifeFilter(value);
	internal void RemoveHitHandler(IntRefPredicate value) => RemoveLifeFilter(value);
	internal void AddMessageCountChangedHandler(EventHandler value) => AddMailCountChanged(value);
	internal void AddNameChangedHandler(NameHandler value) => AddNameChanged(value);
	internal void SubscribeToFightsChanged(ProgressHandler value) => AddFightsChanged(value);
	internal void UnsubscribeToFightsChanged(ProgressHandler value) => RemoveFightsChanged(value);
	internal void AddGoldChangeHandler(ProgressHandler value) => AddMoneyOneChanged(value);
	internal void AddGoldChangedHandler(ProgressHandler value) => AddMoneyOneChanged(value);
	internal void RemoveGoldChangeHandler(ProgressHandler value) => RemoveMoneyOneChanged(value);
	internal void RemoveGoldChangedHandler(ProgressHandler value) => RemoveMoneyOneChanged(value);
	internal void AddShroomsChangeHandler(ProgressHandler value) => AddMoneyTwoChanged(value);
	internal void AddShroomsChangedHandler(ProgressHandler value) => AddMoneyTwoChanged(value);
	internal void RemoveShroomsChangeHandler(ProgressHandler value) => RemoveMoneyTwoChanged(value);
	internal void RemoveShroomsChangedHandler(ProgressHandler value) => RemoveMoneyTwoChanged(value);

	/// <summary>
	/// Money listeners with no arguments: told after any of the three moneys changes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMoneyChanged(EventHandler value)
	{
		moneyChanged += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMoneyChanged(EventHandler value)
	{
		moneyChanged -= value;
	}

	internal void AddValueChangeHandler(EventHandler value) => AddMoneyChanged(value);
	internal void RemoveValueChangeHandler(EventHandler value) => RemoveMoneyChanged(value);

	/// <summary>
	/// Told after every applied user table, from vars or not.
	/// </summary>
	internal void AddCharChanged(EventHandler value)
	{
		// The handler joins both lists, so RemoveCharChanged is needed to drop it from both.
		AddVarsApplied(value);
		AddDataApplied(value);
	}

	internal void RemoveCharChanged(EventHandler value)
	{
		RemoveVarsApplied(value);
		RemoveDataApplied(value);
	}

	internal void AddUpdatedHandler(EventHandler value) => AddCharChanged(value);
	internal void RemoveUpdatedHandler(EventHandler value) => RemoveCharChanged(value);

	/// <summary>
	/// ApplyTable sets World.ActiveAction before the vars listeners run, so work waiting for the
	/// tutorial state runs there.
	/// </summary>
	internal void AddActionToDo(EventHandler value) => AddVarsApplied(value);
	internal void AddBodyIndexChanged(EventHandler value) => AddAppearanceChanged(value);
	internal void RemoveBodyIndexChanged(EventHandler value) => RemoveAppearanceChanged(value);
	internal void AddSetUserItemsListener(EventHandler value) => AddItemsChanged(value);
	internal void RemoveSetUserItemsListener(EventHandler value) => RemoveItemsChanged(value);
	internal void AddUserItemsSet(EventHandler value) => AddItemsChanged(value);
	internal void RemoveUserItemsSet(EventHandler value) => RemoveItemsChanged(value);

	/// <summary>
	/// Hears AddBoostBonus, raised while boost items are loaded.
	/// </summary>
	internal event SkillValueHandler onSkillChange
	{
		add { AddBoostChanged(value); }
		remove { RemoveBoostChanged(value); }
	}

	/// <summary>
	/// Hears SetSkill and SetBoostBonus, both of which raise skillChanged.
	/// </summary>
	internal event SkillValueHandler onSkillChangeCustom
	{
		add { AddSkillChanged(value); }
		remove { RemoveSkillChanged(value); }
	}

	/// <summary>
	/// Hears levelSet, raised after the level is stored.
	/// </summary>
	internal event IntHandler onProfileChange
	{
		add { AddLevelSet(value); }
		remove { RemoveLevelSet(value); }
	}
}
