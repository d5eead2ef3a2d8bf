/*
 * Runs the oracle screen with two tabs: tab 0 broadcasts InitKarm to its children, and tab 1
 * offers the same paid predication on the static opponent as OraculHandler. It also keeps three
 * oracle books with buy and prolong prices, builds their labels and confirmation dialogs, and
 * rebuilds a table of rows from the listLineBlank template. The static instance lets the static
 * UpdateList and OnNoBooksDialog reach the live screen. startTab decides which tab
 * UpdateCurrentWindow refreshes, so it must be set before that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OraculHandlerWithKarma : BaseScreenHandler
{
    private SpriteAnimationClip clip;

    private GUIJalrizo.AnimationsGUI anim;

    public Transform[] Windows;

    public UITabButton[] tabButtons;

    /// <summary>
    /// Index of the active tab, shared across instances; 0 is the karma tab and 1 the predication
    /// tab.
    /// </summary>
    internal static int startTab;

    private CharacterInfo myInfo;

    /// <summary>
    /// The live screen or null; set in Start and cleared in OnDestroy, so static callers can tell
    /// whether the screen is open.
    /// </summary>
    private static OraculHandlerWithKarma instance;

    public UILabel labelName;

    public UILabel labelLevel;

    public SkillHandlerDebriefing skills;

    public UISprite heroAvaBg;

    public UITexture heroAvaTexture;

    private bool isFree;

    public static CharacterInfo opponent = null;

    public UIButtonColored buttonPredication;

    public Transform predicationButton;

    public Transform predicationBaloon;

    public UILabel labelPredicationCost;

    public UILabel labelPredication;

    public UITexture[] buttonsBuy;

    public UILabel[] labelsBuy;

    /// <summary>
    /// The three books, filled once by InitOraculs; each book's id is its index both here and in
    /// labelsBuy.
    /// </summary>
    private List<OraculHandlerWithKarma.oraculBook> oracles;

    public UITableChat table;

    public Transform listLineBlank;

    /// <summary>
    /// When true, RemoveFriendList destroys and rebuilds the rows; FriendListRequest clears it.
    /// </summary>
    private bool isLoadListFriend;

    private int costShroomPredication;

    /// <summary>
    /// Field setup runs in the constructor, before Unity calls Start.
    /// </summary>
    public OraculHandlerWithKarma()
    {
        this.oracles = new List<OraculHandlerWithKarma.oraculBook>();
        this.isLoadListFriend = true;
    }

    protected override void Start()
    {
        OraculHandlerWithKarma.startTab = 0;
        OraculHandlerWithKarma.instance = this;
        this.myInfo = World.GetCharacter();
        base.Start();
        this.LoadAnimation();
        // Hides the row template so only its clones show in the table.
        if (this.listLineBlank != null)
        {
            TransformTools.SetActiveRecursively(this.listLineBlank.gameObject, false);
        }
        // Without an opponent, or while the character has an active timer, tab 1 is disabled.
        // Because startTab was just reset to 0, both branches open tab 0.
        if (OraculHandlerWithKarma.opponent == null || World.GetCharacter().HasActiveTimer())
        {
            this.OnTabClick(0);
            this.tabButtons[1].isEnable = false;
        }
        else
        {
            this.OnTabClick(OraculHandlerWithKarma.startTab);
        }
    }

    private void OnTabClick(int id)
    {
        // Stored before UpdateCurrentWindow, which reads it to choose what to refresh; ids other
        // than 0 and 1 refresh nothing.
        OraculHandlerWithKarma.startTab = id;
        NGUITools.SetActiveTransform(this.Windows, id);
        this.UpdateCurrentWindow();
    }

    private void UpdateCurrentWindow()
    {
        switch (OraculHandlerWithKarma.startTab)
        {
            case 0:
                this.InitKarma();
                break;
            case 1:
                this.UpdatePredication();
                break;
        }
    }

    /// <summary>
    /// Same flow as in OraculHandler: after a paid predication only the button is hidden; otherwise
    /// the balloon is hidden and the panel is filled from the static opponent.
    /// </summary>
    private void UpdatePredication()
    {
        if (this.isFree)
        {
            TransformTools.SetActiveRecursively(this.predicationButton.gameObject, false);
            return;
        }
        TransformTools.SetActiveRecursively(this.predicationBaloon.gameObject, false);
        if (OraculHandlerWithKarma.opponent == null)
        {
            return;
        }
        PredicationPriceInfo priceInfo = (PredicationPriceInfo)PriceRegistry.GetPrice(GameConfigKey.predication_price);
        this.labelPredicationCost.text = string.Concat(new string[]
            {
                Locale.GetText(610),
                " ",
                ColorManager.GetColorNGUI(EColor.shrooms),
                priceInfo.cost[1].ToString(),
                "[-] [i:i_shroo]"
            });
        // This second cost entry is the shroom price checked in OnPredicationClick; it stays 0
        // until this line runs.
        this.costShroomPredication = priceInfo.cost[1];
        this.skills.SetHeroInfo(OraculHandlerWithKarma.opponent);
        this.heroAvaBg.color = ColorManager.GetRaceColor(OraculHandlerWithKarma.opponent.CurrRace);
        this.heroAvaTexture.TextureName = OraculHandlerWithKarma.opponent.GetAppearanceName();
        this.labelName.text = OraculHandlerWithKarma.opponent.GetLocale();
        this.labelLevel.text = "[i:i_level] " + OraculHandlerWithKarma.opponent.GetLevel().ToString();
    }

    private void OnPredicationClick()
    {
        if (this.myInfo.GetShrooms() < this.costShroomPredication)
        {
            WrapWndParams wrapWndParams = new WrapWndParams(1742);
            wrapWndParams.Caption = Locale.GetText(1692);
            wrapWndParams.NoticeId = "ib_oracle";
            wrapWndParams.sound = EDialogSound.ui_pop_up;
            wrapWndParams.text = Locale.GetText(1742);
            ArrayList buttons = new ArrayList();
            buttons.Add(EButton.Back);
            wrapWndParams.Buttons = buttons;
            DialogManager.ShowDialogWindowNGUI(wrapWndParams);
            return;
        }
        // The two life checks and the two itemKey checks apply only when the character is not
        // active. Life over GetItemChance, as a percent, below 3 blocks the request; for example 2
        // / 100 * 100 = 2.
        if (!this.myInfo.IsActive() && (float)this.myInfo.GetLife() / (float)this.myInfo.GetItemChance() * 100f < 3f)
        {
            DialogManager.ShowDialogWindowNGUI(89, new ButtonResultHandler(this.OnRestoreDialog));
            return;
        }
        if (!this.myInfo.IsActive() && (float)OraculHandlerWithKarma.opponent.GetLife() / (float)OraculHandlerWithKarma.opponent.GetItemChance() * 100f < 3f)
        {
            DialogManager.ShowDialogWindowNGUI(92);
            return;
        }
        if (!this.myInfo.IsActive() && OraculHandlerWithKarma.opponent.itemKey == "too_weak")
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("level", OraculHandlerWithKarma.opponent.GetLevel().ToString());
            DialogManager.ShowDialogWindowNGUI(119, dictionary, null);
            return;
        }
        if (!this.myInfo.IsActive() && OraculHandlerWithKarma.opponent.itemKey == "too_strong")
        {
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            dictionary2.Add("level", OraculHandlerWithKarma.opponent.GetLevel().ToString());
            DialogManager.ShowDialogWindowNGUI(120, dictionary2, null);
            return;
        }
        // With no fights left, dialog 238 is shown when max_fights exceeds 2 and 237 otherwise,
        // both routed to OnRestoreDialog.
        if (this.myInfo.fights <= 0)
        {
            if (this.myInfo.max_fights > 2)
            {
                DialogManager.ShowDialogWindowNGUI(238, new ButtonResultHandler(this.OnRestoreDialog));
            }
            else
            {
                DialogManager.ShowDialogWindowNGUI(237, new ButtonResultHandler(this.OnRestoreDialog));
            }
            return;
        }
        // Reached only when all checks pass; the opponent must be non-null here.
        Packet packet = new ForecastPacket(OraculHandlerWithKarma.opponent.m_UserID_int);
        ServerHandler.QueuePacket(packet, new EventHandler(this.OnPredicationResponse));
    }

    private void OnPredicationResponse(object sender, EventArgs e)
    {
        if (this == null || sender == null)
        {
            return;
        }
        // Errors come back as a ServerResponse; only codes 13010 and 13008 show a dialog.
        if (sender is ServerResponse)
        {
            if (((ServerResponse)sender).error == 13010)
            {
                if (this.myInfo.max_fights > 2)
                {
                    DialogManager.ShowDialogWindowNGUI(238);
                }
                else
                {
                    DialogManager.ShowDialogWindowNGUI(237, new ButtonResultHandler(this.OnRestoreDialog));
                }
                return;
            }
            if (((ServerResponse)sender).error == 13008)
            {
                DialogManager.ShowDialogWindowNGUI(128);
            }
            return;
        }
        GoogleAnalytics.Instance.TrackEvent("Shrooms", "Pay", "OraclePredication", this.costShroomPredication);
        // On success the sender is a boxed int shown in place of &value; isFree then keeps the
        // button hidden on later refreshes.
        int value = (int)sender;
        this.isFree = true;
        TransformTools.SetActiveRecursively(this.predicationButton.gameObject, false);
        TransformTools.SetActiveRecursively(this.predicationBaloon.gameObject, true);
        this.labelPredication.text = Locale.GetText(1741).Replace("&value", value.ToString());
    }

    /// <summary>
    /// Maps the dialog buttons to the hero inventory, the merchant screen or a fight restore, and
    /// always returns true.
    /// </summary>
    private bool OnRestoreDialog(object sender, EButton bt)
    {
        switch (bt)
        {
            case EButton.Use_Potion:
                World.ShowScreenWithTag(EScreenID.hero, new ScreenSaveData(), InfoPanelTab.heroinventory);
                break;
            case EButton.Merchant:
                World.ShowScreenWithData(EScreenID.merchant, new ScreenSaveData());
                break;
            case EButton.EatShroom:
                ArenaHandler.BuyFightRestore();
                break;
        }
        return true;
    }

    private void InitOraculs()
    {
        // Books are added only on the first call, so later calls only refresh the labels. Book 0
        // has a list of 5, buy price 10, prolong price 5, 30 days and dateEnd 0, so it is not yet
        // bought.
        if (this.oracles.Count == 0)
        {
            this.oracles.Add(new OraculHandlerWithKarma.oraculBook(0, 5, 10, 5, 30, 0, 2144));
            this.oracles.Add(new OraculHandlerWithKarma.oraculBook(1, 10, 20, 10, 30, 0, 2145));
            this.oracles.Add(new OraculHandlerWithKarma.oraculBook(2, 20, 30, 15, 30, 0, 2146));
        }
        this.UpdateOraculsInfo();
    }

    private void UpdateOraculsInfo()
    {
        foreach (OraculHandlerWithKarma.oraculBook current in this.oracles)
        {
            // id indexes labelsBuy, so the array needs at least three entries; null entries are
            // skipped.
            if (this.labelsBuy[current.id] != null)
            {
                this.labelsBuy[current.id].text = current.GetText();
            }
        }
    }

    private void OnBuyClick1()
    {
        // Each buy button passes the book at its fixed index.
        this.OnLicenseBuyClickBook(this.oracles[0]);
    }

    private void OnBuyClick2()
    {
        this.OnLicenseBuyClickBook(this.oracles[1]);
    }

    private void OnBuyClick3()
    {
        this.OnLicenseBuyClickBook(this.oracles[2]);
    }

    private void OnLicenseBuyClickBook(OraculHandlerWithKarma.oraculBook book)
    {
        // An unbought book costs costBuy and a bought one costProlong; book 1 unbought costs 20.
        int cost = (!book.buyed) ? book.costBuy : book.costProlong;
        // Too little balance shows a notice with only Back; otherwise a Yes/No confirmation
        // carries the book as Payload to OnBuyDialog.
        if (cost > World.GetCharacter().GetBalance())
        {
            WrapWndParams wrapWndParams = new WrapWndParams(2152);
            wrapWndParams.Caption = Locale.GetText(1692);
            wrapWndParams.text = Locale.GetText(2152);
            wrapWndParams.sound = EDialogSound.ui_pop_up;
            wrapWndParams.NoticeId = "ib_oracle";
            ArrayList buttons = new ArrayList();
            buttons.Add(EButton.Back);
            wrapWndParams.Buttons = buttons;
            DialogManager.ShowDialogWindowNGUI(wrapWndParams);
        }
        else
        {
            WrapWndParams wrapWndParams2 = new WrapWndParams(2143);
            wrapWndParams2.Caption = Locale.GetText(688);
            wrapWndParams2.text = Locale.GetText(878) + ": " + book.GetName();
            wrapWndParams2.sound = EDialogSound.ui_pop_up;
            wrapWndParams2.NoticeId = "ib_confirm";
            ArrayList buttons2 = new ArrayList();
            buttons2.Add(EButton.Yes);
            buttons2.Add(EButton.No);
            wrapWndParams2.Buttons = buttons2;
            wrapWndParams2.Style = new ButtonResultHandler(this.OnBuyDialog);
            wrapWndParams2.Payload = book;
            DialogManager.ShowDialogWindowNGUI(wrapWndParams2);
        }
    }

    private bool OnBuyDialog(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            // The cast expects the sender to be an oraculBook; any other type throws
            // InvalidCastException.
            OraculHandlerWithKarma.oraculBook book = (OraculHandlerWithKarma.oraculBook)sender;
        }
        return true;
    }

    private void FriendOnjoinRequest(object sender, EventArgs e)
    {
        // Builds a success notice from book 0: &name becomes its colored name, and &date its end
        // date, or an empty string when dateEnd is 0.
        OraculHandlerWithKarma.oraculBook book = this.oracles[0];
        WrapWndParams wrapWndParams = new WrapWndParams(2155);
        wrapWndParams.Caption = Locale.GetText(674);
        wrapWndParams.text = Locale.GetText(2155).Replace("&name", book.GetName());
        wrapWndParams.text = wrapWndParams.text.Replace("&date", book.GetDate());
        wrapWndParams.sound = EDialogSound.ui_uspeh;
        wrapWndParams.NoticeId = "ib_oracle";
        DialogManager.ShowDialogWindowNGUI(wrapWndParams);
    }

    public static void UpdateList()
    {
        // Does nothing when the screen isn't open; otherwise it forces a rebuild of the rows.
        if (OraculHandlerWithKarma.instance == null)
        {
            return;
        }
        OraculHandlerWithKarma.instance.isLoadListFriend = true;
        OraculHandlerWithKarma.instance.RemoveFriendList();
    }

    private void RemoveFriendList()
    {
        if (this.listLineBlank != null)
        {
            TransformTools.SetActiveRecursively(this.listLineBlank.gameObject, false);
        }
        if (this.isLoadListFriend)
        {
            RevengeListLineHandler[] componentsInChildren = this.table.gameObject.GetComponentsInChildren<RevengeListLineHandler>();
            // Destroys the current rows from last to first; Object.Destroy takes effect at the end
            // of the frame, so the old rows still exist when Reposition runs below.
            for (int i = componentsInChildren.Length - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
            }
            this.AddItemToList(1, 9, "ЗЕВС", "ok ok ok");
            this.table.Reposition(true);
        }
    }

    private void InitKarma()
    {
        // Selects tab button 0 only if needed, then calls InitKarm on every component of this
        // object and its children through BroadcastMessage.
        if (!this.tabButtons[0].isSelected)
        {
            this.tabButtons[0].SetSelected();
        }
        base.transform.BroadcastMessage("InitKarm");
    }

    private void FriendListRequest(object sender, EventArgs e)
    {
        // Ignored when the screen was destroyed or no reply came; otherwise marks the list loaded
        // and lays out the table.
        if (this == null || sender == null)
        {
            return;
        }
        this.isLoadListFriend = false;
        this.table.Reposition(true);
    }

    private void AddItemToList(int id, int user_id, string name, string descr)
    {
        // Rows are created only when a template exists; each clone goes under the table at local z
        // -2.
        if (this.listLineBlank != null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(this.listLineBlank.gameObject) as GameObject;
            gameObject.transform.parent = this.table.transform;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = new Vector3(0f, 0f, -2f);
            RevengeListLineHandler component = gameObject.GetComponent<RevengeListLineHandler>();
            component.player_id = user_id;
            // The number label is the id followed by a dot, so 1 gives "1."; the description is
            // stored on the row.
            component.labelNum.text = id.ToString() + ".";
            component.labelName.text = name;
            component.description = descr;
        }
    }

    private void OnAddClick()
    {
        OraculHandlerWithKarma.ShowNoBooksDialod();
    }

    public static void ShowNoBooksDialod()
    {
        WrapWndParams wrapWndParams = new WrapWndParams(2156);
        wrapWndParams.Caption = Locale.GetText(1692);
        wrapWndParams.text = Locale.GetText(2156);
        wrapWndParams.sound = EDialogSound.ui_pop_up;
        wrapWndParams.NoticeId = "ib_oracle";
        ArrayList buttons = new ArrayList();
        buttons.Add(EButton.Buy);
        buttons.Add(EButton.Back);
        wrapWndParams.Buttons = buttons;
        // The static handler lets the dialog work whether or not this screen is open.
        wrapWndParams.Style = new ButtonResultHandler(OraculHandlerWithKarma.OnNoBooksDialog);
        DialogManager.ShowDialogWindowNGUI(wrapWndParams);
    }

    public static bool OnNoBooksDialog(object sender, EButton btn)
    {
        if (btn == EButton.Buy)
        {
            // With no karma screen open, sets OraculHandler.StartTab to 1 and opens the oracle
            // screen; otherwise selects tab 1 on the open screen. Every button returns true.
            if (OraculHandlerWithKarma.instance == null)
            {
                OraculHandler.StartTab = 1;
                World.ShowScreenWithData(EScreenID.oracul, new ScreenSaveData());
            }
            else
            {
                OraculHandlerWithKarma.instance.tabButtons[1].SetSelected();
            }
        }
        return true;
    }

    private void LoadAnimation()
    {
        this.clip = SpriteAnimationUtility.LoadClipFromFile("oracul_clip");
        if (this.clip == null)
        {
            return;
        }
        this.anim = new GUIJalrizo.AnimationsGUI(base.transform);
        this.anim.Rect = new Rect(0f, 0f, 100f, 100f);
        // If the atlas isn't loaded yet, InitAnimation waits for the clip's Loaded callback;
        // otherwise it runs now.
        if (this.clip.atlas == null)
        {
            this.clip.Loaded = new EventHandler(this.InitAnimation);
            return;
        }
        this.InitAnimation(null, null);
    }

    private void InitAnimation(object sender, EventArgs e)
    {
        SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(this.clip);
        int length = UnityEngine.Random.Range(3, 5);
        // The scenario has one looping idle step and begins at it.
        SpriteAnimationScenarioStep currentStep = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
        spriteAnimationScenario.CurrentStep = currentStep;
        this.clip.scenario = spriteAnimationScenario;
        this.anim.Visible = true;
        this.anim.SpriteClip = this.clip;
        // On_Loaded, passed as the callback here, starts the animation.
        this.anim.Init(base.transform, new EventHandler(this.On_Loaded));
    }

    private void On_Loaded(object sender, EventArgs e)
    {
        this.anim.Start(0);
    }

    private void OnDestroy()
    {
        // Clears the static instance first, so static callers stop reaching this screen, then
        // resets the main camera, deletes the animation and unloads clips.
        OraculHandlerWithKarma.instance = null;
        UnityEngine.Camera.mainCamera.SendMessage("ResetCamera2D");
        if (this.anim != null)
        {
            this.anim.Delete();
        }
        SpriteAnimationUtility.Unload();
    }

    /// <summary>
    /// One oracle book's list size, buy and prolong prices, duration in days, end date and the
    /// locale id of its name.
    /// </summary>
    public class oraculBook
    {
        public int id;

        public int listLength;

        public int costBuy;

        public int costProlong;

        public int daysCount;

        public int dateEnd;

        public int localeID;

        public bool buyed;

        public oraculBook(int _id, int _listLength, int _costBuy, int _costProlong, int _daysCount, int _dateEnd, int _localeID)
        {
            this.id = _id;
            this.listLength = _listLength;
            this.costBuy = _costBuy;
            this.costProlong = _costProlong;
            this.daysCount = _daysCount;
            this.dateEnd = _dateEnd;
            this.localeID = _localeID;
            // Only a positive dateEnd marks the book as bought.
            if (this.dateEnd > 0)
            {
                this.buyed = true;
            }
        }

        public string GetText()
        {
            string text;
            // dateEnd 0 gives the buy text with costBuy and days; any other value gives the
            // prolong text with costProlong and the formatted end date.
            if (this.dateEnd == 0)
            {
                text = Locale.GetText(2143)
                    .Replace("&cost", ColorManager.GetColorNGUI(EColor.shrooms) + this.costBuy.ToString() + "[-]")
                    .Replace("&days", ColorManager.GetColorNGUI(EColor.playerName) + this.daysCount.ToString() + "[-]");
            }
            else
            {
                text = Locale.GetText(2154)
                    .Replace("&cost", ColorManager.GetColorNGUI(EColor.shrooms) + this.costProlong.ToString() + "[-]")
                    .Replace("&date", ColorManager.GetColorNGUI(EColor.playerName) + Utility.ConvertDateToString(this.dateEnd) + "[-]");
            }
            // Then &item becomes the colored name and &count the list length. Each value is
            // wrapped in an NGUI color code closed with [-]; for book 0 unbought, &cost gets 10,
            // &days gets 30 and &count gets 5.
            text = text.Replace("&item", this.GetName());
            return text.Replace("&count", ColorManager.GetColorNGUI(EColor.playerName) + this.listLength.ToString() + "[-]");
        }

        public string GetDate()
        {
            if (this.dateEnd > 0)
            {
                return ColorManager.GetColorNGUI(EColor.playerName) + Utility.ConvertDateToString(this.dateEnd) + "[-]";
            }
            // An unbought book yields an empty string.
            return string.Empty;
        }

        public string GetName()
        {
            return ColorManager.GetColorNGUI(EColor.playerName) + Locale.GetText(this.localeID) + "[-]";
        }
    }
}
