/*
 * Reads quest data from server-style string-keyed tables into two models and turns them into
 * display strings. QuestInfo holds a quest's rewards, cost and location, and formats them into
 * localized text with inline icon tags. QuestMiniGame holds the quest's optional mini-game: which
 * game, which games sit on the selector's slots, the rewards on offer and the one chosen.
 * QuestMiniGame.Start is what opens a game. It hands a QuestHandler to the matching puzzle or
 * hidden-object panel, either fresh or restored from state saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestInfo
{
    internal string Name = string.Empty;
    internal string Description = string.Empty;
    internal int Duration = 10;
    internal int quest_acceleration = 0;
    internal string Subtitle = string.Empty;
    internal string Tooltip = string.Empty;
    internal int EnergyCost = 10;
    internal int Location = 1;
    internal int skip_price = 1;    
    internal int GoldReward = 0;
    internal int ExperienceReward = 0;
    internal int ShroomReward = 0;
    internal int MinionReward = 0;
    internal int money4 = 0;
    internal string TrackingEventName = "track_game_quest";
    internal int id;
        
    internal QuestMiniGame MiniGame;

    public QuestInfo() { }

    /// <summary>
    /// Each reward key is applied only when its value is above zero, so zero or negative values
    /// keep the field's default. The "won_" variants are read after their plain counterparts, so
    /// when both are positive the won value is the one kept. Apart from "id", which goes through
    /// Convert, the values must be boxed ints, because a direct cast of any other type throws.
    /// </summary>
    public QuestInfo(Dictionary<string, object> dic)
    {
        if (dic.ContainsKey("id"))
            id = System.Convert.ToInt32(dic["id"]);
        if (dic.ContainsKey("money1"))
        {
            int _money1 = (int)dic["money1"];
            if (_money1 > 0)
                GoldReward = _money1;
        }
        if (dic.ContainsKey("won_money1"))
        {
            int _money1 = (int)dic["won_money1"];
            if (_money1 > 0)
                GoldReward = _money1;
        }
        if (dic.ContainsKey("money4"))
        {
            int _money4 = (int)dic["money4"];
            if (_money4 > 0)
                money4 = _money4;
        }
        if (dic.ContainsKey("won_money4"))
        {
            int _money4 = (int)dic["won_money4"];
            if (_money4 > 0)
                money4 = _money4;
        }
        if (dic.ContainsKey("money2"))
        {
            int _money2 = (int)dic["money2"];
            if (_money2 > 0)
                ShroomReward = _money2;
        }
        if (dic.ContainsKey("won_money2"))
        {
            int _money2 = (int)dic["won_money2"];
            if (_money2 > 0)
                ShroomReward = _money2;
        }
        if (dic.ContainsKey("minions"))
        {
            int _money7 = (int)dic["minions"];
            if (_money7 > 0)
                MinionReward = _money7;
        }        
        if (dic.ContainsKey("experience"))
        {
            int _exper = (int)dic["experience"];
            if (_exper > 0)
                ExperienceReward = _exper;
        }
        if (dic.ContainsKey("won_experience"))
        {
            int _exper = (int )dic["won_experience"];
            if (_exper > 0)
                ExperienceReward = _exper;
        }
        if (dic.ContainsKey("location"))
            Location = (int)dic["location"];
    }

    /// <summary>
    /// Locale ids 1085 and 1086 supply the headings for the cost line and the reward line. Each
    /// reward is appended only when it is positive.
    /// </summary>
    public string GetInfo()
    {
        // Duration is printed for both the clock and the energy entries, each with
        // quest_acceleration shown as a reduction.
        string _out = Locale.GetText(1085) + ":\n[i:clock] " + Duration + "([fea388]-" + quest_acceleration + "[-]) " 
            + Locale.GetText(1008) + " [i:energy] " + Duration + "([fea388]-" + quest_acceleration + "[-])\n";
        _out += Locale.GetText(1086) + ":";
        if (ShroomReward > 0)
            _out += " [i:i_s_shroo] " + ShroomReward;
        if (GoldReward > 0)
            _out += " [i:i_s_gold] " + GoldReward;
        if (ExperienceReward > 0)
            _out += " [i:i_exper] " + ExperienceReward;
        if (MinionReward > 0)
            _out += " [i:minion] " + MinionReward;
        if (money4 > 0)
            _out += " [i:i_token" + (money4 == 1 ? string.Empty : "s") + "] " + money4;
        
        return _out;
    }

    /// <summary>
    /// Builds the same reward fragment as the second part of GetInfo, but with no heading. An empty
    /// string means there are no positive rewards.
    /// </summary>
    public string GetReward()
    {
        string _out = string.Empty;
        if (ShroomReward > 0)
            _out += " [i:i_s_shroo] " + ShroomReward;
        if (GoldReward > 0)
            _out += " [i:i_s_gold] " + GoldReward;
        if (ExperienceReward > 0)
            _out += " [i:i_exper] " + ExperienceReward;
        if (MinionReward > 0)
            _out += " [i:minion] " + MinionReward;
        if (money4 > 0)
            _out += " [i:i_token" + (money4 == 1 ? string.Empty : "s") + "] " + money4;
        return _out;
    }
}

public class QuestMiniGame
{
    public EQuestGame miniGameType;
    public string grid;
    public string pack;
    public float scale;
    public Dictionary<string, QuestMiniGameReward> rewrdList;
    public Dictionary<int, QuestMiniGameSelector> gameList;
    public QuestMiniGameReward selectedReward;    
    /// <summary>
    /// A game counts as timed whenever minigame_duration is non-zero.
    /// </summary>
    public bool gameWithTimer { get { return minigame_duration == 0 ? false : true; } }
    public int minigame_duration;
    public QuestMiniGameSelector currentGame;

    /// <summary>
    /// Reads the quest's mini-game from the quest's table: "minigame" (the game chosen: puzzle_swap, puzzle_shuffle,
    /// hidden_object or none), "minigames" (the names on the selector's slots, in slot order), "minigame_rewards"
    /// (reward name to its table, see QuestMiniGameReward) with "minigame_reward" (the name of the reward chosen),
    /// and the game's own "minigame_grid", "minigame_pack", "minigame_scale" and "minigame_duration" (seconds, 0 for
    /// no timer). A quest without them has no mini-game (none).
    /// </summary>
    public QuestMiniGame(Dictionary<string, object> dic)
    {
        string name = "none";
        if (dic.ContainsKey("minigame") && dic["minigame"] != null)
            name = dic["minigame"].ToString();
        // An unknown or missing game name maps to EQuestGame.none, so miniGameType is always set.
        currentGame = new QuestMiniGameSelector(name);
        miniGameType = currentGame.gameType;

        gameList = new Dictionary<int, QuestMiniGameSelector>();
        if (dic.ContainsKey("minigames") && dic["minigames"] is System.Collections.ArrayList)
        {
            System.Collections.ArrayList names = (System.Collections.ArrayList)dic["minigames"];
            // The slot index is the key, so a list such as [puzzle_swap, none] gives slot 0 the
            // swap game and slot 1 no game.
            for (int i = 0; i < names.Count; i++)
                gameList.Add(i, new QuestMiniGameSelector(System.Convert.ToString(names[i])));
        }

        rewrdList = new Dictionary<string, QuestMiniGameReward>();
        if (dic.ContainsKey("minigame_rewards") && dic["minigame_rewards"] is Dictionary<string, object>)
        {
            foreach (KeyValuePair<string, object> item in (Dictionary<string, object>)dic["minigame_rewards"])
            {
                // Reward entries whose value is not a nested table are skipped silently.
                if (item.Value is Dictionary<string, object>)
                    rewrdList.Add(item.Key, new QuestMiniGameReward((Dictionary<string, object>)item.Value));
            }
        }
        // The chosen reward is only set when its name matches a parsed entry. Otherwise
        // selectedReward stays null, and GetRewardText then returns an empty string.
        if (dic.ContainsKey("minigame_reward") && dic["minigame_reward"] != null && rewrdList.ContainsKey(dic["minigame_reward"].ToString()))
            selectedReward = rewrdList[dic["minigame_reward"].ToString()];

        grid = dic.ContainsKey("minigame_grid") ? System.Convert.ToString(dic["minigame_grid"]) : string.Empty;
        pack = dic.ContainsKey("minigame_pack") ? System.Convert.ToString(dic["minigame_pack"]) : string.Empty;
        scale = dic.ContainsKey("minigame_scale") ? System.Convert.ToSingle(dic["minigame_scale"]) : 1f;
        minigame_duration = dic.ContainsKey("minigame_duration") ? System.Convert.ToInt32(dic["minigame_duration"]) : 0;
    }

    public void Start(QuestHandler questHandler, bool restart)
    {
        // On a restart, a timed game whose minigame_timer has run out to zero is not reopened.
        // Each Start helper further requires its own saved PlayerPrefs state before it will
        // restore.
        if (restart == true && World.Instance.TimerService.GetTimeLeft(ETimer.minigame_timer) == 0f && gameWithTimer == true)
        {
            return;
        }
        // The none type matches no case, so Start then does nothing.
        switch (miniGameType)
        {
            case EQuestGame.jigsaw_swap:
                StartPuzzle(questHandler, restart);
                break;
            case EQuestGame.jigsaw_shuffle:
                StartPuzzle15(questHandler, restart);
                break;
            case EQuestGame.hidden_object:
                StartHiddenObject(questHandler, restart);
                break;
        }          
    }

    /// <summary>
    /// The reward type's enum value doubles as the locale string id. A value of 0 means there is no
    /// text. In the debriefing, the time reward uses id 2040 instead.
    /// </summary>
    internal string GetRewardText(bool isDebriefing)
    {
        if (selectedReward == null)
            return string.Empty;


        int strID = 0;
        strID = (int)selectedReward.rewardType;
        if (isDebriefing)
        {
            if (selectedReward.rewardType == EQuestGameReward.time)
                strID = 2040;
        }
        
        if (strID == 0)
            return string.Empty;

        return Locale.GetText(strID);
    }

    /// <summary>
    /// As with rewards, the game type's enum value is used directly as the locale id, and 0 yields
    /// an empty string.
    /// </summary>
    internal string GetGameTypeText()
    {
        int strID = 0;
        strID = (int)miniGameType;
        if (strID == 0)
            return string.Empty;

        return Locale.GetText(strID);
    }

    internal string GetRewardDescription()
    {
        return GetRewardSummary(false);
    }

    /// <summary>
    /// Expects selectedReward to be set. The short form drops the heading. For example, a gold
    /// reward of 15 gives " +15% [i:i_gold]", and a time reward of 20 gives " -20% [i:clock]".
    /// </summary>
    internal string GetRewardSummary(bool _short)
    {
        string _out = _short ? string.Empty : Locale.GetText(1086) + ":";
        switch (selectedReward.rewardType)
        {
            case EQuestGameReward.gold:
                _out += " +" + selectedReward.rewardValue + "% [i:i_gold]";
                break;
            case EQuestGameReward.shrooms:
                _out += " +" + selectedReward.rewardValue + " [i:i_shroo]";
                break;
            case EQuestGameReward.tokens:
                _out += " +" + selectedReward.rewardValue + " [i:i_tokens]";
                break;
            case EQuestGameReward.time:
                _out += " -" + selectedReward.rewardValue + "% [i:clock]";
                break;
        }
        return _out;
    }

    private void StartPuzzle(QuestHandler questHandler, bool restart)
    {
        // Without a saved "puzzle_state" there is nothing to restore, so the quest window stays as
        // it is.
        if (restart == true)
        {
            if (PlayerPrefs.HasKey("puzzle_state") == false)
                return;
        }
        // The quest window is hidden before the panel is loaded. The panel gets back references to
        // the handler and its mini-game so it can report to them.
        questHandler.SetActiveWnd(false);
        questHandler.miniGameRoot = World.LoadGuiObject("GUIPuzzle", PanelNames.GetPuzzle(), false).transform;
        GUIPuzzleHandler _ph = questHandler.miniGameRoot.GetComponent<GUIPuzzleHandler>();
        _ph.questMiniGame = questHandler.miniGame;
        _ph.questHandler = questHandler;
        _ph.revardLabel.text = GetRewardDescription();
        if (restart == true)
            _ph.RestoreGame();
        else
            _ph.Init();

        // Each mini-game panel switches the character view to its back mode while it is open.
        World.GetCharacter().SetVisibilityMode(ViewVisibilityMode.back);
    }

    private void StartPuzzle15(QuestHandler questHandler, bool restart)
    {
        if (restart == true)
        {
            if (PlayerPrefs.HasKey("puzzle_15_state") == false)
                return;
        }
        questHandler.SetActiveWnd(false);
        questHandler.miniGameRoot = World.LoadGuiObject("GUIPuzzle15", PanelNames.GetPuzzle15(), false).transform;
        GUIPuzzle15Handler _ph = questHandler.miniGameRoot.GetComponent<GUIPuzzle15Handler>();
        _ph.questMiniGame = questHandler.miniGame;
        _ph.questHandler = questHandler;
        _ph.revardLabel.text = GetRewardDescription();
        if (restart == true)
            _ph.RestoreGame();
        else
            _ph.Init();

        World.GetCharacter().SetVisibilityMode(ViewVisibilityMode.back);
    }

    private void StartHiddenObject(QuestHandler questHandler, bool restart)
    {
        if (restart == true)
        {
            if (PlayerPrefs.HasKey("ho_state") == false)
                return;
        }
        questHandler.SetActiveWnd(false);
        questHandler.miniGameRoot = World.LoadGuiObject("GUIHiddenObjects", PanelNames.GetHiddenObjects(), false).transform;
        GUIHiddenObjectsHandler _ph = questHandler.miniGameRoot.GetComponent<GUIHiddenObjectsHandler>();
        _ph.questHandler = questHandler;
        _ph.questMiniGame = questHandler.miniGame;
        // Unlike the two puzzles, the hidden-object label uses the short summary without the
        // heading.
        _ph.revardLabel.text = GetRewardSummary(true);
        if (restart == true)
            _ph.RestoreGame();
        else
            _ph.Init();

        World.GetCharacter().SetVisibilityMode(ViewVisibilityMode.back);
    }

    public class QuestMiniGameReward
    {
        public string rewardIcon;
        public int rewardValue;
        public EQuestGameReward rewardType;

        /// <summary>
        /// Scans a fixed set of reward keys, each paired with a selector icon name. If the table
        /// holds more than one of them, a later match overwrites the earlier icon, value and type.
        /// The values must be boxed ints.
        /// </summary>
        public QuestMiniGameReward(Dictionary<string, object> dic)
        {
            rewardIcon = string.Empty;
            foreach (KeyValuePair<string, string> item in new Dictionary<string, string>() {
                { "gold_percent", "selector_gold_of" }
                , {"quest_acceleration_percent","selector_time_of"}
                , {"money2","selector_shroom_of"}
                , {"money4","selector_token_of"}
            })
            {
                if (dic.ContainsKey(item.Key))
                {
                    rewardIcon = item.Value;
                    rewardValue = (int)dic[item.Key];
                    switch (item.Key)
                    {
                        case "gold_percent":
                            rewardType = EQuestGameReward.gold;
                            break;
                        case "quest_acceleration_percent":
                            rewardType = EQuestGameReward.time;
                            break;
                        case "money2":
                            rewardType = EQuestGameReward.shrooms;
                            break;
                        case "money4":
                            rewardType = EQuestGameReward.tokens;
                            break;                        
                    }
                }
            }
        }
        /// <summary>
        /// Time rewards get a minus sign, and gold and time get a percent sign. For example, time
        /// 20 gives "-20%", shrooms 5 gives "+5" and gold 10 gives "+10%".
        /// </summary>
        public string GetRevardStringValue()
        {
            return (rewardType == EQuestGameReward.time ? "-" : "+")
                    + rewardValue.ToString() + (rewardType == EQuestGameReward.shrooms || rewardType == EQuestGameReward.tokens ? string.Empty : "%");
        }
    }

    public class QuestMiniGameSelector
    {
        public EQuestGame gameType;
        public string iconName;

        /// <summary>
        /// Names outside the four known ones leave the type as none and the icon empty.
        /// </summary>
        public QuestMiniGameSelector(string _name)
        {
            gameType = EQuestGame.none;
            iconName = string.Empty;
            gameType = GetQuestGameType(_name);
            iconName = GetQuestGameIconName(_name);
        }

        private EQuestGame GetQuestGameType(string name)
        {
            EQuestGame _out = EQuestGame.none;
            switch (name)
            {
                case "puzzle_shuffle":
                    _out = EQuestGame.jigsaw_shuffle;
                    break;
                case "puzzle_swap":
                    _out = EQuestGame.jigsaw_swap;
                    break;
                case "hidden_object":
                    _out = EQuestGame.hidden_object;
                    break;
                case "none":
                    _out = EQuestGame.none;
                    break;
            }
            return _out;
        }

        private string GetQuestGameIconName(string name)
        {
            string _out = string.Empty;
            switch (name)
            {
                case "puzzle_swap":
                    _out = "selector_game_swap";
                    break;
                case "puzzle_shuffle":
                    _out = "selector_game_shuffle";
                    break;
                case "hidden_object":
                    _out = "selector_game_hidden";
                    break;
                case "none":
                    _out = "selector_game_none";
                    break;
            }
            return _out;
        }
    }    
}
