/*
 * Drives a tabbed info board with five windows: events, news, friends (with a friends list and a
 * friend-events sub tab), a paged rating and period statistics. A tab click records the window id,
 * shows that window, sets the header and sends a server request whose callback rebuilds the rows
 * in the matching table. Callbacks check whether this component still exists, because the reply
 * can arrive after the screen closed. Event rows can open battle replays, profiles or the arena; a
 * click lock stops repeat clicks while a request is pending. GetState saves only the friends
 * window, and Start uses savedState to rebuild that window without a new friends request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GUIJalrizo;
    
/// <summary>
/// Screen handler for the info board. Windows, FrWindows and the tab containers are indexed by the
/// same ids that currWndID and currFrWndID hold.
/// </summary>
public class InfoboardHandler : BaseScreenHandler
{
    public UILabel labelHeader;
	
    /// <summary>
    /// Index 4 is also used, for the statistics window; InitHeaderText and UpdateCurrWnd both
    /// handle it.
    /// </summary>
    public Transform[] Windows; //0 - Events, 1 - News, 2 - Friends, 3 - Rating
    public Transform[] FrWindows; //0 - Friends, 1 - Frined events

    //COMMON FOR ALL WNDS
    public Transform[] statisticsValues;

    //EVENTS AND NEWS
    public UITableChat tableEvents;
    /// <summary>
    /// Each table holds the rows for one list; every refill first destroys its old rows.
    /// </summary>
    public UITableChat tableNews;
    public UITableChat tableFriends;
    public UITableChat tableEventsFriends;
    public UITableChat tableRating;

    /// <summary>
    /// Static, so the last chosen window is kept for later instances of this screen and Start
    /// reopens it.
    /// </summary>
    public static int currWndID = 0; //default - events window

    //FRIENDS WINDOW    
    public static int currFrWndID; //default - friends window
     

    /// <summary>
    /// Row templates. Start moves them under this screen and hides them before any list is filled.
    /// </summary>
    public Transform eventForm;
    public Transform newsForm;
    public Transform frForm;
    public Transform frEventForm;
    public Transform ratingForm;
    public Transform TabsInfoboard;
    public Transform TabsFriends;

    //RATING WND
    public UISlider ratingSlider;
    public UILabel pageRatingLabel;
    public UILabel labelEmptyFriends;
    public Transform buttonWhereI;
    /// <summary>
    /// Set by OnWhereIClick when the player's page must be loaded first; OnRatingGetData then
    /// scrolls to the player's row and clears it.
    /// </summary>
    private bool needScrollToPosition = false;
    public Transform periodToggles;
    public UILabel RatingHeaderCol;
    /// <summary>
    /// Toggled by the level filter checkbox and sent with every rating request.
    /// </summary>
    private bool needFilterRatingByLevel = false;
    //END RATING WND

    #region state vars
    private bool needRestoreState = false;
    /// <summary>
    /// These lists are passed by ref to the InfoBoardTools fill calls of the events, news, friends
    /// and friend-events tables.
    /// </summary>
    private List<string> dragonsRating = new List<string>();
    private List<string> rating = new List<string>();
    private List<string> frEventsList = new List<string>();
    private List<string> arenaRevengeRating = new List<string>();
    
    public UISlider friendsSlider;
    public UILabel labelFriendsPageInfo;
    /// <summary>
    /// One-based page number for friend list requests; the slider step is zero-based, so page =
    /// step + 1.
    /// </summary>
    private int currentFriendPage = 1;
    public UITabButton[] friendsTabs;
    public UILabel labelNoFriendsEvents;
    #endregion    

    /// <summary>
    /// Read once in Start; a non-null InfoboardState lets RestoreState rebuild the friends window.
    /// </summary>
    internal object savedState;
    private string ratingPeriod = "day";
    public UIButtonColored buttonAddFriend;

    /// <summary>
    /// 0 = rating by level (no period), 1 = by money, 2 = by wins; only 1 and 2 send ratingPeriod.
    /// </summary>
    private int currentRatingType;
    /// <summary>
    /// Last requested rating page, kept so OnSliderChangeEnd only refetches when the page really
    /// changes.
    /// </summary>
    private int currentRatingPage = 1;
    public UICheckbox filterByLevelCheckBox;
    private int totalRatingPages = 1;
    /// <summary>
    /// -1 means the player's place is unknown. Each rating reply resets both values, and
    /// OnWhereIClick checks both.
    /// </summary>
    private int userPlacePage = -1;
    private int userPlacePosition = -1;
    
    /// <summary>
    /// Set from the clicked quest row before the battle log request, because OnOpenQuestEventClick
    /// reads it when the reply arrives.
    /// </summary>
    private int IsSwitchLocationID = 0;
    private string _revardStr = string.Empty;
    /// <summary>
    /// Position saved by MoveToBack and restored by MoveToForward, so MoveToBack must run first.
    /// </summary>
    private Vector3 lastPos;
    private FriendEvents friendEvents;
    private FriendsList friendsList;

    /// <summary>
    /// Invoked once after a friends list is shown, then cleared so it does not fire for the next
    /// list.
    /// </summary>
    private EventHandler onFriendsEventsGetListeners;
    private string statisticsPeriod = "all";
    
    /// <summary>
    /// One entry per EStatistics value; FillEmptyStatistics zeroes it before each request so the
    /// window shows zeros until the reply comes.
    /// </summary>
    private Dictionary<EStatistics, int> valuesStatistics = new Dictionary<EStatistics, int>();
    
    /// <summary>
    /// Opens the window given by state, which must be a boxed int; any other type throws on the
    /// cast.
    /// </summary>
    protected void SetState(object state) 
    {        
        // Also fetches that window's data through OnTabClick, then marks the matching tab button
        // selected.
        currWndID = (int)state;
        OnTabClick(currWndID);
        SetUpListsState(TabsInfoboard, currWndID);
    }
 
   
    
    /// <summary>
    /// Hides the row templates. Then it either rebuilds the saved friends window from savedState or
    /// opens currWndID with a fresh request. Returning after a successful restore skips the default
    /// tab setup and the friends request.
    /// </summary>
    protected override void Start()
    {        
        base.Start();
        //init prefabs
        eventForm.parent = transform;
        TransformTools.SetActiveRecursively(eventForm.gameObject, false);
        newsForm.parent = transform;
        TransformTools.SetActiveRecursively(newsForm.gameObject, false);
        frForm.parent = transform;
        TransformTools.SetActiveRecursively(frForm.gameObject, false);
        frEventForm.parent = transform;
        TransformTools.SetActiveRecursively(frEventForm.gameObject, false);
        ratingForm.parent = transform;
        TransformTools.SetActiveRecursively(ratingForm.gameObject, false);

        // RestoreState returns false for any window but friends, so those fall through and reload
        // normally.
        if (savedState != null)
        {
            if (RestoreState(savedState))
            {
                return;
            }
        }

        OnTabClick(currWndID);
        SetUpListsState(TabsInfoboard, currWndID);
        SetUpListsState(TabsFriends, currFrWndID);
        // The friends slider tooltip starts hidden; each friends refresh hides it again.
        TransformTools.SetActiveRecursively(friendsSlider.thumbTooltip.gameObject, false);
    }

    /// <summary>
    /// Selects the tab button whose Index equals id and deselects all the others under trans,
    /// including nested ones.
    /// </summary>
    private void SetUpListsState(Transform trans, int id)
    {        
        UITabButton[] interfaceTabs = trans.GetComponentsInChildren<UITabButton>();
        for (int i = 0; i < interfaceTabs.Length; i++)
        {
            interfaceTabs[i].isSelected = (interfaceTabs[i].Index == id);
        }
    }
    /// <summary>
    /// Switching the main tab always resets the friends sub tab to 0 and drops a pending restore,
    /// so the friends window opens on the list.
    /// </summary>
    private void OnTabClick(int id)
    {        
        currFrWndID = 0;
        needRestoreState = false;
        currWndID = id;
        // Shows the window for id from the Windows array, then loads its data and sets the header.
        NGUITools.SetActiveTransform(Windows, id);
        UpdateCurrWnd();
        InitHeaderText(id);
    }
    /// <summary>
    /// Maps a window id to a Locale text id for the header; an unknown id keeps the events text.
    /// </summary>
    private void InitHeaderText(int id)
    {
        int labelID = 1252; /*Current wnd*/        
        switch (id)
        {
            case 0:
                labelID = 1252;//Events
                break;
            case 1:
                labelID = 1087;//News
                break;
            case 2:
                labelID = 1088;//Friends
                break;
            case 3:
                labelID = 1089;//Rating
                break;
            case 4:
                labelID = 1693;//Statistics
                break;
        }
        labelHeader.text = Locale.GetText(labelID);
    }

    /// <summary>
    /// Starts the data request for currWndID; each branch ends in a server callback that fills its
    /// table.
    /// </summary>
    private void UpdateCurrWnd()
    {
        switch (currWndID)
        {
            case 0:
                GetEvents();
                break;
            case 1:
                GetNews();
                break;
            case 2:
                OnFrTabClick(currFrWndID);
                break;
            case 3:
                UpdateRatingWindow();
                // The rating request above is queued first, then the level filter is cleared and
                // its checkbox unticked, so later requests go without the filter.
                needFilterRatingByLevel = false;
                filterByLevelCheckBox.SetChecked(false, false);
                break;
            case 4:
                UpdateStatisticsWindow();
                break;
        }        
    }

    #region friends
    //friends window
    //events and friends
    

    private void OnFrTabClick(int id)
    {
        currFrWndID = id;
        NGUITools.SetActiveTransform(FrWindows, id);
        UpdateCurrFrWnd();
    }

    /// <summary>
    /// Only sub tab 0 fetches anything; the friend-events tab is filled by OnFriendsEventsGet. The
    /// add-friend button is visible only on the friends list.
    /// </summary>
    private void UpdateCurrFrWnd()
    {
        switch (currFrWndID)
        {
            case 0:
                GetFriends();
                break;
            case 1:
                break;
            default:
                break;
        }
        TransformTools.SetActiveRecursively(buttonAddFriend.gameObject, currFrWndID == 0);
    }
    #endregion   


    /// <summary>
    /// Requests the user's events; OnReceiveEvents fills tableEvents.
    /// </summary>
    private void GetEvents()
    {
        Packet packet = new UserEventsPacket();
        ServerHandler.QueuePacket(packet, OnReceiveEvents);
    }

    /// <summary>
    /// Returns quietly when the reply is not an ArrayList or the screen was destroyed (Unity's ==
    /// null is true for a destroyed component).
    /// </summary>
    private void OnReceiveEvents(object sender, EventArgs eventData)
    {
        if (sender == null)
            return;
        if (this == null)
        {
            return;
        }
        if ((sender as ArrayList) == null)
        {
            return;
        }
        ArrayList events = (ArrayList)sender;
        if (events == null)
        {
            return;
        }
        
        // Rows are built from eventForm, and OnEventClick is passed by name as the click handler.
        InfoBoardTools.FillEvents(events, eventForm, tableEvents, new Vector3(362, -30, 0), "OnEventClick", false, ref dragonsRating);
        tableEvents.Reposition(true);
        // Tweens a value on the table from 0 to 1 over one second; when it ends, OnDone on this
        // object asks the table to reposition again.
        TweenValue tValue = TweenValue.Begin(tableEvents.gameObject, 1, 1);
        tValue.from = 0;
        tValue.callWhenFinished = "OnDone";
        tValue.eventReceiver = gameObject;
    }

    void OnDone()
    {
        tableEvents.repositionNow = true;
    }
    /// <summary>
    /// Click lock for event rows. It is set on entry and cleared once a branch completes or a
    /// request fails; on a successful arena or quest replay it stays set until MoveToForward clears
    /// it.
    /// </summary>
    bool heighlightTab = false;
    /// <summary>
    /// Dispatches on the row's strParam. Some branches open a panel at once; arena, quest and
    /// profile first request data and continue in their callbacks.
    /// </summary>
    void OnEventClick(GameObject go)
    {
        if (heighlightTab == true)
        {
            return;
        }
        else
        {
            heighlightTab = true;
        }
        // The clicked object is a child of the row, so the row's InfoboardEventHandler sits on the
        // parent.
        InfoboardEventHandler iEH = go.transform.parent.GetComponent<InfoboardEventHandler>();
        if (iEH == null)
            return;
        if (World.UseDebugLog)  Debug.LogWarning("!!!!!!!! " + iEH.strParam + " " + iEH.intParam + " " + iEH.LocationID);
        // Cleared on every click so a later quest reply cannot reuse values from an earlier row.
        IsSwitchLocationID = 0;
        _revardStr = string.Empty;
        Packet packet;
        switch (iEH.strParam)
        {
            case "dragon_rating":               
                GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIDragonRatingInf", PanelNames.DragonRatingInfo(), true, true);
                DragonRatingInfHandler drInfHandler = interfaceLayout.GetComponent<DragonRatingInfHandler>();
                if (drInfHandler != null)
                {
                    drInfHandler.Init(iEH.intParam);
                }
                heighlightTab = false;
                break;
            case "arena":
                packet = new GetFightLogPacket(iEH.intParam.ToString());
                ServerHandler.QueuePacket(packet, OnOpenArenaEventClick);
                break;
            case "quest":
                IsSwitchLocationID = iEH.LocationID;
                _revardStr = iEH.strParam2;
                packet = new GetFightLogPacket(iEH.intParam.ToString());
                ServerHandler.QueuePacket(packet, OnOpenQuestEventClick);
                break;
            case "fight":
                // While fight_timer is running the click does nothing but release the lock.
                if (!World.Instance.TimerService.IsTimerEnded(ETimer.fight_timer))
                {
                    heighlightTab = false;
                    return;
                }
                // The static fields make the arena screen search for the name in strParam2 once it
                // opens.
                ArenaHandler.AutoSearchByName = true;
                ArenaHandler.AutoSearchName = iEH.strParam2;
                World.ShowScreenWithData(EScreenID.arena, new ScreenSaveData());
                heighlightTab = false;
                break;
            case "profile":
                packet = new PlayerInfoPacket(iEH.intParam.ToString());
                ServerHandler.QueuePacket(packet, OnOpenProfileEventClick);
                heighlightTab = false;
                break;
            case "tournament_results":
                GameObject interfaceLayout2 = World.LoadGuiObjectWithSnap("GUITournamentResult", PanelNames.TournamentResult(), true, true);
                if (interfaceLayout2 == null)
                {
                    break;
                }
                GUITournamentsResultsHandler Tthandler = interfaceLayout2.GetComponent<GUITournamentsResultsHandler>();
                if (Tthandler == null)
                {
                    break;
                }
                Tthandler.Init(iEH.intParam);
                heighlightTab = false;
                break;
        }
    }

    /// <summary>
    /// Handles the battle log reply for an arena event. An error response or an empty log releases
    /// the lock; a valid log opens the arena battle view over this screen and moves the board back.
    /// </summary>
    private void OnOpenArenaEventClick(object sender, EventArgs e)
    {
        if (this == null)
            return;

        if (sender == null)
        {
            heighlightTab = false;
            return;
        }
        if (sender is ServerResponse)
        {
            ServerResponse er = (ServerResponse)sender;
            // For this one error code a dialog window is shown; every error response releases the
            // lock.
            if (er.error == 13012)
            {
                DialogManager.ShowDialogWindowNGUI(253);
            }
            heighlightTab = false;
            return;
        }
        if (sender is Dictionary<string, object>)
        {
            // The second parser argument is false here and true in the quest callback; otherwise
            // both callbacks parse the reply the same way.
            AttackResultParser parser = new AttackResultParser((Dictionary<string, object>)sender, false, true);
            if (parser.GetBattleLog().Log == null)
            {
                heighlightTab = false;
                return;
            }
            World.SetTransitionVisible(true);
            GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIArenaBattle", PanelNames.ArenaBattle(), true, true);
            ArenaBattleFieldHandler handler = interfaceLayout.GetComponent<ArenaBattleFieldHandler>();
            handler.fromInfBoard = true;
            // The battle view gets this transform so it can refer back to the board when it
            // closes.
            handler.ParentTransform = transform;
            handler.Init(parser.GetBattleLog());
            MoveToBack();
        }
        else
        {
            heighlightTab = false;
            ErrorReportException.SentFormattedMSG("Error cast: ", string.Empty);
        }

    }

    /// <summary>
    /// Same flow as the arena callback, but it opens the quest battle view and passes the location
    /// and reward string stored at click time.
    /// </summary>
    private void OnOpenQuestEventClick(object sender, EventArgs e)
    {
        if (this == null)
             return;

        if (sender == null)
        {
            heighlightTab = false;
            return;
        }
        if (sender is Dictionary<string, object>)
        {
            AttackResultParser parser = new AttackResultParser((Dictionary<string, object>)sender, true, true);
            if (parser.GetBattleLog().Log == null)
            {
                heighlightTab = false;
                return;
            }
            World.SetTransitionVisible(true);
            GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIQuestBattle", PanelNames.QuestBattle(), true, true);
            QuestBattleFieldHandler handler = interfaceLayout.GetComponent<QuestBattleFieldHandler>();
            handler.fromInfBoard = true;
            handler.callWhenClose = transform;
            handler.SetLocation(IsSwitchLocationID);
            handler._revardStr = _revardStr;
            handler.Init(parser.GetBattleLog());
            MoveToBack();
        }
        else
        {
            heighlightTab = false;
            return;
        }
    }

    /// <summary>
    /// Builds an opponent CharacterInfo from the reply and shows it in the profile panel. The
    /// "user" and "user_items" parts are each optional and applied only when present.
    /// </summary>
    private void OnOpenProfileEventClick(object sender, EventArgs e)
    {
        if (sender == null)
            return;
        if (this == null)
        {
            return;
        }

        CharacterInfo parser = new CharacterInfo(EPoliticalSide.opponent);
        parser.CreateBag();
        Dictionary<string, object> data = (Dictionary<string, object>)sender;
        Dictionary<string, object> userData = new Dictionary<string, object>();
        if (data.ContainsKey("user"))
        {
            userData = (Dictionary<string, object>)data["user"];
            parser.ApplyTable(userData, false);
        }
        if (data.ContainsKey("user_items"))
            parser.ApplyItemsFromServer(data);

        GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIPlayerProfile", PanelNames.PlayerProfile(), true, true);
        if (interfaceLayout == null)
        {
            return;
        }
        UserProfileHandler Ourhandler = interfaceLayout.GetComponent<UserProfileHandler>();
        if (Ourhandler == null)
        {
            return;
        }
        Ourhandler.SetPlayer(parser);
    }
    /// <summary>
    /// Sets the board's local z to 150 while a battle view is open, after saving the current
    /// position.
    /// </summary>
    void MoveToBack()
    {
        lastPos = transform.localPosition;
        Vector3 newPos = transform.localPosition;
        newPos.z = 150;
        transform.localPosition = newPos;
    }
    /// <summary>
    /// Undoes MoveToBack, updates the world window state and releases the event click lock.
    /// </summary>
    void MoveToForward()
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        transform.localPosition = lastPos;
        heighlightTab = false;
    }
    private void GetNews()
    {
        Packet packet = new NewsIndexPacket();
        ServerHandler.QueuePacket(packet, OnReceiveNews);        
    }
    #region news
    /// <summary>
    /// Same guards as OnReceiveEvents; fills tableNews from newsForm with OnNewsClick as the row
    /// handler.
    /// </summary>
    private void OnReceiveNews(object sender, EventArgs eventData)
    {
        if (sender == null)
        {
            return;
        }
        if (this == null)
        {
            return;
        }
        if ((sender as ArrayList) == null)
        {
            return;
        }
        ArrayList news = (ArrayList)sender;
        if (news == null)
        {
            return;
        }
        InfoBoardTools.FillNews(news, newsForm, tableNews, new Vector3(360, 6, -2), "OnNewsClick", ref rating);
        tableNews.repositionNow = true;
    }

    /// <summary>
    /// Requests the full news item whose id is the row's intParam.
    /// </summary>
    void OnNewsClick(GameObject go)
    {
        InfoboardEventHandler iEH = go.transform.parent.GetComponent<InfoboardEventHandler>();
        if (iEH == null)
            return;

        if (World.UseDebugLog) Debug.LogWarning("!!!!!!!! " + iEH.strParam + " " + iEH.intParam);

        Packet packet = new GetNewsPacket(iEH.intParam.ToString());
        ServerHandler.QueuePacket(packet, OnOpenNewsEventClick);
    }

    /// <summary>
    /// Opens a MessageDialog for the news reply.
    /// </summary>
    private void OnOpenNewsEventClick(object sender, EventArgs e)
    {
        if (sender == null || this == null)
            return;

        Dictionary<string, object> data = (Dictionary<string, object>)sender;
        if (data != null)
        {
            MessageDialog post = new MessageDialog(data, true); 
        }
        
    }
    #endregion

    #region friends tab
    /// <summary>
    /// Slider steps are zero-based and pages one-based: step 2 requests page 3.
    /// </summary>
    void OnFriendSliderChangeEnd(UISlider sender)
    {
        currentFriendPage = sender.currentStep + 1;
        World.GetCharacter().friends.GetFriendsList(currentFriendPage, OnFriedsGet);
    }
    /// <summary>
    /// Refetches the current page. It is given to InfoboardFriendHandler and to the add-friend
    /// dialog as the refresh callback.
    /// </summary>
    void OnFriendsSliderPageChange(object sender, EventArgs e)
    {
        World.GetCharacter().friends.GetFriendsList(currentFriendPage, OnFriedsGet);
    }
    private void GetFriends()
    {
        GetFriends(false);
    }
    /// <summary>
    /// Disables and lowers the friend-events tab, registers this screen's callbacks in
    /// InfoboardFriendHandler's static fields, then clears the rows and requests the page. A
    /// pending restore returns before the clear, keeping the rows already shown.
    /// </summary>
    private void GetFriends(bool isRestore)
    {
        friendsTabs[1].target.depth = 1;
        friendsTabs[1].isEnable = false;
        InfoboardFriendHandler.onChangeCallBack = OnFriendsSliderPageChange;
        InfoboardFriendHandler.onGetFriendsEventsCallBack = OnFriendsEventsGet;
        if (needRestoreState)
        {
            needRestoreState = false;
            return;
        }
        TransformTools.SetActiveRecursively(friendsSlider.thumbTooltip.gameObject, false);
        InfoboardFriendHandler[] lines = tableFriends.GetComponentsInChildren<InfoboardFriendHandler>();
        for (int i = 0; i < lines.Length; i++)
        {
            // Destroy is deferred to the end of the frame; the new rows come from the later
            // OnFriedsGet callback.
            Destroy(lines[i].gameObject);
        }
        frEventsList.Clear();
        if (!isRestore)
        {
            World.GetCharacter().friends.GetFriendsList(currentFriendPage, OnFriedsGet);
        }
    }
    /// <summary>
    /// Shows one page of friends. It registers the static callbacks again, resets the scroll panel
    /// and replaces the rows. For an empty list it shows the empty label instead and stops before
    /// touching the slider.
    /// </summary>
    private void OnFriedsGet(object sender, EventArgs eventData)
    {        
        if (this == null || sender == null) return;
	    
        InfoboardFriendHandler.onChangeCallBack = OnFriendsSliderPageChange;
        InfoboardFriendHandler.onGetFriendsEventsCallBack = OnFriendsEventsGet;
        TransformTools.SetActiveRecursively(friendsSlider.thumbTooltip.gameObject, false);
        tableFriends.transform.parent.GetComponent<UIPanel>().ResetPanelPosition(-2, 0);
        friendsList = (FriendsList)sender;
        List<Friend> friends = friendsList.list;
        InfoboardFriendHandler[] lines = tableFriends.GetComponentsInChildren<InfoboardFriendHandler>();
        for (int i = 0; i < lines.Length; i++)
        {
            Destroy(lines[i].gameObject);
        }

        if (friends.Count == 0)
        {
            // The empty label is shown only when the friends table is active, so it does not
            // appear over another window.
            TransformTools.SetActiveRecursively(labelEmptyFriends.gameObject, tableFriends.gameObject.activeInHierarchy);            
            labelEmptyFriends.LocaleID = 1371;
            return;
        }

        // The server page is one-based: current_page 3 of total_pages 7 sets step 2 and the label
        // reads the page text followed by "3/7".
        friendsSlider.NumberOfSteps = friendsList.total_pages;
        friendsSlider.SetCurrentStep(friendsList.current_page - 1);
        labelFriendsPageInfo.text = Locale.GetText(1193) + " " + (friendsSlider.currentStep + 1) + "/" + friendsSlider.NumberOfSteps;
        InfoBoardTools.FillFriendList(friends, frForm, tableFriends, new Vector3(362, -36, -2), ref frEventsList);
        if (friends.Count > 0)
        {
            labelEmptyFriends.LocaleID = 0;
            TransformTools.SetActiveRecursively(labelEmptyFriends.gameObject, false);
        }
        tableFriends.Reposition(true);

        if (onFriendsEventsGetListeners != null)
        {
            onFriendsEventsGetListeners(null, null);
            onFriendsEventsGetListeners = null;
        }
    }
    void OnAddFriendClick()
    {
        GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIInterface/GUIAddFriends", PanelNames.AddFriends(), true, true);
        if (interfaceLayout == null)
        {
            return;
        }
        NewFriendHandler NewFriendHandler = interfaceLayout.GetComponent<NewFriendHandler>();
        if (NewFriendHandler == null)
        {
            return;
        }
        NewFriendHandler.Init(new GUIJalrizo.ElementBase.ClickEventDelegate(OnFriendsSliderPageChange)); 
    }
    #endregion

    #region friendEvents tab
    /// <summary>
    /// Handles a friend's event list: stores it, keeps the friends rows for the next GetFriends,
    /// switches to sub tab 1 and fills tableEventsFriends. RestoreState also calls it with the
    /// saved FriendEvents.
    /// </summary>
    private void OnFriendsEventsGet(object sender, EventArgs eventData)
    {
        if (this == null) return;
        if (sender == null)
        {
            return;
        }
        if ((sender as FriendEvents) == null)
        {
            return;
        }
        friendEvents = (FriendEvents) sender;
        needRestoreState = true;
        InfoboardEventHandler[] items = tableEventsFriends.GetComponentsInChildren<InfoboardEventHandler>(true);
        foreach (InfoboardEventHandler item in items)
        {
            // DestroyImmediate removes the old rows, inactive ones included, before the table is
            // refilled and repositioned in the same frame.
            DestroyImmediate(item.gameObject);
        }
        ArrayList events = friendEvents.eventsList;
        if (events == null)
            return;
        // OnFrTabClick(1) runs UpdateCurrFrWnd, which hides the add-friend button; the lines below
        // enable and select the events tab and raise its depth from the 1 that GetFriends set.
        OnFrTabClick(1);
        tableEventsFriends.transform.parent.GetComponent<UIPanel>().ResetPanelPosition(-14, -16);
        friendsTabs[0].isSelected = false;
        friendsTabs[1].isEnable = true;
        friendsTabs[1].isSelected = true;
        friendsTabs[1].target.depth = 3;
        TransformTools.SetActiveRecursively(labelNoFriendsEvents.gameObject, events != null && events.Count == 0);
        InfoBoardTools.FillEvents(events, frEventForm, tableEventsFriends, new Vector3(360, 6, -1), "OnEventClick", true, ref arenaRevengeRating, friendEvents.friend);
        tableEventsFriends.Reposition(true);
    }
    #endregion

    #region RatingWindow 
    /// <summary>
    /// Enables the period toggles only for rating types 1 and 2, then requests the page the slider
    /// shows.
    /// </summary>
    private void UpdateRatingWindow()
    {        
        TransformTools.SetActiveRecursively(ratingSlider.thumbTooltip.gameObject, false);
        OnRatingChangeAbleParams(currentRatingType > 0);
        OnRatingGetRating();
    }

    /// <summary>
    /// Maps checkbox index 0..2 to "day", "week" or "month", then reloads from page 1.
    /// </summary>
    void OnPeriodClick(UICheckbox checkBox)
    {
        switch (checkBox.Index)
        {
            case 0:
                ratingPeriod = "day";
                break;
            case 1:
                ratingPeriod = "week";
                break;
            case 2:
                ratingPeriod = "month";
                break;
        }
        ratingSlider.SetCurrentStep(0);
        currentRatingPage = 1;
        OnRatingGetRating();
    }
    /// <summary>
    /// The checkbox index becomes the rating type; the list restarts at page 1 and the period
    /// toggles follow the type.
    /// </summary>
    void OnRatingTypeClick(UICheckbox checkBox)
    {
        currentRatingType = checkBox.Index;
        ratingSlider.SetCurrentStep(0);
        currentRatingPage = 1;
        OnRatingChangeAbleParams(currentRatingType > 0);
        OnRatingGetRating();
    }
    /// <summary>
    /// Flips the flag on every click without reading the checkbox state, then reloads from page 1.
    /// </summary>
    void OnRatingFilterLevelClick(UICheckbox checkBox)
    {
        needFilterRatingByLevel = !needFilterRatingByLevel;
        ratingSlider.SetCurrentStep(0);
        currentRatingPage = 1;
        OnRatingGetRating();
    }
    /// <summary>
    /// Clears the rating rows, disables the where-I button until the reply, and sends the request
    /// for the current type. The page sent is slider step + 1; the level type has no period.
    /// </summary>
    void OnRatingGetRating()
    {
        InfoboardRatingHandler[] lines = tableRating.GetComponentsInChildren<InfoboardRatingHandler>();
        for (int i = 0; i < lines.Length; i++)
        {
            Destroy(lines[i].gameObject);
        }
        ActiveIButtons(false);
        switch (currentRatingType)
        {
            case 0:
                RatingHeaderCol.LocaleID = 1197;
                Packet packet = new RatingByLevelPacket(ratingSlider.currentStep + 1, needFilterRatingByLevel);      
                ServerHandler.QueuePacket(packet, OnRatingGetData);
                break;
            case 1:
                if (World.UseDebugLog) Debug.LogWarning("### SEND !!!");
                RatingHeaderCol.LocaleID = 1030;
                packet = new RatingByMoneyPacket(ratingPeriod, ratingSlider.currentStep + 1, needFilterRatingByLevel);
                ServerHandler.QueuePacket(packet, OnRatingGetData);
                break;
            case 2:
                RatingHeaderCol.LocaleID = 856;
                packet = new RatingByWinsPacket(ratingPeriod, ratingSlider.currentStep + 1, needFilterRatingByLevel);
                ServerHandler.QueuePacket(packet, OnRatingGetData);
                break;
        }
        
    }

    /// <summary>
    /// Reads the player's place, the page count and the rows from the reply. The where-I button is
    /// re-enabled before the null check, so a failed request does not leave it disabled.
    /// </summary>
    void OnRatingGetData(object sender, EventArgs e)
    {
        if (this == null)
            return;
        if (World.UseDebugLog) Debug.LogWarning("### OnRatingGetData");
        ActiveIButtons(true);
        if (sender == null)
            return;

        userPlacePosition = -1;
        userPlacePage = -1;
        if (!(sender is Dictionary<string, object>))
        {
            return;
        }
        Dictionary<string, object> data = (Dictionary<string, object>)sender;
        // Starts at 0, so a reply without "total_pages" or "rating" leaves the slider with no
        // steps.
        totalRatingPages = 0;
        if (data.ContainsKey("rating"))
        {
            Dictionary<string, object> user_place = null;
            if (data.ContainsKey("user_place"))
            {
                user_place = (Dictionary<string, object>)data["user_place"];
                if (user_place != null)
                {
                    if (user_place.ContainsKey("position"))
                    {
                        userPlacePosition = (int)user_place["position"];
                    }
                    if (user_place.ContainsKey("page"))
                    {
                        userPlacePage = (int)user_place["page"];
                    }
                }                
            }
            if (data.ContainsKey("total_pages"))
            {
                totalRatingPages = (int)data["total_pages"];
            }
            if (data.ContainsKey("rating"))
            {
                ArrayList ratingList = (ArrayList) data["rating"];
                if (ratingList == null)
                {
                    return;
                }
                InfoBoardTools.FillRating(ratingList, ratingForm, tableRating, new Vector3(360, 6, -1));
                tableRating.Reposition(true);
            }
        }
        ratingSlider.NumberOfSteps = totalRatingPages;
        OnRatingUpdatePageInfo();
        ActiveIButtons(true);
        if (needScrollToPosition)
        {
            // Row index to scroll to, kept three rows above the player. The code takes 20 rows per
            // page and 46 units per row. Example: position 47 on page 3 gives 47 - 3 - 2*20 = 4,
            // so the panel moves to y = 178 with clip y = -184. Values below 3 become 0 and values
            // above 16 become 16.
            int firstPlacePositiononCurrPage = userPlacePosition - 3 - Mathf.Clamp(userPlacePage - 1, 0, totalRatingPages) * 20;
            if (firstPlacePositiononCurrPage < 3)
            {
                firstPlacePositiononCurrPage = 0;
            }
            if (firstPlacePositiononCurrPage > 16)
            {
                firstPlacePositiononCurrPage = 16;
            }
            tableRating.transform.parent.GetComponent<UIPanel>().ResetPanelPosition(firstPlacePositiononCurrPage * 46 - 6, -firstPlacePositiononCurrPage * 46);
        }
        else
        {
            // Without a pending jump the panel goes back to the top only if it was scrolled down.
            if (tableRating.transform.parent.localPosition.y > 0)
            {
                tableRating.transform.parent.GetComponent<UIPanel>().ResetPanelPosition(-6, 0);
            }
        }
        needScrollToPosition = false;

    }
    /// <summary>
    /// Opens the profile panel and asks it to load the player whose id the clicked row holds.
    /// </summary>
    void OnRatingClick(GameObject sender)
    {
        InfoboardRatingHandler irh = sender.transform.parent.GetComponent<InfoboardRatingHandler>();
        GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.PlayerProfile(), true, true);
        if (interfaceLayout == null) return;
        UserProfileHandler Ourhandler = interfaceLayout.GetComponent<UserProfileHandler>();
        if (Ourhandler == null) return;
        Ourhandler.RequestProfile(irh.id, true, true, false);
    }
    /// <summary>
    /// Opens the add-friend dialog prefilled with the row's player id and name.
    /// </summary>
    void OnRatingAddClick(GameObject sender)
    {
        InfoboardRatingHandler irh = sender.transform.parent.GetComponent<InfoboardRatingHandler>();
        GameObject interfaceLayout = World.LoadGuiObjectWithSnap("GUIInterface/GUIAddFriends", PanelNames.AddFriends(), true, true);
        if (interfaceLayout == null) return;
        NewFriendHandler handler = interfaceLayout.GetComponent<NewFriendHandler>();
        if (handler == null) return;
        handler.Init(irh.id, irh.nameLabel.text);
    }
    /*Next page button*/
    void OnNextClick()
    {
        // Only moves the slider step, kept within 0..NumberOfSteps-1; this method sends no
        // request.
        if (ratingSlider.currentStep < ratingSlider.NumberOfSteps - 1)
        {
            ratingSlider.currentStep += 1;
        }
    }

    void OnPrevClick()
    {
        if (ratingSlider.currentStep > 0)
        {
            ratingSlider.currentStep -= 1;
        }
    }

    /// <summary>
    /// Requests the rating only when the slider lands on a page other than the last one requested.
    /// </summary>
    void OnSliderChangeEnd(UISlider sender)
    {
        if (currentRatingPage != sender.currentStep + 1)
        {
            currentRatingPage = sender.currentStep + 1;
            OnRatingGetRating();
        }
    }

    private void OnRatingUpdatePageInfo()
    {
        // Shows the page as step + 1 out of NumberOfSteps, for example the page text followed by
        // "2/5".
        pageRatingLabel.text = Locale.GetText(1193) + " " + (ratingSlider.currentStep + 1) + "/" + ratingSlider.NumberOfSteps;
    }
    private void ActiveIButtons(bool _enable)
    {
        if (buttonWhereI == null) return;
        buttonWhereI.GetComponent<UIButtonColored>().IsEnable = _enable;
    }
    private void OnRatingChangeAbleParams(bool _enable)
    {
        if (periodToggles == null) return;
        UICheckbox[] btns = periodToggles.GetComponentsInChildren<UICheckbox>();
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].IsEnable = _enable;
        }
    }
    /*WHERE i BUTTON*/
    void OnWhereIClick()
    {
        if (userPlacePosition != -1 && userPlacePage != -1)
        {
            if (ratingSlider.currentStep != userPlacePage - 1)
            {
                needScrollToPosition = true;              
                ActiveIButtons(false);
                currentRatingPage = userPlacePage;
                ratingSlider.currentStep = userPlacePage - 1;
                OnRatingGetRating();
            }
            else
            {
                Vector3 panelPosition = tableRating.transform.parent.localPosition;
                int firstPlacePositiononCurrPage = userPlacePosition - 3 - Mathf.Clamp(userPlacePage - 1, 0, totalRatingPages) * 20;
                if (firstPlacePositiononCurrPage < 3)
                {
                    firstPlacePositiononCurrPage = 0;
                }
                if (firstPlacePositiononCurrPage > 16)
                {
                    firstPlacePositiononCurrPage = 16;
                }
                // Sets the panel position and clip range directly, matching what
                // ResetPanelPosition receives in OnRatingGetData.
                panelPosition.y = firstPlacePositiononCurrPage * 46 - 6;
                tableRating.transform.parent.localPosition = panelPosition;
                Vector4 clipRange = tableRating.transform.parent.GetComponent<UIPanel>().clipRange;
                clipRange.y = -(firstPlacePositiononCurrPage * 46);
                tableRating.transform.parent.GetComponent<UIPanel>().clipRange = clipRange;

            }
        }
        else
        {            
            string Message = string.Empty;
            if (World.UseDebugLog) Debug.LogWarning(currentRatingType + ratingPeriod);
            // Only the money and wins types add a type text; the level type leaves the message
            // starting with the period text.
            switch (currentRatingType)
            {
                case 1:
                    Message = Locale.GetText(1035);
                    break;
                case 2:
                    Message = Locale.GetText(1036);
                    break;
            }
            if (World.UseDebugLog) Debug.LogWarning(Message);
            switch (ratingPeriod)
            {
                case "month":
                    Message += " " + Locale.GetText(1037);
                    break;
                case "week":
                    Message += " " + Locale.GetText(1038);
                    break;
                case "day":
                    Message += " " + Locale.GetText(1039);
                    break;
            }
            WrapWndParams param = new WrapWndParams(1039)
            {
                Caption = Locale.GetText(1040),
                sound = EDialogSound.ui_negative,
                NoticeId = "ib_notice",                
                Buttons = new ArrayList { EButton.Back }
            };
            param.text = Message;
            DialogManager.ShowDialogWindowNGUI(param);
        }
    }
    #endregion

    #region statisticsWindow
    /// <summary>
    /// Statistics have no other setup; each update is one request for statisticsPeriod.
    /// </summary>
    private void UpdateStatisticsWindow()
    {
        GetStatistics();
    }

    /// <summary>
    /// Maps checkbox index 0..3 to "day", "week", "month" or "all" and reloads.
    /// </summary>
    void OnPeriodStatsClick(UICheckbox checkBox)
    {
        switch (checkBox.Index)
        {
            case 0:
                statisticsPeriod = "day";
                break;
            case 1:
                statisticsPeriod = "week";
                break;
            case 2:
                statisticsPeriod = "month";
                break;
            case 3:
                statisticsPeriod = "all";
                break;
        }
        
        GetStatistics();
    }


    /// <summary>
    /// Shows zeros first, so old numbers are not left up while the request is pending.
    /// </summary>
    private void GetStatistics()
    {
        FillEmptyStatistics();

        Packet packet = new StatisticsPeriodPacket(statisticsPeriod);
        ServerHandler.QueuePacket(packet, OnStatisticsGetData);
    }

    /// <summary>
    /// Makes sure every EStatistics value has an entry set to 0, then redraws the window.
    /// </summary>
    private void FillEmptyStatistics()
    {
        foreach (EStatistics eStats in Enum.GetValues(typeof(EStatistics)) )
        {
            if (valuesStatistics.ContainsKey(eStats))
            {
                valuesStatistics[eStats] = 0;
            }
            else                
            {
                valuesStatistics.Add(eStats, 0);
            }
        }
        SetStatisticsOnWindow();
    }
    /// <summary>
    /// Looks up each statistic by its enum name in the reply; missing keys count as 0.
    /// </summary>
    void OnStatisticsGetData(object sender, EventArgs e)
    {
        if (this == null)
            return;
        if (sender == null)
            return;

        if (!(sender is Dictionary<string, object>))
        {
            return;
        }
        Dictionary<string, object> data = (Dictionary<string, object>)sender;
        foreach (EStatistics eStats in Enum.GetValues(typeof(EStatistics)))
        {
            int value = 0;
            if (data.ContainsKey(eStats.ToString()))
                value = (int)data[eStats.ToString()];
            switch (eStats)
            {
                case EStatistics.guard_spend_minutes:
                    // Integer division: 125 for guard_spend_minutes shows as 2, and 12 for
                    // fight_spend_minutes shows as 2.
                    value = value / 60;
                    break;
                case EStatistics.fight_spend_minutes:
                    value = value / 5;
                    break;
            }
            if (valuesStatistics.ContainsKey(eStats))
            {
                valuesStatistics[eStats] = value;
            }
            else
            {
                valuesStatistics.Add(eStats, value);
            }
        }
        SetStatisticsOnWindow();
    }

    /// <summary>
    /// Writes the entries in dictionary order into the statisticsValues slots and stops when the
    /// slots run out. Each key's int value is used as its Locale text id.
    /// </summary>
    private void SetStatisticsOnWindow()
    {
        int i = 0;
        foreach (KeyValuePair<EStatistics, int> pair in valuesStatistics)
        {
            int keyId = (int) pair.Key;
            
            if (i >= statisticsValues.Length)
            {
                return;
            }

            UILabel title = statisticsValues[i].FindChild("1LabelName").GetComponent<UILabel>();
            UILabel value = statisticsValues[i].FindChild("2LabelValue").GetComponent<UILabel>();

            // The slot counter advances even when a slot lacks its labels, so later statistics
            // keep their own slots.
            ++i;

            if (title == null || value == null)
            {
            }
            else
            {
                // Removes the ": &value" placeholder from the localized text, leaving only the
                // name.
                title.text = Locale.GetText(keyId).Replace(": &value", string.Empty);
                title.color = ColorManager.GetColor(EColor.playerName);

                value.text = World.GetText(pair.Value);
                value.color = Color.white;
                // Statistics whose names contain money1 or money2 get a currency color and an icon
                // tag after the number.
                if (pair.Key.ToString().Contains("money1"))
                {
                    value.color = ColorManager.GetColor(EColor.gold);
                    value.text += " [i:i_gold] ";
                }
                if (pair.Key.ToString().Contains("money2"))
                {
                    value.color = ColorManager.GetColor(EColor.shrooms);
                    value.text += " [i:i_shroo] ";
                }
            }
        }
    }
    #endregion

    #region state
    /// <summary>
    /// Saves the current window id. Only for the friends window does it also store the sub tab,
    /// page and friends list, plus the friend events and their scroll position when that sub tab is
    /// open.
    /// </summary>
    public object GetState() 
    {
        InfoboardState state = new InfoboardState();
        state.currentWindowId = currWndID;
        switch (currWndID)
        {
            case 2:
                state.storeData.Add("currFrWndID", currFrWndID);
                state.storeData.Add("currentFriendPage", currentFriendPage);
                state.storeData.Add("friendsList", friendsList);
                if (currFrWndID == 1)
                {
                    state.storeData.Add("friendEvents", friendEvents);
                    state.storeData.Add("scrollPanelPosition", tableEventsFriends.transform.parent.GetComponent<UIPanel>().GetPanelPosition());                    
                }                
                break;
        }
        return state;
    }

    /// <summary>
    /// Returns true only when it rebuilt the friends window from saved data without a new friends
    /// request; any other window returns false, so Start loads it the normal way.
    /// </summary>
    private bool RestoreState(object state) 
    {
        if (state == null)
        {
            return false;
        }
        if (!(state is InfoboardState))
        {
            return false;
        }
        InfoboardState data = (InfoboardState)state;
        currWndID = data.currentWindowId;
        NGUITools.SetActiveTransform(Windows, currWndID);
        InitHeaderText(currWndID);
        SetUpListsState(TabsInfoboard, currWndID);
        switch (currWndID)
        {
            case 2:
                if (data.storeData.ContainsKey("currFrWndID"))
                {
                    currFrWndID = (int)data.storeData["currFrWndID"];
                    TransformTools.SetActiveRecursively(buttonAddFriend.gameObject, currFrWndID == 0);
                    NGUITools.SetActiveTransform(FrWindows, currFrWndID);
                    TransformTools.SetActiveRecursively(friendsSlider.thumbTooltip.gameObject, false);
                    if (currFrWndID == 1)
                    {
                        if (data.storeData.ContainsKey("friendEvents"))
                        {
                            // Rebuilding the events first sets needRestoreState and resets the
                            // scroll panel, so the saved scroll position is applied after it.
                            OnFriendsEventsGet(data.storeData["friendEvents"], null);
                            if (data.storeData.ContainsKey("scrollPanelPosition"))
                            {
                                Vector2 panelPosition = (Vector2)data.storeData["scrollPanelPosition"];
                                tableEventsFriends.transform.parent.GetComponent<UIPanel>().ResetPanelPosition(panelPosition.x, panelPosition.y);
                            }
                        }
                        
                    }                    
                }
                
                if (data.storeData.ContainsKey("friendsList"))
                {
                    // Redraws the saved friends list directly from the stored FriendsList instead
                    // of requesting it again.
                    OnFriedsGet(data.storeData["friendsList"], null);
                }
                return true;
            default : break;
                
        }
        return false;
    }
    #endregion        
}
