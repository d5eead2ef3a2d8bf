/*
 * Runs the guild headquarters screen, whose tabs cover editing the guild's name, description and
 * flag, the headquarters upgrade table, a paged list of guilds, and guild war. Clicking a tab
 * shows the window at that index and fills it; the chosen tab lives in a static field, so the
 * screen reopens on it. Edits and list pages go to the server as packets whose callbacks refresh
 * the view. The guild's building-upgrade event rebuilds the upgrade table until OnDestroy
 * unsubscribes, and typed text survives a trip to the flag editor through savedInputs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIguildHqHandler : BaseScreenHandler 
{
    public UnityEngine.Transform[] windows;

    public UITabButton[] tabsButtons;
    /// <summary>
    /// Static, so the next instance opens on the last clicked tab, starting with 1 (upgrades).
    /// </summary>
    static int tab = 1;

    public GuildFlag guildFlag;
    public UIInput inputGuildName;
    public UIInput inputGuildDescription;
    public UILabel editLabelFame;
    public UILabel editLabelWarPoint;
    public UISlicedSprite spriteBgName;
    public UISlicedSprite spriteBgDescr;

    public Transform upgradeLineBlank;
    public UITableChat upgradeTable;

    public UILabel labelTreasury;

    public Transform guildLineBlank;
    public UITableChat guildTable;
    public UISlider listSlider;
    public UILabel pageInfoLabel;
    /// <summary>
    /// Gates InitGuildListTab: Start sets it, and the first opening of the list tab clears it while
    /// requesting a page.
    /// </summary>
    private bool dataReceived = false;
    private int currentPage = 1;
    private int totalPage = 1;

    public UnityEngine.Transform guildWarLineBlank;
    public UITableChat guildWarTable;

    private bool logReceived = false;
    /// <summary>
    /// When set, InitEditTab lets its "inputGuildName" and "inputGuildDescription" values replace
    /// the guild's own text.
    /// </summary>
    internal Dictionary<string, string> savedInputs;
    private Guild guild;

    void Awake()
    {
        // Cached in Awake so Start and the callbacks share one guild object.
        guild = World.CurrentGuild;
    }

    protected override void Start()
    {
        base.Start();
        guild.onGuildBuildingUpgraded += onGuildBuildingUpgraded;
        guild.SetTreasuryContent(labelTreasury);

        // The row template is moved out of guildTable and hidden, so RefreshGuidlsChat, which
        // destroys every row under guildTable, leaves it alone.
        guildLineBlank.parent = this.transform;
        guildLineBlank.gameObject.SetActiveRecursively(false);
        dataReceived = true;
        OnTabClick(tab);
        SetSelectedTab(tab);		
	}

    private void SetSelectedTab(int id)
    {
        // Marks a button only when there are more than two; with four buttons, tab 1 selects the
        // second.
        if (tabsButtons != null && tabsButtons.Length > 2)
            tabsButtons[id].isSelected = true;
    }

    private void OnTabClick(int id)
    {
        tab = id;
        NGUITools.SetActiveTransform(windows, id);

        switch (id)
        {
            case 0:
                InitEditTab();
                break;
            case 1:
                InitUpgradesTab();
                break;
            case 2:
                InitGuildListTab();
                break;
            case 3:
                 InitGuildWarTab();
                break;
        }
    }

    private void InitEditTab()
    {
        // A flag chosen in the flag editor takes precedence over the guild's stored flag.
        if (FlagEditorController.lastFlagName != string.Empty)
        {
            guildFlag.ApplyFlag(FlagEditorController.lastFlagName);            
        }
        else
        {
            guildFlag.ApplyFlag(World.CurrentGuild.flag);
        }
        editLabelFame.text = Locale.GetText(1844) + ": [i:i_glory] 50  ";
        editLabelWarPoint.text = Locale.GetText(1845) + ": [i:i_fist] 100  ";
        inputGuildName.text = World.CurrentGuild.name;
        inputGuildDescription.text = World.CurrentGuild.description;


        // Saved inputs are applied after the guild's values, so text typed before visiting the
        // flag editor wins.
        if (savedInputs != null)
        {
            if (savedInputs.ContainsKey("inputGuildName"))
            {
                inputGuildName.text = savedInputs["inputGuildName"];
            }
            if (savedInputs.ContainsKey("inputGuildDescription"))
            {
                inputGuildDescription.text = savedInputs["inputGuildDescription"];
            }
        }
        // For non-leaders, the inputs' and flag's colliders become triggers and both fields show
        // the empty textfield background.
        if (!World.CurrentGuild.IAmLeader)
        {
            inputGuildName.transform.GetComponent<BoxCollider>().isTrigger = true;
            inputGuildDescription.transform.GetComponent<BoxCollider>().isTrigger = true;
            guildFlag.transform.GetComponent<BoxCollider>().isTrigger = true;
            spriteBgName.spriteName = "textfield_emp";
            spriteBgDescr.spriteName = "textfield_emp";
        }
        
    }

    private void OnEditFlagClick()
    {
        ScreenSaveData ssd = new ScreenSaveData();

        // These keys match the ones InitEditTab reads back from savedInputs.
        var dataKeeper = new Dictionary<string, string>();

        dataKeeper.Add("inputGuildName", inputGuildName.text);
        dataKeeper.Add("inputGuildDescription", inputGuildDescription.text);

        ssd.State = dataKeeper;
        World.ShowScreenWithData(EScreenID.guild_falg_editor, ssd);

        ((GuildFlagEditorScreen) World.GetCurrentScreenBase()).SetFlag(guildFlag.FlagName);       
    }

    private void OnSaveClick()
    {
        bool isChange = false;
        // Comparisons ignore case and outer spaces: "Wolves " against a stored "wolves" is
        // unchanged, and with nothing else changed no packet is sent.
        if (inputGuildName.text.Trim().ToLower()!= World.CurrentGuild.name.Trim().ToLower())
        {
            isChange = true;
        }
        if (inputGuildDescription.text.Trim().ToLower() != World.CurrentGuild.description.Trim().ToLower() )
        {
            isChange = true;
        }
        if (guildFlag.FlagName.Trim().ToLower() !=  World.CurrentGuild.flag.Trim().ToLower() )
        {
            isChange = true;
        }

        if (isChange == false)
        {
            return;
        }

        if (GuildCreateHandler.IsValidGuildName(inputGuildName.text)==false)
        {
            DialogManager.ShowDialogWindowNGUI(209);
            return;
        }
        // The 250-character limit is checked on the untrimmed description.
        if (inputGuildDescription.text.Length>250)
        {
            DialogManager.ShowDialogWindowNGUI(210);
            return;
        }

        

        // The flag name is sent lowercased; the reply refreshes the treasury.
        Packet packet = new UpdateGuildPacket(inputGuildName.text, inputGuildDescription.text, guildFlag.FlagName.ToLower());
        ServerHandler.QueuePacket(packet, onUpgradeFlag);
    }

    private void onUpgradeFlag(object sender, System.EventArgs e)
    {
        // Does nothing when this screen is gone or the reply has no sender.
        if (this == null || sender == null)
        {
            return;
        }
        guild.SetTreasuryContent(labelTreasury);
    }

    private void OnFinishFlagEdit(string flagName)
    {
        guildFlag.ApplyFlag(flagName);
    }

    private void StartResetVisibleClip(UnityEngine.Transform trans)
    {
        UISlicedSprite[] slicedList = trans.GetComponentsInChildren<UISlicedSprite>();

        for (int i = 0; i < slicedList.Length; i++)
        {
            slicedList[i].UpdateUVs(true);
        }
    }

    private void InitUpgradesTab()
    {
        guild.SetTreasuryContent(labelTreasury);
        TransformTools.SetActiveRecursively(upgradeLineBlank.gameObject, false);
        // Index of the headquarters' current row in the cost table; that row is drawn green below.
        int building = World.Instance.Character.GetBuildingIndex(EBuildings.guild_hq);
        TableManager.TableData data = TableManager.GetCostData(EBuildings.guild_hq);
        string[] currBuild = data.HTMLTable[building].ToArray();
        // Old rows go at once rather than at frame end, so they are not laid out with the new
        // ones; the template row is kept.
        UpTableItemHandler[] toDestroy = upgradeTable.GetComponentsInChildren<UpTableItemHandler>();
        for (int i = 0; i < toDestroy.Length; i++)
        {
            if (toDestroy[i].transform != upgradeLineBlank)
            {
                DestroyImmediate(toDestroy[i].gameObject);
            }
        }

        if (data != null && data.HTMLTable != null && data.HTMLTable.Count > 0 && data.HTMLTable.Count > 0)
        {
            int count = data.HTMLTable.Count;
            for (int i = 0; i < count; i++)
            {
                Transform line = (Transform)Instantiate(upgradeLineBlank);
                if (line != null)
                {
                    // Two-digit names, e.g. row 3 becomes "Item_03".
                    line.name = "Item_" + i.ToString().PadLeft(2, '0');
                    line.parent = upgradeTable.transform;
                    line.localScale = upgradeLineBlank.localScale;
                    line.localPosition = Vector3.zero;
                    line.gameObject.AddComponent<UIDragPanelContents>();
                    BoxCollider bc = NGUITools.AddWidgetCollider(line.gameObject);
                    bc.isTrigger = false;
                    UpTableItemHandler cell = line.GetComponent<UpTableItemHandler>();

                    string[] array = data.HTMLTable[i].ToArray();


                    // In rows with more than two columns, column 1 is read as hours. 48 becomes
                    // "2" plus locale text 1840, and 30 becomes "1" because integer division drops
                    // the rest. 10 stays "10" plus text 1841, and a non-number is left as it is.
                    if (array.Length > 2)
                    {
                        string s = array[1];
                        int time = 0;
                        if (int.TryParse(s, out time))
                        {
                            int days = time / 24;
                            if (days >= 1)
                            {
                                array[1] = days.ToString() + " " + Locale.GetText(1840);
                            }
                            else
                            {
                                array[1] = array[1] + " " + Locale.GetText(1841);
                            }

                        }


                    }
                    string color = "c_whi";
                    if (building == i)
                    {
                        color = "c_gre";
                    }
                    cell.Init(array, color);
                }
            }
        }
        upgradeTable.repositionNow = true;
    }

    private void OnUpgradeClick()
    {
        guild.UpgradeBuilding(EBuildings.guild_hq);
    }

    private void onGuildBuildingUpgraded(bool result)
    {
        // Rebuilds only on success and while the screen still exists.
        if (this == null || !result)
        {
            return;
        }

        InitUpgradesTab();
    }

    private void InitGuildListTab()
    {
        if (dataReceived)
        {
            // Cleared before requesting, so reopening the tab does not request again.
            dataReceived = false;
            RefreshGuidlsChat();
            guildTable.repositionNow = true;

        }
    }



    private void OnGetGuildsList(object sender, System.EventArgs e)
    {
        if (World.UseDebugLog) Debug.LogWarning("OnGetGuildsList");
        if (this == null || sender == null)
        {
            return;
        }
        // The reply dictionary arrives as sender. "total_pages" sets the slider's steps, and a
        // missing "list" leaves an empty list.
        Dictionary<string, object> dictionary = (Dictionary<string, object>)(sender);

        if (dictionary.ContainsKey("total_pages"))
        {
            totalPage = (int)(dictionary["total_pages"]);
            listSlider.NumberOfSteps = totalPage;
        }

        ArrayList arrayList = new ArrayList();
        if (dictionary.ContainsKey("list"))
        {
            arrayList = (System.Collections.ArrayList)dictionary["list"];
        }

        Vector3 pos = Vector3.zero;
        // Rows stack 56 units apart from zero: 0, -56, -112 and so on.
        Vector3 add = new Vector3(0, -56, 0);


        foreach (Dictionary<string, object> item in arrayList)
        {
            // Entries without a "guild" object are skipped. "id", "name" and "flag" are read
            // unconditionally, while member counts and fame are optional.
            if (item.ContainsKey("guild")==false)
            {
                continue;
            }
            Dictionary<string, object> guildDict = (Dictionary<string, object>)(item["guild"]);

            Transform line = ((GameObject)Instantiate(guildLineBlank.gameObject)).transform;
            line.parent = guildTable.transform;
            line.localScale = Vector3.one;
            line.localPosition = pos;
            pos += add;
            TransformTools.SetActiveRecursively(line.gameObject, true);
            GuildTabLineHandler guildData = line.GetComponent<GuildTabLineHandler>();

            guildData.guildId = (int)guildDict["id"];
            guildData.guildName = guildDict["name"].ToString();
            guildData.flag = guildDict["flag"].ToString();
            if (guildDict.ContainsKey("members_count"))
            {
                guildData.memberCount = (int)guildDict["members_count"];
            }
            if (guildDict.ContainsKey("members_max_count"))
            {
                guildData.maxMembers = (int)guildDict["members_max_count"];
            }
            if (guildDict.ContainsKey("fame"))
            {
                guildData.fame = (int)guildDict["fame"];
            }
        }

        // When the list panel sits above y 0, it and its clip range go back to y -6 and 0,
        // returning the view to the list's start.
        if (guildTable.transform.parent.localPosition.y > 0)
        {
            Vector3 loc = guildTable.transform.parent.localPosition;
            loc.y = -6;
            guildTable.transform.parent.localPosition = loc;
            Vector4 clip = guildTable.transform.parent.GetComponent<UIPanel>().clipRange;
            clip.y = 0;
            guildTable.transform.parent.GetComponent<UIPanel>().clipRange = clip;
        }

        guildTable.Reposition(true);
        // Re-enables the slider that OnSliderChange disabled while the page loaded.
        listSlider.IsEnable(true);
        SetPageInfo();
    }

    private void RefreshGuidlsChat()
    {
        GuildTabLineHandler[] toDestroy = guildTable.gameObject.GetComponentsInChildren<GuildTabLineHandler>();

        // Existing rows are removed before the page at currentPage is requested.
        for (int i = 0; i < toDestroy.Length; i++)
        {
            Destroy(toDestroy[i].gameObject);
        }

        Packet packet = new GuildListPacket(currentPage);
        ServerHandler.QueuePacket(packet, OnGetGuildsList);
    }

    private void SetPageInfo()
    {
        pageInfoLabel.text = Locale.GetText(1193) + "\n" + currentPage + "/" + totalPage;
    }

    private void OnSliderChangeEnd(UISlider sender)
    {
        // currentStep counts from zero and pages from one, so step 0 shows page 1.
        currentPage = sender.currentStep + 1;
        SetPageInfo();
        RefreshGuidlsChat();
    }

    private void OnSliderChange(UISlider sender)
    {
        // The slider stays disabled until OnGetGuildsList has filled the new page.
        listSlider.IsEnable(false);
    }
  
    private void InitGuildWarTab()
    {
        // The guild war window picks its own sub-tab from GuildWarHandler.selectedTab.
        windows[3].gameObject.SendMessage("OnTabClick", GuildWarHandler.selectedTab);
    }
   
	void OnDestroy () 
    {
        // Unsubscribing keeps the guild's event from calling into this destroyed screen.
        guild.onGuildBuildingUpgraded -= onGuildBuildingUpgraded;
	}
}
