/*
 * Drives the guild barracks screen, which has a members window and an upgrades window. The members
 * window has two sub-tabs: current members and applicants. Awake subscribes to the guild's events
 * and OnDestroy unsubscribes from the same cached guild. Current members are requested from the
 * guild, and the answer comes back through OnMembersCreated, which clones a template line for each
 * member. Applicants are requested from the server one page at a time and parsed in
 * OnGetNewMembersFromServer. The upgrade grid is built from the barracks cost table, with the
 * current level highlighted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BarracksHandler : BaseScreenHandler
{
    #region Обьекты
    public Transform[] windows;
    public Transform[] membersWindows;
    public UITabButton[] tabsButtons;
    public UITabButton[] membersTabsButtons;
    public UITableChat membersTable;
    public UITableChat newMembersTable;
    public UITableChat upgradeTable;
    public Transform memberBlank;
    public Transform newMemberBlank;
    public Transform updateLineBlank;
    public UISlider newMembersSlider;
    public UILabel labelNoSummon;
    public UILabel labelMembersCount;
    public UILabel guildNameLabel;
    public UILabel labelTreasury;
    public UICheckbox isSummonCheckBox;
    #endregion
    #region Переменные

    /// <summary>
    /// Static, so the selected top window survives when the screen is recreated. Start reopens it
    /// through SetWindow and SetTabButton.
    /// </summary>
    internal static int currentWindow = 0;
    /// <summary>
    /// Index of the members sub-tab, used for both membersWindows and membersTabsButtons.
    /// SetWindow(0) restores it.
    /// </summary>
    private int activeMembersWindow = 0;
    /// <summary>
    /// One-based page number sent to the server. Slider step 0 maps to page 1.
    /// </summary>
    private int curPage = 1;
    Guild guild;
    /// <summary>
    /// Template positions are captured in Start before the templates are reparented. Each clone is
    /// placed there before its table repositions.
    /// </summary>
    Vector3 orgMemberPosition = Vector3.zero;
    Vector3 orgNewMemberPosition = Vector3.zero;
    /// <summary>
    /// Each list is requested only the first time its tab opens on this screen instance.
    /// NeedUpdateMembers sets the members flag back so the next visit reloads the list.
    /// </summary>
    bool mNeedUpdateMembers = true;
    bool mNeedUpdateNewMembers = true;
    #endregion
    /// <summary>
    /// The guild is cached here so that UnsubscribeGuildEvents removes the handlers from the same
    /// object, even after OnLeaveGuildSucced sets World.CurrentGuild to null.
    /// </summary>
    private void Awake()
    {
        guild = World.CurrentGuild;
        guild.onGuildBuildingUpgraded += OnGuildBuildingUpgraded;//подписка на обновление баррак
        guild.onGuildMembersUpdated += OnMembersCreated;
        guild.m_MembersCountChanged += OnMembersCountChanged;
        guild.SetTreasuryContent(labelTreasury);
        Debug.LogWarning(guild.barrack_level);
    }

    private void OnDestroy()
    {
        UnsubscribeGuildEvents();
    }

    protected override void Start()
    {
        base.Start();

        // Fills the count label right away instead of waiting for the first count-change event.
        OnMembersCountChanged(World.CurrentGuild.membersCount, World.CurrentGuild.maxMembersCount);
        //Участники гильдии
        orgMemberPosition = memberBlank.localPosition;
        memberBlank.parent = transform;
        TransformTools.SetActiveRecursively(memberBlank.gameObject, false);
        //Новые учаснтики
        orgNewMemberPosition = newMemberBlank.localPosition;
        newMemberBlank.parent = transform;
        TransformTools.SetActiveRecursively(newMemberBlank.gameObject, false);
        //Апгрейд диалог
        updateLineBlank.parent = transform;
        TransformTools.SetActiveRecursively(updateLineBlank.gameObject, false);
        // Starts with a single page until a server reply brings the real page count.
        newMembersSlider.NumberOfSteps = 1;
        SetWindow(currentWindow);
        SetTabButton(currentWindow);
        World.SetTransitionVisible(false);
    }
    #region Меню участников
    //список участников гильдии
    private void OnMembersCreated(bool result)
    {
        // The Unity null check returns early if this screen was already destroyed when the event
        // fired.
        if (this == null || !result) return;
        GuildMemberTabLineHandler line = null;

        foreach (GuildMember m in World.CurrentGuild.m_GuildMembers)
        {

            // Each member gets an activated clone of the member template, placed in the members
            // table and bound to that member.
            Transform tr = ((GameObject)Instantiate(memberBlank.gameObject)).transform;
            tr.parent = membersTable.transform;
            tr.localPosition = orgMemberPosition;
            tr.localScale = Vector3.one;
            TransformTools.SetActiveRecursively(tr.gameObject, true);
            line = tr.GetComponent<GuildMemberTabLineHandler>();
            line.Bind(m);

        }
        // Repositionned is hooked before Reposition is called, so that it runs once the table has
        // finished laying out.
        membersTable.onEndReposition = Repositionned;
        membersTable.Reposition(true);
    }

    /// <summary>
    /// Scrolls the members panel back to the top. The parent's local y and its clip range y are
    /// both reset to 0, so the visible area matches the content again. For example, after a scroll
    /// with parent y 120, both values end at 0.
    /// </summary>
    private void Repositionned(object sender, EventArgs e)
    {
        if (membersTable.transform.parent.localPosition.y != 0)
        {
            Vector3 pos = membersTable.transform.parent.localPosition;
            pos.y = 0;
            membersTable.transform.parent.localPosition = pos;
            Vector4 clip = membersTable.transform.parent.GetComponent<UIPanel>().clipRange;
            clip.y = 0;
            membersTable.transform.parent.GetComponent<UIPanel>().clipRange = clip;
        }
       
    }

    private void OnMembersCountChanged(int count, int maxCount)
    {
        labelMembersCount.text = count.ToString()+"/"+maxCount.ToString();
    }
    //Очищает от старых элементов
    private void ClearMembersTable()
    {
        GuildMemberTabLineHandler[] lines = membersTable.GetComponentsInChildren<GuildMemberTabLineHandler>();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].transform != memberBlank)
            {
                DestroyImmediate(lines[i].gameObject);
            }
        }
    }
    #endregion


    #region
    /// <summary>
    /// Shows only windows[id]. For non-leaders the applicants tab button is disabled. Window 0
    /// reopens the last members sub-tab and window 1 rebuilds the upgrade grid.
    /// </summary>
    void SetWindow(int id)
    {
        currentWindow = id;
        NGUITools.SetActiveTransform(windows, id);
        if (!World.CurrentGuild.IAmLeader)
        {
            membersTabsButtons[1].isEnable = false;
        }

        switch (id)
        {
            case 0:
                SetWindowMembers(activeMembersWindow);
                break;
            case 1:
                UpdateUpgradeGridView();
                break;
        }
    }

    void SetWindowMembers(int id)
    {
        activeMembersWindow = id;
        SetMembersTabButton(id);
        NGUITools.SetActiveTransform(membersWindows, id);
        switch (id)
        {
            case 0:
                OnWindowMembers();
                break;
            case 1:
                OnWindowNewMembers();
                break;

        }
    }
    //переключатель для верхних табов
    private void SetTabButton(int id)
    {
        // Selection is applied only when there are at least two tab buttons.
        if (tabsButtons != null && tabsButtons.Length > 1)
        {
            tabsButtons[id].isSelected = true;
        }
    }
    //переключатель для нижних табов
    private void SetMembersTabButton(int id)
    {
        if (membersTabsButtons != null && membersTabsButtons.Length > 1)
        {
            membersTabsButtons[id].isSelected = true;
        }
    }
    /// <summary>
    /// Участники гильдии
    /// </summary>
    private void OnWindowMembers()
    {
        if (mNeedUpdateMembers)
        {
            mNeedUpdateMembers = false;
            UpdateMembers();
        }
    }
    /// <summary>
    /// Апдейт таба "Участники гильдии"
    /// </summary>
    private void UpdateMembers()
    {
        // Old lines are removed first. The new list arrives later through onGuildMembersUpdated
        // and OnMembersCreated.
        ClearMembersTable();
        World.CurrentGuild.UpdateMembers();
    }

    private void OnWindowNewMembers()
    {
        // The "no applicants" label stays hidden until a server reply decides whether to show it.
        TransformTools.SetActiveRecursively(labelNoSummon.gameObject, false);
        isSummonCheckBox.SetChecked(World.CurrentGuild.is_summon);
        TransformTools.SetActiveRecursively(newMembersSlider.thumbTooltip.gameObject, false);
        if (mNeedUpdateNewMembers)
        {
            mNeedUpdateNewMembers = false;
            UpdateNewMembers();
        }
    }
    /// <summary>
    /// Запрашивает у сервера текущую страницу
    /// </summary>
    private void UpdateNewMembers()
    {
        // Asks the server for applicant page curPage. The reply is handled by
        // OnGetNewMembersFromServer.
        Packet packet = new GuildRequestListPacket(curPage);
        ServerHandler.QueuePacket(packet, OnGetNewMembersFromServer);
    }

    /// <summary>
    /// sender carries the reply dictionary. Existing applicant lines are destroyed before anything
    /// else, even when the reply is empty.
    /// </summary>
    void OnGetNewMembersFromServer(object sender, EventArgs e)
    {
        if (this == null)
        {
            return;
        }

        GuildMemberTabLineHandler[] lines = newMembersTable.GetComponentsInChildren<GuildMemberTabLineHandler>();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].transform != memberBlank)
            {
                DestroyImmediate(lines[i].gameObject);
            }
        }
        if (sender == null) return;
        TransformTools.SetActiveRecursively(labelNoSummon.gameObject, false);
        Dictionary<string, object> data = (Dictionary<string, object>)sender;
        // If the reply has no list while accepting applicants is turned on, the "no applicants"
        // label is shown and nothing else changes.
        if (!data.ContainsKey("list") && World.CurrentGuild.is_summon)
        {
            TransformTools.SetActiveRecursively(labelNoSummon.gameObject, true);
            return;
        }
        ArrayList members = null;
        if (data.ContainsKey("list"))
        {

            members = (ArrayList)data["list"];

        }
        if (data.ContainsKey("pages"))
        {
            // The page count becomes the number of slider steps. For example, 3 pages give steps 0
            // to 2, which map to pages 1 to 3.
            newMembersSlider.NumberOfSteps = (int)data["pages"];
        }
        if (members != null)
        {
            foreach (Dictionary<string, object> data2 in members)
            {
                int id = 0;
                // Any missing field falls back to 0 or an empty name, so that entry's line is
                // still created.
                if (data2.ContainsKey("user_id")) { id = (int)data2["user_id"]; }
                int lvl = 0;
                if (data2.ContainsKey("user_level")) { lvl = (int)data2["user_level"]; }

                string name = string.Empty;
                if (data2.ContainsKey("user_name")) { name = data2["user_name"].ToString(); }

                Transform tr = ((GameObject)Instantiate(newMemberBlank.gameObject)).transform;
                tr.parent = newMembersTable.transform;
                tr.localPosition = orgNewMemberPosition;
                tr.localScale = Vector3.one;
                GuildMemberTabLineHandler miniCash = tr.GetComponent<GuildMemberTabLineHandler>();
                miniCash.userId = id;
                miniCash.memberName = name;
                miniCash.memberLevel = lvl;
            }
        }
        // After layout the panel is scrolled back to the top, in the same way as Repositionned
        // does for the members table.
        newMembersTable.Reposition(true);
        if (newMembersTable.transform.parent.localPosition.y != 0)
        {
            Vector3 pos = newMembersTable.transform.parent.localPosition;
            pos.y = 0;
            newMembersTable.transform.parent.localPosition = pos;
            Vector4 clip = newMembersTable.transform.parent.GetComponent<UIPanel>().clipRange;
            clip.y = 0;
            newMembersTable.transform.parent.GetComponent<UIPanel>().clipRange = clip;
        }
    }
    /// <summary>
    /// Requests the same applicant page again.
    /// </summary>
    void OnGetAcceptOnRequest()
    {
        UpdateNewMembers();
    }
    private void UpdateMembersTab()
    {
        UpdateMembers();
    }
    private void NeedUpdateMembers()
    {
        mNeedUpdateMembers = true;
    }
    /// <summary>
    /// Rebuilds the upgrade table. The barracks level is used as the row index into the cost table.
    /// Old rows are destroyed, except the template, and then each cost row is cloned from
    /// updateLineBlank.
    /// </summary>
    private void UpdateUpgradeGridView()
    {
        int level = guild.GetLevelBuilding(EBuildings.guild_barrack);//текущий уровень баррак
        TableManager.TableData tableData = TableManager.GetCostData(EBuildings.guild_barrack);//таблица уровней баррак
        string[] header = tableData.HTMLTable[level].ToArray();
        //ClearGrid
        UpTableItemHandler[] lines = upgradeTable.GetComponentsInChildren<UpTableItemHandler>();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].transform != updateLineBlank)
            {
                DestroyImmediate(lines[i].gameObject);
            }
        }

        if (tableData != null && tableData.HTMLTable != null && tableData.HTMLTable.Count > 0)
        {
            if (tableData.HTMLTable.Count > 0)
            {
                UpTableItemHandler lineHandler = null;
                int count = tableData.HTMLTable.Count;
                for (int i = 0; i < count; i++)
                {
                    Transform tr = (Transform)Instantiate(updateLineBlank);
                    if (tr != null)
                    {
                        // Pads the index to two digits, so row 7 is named Item_07.
                        tr.name = "Item_" + i.ToString().PadLeft(2,'0');
                        tr.parent = upgradeTable.transform;
                        tr.localScale = updateLineBlank.localScale;
                        tr.localPosition = Vector3.zero;
                        // The drag contents component and the non-trigger collider let each row
                        // receive input and drag the scroll panel.
                        tr.gameObject.AddComponent<UIDragPanelContents>();
                        BoxCollider col = NGUITools.AddWidgetCollider(tr.gameObject);
                        col.isTrigger = false;
                        lineHandler = tr.GetComponent<UpTableItemHandler>();
                        string[] param = tableData.HTMLTable[i].ToArray();
                        string color = "c_whi";
                        // Only the row whose index equals the current level is green. For example,
                        // with level 2, Item_02 is green and the others are white.
                        if (level == i)
                        {
                            color = "c_gre";
                        }
                        lineHandler.Init(param, color);
                    }
                }
            }
        }
        upgradeTable.Reposition(true);
    }
    #endregion
    #region Обработчик кнопок
    //Моя гильдия>>Новие участники >> след. страница
    void OnNextClick()
    {
        // Stays within steps 0 to NumberOfSteps - 1.
        if (newMembersSlider.currentStep < newMembersSlider.NumberOfSteps - 1)
        {
            newMembersSlider.currentStep++;
        }
    }
    //Моя гильдия>>Новие участники >>пред. страница
    void OnPrevClick()
    {
        if (newMembersSlider.currentStep > 0)
        {
            newMembersSlider.currentStep--;
        }
    }
    //Моя гильдия>>Новие участники >> На странице N
    void OnSliderChangeEnd(UISlider sender)
    {
        // Converts the slider step to a page number, so step 0 becomes page 1, and then requests
        // that page.
        curPage = sender.currentStep + 1;
        UpdateNewMembers();
    }
    //Моя гильдия>>Новие участники >> Пригласить
    void OnInviteClick()
    {

    }
    //Моя гильдия>>Улучшения >> Улучшить
    void OnUpgradeClick()
    {
        // The result arrives through onGuildBuildingUpgraded, which leads to
        // OnGuildBuildingUpgraded.
        guild.UpgradeBuilding(EBuildings.guild_barrack);

    }

    void OnGuildBuildingUpgraded(bool result)
    {
        if (this == null || !result) return;
        UpdateUpgradeGridView();
        guild.SetTreasuryContent(labelTreasury);
    }
    //Моя гильдия>>Новые участники >> Допуск гильдии
    void OnCheckCheckBox(bool _checked)
    {
        // Asks for confirmation before changing the admission setting. The dialog handler is
        // picked by the checkbox's new state: Yes if it was checked, Not if it was unchecked.
        WrapWndParams pms = new WrapWndParams(1912);

        pms.Caption = Locale.GetText(1264);
        pms.NoticeId = "ib_merch_guild";
        pms.text = Locale.GetText(1912);
        pms.Buttons = new ArrayList { EButton.Yes, EButton.No, };
        if (_checked)
        {
            pms.Style = Yes;
        }
        else
        {
            pms.Style = Not;
        }
        DialogManager.ShowDialogWindowNGUI(pms);
    }

    /// <summary>
    /// Confirming sends the enable packet. Any other button unchecks the box again, undoing the
    /// click.
    /// </summary>
    bool Yes(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet packet = new EnableGuildSummonPacket();
            ServerHandler.QueuePacket(packet);
        }
        else
        {
            isSummonCheckBox.SetChecked(false);
        }
        return true;
    }

    /// <summary>
    /// Confirming sends the disable packet. Any other button checks the box again.
    /// </summary>
    bool Not(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet packet = new DisableGuildSummonPacket();
            ServerHandler.QueuePacket(packet);
        }
        else
        {
            isSummonCheckBox.SetChecked(true);
        }
        return true;
    }

    //Моя гильдия>>Покинуть гильдию
    void OnLeaveGuildClick()
    {
        WrapWndParams pms = new WrapWndParams(1881);

        pms.Caption = Locale.GetText(688);
        pms.NoticeId = "ib_confirm";
        // Replaces the &name placeholder in the localized text with the current guild's name.
        pms.text = Locale.GetText(1881).Replace("&name", World.CurrentGuild.name);

        pms.Buttons = new ArrayList { EButton.Yes, EButton.No, };
        pms.Style = LeaveGuild;
        DialogManager.ShowDialogWindowNGUI(pms);
    }

    bool LeaveGuild(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet packet = new LeaveGuildPacket();
            // Client state is cleared only in the success callback, after the server answers.
            ServerHandler.QueuePacket(packet, OnLeaveGuildSucced);
        }
        return true;
    }

    /// <summary>
    /// On leaving, the guild is cleared, the guild id is set to zero and the village screen is shown.
    /// </summary>
    void OnLeaveGuildSucced(object sender, EventArgs e)
    {
        // Clears the current guild, stores guild id 0 on the character, then opens the village
        // screen.
        World.CurrentGuild = null;
        World.GetCharacter().StoreGuildId(0);
        World.ShowScreen(EScreenID.village);
    }
    #endregion

    /// <summary>
    /// Uses the guild cached in Awake, not World.CurrentGuild, which may already be null at this
    /// point.
    /// </summary>
    private void UnsubscribeGuildEvents()
    {
        guild.onGuildBuildingUpgraded -= OnGuildBuildingUpgraded;
        guild.onGuildMembersUpdated -= OnMembersCreated;
        guild.m_MembersCountChanged -= OnMembersCountChanged;
    }
}
