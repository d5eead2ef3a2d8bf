/*
 * Drives a screen that either creates a new hero or edits the current one, with Create choosing
 * the mode; Init must run before Start for a false value to take effect. Awake caches UI
 * components, and Start builds the hero preview, seeds the name field, allocates the skill table
 * and runs InitData. In create mode, per-race base skills are read from the character's Data into
 * m_AvgMapSkills, their largest value sets MaxSkillValue, and the current race's row is pushed
 * into the character and shown as bars. Done either queues a register packet or, in edit mode,
 * compares against a backup and queues a paid change-skin packet. Server replies come back through
 * EventHandler callbacks, most of which first check whether the screen has been destroyed.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HeroCreateHandler : BaseScreenHandler
{
    /// <summary>
    /// Static flag that OnDestroy resets to true; nothing in this class sets it to false.
    /// </summary>
    public static bool IsUseBackBtn = true;

    // Is this a character editor ?
    bool Create = true;
    // Check name on the server
    bool CheckName = true;

    /// <summary>
    /// Edit cost, read from the price registry in InitData and compared with the character's
    /// knowledge exp points in OnDoneClick.
    /// </summary>
    int m_request_exppoint = 0;

    /// <summary>
    /// Shared upper bound for all five skill bars, rewritten by each UpdateMaxSkillValue call.
    /// </summary>
    internal static int MaxSkillValue;

	[SerializeField]
	public UILabel m_WndHeader;

	[SerializeField]
	UIInput m_InputInvite;

    /// <summary>
    /// Race checkboxes, fetched in Awake from the serialized transforms.
    /// </summary>
    UICheckBoxRace m_Elf;
    UICheckBoxRace m_Orc;
    UICheckBoxRace m_Human;

    [SerializeField]
    public Transform m_ElfTr;

    [SerializeField]
    public Transform m_OrcTr;

	[SerializeField]
	public Transform m_HumanTr;

    [SerializeField]
    public GameObject m_Login;

    [SerializeField]
    public GameObject m_Delete;

    UICheckbox m_chkMale;
    UICheckbox m_chkFemale;

    [SerializeField]
    public Transform m_MaleTr;

    [SerializeField]
    public Transform m_FemaleTr;

    [SerializeField]
    public GameObject m_CostPane;

    [SerializeField]
    public GameObject m_SkillsPane;

    /// <summary>
    /// Fetched in Awake; Start fills it with the character's current name.
    /// </summary>
    UIInput m_InputName;
    
    /// <summary>
    /// Fetched only in create mode by InitData. UpdateSkillValues uses them without null checks, so
    /// it must only run in create mode.
    /// </summary>
    UIProgressBarColored m_AttackProg;
    UIProgressBarColored m_LuckProg;
    UIProgressBarColored m_DefenceProg;
    UIProgressBarColored m_AgilityProg;
    UIProgressBarColored m_HealthProg;

    [SerializeField]
    public Transform m_InputNameTr;
    
    [SerializeField]
    public Transform m_AttackTr;
    
    [SerializeField]
    Transform m_LuckTr;
    
    [SerializeField]
    public Transform m_DefenceTr;
    
    [SerializeField]
    public Transform m_AgilityTr;
    
    [SerializeField]
    public Transform m_HealthTr;

    UILabel m_AttackVal;
    UILabel m_LuckVal;
    UILabel m_DefenceVal;
    UILabel m_AgilityVal;
    UILabel m_HealthVal;
    
    [SerializeField]
    public Transform m_AttackValTr;
    
    [SerializeField]
    public Transform m_LuckValTr;
    
    [SerializeField]
    public Transform m_DefenceValTr;
    
    [SerializeField]
    public Transform m_AgilityValTr;
    
    [SerializeField]
    public Transform m_HealthValTr;
    
    UIButtonColored m_BtnDelete;
    
    [SerializeField]
    Transform m_BtnDeleteTr;
    
    [SerializeField]
    Transform m_BtnDoneTr;
    
    public GameObject m_NextBtn;
    public GameObject m_PrevBtn;
    public GameObject m_RandomBtn;

    /// <summary>
    /// Hero preview, created in Start; OnDestroy deletes it and resets the 2D camera and sprite
    /// state.
    /// </summary>
    WrapAnimationHero m_HeroWrapper;

    /// <summary>
    /// Per race, the five skill values in SkillID order from attack to health. ApplySkills reads
    /// entry i - 1 for SkillID value i. Allocated in Start before InitData, which fills it.
    /// </summary>
    Dictionary<ERace, List<int>> m_AvgMapSkills;
    
    /// <summary>
    /// Supplied through Init and invoked only after a successful register reply in
    /// HandleHeroIsCreated.
    /// </summary>
    EventHandler m_Callback = null;
    
    /// <summary>
    /// Last name set by code (from the character, a server reply or the confirm dialog). It is
    /// compared with the field to tell whether the player has typed a name of their own.
    /// </summary>
    string m_initName = string.Empty;

    /// <summary>
    /// Name-confirm dialog, if open. It is destroyed on back, on confirm and when the screen
    /// closes.
    /// </summary>
    GameObject tmpDlg = null;
    
    internal static bool IsScreenActive;

    /// <summary>
    /// Set to true here, in Start and in InitData; nothing in this class sets it to false.
    /// </summary>
    internal static bool IsCreateScreenOpen;

    static HeroCreateHandler() 
    {
        IsCreateScreenOpen = true;
    }

    /// <summary>
    /// Closes the dialog and the screen. Unity defers Destroy to the end of the frame, so the base
    /// back handling and re-enabling below still run on a live object.
    /// </summary>
    void OnGlobalBackClick()
    {
        GameObject.Destroy(tmpDlg); // close edit name dlg
        
        GameObject.Destroy(gameObject);
        
        base.OnBackClick();
        UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
        disable_object_comp.DisableElements(true);
        
        EnableBtns(true);
    }
    
    /// <summary>
    /// Enter acts like the Done button in both modes.
    /// </summary>
    void OnGlobalKeyClick(KeyCode key)
    {
        if(key == KeyCode.Return)
            OnDoneClick();
    }

    /// <summary>
    /// Clears the static flags and detaches from the timer and character events so a destroyed
    /// screen gets no further callbacks. The camera and sprite reset only happens when a preview
    /// was built.
    /// </summary>
    void OnDestroy()
    {
        IsScreenActive = false;
        IsUseBackBtn = true;
        
        HeroActivityPaneHandler.TimerExpired -= OnSetActivityState;

        if(World.GetCharacter() != null) World.GetCharacter().RemoveBodyIndexChanged(new EventHandler(HeroCreateHandler_InfusedBodyIndexChanged));
        
        if(m_HeroWrapper != null) {
            if(Camera.mainCamera != null) {
                Camera.mainCamera.SendMessage("ResetCamera2D");
            }
            if(m_HeroWrapper != null) m_HeroWrapper.Delete();
            SpriteAnimationUtility.Reset();
        }
        
        if(World.Instance != null && World.Instance.Character != null) {
            World.Instance.Character.RemoveGenderChanged(new GenderHandler(HeroCreateHandler_InfusedGenderChanged));
            World.Instance.Character.RemoveNameChanged(new NameHandler(OnChar_Purchased));
        } // if

        GameObject.Destroy(tmpDlg);
    } // OnDestroy

    /// <summary>
    /// Insert-or-replace, so running UpdateHeroData again overwrites a race's row instead of
    /// throwing on a duplicate key.
    /// </summary>
    internal void AddToDictionary(ERace rc, List<int> arr){
        if(!m_AvgMapSkills.ContainsKey(rc)) {
            m_AvgMapSkills.Add(rc, arr);
        } else {
            m_AvgMapSkills[rc] = arr;
        } // if
    } // AddToDictionary
    
    /// <summary>
    /// Reply to GenerateNamePacket. The name arrives either as the first item of an ArrayList or as
    /// a plain string; any other sender leaves the name as it was. Unity's overloaded == makes this
    /// null for a destroyed component.
    /// </summary>
    void MessageHandler(object sender, EventArgs e)
    {
        if (this == null) {
            return;
        }
        if(sender!= null)
        {
            if(sender is ArrayList)
            {
                ArrayList income_arr = (ArrayList)sender;
                if(income_arr!= null && income_arr.Count > 0)
                {
                    m_initName = (string)income_arr[0];
                    m_InputName.text = m_initName;
                }
            }
            else if(sender is string)
            {
                m_initName = (string)sender;
                m_InputName.text = m_initName;
            }
        }
        
        // Runs whatever the reply held, ending the lock that OnGenderClick started.
        EnableBtns(true);
    }
    
    /// <summary>
    /// Passing false flips the gender checkbox colliders to triggers and disables Random and Done
    /// while a name request is pending; passing true reverses this. Null checks allow for parts not
    /// yet wired.
    /// </summary>
    void EnableBtns(bool en)
    {
        if(m_chkMale != null) m_chkMale.collider.isTrigger = !en;
        if(m_chkFemale != null) m_chkFemale.collider.isTrigger = !en;
        if(m_RandomBtn != null) m_RandomBtn.GetComponent<UIButtonColored>().IsEnable = en;
        if(m_BtnDoneTr != null) m_BtnDoneTr.GetComponent<UIButtonColored>().IsEnable = en;
    } // EnableBtns
    
    /// <summary>
    /// Stores the gender from the male box, then asks for a generated name only when CheckName
    /// allows. Either path re-enables the buttons, directly or through MessageHandler.
    /// </summary>
    void OnGenderClick(bool check_ed) {
        
        EnableBtns(false);
        
        World.Instance.Character.CurrGender = (m_chkMale.isChecked)? EGender.male : EGender.female;
        
        CheckName = (m_InputName.text == m_initName);
        if(LoginHandler.authData.GetProvider() == AuthProvider.mgates) {
            CheckName = false;
        }
		CheckExpPoint(1);
    } // OnGenderClick

	/// <summary>
	/// count is passed through to GenerateNamePacket. When no request is sent, the buttons are
	/// re-enabled at once, because no reply will do it.
	/// </summary>
	void CheckExpPoint(int count){

		if(CheckName)
		{
			ServerHandler.QueuePacket(new GenerateNamePacket(World.Instance.Character.CurrGender, count), new EventHandler(MessageHandler));
		}else{
			EnableBtns(true);
		} // if
	}
    
    /// <summary>
    /// Each race handler sets the race and reloads the skill rows; in edit mode UpdateHeroData
    /// returns early, so only the race changes.
    /// </summary>
    void OnElf(bool check)
    {
        World.Instance.Character.CurrRace = ERace.elf;
        UpdateHeroData();
    } // Elf
    
    void OnHuman(bool check)
    {
        World.Instance.Character.CurrRace = ERace.human;
        UpdateHeroData();
    } // Human
    
    void OnOrc(bool check)
    {
        World.Instance.Character.CurrRace = ERace.orc;
        UpdateHeroData();
    } // Orc
    
    /// <summary>
    /// Builds m_AvgMapSkills from the character's Data. Data is keyed by a race's numeric value as
    /// text, and each entry is a dictionary keyed by skill enum names holding boxed ints; the (int)
    /// cast throws if a value is anything else. A race with no entry is skipped and keeps any
    /// earlier row.
    /// </summary>
    void UpdateHeroData()
    {
        if (this == null || World.Instance == null || World.Instance.Character == null)
        {
            return;
        }

        // Edit mode shows no skills, so the table is left untouched.
        if(!Create) return;
     
        Dictionary<string, object> _dict = World.Instance.Character.Data;

        // human
        List<int> arr = new List<int> ();
        string num = ((int)ERace.human).ToString();
        if (_dict.ContainsKey(num))
        {
            Dictionary<string, object> hum_dict = (Dictionary<string, object>)_dict [num];
            for (int i = (int)SkillID.attack; i <= (int)SkillID.health; i ++)
            {
                string id = ((SkillID)i).ToString();
                arr.Add((int)hum_dict [id]);
            } // foreach
            AddToDictionary(ERace.human, arr);
        } // if

        // elf
        List<int> arr1 = new List<int> ();
        num = ((int)ERace.elf).ToString();
        if (_dict.ContainsKey(num))
        {
            Dictionary<string, object> elf_dict = (Dictionary<string, object>)_dict [num];
            for (int i = (int)SkillID.attack; i <= (int)SkillID.health; i ++)
            {
                string id = ((SkillID)i).ToString();
                arr1.Add((int)elf_dict [id]);
            } // foreach
            AddToDictionary(ERace.elf, arr1);
        } // if

        // orc
        num = ((int)ERace.orc).ToString();
        if (_dict.ContainsKey(num))
        {
            List<int> arr2 = new List<int> ();
            Dictionary<string, object> orc_dict = (Dictionary<string, object>)_dict [((int)ERace.orc).ToString()];
            for (int i = (int)SkillID.attack; i <= (int)SkillID.health; i ++)
            {
                string id = ((SkillID)i).ToString();
                arr2.Add((int)orc_dict [id]);
            } // foreach
            AddToDictionary(ERace.orc, arr2);
        } // if
        
        // The maximum is taken over every race, so the bars keep one scale when the player
        // switches race.
        UpdateMaxSkillValue(true);
        ApplySkills();
    } // UpdateHeroData

    /// <summary>
    /// With race true, returns the largest value in any race row, or 0 if the table is empty. For
    /// rows {5,3,4,2,6} and {3,7,2,4,5} it gives 7. Otherwise it takes the character's sum of main
    /// params and caps it. If ChLimit were 10, a sum of 11 would stay 11 and 12 would become 10.
    /// </summary>
    internal void UpdateMaxSkillValue(bool race)
    {
        MaxSkillValue = 0;
		if (race) {
			foreach(KeyValuePair<ERace, List<int>> kvp in m_AvgMapSkills){
				foreach(int i in kvp.Value){
					MaxSkillValue = (i>MaxSkillValue)? i : MaxSkillValue;
				}
			}
		} else {
			int _maxLimit = (int)ETypeHumanCharacteristic.ChLimit;
			MaxSkillValue = World.Instance.Character.CalculateSummMainParam ();
            MaxSkillValue = (MaxSkillValue > _maxLimit + 1) ? _maxLimit : MaxSkillValue;
		}
    } // UpdateMaxSkillValue

    void OnPrev()
	{
		World.Instance.Character.CyclePrevChar ();
	}
    
    void OnNext(){
		World.Instance.Character.CycleNextChar ();
	} // OnNext
    
    /// <summary>
    /// Copies the current race's row into the character's skills; if that race has no row, nothing
    /// changes. Bars refresh only in create mode, the only mode where they were fetched.
    /// </summary>
    internal void ApplySkills() {
        for (int i = (int)SkillID.attack; i <= (int)SkillID.health; i ++)
        {
            if(m_AvgMapSkills.ContainsKey(World.Instance.Character.CurrRace)){
                int val = m_AvgMapSkills [World.Instance.Character.CurrRace] [i - 1];
                World.Instance.Character.SetSkillValue ((SkillID)i, val);
            }
        }//for
        
        if(Create) UpdateSkillValues();
    } // ApplySkills

    /// <summary>
    /// The RANDOM_CLICK lock and disabled buttons last until HandleRandomizerResult. ApplySkills
    /// and UpdateUI run now for instant feedback, and again when the result arrives.
    /// </summary>
    void OnRandomClick()
    {
        EnableBtns(false);
        World.AddLock("RANDOM_CLICK");
        CheckName = (m_InputName.text == m_initName);
        if(LoginHandler.authData.GetProvider() == AuthProvider.mgates) {
            CheckName = false;
        }
        World.Instance.Character.RandomizeChar(CheckName, new EventHandler(HandleRandomizerResult));
        ApplySkills();
        UpdateUI();
    } // OnRandomClick
    
    void OnGo2VLGClick(object sender, System.EventArgs e) {
        
    }

    /// <summary>
    /// Re-runs InitData, guarded against a destroyed screen.
    /// </summary>
    void UpdateHeroStats(object sender, System.EventArgs e)
    {
        if (this == null){
            return;
        }
        InitData();
    }

    /// <summary>
    /// Frees unused assets first. Create mode goes through DoneDialogVisible. In edit mode, the
    /// lowercased name is first matched against service commands, each of which returns without
    /// editing; only then are change detection, validation and cost checked.
    /// </summary>
    void OnDoneClick()
    {
		Resources.UnloadUnusedAssets();
        if(Create) {
            DoneDialogVisible(true);
        }else{
            string charName = m_InputName.text.ToLower();
            // Any name containing this text wipes all stored preferences and the asset cache.
            if(charName.Contains("cleancache")) {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Caching.CleanCache();
				return;
            }
            // For example, "tupr12" becomes "12" and sends tutorial step 12. A failed parse leaves
            // 0 and still sends. TryParse itself does not throw, so the catch covers the packet
            // and screen switch.
            if(charName.Contains("tupr")) {
                charName = charName.Replace("tupr", string.Empty);
                uint newLvl = 0;
                try {
                    uint.TryParse(charName, out newLvl);
                    ServerHandler.QueuePacket(new TutorialStepPacket(newLvl));
					World.ShowScreen(EScreenID.village);
                } catch(Exception) {
                }
				return;
            }
			// Exact names toggle debug logging or the check flag, and persist the choice in
			// preferences for later runs.
			if (charName == "dbglogon") {
                World.UseDebugLog = true;
                PlayerPrefs.SetInt("dbgmode", 1);
                PlayerPrefs.Save();
				return;
            }
			if (charName == "dbglogoff") {
                World.UseDebugLog = false;
                PlayerPrefs.SetInt("dbgmode", 0);
                PlayerPrefs.Save();
				return;
            }
            if(charName == "checkon") {
                World.CheckOn = true;
                PlayerPrefs.SetInt("checkon",1);
                PlayerPrefs.Save(); 
				return;
            }
            if(charName == "checkoff") {
                World.CheckOn = false;
                PlayerPrefs.SetInt("checkon",0);
                PlayerPrefs.Save(); 
				return;
            }
            
            // If nothing changed, return without a packet and without charging.
            bool charModifyed = IsCharModyfyed();
            if(!charModifyed){
                World.GoBackScreen();
                return;
            }
            
            if(!VerifyString(m_InputName.text)) {
                DialogManager.ShowDialogWindowNGUI(87);
				return;
            }
            
            // Too few exp points: the dialog gets the cost through its "value" entry and no
            // request is sent.
            if(m_request_exppoint > World.Instance.Character.GetKnowledgeExpPoints()) {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("value", m_request_exppoint.ToString());
                DialogManager.ShowDialogWindowNGUI(57, dict, null);
            } else {
                GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "EditHero", m_request_exppoint);	
                EditChar(m_InputName.text);
			}
        }
    }
    
    /// <summary>
    /// Sends the current name, race, gender and head and body indices. Spinner and lock stay on
    /// until HandleHeroIsSelected.
    /// </summary>
    void EditChar(string name) {
        World.Instance.m_SpinnerHandler.SetActive("EDIT_HERO", true);
        World.AddLock("EDIT_HERO");
        Packet msg = new ChangeSkinPacket(name, World.Instance.Character.CurrRace, World.Instance.Character.CurrGender, World.Instance.Character.GetBodyIndex(ETypePart.Head), World.Instance.Character.GetBodyIndex(ETypePart.Body));
        ServerHandler.QueuePacket(msg, new EventHandler(HandleHeroIsSelected));
    }
    
    /// <summary>
    /// Spinner and lock are released before the destroyed check so they never stay held. A
    /// ServerResponse sender counts as failure and keeps the backup. On success the backup is
    /// cleared and a dialog leads back through CallbackLoadScreenVillage.
    /// </summary>
    void HandleHeroIsSelected(object sender, System.EventArgs e) {
        World.Instance.m_SpinnerHandler.SetActive("EDIT_HERO", false);
        World.RemoveLock("EDIT_HERO");
        
        if (this == null){
            return;
        }
        
        if(sender!= null && sender is ServerResponse) {
            return;
        }
        
        World.Instance.Character.m_BackUpChar = null;
        DialogManager.ShowDialogWindowNGUI(73, new ButtonResultHandler(CallbackLoadScreenVillage));

    }

    bool CallbackLoadScreenVillage(object sender, EButton btn)
    {
        GameObject.Destroy(tmpDlg);
        GameObject.Destroy(gameObject);
        World.Instance.Character.m_BackUpChar = null;
        World.GoBackScreen();
        return true;
    } // CallbackLoadScreenVillage
        
    /// <summary>
    /// True if body index, gender, name (case-sensitive, from the field) or race differs from
    /// m_BackUpChar. Needs a non-null backup, which only edit mode is expected to have.
    /// </summary>
    bool IsCharModyfyed() {
        if(World.Instance.Character.m_BackUpChar.UserBodyIndex != World.Instance.Character.GetCurrentBodyIndex())
        {
            return true;
        }
        if(World.Instance.Character.m_BackUpChar.UserGender != World.Instance.Character.CurrGender)
        {
            return true;
        }
        if(World.Instance.Character.m_BackUpChar.UserName != m_InputName.text)
        {
            return true;
        }
        if(World.Instance.Character.m_BackUpChar.UserRace != World.Instance.Character.CurrRace)
        {
            return true;
        }
        return false;
    } // IsCharModyfyed

    /// <summary>
    /// Guests must confirm first, and confirming deletes the player before logging out (see
    /// OnLogoutClickEventHandler); other providers log out at once.
    /// </summary>
    void OnLogoutClick() {
        if(LoginHandler.authData.GetProvider() == AuthProvider.guest) {
            DialogManager.ShowDialogWindowNGUI(262, new ButtonResultHandler(OnLogoutClickEventHandler));
            return;
        }

        World.LogoutAndQuit();
    }

    /// <summary>
    /// Must be called before Start, since InitData reads Create there.
    /// </summary>
    internal void Init(bool create, EventHandler go_vlg)
    {
        Create = create;
        m_Callback = go_vlg;
    }

    /// <summary>
    /// Caches components from the serialized transforms; Start and InitData rely on them. The login
    /// object is hidden.
    /// </summary>
    void Awake()
    {
        IsScreenActive = true;
        m_Elf = ((Transform)m_ElfTr).GetComponent<UICheckBoxRace>();
        m_Orc = ((Transform)m_OrcTr).GetComponent<UICheckBoxRace>();
        m_Human = ((Transform)m_HumanTr).GetComponent<UICheckBoxRace>();
        
        m_chkMale = ((Transform)m_MaleTr).GetComponent<UICheckbox>();
        m_chkFemale = ((Transform)m_FemaleTr).GetComponent<UICheckbox>();
        
        m_InputName = ((Transform)m_InputNameTr).GetComponent<UIInput>();
        
        m_BtnDelete = ((Transform)m_BtnDeleteTr).GetComponent<UIButtonColored>();

        if (m_Login != null)
        {
            TransformTools.SetActiveRecursively(m_Login.gameObject, false);
        } // if
    } // Awake

    /// <summary>
    /// Create mode fetches bars and labels, hides the cost pane and the delete button, and then
    /// fills skills. Edit mode hides skills, shows the price, and shows delete unless certain
    /// package or provider checks turn it off.
    /// </summary>
    void InitData()
    {
        if (this == null) {
            return;
        }
        if(Create) {
            m_AttackProg = ((Transform)m_AttackTr).GetComponent<UIProgressBarColored>();
            m_LuckProg = ((Transform)m_LuckTr).GetComponent<UIProgressBarColored>();
            m_DefenceProg = ((Transform)m_DefenceTr).GetComponent<UIProgressBarColored>();
            m_AgilityProg = ((Transform)m_AgilityTr).GetComponent<UIProgressBarColored>();
            m_HealthProg = ((Transform)m_HealthTr).GetComponent<UIProgressBarColored>();
          
            m_AttackVal = ((Transform)m_AttackValTr).GetComponent<UILabel>();
            m_LuckVal = ((Transform)m_LuckValTr).GetComponent<UILabel>();
            m_DefenceVal = ((Transform)m_DefenceValTr).GetComponent<UILabel>();
            m_AgilityVal = ((Transform)m_AgilityValTr).GetComponent<UILabel>();
            m_HealthVal = ((Transform)m_HealthValTr).GetComponent<UILabel>();
            
			m_WndHeader.text = Locale.GetText(796);
            // hide the cost
            TransformTools.SetActiveRecursively(m_CostPane, false);
            
            // make layout for role/back btn
            UIButtonsGroup bg = (UIButtonsGroup)((Transform)m_BtnDelete.transform.parent).gameObject.GetComponent("UIButtonsGroup");
            
            TransformTools.SetActiveRecursively(m_BtnDelete.gameObject, false);            
            // Get called for layout positions re-organization
            bg.Reposition();
			          
            UpdateHeroData();
            UpdateSkillValues();
            IsCreateScreenOpen = true;
            
        } else {
            m_WndHeader.text = Locale.GetText(733);
            if (m_SkillsPane != null)
            {
                TransformTools.SetActiveRecursively(m_SkillsPane.gameObject, false);
            } // if
            
            ChangeSkinPrice _data = (ChangeSkinPrice)PriceRegistry.GetPrice(GameConfigKey.change_skin_price);
            UILabel v = (UILabel)m_CostPane.transform.FindChild("Label").GetComponent<UILabel>();

            // Entry 1 of the price array is the exp-point cost; it replaces the "&value"
            // placeholder in the localized text.
            m_request_exppoint = _data.cost_[1];
            v.text = Locale.GetText(739).Replace("&value", m_request_exppoint.ToString());

            bool del = true;
            if(ServerHandler.GetPackageName().Contains("tango") && World.UseTango) {
                del = false;
            }
            if(LoginHandler.authData.GetProvider() == AuthProvider.ok || LoginHandler.authData.GetProvider() == AuthProvider.vk){
                del = false;
            }
            // show or hide the button
            TransformTools.SetActiveRecursively(m_BtnDelete.gameObject, del);            
        }
    } // InitData
    
    /// <summary>
    /// Order matters: m_AvgMapSkills is created before InitData, which fills it, and m_initName
    /// equals the field afterward, so CheckName starts true.
    /// </summary>
    protected override void Start()
    {
        IsCreateScreenOpen = true;
        base.Start();

        m_HeroWrapper = new WrapAnimationHero(World.Instance.Character, new Rect(8.5f, 10f, 25f, 72.91666f), transform);
        HeroCreateHandler self = this;
        GameObject helpdlg;
        HeroActivityPaneHandler h;
        string nameKey = World.Instance.Character.GetCharName();
        m_InputName.text = nameKey;
        self.m_initName = nameKey;
        // Matches the 15-character upper bound in VerifyString.
        m_InputName.maxChars = 15;
        m_AvgMapSkills = new Dictionary<ERace, List<int>>();

        if(m_InputInvite != null) m_InputInvite.SetDefaultText(Locale.GetText(1804));
        
        InitData();
        
        // While the hero has an active timer, navigation and random are hidden and the activity
        // panel is shown. TimerExpired unlocks them once through OnSetActivityState.
        if(World.GetCharacter().HasActiveTimer()) {
            UpdateButtons(true);
            helpdlg = World.LoadGuiObject("GUIHeroInActivityPanel", PanelNames.GetInventoryBundle(), false);
            helpdlg.transform.parent = transform;
            helpdlg.transform.localScale = Vector3.one;
            h = helpdlg.GetComponent<HeroActivityPaneHandler> ();
            HeroActivityPaneHandler.TimerExpired += OnSetActivityState;
            m_HeroWrapper.CreateAnimation();
        } else {
            m_HeroWrapper.ReloadAnimation();
        }
        UpdateUI();

        World.SetTransitionVisible(false);

        // Keeps the checkboxes and preview in step with changes made elsewhere to the character.
        World.Instance.Character.AddGenderChanged(new GenderHandler(HeroCreateHandler_InfusedGenderChanged));
        World.Instance.Character.AddNameChanged(new NameHandler(OnChar_Purchased));
        World.Instance.Character.AddBodyIndexChanged(new EventHandler(HeroCreateHandler_InfusedBodyIndexChanged));
        World.Instance.Character.AddRaceChanged(new RaceHandler(HeroCreateHandler_InfusedRaceChanged));
    } // Start

    /// <summary>
    /// Rebuilds the preview animation when the body parts change, unless the screen is destroyed.
    /// </summary>
    void HeroCreateHandler_InfusedBodyIndexChanged(object sender, System.EventArgs e)
    {
        if (this == null) {
            return;
        }
        m_HeroWrapper.ResetAnimation();
    } // HeroCreateHandler_InfusedBodyIndexChanged

    /// <summary>
    /// Mirrors the character's gender onto the two checkboxes.
    /// </summary>
    void HeroCreateHandler_InfusedGenderChanged(EGender gender)
    {
        m_chkMale.SetChecked(gender == EGender.male, false);
        m_chkFemale.SetChecked(gender == EGender.female, false);
    } // HeroCreateHandler_InfusedGenderChanged

    void HeroCreateHandler_InfusedRaceChanged(ERace race)
    {
        if(this != null && m_HeroWrapper!= null)m_HeroWrapper.ResetAnimation();
    } // HeroCreateHandler_InfusedRaceChanged

    void OnChar_Purchased(string key)
    {
        
    } // OnChar_Purchased

    /// <summary>
    /// One-shot handler: it unsubscribes itself, then restores the controls and refreshes the
    /// preview.
    /// </summary>
    void OnSetActivityState(object sender, System.EventArgs e)
    {
        HeroActivityPaneHandler.TimerExpired -= OnSetActivityState;
        UpdateButtons(false);
        m_HeroWrapper.ResetAnimation();
    } // OnSetActivityState

    /// <summary>
    /// Falls back to finding the buttons by scene name when they are not wired. Passing true hides
    /// next, prev and random and disables the screen elements; passing false shows and enables
    /// them.
    /// </summary>
    void UpdateButtons(bool act){
        if(m_NextBtn == null) m_NextBtn = GameObject.Find("ButtonNext");
        if(m_PrevBtn == null) m_PrevBtn = GameObject.Find("ButtonPrev");
        if(m_RandomBtn == null) m_RandomBtn = GameObject.Find("BTN_Random");
        TransformTools.SetActiveRecursively(m_NextBtn.gameObject, !act);
        TransformTools.SetActiveRecursively(m_PrevBtn.gameObject, !act);
        TransformTools.SetActiveRecursively(m_RandomBtn.gameObject, !act);
        
        UIDisableObject disable_object_comp = base.GetComponent<UIDisableObject>();
        disable_object_comp.DisableElements(act);
    } // UpdateButtons

    /// <summary>
    /// Sets the gender boxes and checks the box for the current race; other race values leave all
    /// race boxes as they were.
    /// </summary>
    void UpdateUI(){
        if(World.Instance.Character!= null)
        {
            m_chkMale.SetChecked(World.Instance.Character.CurrGender == EGender.male, false);
            m_chkFemale.SetChecked(World.Instance.Character.CurrGender == EGender.female, false);

            switch (World.Instance.Character.CurrRace)
            {
                case ERace.orc:
                    m_Orc.SetChecked(true,false);
                    break;
                case ERace.elf:
                    m_Elf.SetChecked(true,false);
                    break;
                case ERace.human:
                    m_Human.SetChecked(true,false);
                    break;
            }
        }
    } // UpdateUI

    void Update()
    {
    }

    /// <summary>
    /// The lock is released before the destroyed check. When CheckName is set, the field is
    /// rewritten from m_initName even if the reply had no name, which restores the previous
    /// generated name.
    /// </summary>
    void HandleRandomizerResult(object sender, System.EventArgs e)
    {
        World.RemoveLock("RANDOM_CLICK");
        if (this == null) {
            return;
        }

        if(CheckName)
        {
            if(sender is ArrayList) {
                ArrayList income_arr = (ArrayList)sender;
                if(income_arr.Count > 0) {
                    m_initName = (string)income_arr[0];
                }
            } else if(sender is string) {
                m_initName = (string)sender;
            }
            
            m_InputName.text = m_initName;
        }
        ApplySkills();
        UpdateUI();
        EnableBtns(true);
    } // HandleRandomizerResult

    /// <summary>
    /// Requires 3 to 15 ASCII letters or digits and nothing else. "Bob1" passes; "Al", "Hero_1" and
    /// null fail.
    /// </summary>
    bool VerifyString(string _input) {

        if (_input != null) 
        {
            string nameregex = @"^[a-zA-Z0-9]{3,15}$";
            return Regex.IsMatch(_input, nameregex);
        }
        return false;
    }
    
    /// <summary>
    /// Back closes the dialog and re-enables the screen. Ok copies the name from the dialog and
    /// calls DoneDialogVisible(false), which validates again and sends without asking a second
    /// time.
    /// </summary>
    bool NameConfirmCallback(object sender, EButton e) {
        
        if(e == EButton.Back) {
            UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
            disable_object_comp.DisableElements(false);
            GameObject.Destroy(tmpDlg);
        }
        
        if(e == EButton.Ok) {
            UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
            disable_object_comp.DisableElements(false);
            
            if(sender != null) {
                HeroEditNameHandler wnd = (HeroEditNameHandler)sender;
                m_InputName.text = wnd.GetName();
            }
            
            GameObject.Destroy(tmpDlg);
            DoneDialogVisible(false);
        }
        
        return true;
    } // NameConfirmCallback
    
    /// <summary>
    /// Runs on any delete reply: turns off notifications, wipes preferences and the saved password,
    /// logs out of the social login, resets plugin data and quits the application.
    /// </summary>
    void DeleteCallback(object sender, EventArgs e) {
        GoogleAnalytics.instance.TrackEvent("User", "Game", "DeletePlayer", 0);
        
        World.SetNotificationsEnabled(false);
        
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("password", string.Empty);
        PlayerPrefs.Save();
        
        if(World.m_Facebook!= null) World.m_Facebook.Logout();
        
        World.Instance.SendMessage("ResetDataInPlugin");
        Application.Quit();
    }
    
    /// <summary>
    /// On Ok, queues a delete request and logs out once it is answered, whatever the reply holds.
    /// </summary>
    bool OnLogoutClickEventHandler(object sender, EButton e) {
        
        if(e == EButton.Ok) {
            ServerHandler.QueuePacket(new DeletePlayerPacket(), delegate { World.LogoutAndQuit(); });
        }
        
        return true;
    }

    /// <summary>
    /// Back re-enables the elements unless an activity timer is still locking them. Ok deletes the
    /// player; for every provider but one, preferences are also cleared before the request, in
    /// addition to DeleteCallback.
    /// </summary>
    bool AnchorButtonsClick(object sender, EButton btn) {
        if(btn == EButton.Back) {
            UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
            if(!World.GetCharacter().HasActiveTimer()) {
                disable_object_comp.DisableElements(false);
            }
        }
        
        if(btn == EButton.Ok){
            
            if(LoginHandler.authData.GetProvider() == AuthProvider.mgates) {
                ServerHandler.QueuePacket(new DeletePlayerPacket(), new EventHandler(DeleteCallback));
                return true;
            }
            
            PlayerPrefs.DeleteAll();
            ServerHandler.QueuePacket(new DeletePlayerPacket(), new EventHandler(DeleteCallback));
        }
        return true;
    }

    /// <summary>
    /// Any invalid name stops here. With showdlg set, a name the player edited, or the one special
    /// provider, goes straight to registration; a name still equal to m_initName opens the confirm
    /// dialog while the screen's elements are disabled.
    /// </summary>
    void DoneDialogVisible(bool showdlg){
        if(!VerifyString(m_InputName.text)) {
            DialogManager.ShowDialogWindowNGUI(87);
			return;
        }
        
        if(showdlg) {
            if((m_initName != m_InputName.text) || LoginHandler.authData.GetProvider() == AuthProvider.mgates) {
                SendDoneDialogContinue();
            } else {
                UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
                disable_object_comp.DisableElements(true);
                
                tmpDlg = World.LoadGuiObjectWithSnap("GUIDlgNameConfirm", "GUIDlgNameConfirm", true, true);
                tmpDlg.GetComponent<HeroEditNameHandler>().Init(new ButtonResultHandler(NameConfirmCallback), m_InputName.text);
            }
        } else {
            SendDoneDialogContinue();
        }
    } // DoneDialogVisible
    
    /// <summary>
    /// Every bar uses the shared MaxSkillValue as its maximum, and the labels show the raw values.
    /// </summary>
    void UpdateSkillValues() {
        m_AttackProg.SetMaxValue(MaxSkillValue);
        m_AttackProg.SetValue(World.Instance.Character.GetSkillValue(SkillID.attack));

        m_LuckProg.SetMaxValue(MaxSkillValue);
        m_LuckProg.SetValue(World.Instance.Character.GetSkillValue(SkillID.luck));
        
        m_DefenceProg.SetMaxValue(MaxSkillValue);
        m_DefenceProg.SetValue(World.Instance.Character.GetSkillValue(SkillID.defence));
        
        m_AgilityProg.SetMaxValue(MaxSkillValue);
        m_AgilityProg.SetValue(World.Instance.Character.GetSkillValue(SkillID.agility));
        
        m_HealthProg.SetMaxValue(MaxSkillValue);
        m_HealthProg.SetValue(World.Instance.Character.GetSkillValue(SkillID.health));

        m_AttackVal.text = World.Instance.Character.GetSkillValue(SkillID.attack).ToString();
        m_LuckVal.text = World.Instance.Character.GetSkillValue(SkillID.luck).ToString();
        m_DefenceVal.text = World.Instance.Character.GetSkillValue(SkillID.defence).ToString();
        m_AgilityVal.text = World.Instance.Character.GetSkillValue(SkillID.agility).ToString();
        m_HealthVal.text = World.Instance.Character.GetSkillValue(SkillID.health).ToString();
    }

    /// <summary>
    /// A referral starting with "ieq" (in any case) counts as an invite: the invite field is hidden
    /// and no invite code is sent. Otherwise the field's text is sent unless it is still the
    /// default prompt. confirmed is true only for a mail owner who is not a guest.
    /// </summary>
    void SendDoneDialogContinue() {
        
        World.Instance.m_SpinnerHandler.SetActive("CreateHero", true);
        World.AddLock("CreateHero");

        string userMail = World.GetUserMail2();
        string password = World.GetStoredPassword();
        string accountName = World.GetGoogleAccountName();

        string referral = NotificationPlugin.GetReferral();
        string invite_code = string.Empty;

        if(referral == null) referral = string.Empty;
        
        if(referral != string.Empty && referral.ToLower().StartsWith("ieq")) {// invite
            if(m_InputInvite != null) TransformTools.SetActiveRecursively(m_InputInvite.gameObject, false);
            GoogleAnalytics.referral = "Invite";
        } else { // campaign
            if(referral != string.Empty) GoogleAnalytics.referral = referral;
            invite_code = string.Empty;
            if(m_InputInvite != null) invite_code = m_InputInvite.text;
            if(invite_code == Locale.GetText(1804)) invite_code = string.Empty;
        }
        
        bool confirmed = false;
        
        if(World.IsMailOwner(userMail) && LoginHandler.authData.GetProvider() != AuthProvider.guest) {
            confirmed = true;
        }
        
        // Elements stay disabled until HandleHeroIsCreated re-enables them on a failed reply.
        UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
        disable_object_comp.DisableElements(true);
        
        Packet msg = new RegisterPacket(Locale.GetCurrentLocaleShortDescription(), m_InputName.text, World.Instance.Character.CurrRace, World.Instance.Character.CurrGender, World.Instance.Character.GetBodyIndex(ETypePart.Head), World.Instance.Character.GetBodyIndex(ETypePart.Body), userMail, password, confirmed, referral, invite_code);
        ServerHandler.QueuePacket(msg, new EventHandler(HandleHeroIsCreated));

        if(World.UseDebugLog) Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!  ----------confirmed = " + confirmed + " " + accountName + " " + userMail);
    } // SendDoneDialogContinue
    
    /// <summary>
    /// A ServerResponse sender means failure and only re-enables the screen. Any other reply counts
    /// as success, is tracked, and is passed on to the Init callback.
    /// </summary>
    void HandleHeroIsCreated(object sender, System.EventArgs e) {
        if (this == null) {
            return;
        }
        if(sender!= null && sender is ServerResponse) {
            UIDisableObject disable_object_comp = base.gameObject.GetComponent<UIDisableObject>();
            disable_object_comp.DisableElements(false);
            return;
        }
        GoogleAnalytics.instance.TrackEvent("User", "Game", "CreatePlayer", 0);
        
        if(m_Callback != null) m_Callback(sender, e);
    }

} // class HeroCreateHandler
