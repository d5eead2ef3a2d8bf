/*
 * Runs the alchemy mini-game screen around a UIAlchemyDesk. It enables the start button from the
 * player's essence count and queues a start packet; on the reply it uses one essence item and
 * hands the semicolon-split game field to the desk. While the desk's game runs, Update polls the
 * alchemy timer, raises a clock warning in the last ten seconds and tells the desk when time runs
 * out. GameOver posts the result with the static itemsWay, and the reply drives a counting
 * animation and then a result dialog. The static fields are shared with other code and are reset
 * after a result, on pause and in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIAlchemyGameHandler : BaseScreenHandler
{
    /// <summary>
    /// While invalid, GameOver only makes the desk collider a trigger; any other value is used as
    /// the locale id of the game-over text. It is cleared right after the result is queued, again
    /// when the reply arrives, and on pause or destroy.
    /// </summary>
    public static GameOverMode gameOverMode;
    public static bool isActive;
    /// <summary>
    /// Sent with the result packet on game over or pause, and emptied afterwards and whenever a
    /// result reply arrives.
    /// </summary>
    public static string itemsWay;
    public UIAlchemyDesk desk;
    public UILabel labelGameOver;
    public UILabel labelScore;
    public UILabel labelShrooms;
    public UILabel labelEssence;
    public UILabel labelInfo;
    public UILabel labelTimer;
    public Transform buttonStart;
    public Transform Colba;
    public UISlider Termometr;
    public TweenColor TweenRedClockColor;
    public UISprite RedClockSprite;
    /// <summary>
    /// True from the start click, through the wait for the start reply, until GameOver or
    /// OnDestroy.
    /// </summary>
    public static bool gameProcess;
    /// <summary>
    /// Lets the ten-second warning start only once per game; StopClockWarning clears it.
    /// </summary>
    private bool isClockWarningActive;
    public int m_wonShrooms;
    /// <summary>
    /// Money2 balance read when the count-up begins, the base that OnChangeShroomWon adds to.
    /// </summary>
    private int startShrooms;

    static GUIAlchemyGameHandler()
    {
        itemsWay = string.Empty;
    }

    /// <summary>
    /// The setter touches the label only when the value changes, e.g. going from 0 to 15 shows
    /// "+15[i:i_shroo]"; setting the same value again leaves the label as it is.
    /// </summary>
    public int wonShrooms
    {
        get
        {
            return m_wonShrooms;
        }
        set
        {
            if (m_wonShrooms != value)
            {
                m_wonShrooms = value;
                if (labelShrooms != null)
                {
                    labelShrooms.text = "+" + m_wonShrooms.ToString() + "[i:i_shroo]";
                }
            }
        }
    }

    protected override void Start()
    {
        isActive = true;
        base.Start();
        wonShrooms = 0;
        // The info text and start button follow the essence count: zero picks locale text 1619 and
        // a greyed button, any positive count picks 1649 and an active one.
        int a = World.GetCharacter().GetInventory().GetEssenceCount();
        labelEssence.text = (a.ToString()) + " [i:i_essence]";
        labelInfo.LocaleID = a == 0 ? 1619 : 1649;
        SetStartButtonEnabled((a > 0));
    }

    /// <summary>
    /// Returns early if no start button is assigned. Disabling tints the button sprite and label
    /// grey and turns its collider into a trigger; enabling restores white and a non-trigger
    /// collider.
    /// </summary>
    private void SetStartButtonEnabled(bool _enable)
    {
        if (buttonStart == null)
        {
            return;
        }

        buttonStart.GetComponentInChildren<UISlicedSprite>().color = _enable ? Color.white : Color.grey;
        buttonStart.GetComponentInChildren<UILabel>().color = _enable ? Color.white : Color.grey;
        buttonStart.GetComponent<BoxCollider>().isTrigger = (!_enable);
    }

    public void NoEssenceHandle()
    {
        labelInfo.LocaleID = 1619;
    }

    private void Update()
    {
        // The timer is read only while the desk's game is running; at zero or below the desk is
        // told that time ran out.
        if (!desk.gameOver)
        {
            float a = World.Instance.TimerService.GetTimeLeft(ETimer.alchemy_timer);
            labelTimer.text = World.Instance.TimerService.GetTimeString(ETimer.alchemy_timer);
            CheckTimeWarning(a);
            if (a <= 0f)
            {
                desk.OnEndGameTimer(null, null);
            }
        }
    }

    private void CheckTimeWarning(float timer)
    {
        // Fires in the window (0, 10] seconds, e.g. at 9.8 s, and only once because of the flag; a
        // reading of exactly 0 skips the warning and goes straight to the end call in Update.
        if (timer > 0f && timer <= 10f && !isClockWarningActive)
        {
            isClockWarningActive = true;
            TweenRedClockColor.enabled = true;
            World.PlayFxCicle("sfx_time");
        }
    }

    private void OnStartClick()
    {
        // A game-over label left from the previous round is removed at once, not at frame end.
        if (labelGameOver != null)
        {
            DestroyImmediate(labelGameOver.gameObject);
        }

        // Essence is checked again on click, so an empty inventory only shows the no-essence text
        // and sends nothing.
        if (World.GetCharacter().GetInventory().GetEssenceCount() == 0)
        {
            NoEssenceHandle();
        }
        else
        {
            wonShrooms = 0;
            // gameProcess and wonShrooms are reset before the packet is queued, so they already
            // hold while the reply is pending.
            gameProcess = true;
            Packet a = new AlchemyPacket2();
            ServerHandler.QueuePacket(a, OnStartGameResponse);
        }
    }

    private void OnStartGameResponse(object sender, System.EventArgs e)
    {
        // Unity's overloaded equality reports a destroyed object as null, so a reply that arrives
        // after the screen is gone is dropped here.
        if (this == null)
        {
            return;
        }

        // A ServerResponse as sender is the error path; only error 12550 changes the info text,
        // any other error just returns.
        if (sender != null && sender is ServerResponse)
        {
            ServerResponse a = (ServerResponse)sender;
            if (a.error == 12550)
            {
                NoEssenceHandle();
            }
            return;
        }
        labelInfo.LocaleID = 0;
        labelInfo.text = string.Empty;
        Dictionary<string, object> b = (Dictionary<string, object>)sender;
        if (sender == null)
        {
            return;
        }

        if (!b.ContainsKey("game_field"))
        {
            return;
        }

        // The field arrives as one string split on ';', e.g. "x;y;z" gives three entries for the
        // desk. Essence is used only after a field was received, then the desk starts and the
        // button is greyed out.
        string c = b["game_field"].ToString();
        string[] d = c.Split(new[] { ';' });
        ConsumeEssence();
        desk.StartGame(d);
        SetStartButtonEnabled(false);
    }

    /// <summary>
    /// Uses one essence: the first item in the player's potions that has the essence placeholder
    /// and is not blocked. If every match is blocked, nothing is used and the label keeps its old
    /// count.
    /// </summary>
    private void ConsumeEssence()
    {
        List<Item> a;
        int b, c;

        List<EPlaceHolder> d = new List<EPlaceHolder>();
        d.Add(EPlaceHolder.essence);
        a = World.GetCharacter().GetInventory().GetItemsByHolder(ItemContainer.potions, ItemHolders.player, d);

        for (b = 0; b < a.Count; b++)
        {
            if (!a[b].isBlocked)
            {
                World.GetCharacter().UseItem(a[b]);
                c = World.GetCharacter().GetInventory().GetEssenceCount();
                labelEssence.text = (c.ToString()) + " [i:i_essence]";
                break;
            }
        }
    }

    public void GameOver()
    {
        // The desk collider becomes a trigger even when no mode is pending, which is all a
        // repeated call does.
        desk.boxCollider.isTrigger = true;
        if (gameOverMode == GameOverMode.invalid)
        {
            return;
        }

        GameObject a = new GameObject("labelGameOver");
        a.transform.parent = transform;
        a.transform.localScale = new Vector3(40f, 40f, 0f);
        a.transform.localPosition = new Vector3(-26f, 0f, -1f);
        labelGameOver = a.AddComponent<UILabel>();
        labelGameOver.font = World.GetDefaultFont();
        labelGameOver.color = Color.blue;
        // The enum values double as locale ids, so bytimer shows text 1647 and noMoves 1648.
        labelGameOver.LocaleID = (int)gameOverMode;
        labelGameOver.effectStyle = UIBaseLabel.Effect.Shadow;
        Packet b = new AlchemyResultPacket(itemsWay);
        ServerHandler.QueuePacket(b, OnGameResultResponse);
        // Cleared right after the result is queued, so a second GameOver in the same round stops
        // at the early return.
        gameOverMode = GameOverMode.invalid;
        // This tween has no target; it serves as a two-second delay that then calls
        // OnFinishShowLabel on this object.
        TweenValue c = TweenValue.Begin(base.gameObject, 2f, 10f);
        c.from = 0f;
        c.target = null;
        c.callWhenFinished = "OnFinishShowLabel";
        c.eventReceiver = base.gameObject;
        StopClockWarning();
        World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
        gameProcess = false;
    }

    private void StopClockWarning()
    {
        // The looping time sound is found by its scene object name.
        GameObject a = GameObject.Find("FX: sfx_time");
        if (a != null)
        {
            Destroy(a);
        }
        isClockWarningActive = false;
        TweenRedClockColor.enabled = false;
        // Alpha is set to 0 because the disabled color tween may have stopped part-way.
        RedClockSprite.alpha = 0f;
    }

    private void OnFinishShowLabel()
    {
        AlchemyElement[,] a = desk.GetMatrix();
        // Both indices run to the upper bound of dimension 0, so the matrix is treated as square.
        // Each remaining element is sent 500 units up over one second.
        for (int b = a.GetUpperBound(0), c = 0; c <= b; c++)
        {
            for (int d = 0; d <= b; d++)
            {
                if (a[c, d] != null)
                {
                    Vector3 e = a[c, d].position;
                    e.y += 500f;
                    a[c, d].tweePosition = AlchemyTweener.Begin(a[c, d].position, e, 1f, null);
                }
            }
        }
        // User updates stay off until OnEndShroomAnimation or the result dialog closes, so a
        // refresh cannot overwrite the money shown while it is counting up.
        World.GetCharacter().allowUserUpdate = false;
    }

    private void OnGameResultResponse(object sender, System.EventArgs e)
    {
        // The statics are cleared before the destroyed-object check, so they are reset even if the
        // screen is already gone.
        itemsWay = string.Empty;
        gameOverMode = GameOverMode.invalid;
        if (this == null)
        {
            return;
        }

        if (sender == null)
        {
            return;
        }

        Dictionary<string, object> a = sender as Dictionary<string, object>;
        if (a != null && a.ContainsKey("alchemy_score"))
        {
            int b = (int)(a["alchemy_score"]);
        }
        // money2 is unboxed with an int cast, so the reply must hold it as an int. Without the
        // key, wonShrooms keeps the 0 set on the start click and ShowResult takes the failure
        // branch.
        if (a != null && a.ContainsKey("won_money2"))
        {
            Dictionary<string, object> c = (Dictionary<string, object>)a["won_money2"];
            if (c.ContainsKey("money2"))
            {
                wonShrooms = (int)c["money2"];
            }

        }
        ShowResult();
    }

    private void ShowResult()
    {
        if (wonShrooms > 0)
        {
            // The balance is captured before counting starts, because OnChangeShroomWon writes
            // this start value plus the counted value.
            startShrooms = World.GetCharacter().GetMoney2();
            World.PlayFx("sfx_synthesize");
            UISlider a = Colba.GetComponent<UISlider>();
            if (a != null)
            {
                // The flask drains from its current value to 0 over 2.5 s while an integer tween
                // counts 0 up to wonShrooms over the same 2.5 s; the flask tween's finish calls
                // OnEndShroomAnimation.
                TweenValue b = TweenValue.Begin(a.gameObject, 2.5f, 0f);
                b.from = a.sliderValue;
                b.callWhenFinished = "OnEndShroomAnimation";
                b.eventReceiver = base.gameObject;
                TweenValueInt c = TweenValueInt.Begin(base.gameObject, 2.5f, 0, wonShrooms);
                c.target = transform;
                c.functionName = "OnChangeShroomWon";
            }
        }
        else
        {
            int e;
            // No winnings: the failure dialog is shown right away and the start button follows the
            // essence left.
            DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1657)
            {
                Caption = Locale.GetText(1656),
                sound = EDialogSound.ui_neudacha,
                text = Locale.GetText(1657),
                Buttons = new System.Collections.ArrayList() { EButton.Ok },
                NoticeId = "ib_gnome",
                Style = new ButtonResultHandler(OnResultDialogClosed)
            });
            e = World.GetCharacter().GetInventory().GetEssenceCount();
            SetStartButtonEnabled((e > 0));
        }
    }

    private void OnEndShroomAnimation()
    {
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.LogWarning("World.m_Char.LateUpdateUser()");
        }

        // User updates are switched back on and a refresh is run at once, now that the count-up
        // has written the final balance.
        World.GetCharacter().allowUserUpdate = true;
        World.GetCharacter().LateUpdateUser();
        int c;
        if (wonShrooms > 0)
        {
            // "&value" in text 1658 is replaced with the number won, e.g. 15.
            DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1658)
            {
                Caption = Locale.GetText(674),
                sound = EDialogSound.ui_uspeh,
                text = Locale.GetText(1658).Replace("&value", wonShrooms.ToString()),
                Buttons = new System.Collections.ArrayList() { EButton.Ok },
                NoticeId = "ib_gnome",
                Style = new ButtonResultHandler(OnResultDialogClosed)
            });
        }
        else
        {
            DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1657)
            {
                Caption = Locale.GetText(1656),
                sound = EDialogSound.ui_neudacha,
                text = Locale.GetText(1657),
                Buttons = new System.Collections.ArrayList() { EButton.Ok },
                NoticeId = "ib_gnome",
                Style = new ButtonResultHandler(OnResultDialogClosed)
            });
        }
        // The button is re-evaluated from the essence left after this round's essence was used.
        c = World.GetCharacter().GetInventory().GetEssenceCount();
        SetStartButtonEnabled((c > 0));
        gameOverMode = GameOverMode.invalid;
    }

    private void OnChangeShroomWon(int val)
    {
        if (labelShrooms != null)
        {
            labelShrooms.text = "+" + val.ToString() + "[i:i_shroo]";
        }
        // The balance is written on every tween step, e.g. start 100 and step value 7 give 107, so
        // the last step leaves start plus wonShrooms.
        World.GetCharacter().SetMoney2(startShrooms + val);
    }

    private bool OnResultDialogClosed(object sender, EButton btn)
    {
        // Returns true without touching fields if the screen was destroyed while the dialog was
        // open.
        if (this == null)
        {
            return true;
        }

        if (labelGameOver != null)
        {
            Destroy(labelGameOver);
        }
        // Closing either result dialog restores user updates and the info text and button state
        // that Start sets.
        World.GetCharacter().allowUserUpdate = true;
        int a = World.GetCharacter().GetInventory().GetEssenceCount();
        labelInfo.GetComponent<UILabel>().LocaleID = a == 0 ? 1619 : 1649;
        SetStartButtonEnabled((a > 0));
        return true;
    }

    public void SetScore(int score)
    {
        if (labelScore != null)
        {
            labelScore.text = score.ToString();
        }

        UpdateColba(score);
    }

    /// <summary>
    /// The desk argument hides the desk field. The score label is placed at the element chosen by
    /// GetCenterElement under the desk's parent, and its object is named after that element's hash
    /// code.
    /// </summary>
    public void AddBetLabel(List<AlchemyElement> lst, int score, UIAlchemyDesk desk)
    {
        AlchemyElement a = GetCenterElement(lst);
        GameObject b = new GameObject(a.GetHashCode().ToString());
        UIAlchemyScoreLabel c = b.AddComponent<UIAlchemyScoreLabel>();
        c.Init(desk.transform.parent, a.position, score);
        if (Termometr != null)
        {
            // Each score raises the thermometer by score × 0.0002, e.g. 1000 adds 0.2, clamped to
            // 0..1; it then drains to 0 over 20 × level seconds, so a level of 0.5 takes 10 s.
            Termometr.sliderValue = Mathf.Clamp(Termometr.sliderValue + ((float)score * 0.0002f), 0f, 1f);
            TweenValue d = TweenValue.Begin(Termometr.gameObject, 20f * Termometr.sliderValue, 0);
            d.from = Termometr.sliderValue;
        }
    }

    /// <summary>
    /// An element flagged isCenterScore wins; otherwise the middle index Floor(Count / 2) is used,
    /// e.g. 5 elements give index 2 and 4 elements also give index 2. The list must not be empty.
    /// </summary>
    private AlchemyElement GetCenterElement(List<AlchemyElement> lst)
    {
        foreach (AlchemyElement a in lst)
        {
            if (a.isCenterScore)
            {
                return a;
            }
        }
        int c = (int)Mathf.Floor(lst.Count / 2f);
        return lst[c];
    }

    private void UpdateColba(int val)
    {
        UISlider a = Colba.GetComponent<UISlider>();
        if (a != null)
        {
            // The flask fills at 0.00004 per point, e.g. 10000 gives 0.4, and 25000 or more fills
            // it; it is tweened there over half a second with no finish callback.
            float b = Mathf.Clamp(((float)val * 0.00004f), 0f, 1f);
            TweenValue c = TweenValue.Begin(a.gameObject, 0.5f, b);
            c.target = Colba;
            c.from = a.sliderValue;
            c.eventReceiver = null;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Pausing mid-game ends the round on the spot: updates come back on, the timer and warning
        // stop, and the result is posted straight through WWW rather than the ServerHandler queue,
        // with no reply handler. The screen is then left.
        if (pause && !desk.gameOver)
        {
            if (World.GetCharacter() != null)
            {
                World.GetCharacter().allowUserUpdate = true;
            }

            if (World.Instance != null)
            {
                World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
            }
            gameOverMode = GameOverMode.invalid;
            StopClockWarning();
            Packet a = new AlchemyResultPacket(itemsWay);
            a.Init();
            WWW b = new WWW(a.GetUrl(), a.GetForm());
            itemsWay = string.Empty;
            World.GoBackScreen();
        }
    }

    private void OnDestroy()
    {
        // Shared statics and character state are reset here too, so leaving the screen at any
        // point leaves no alchemy timer running and user updates on.
        gameProcess = false;
        gameOverMode = GameOverMode.invalid;
        if (World.GetCharacter() != null)
        {
            World.GetCharacter().allowUserUpdate = true;
        }

        if (World.Instance != null)
        {
            World.Instance.TimerService.StopTimer(ETimer.alchemy_timer);
        }
        StopClockWarning();
        isActive = false;
    }

    /// <summary>
    /// invalid (0) means no game over is pending; the other values are locale ids for the game-over
    /// label.
    /// </summary>
    public enum GameOverMode
    {
        invalid = 0,
        bytimer = 1647,
        noMoves = 1648
    }
}
