/*
 * Runs a three-reel slot machine screen where the player bets gold or shrooms and spends tokens.
 * Start sets up currency state and asks the server for jackpot data. Spin clicks send the bet, and
 * the server reply decides where each reel stops. When the last reel stops, the win, the gamble
 * round or the jackpot dialog is shown. A pending win (winSum) blocks the next action until a
 * finish request is confirmed; OnWinSumClick then replays the blocked click. Auto mode loops
 * through TweenValue timers that call OnSlotsStopAuto.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using static GUIJalrizo.ElementBase;
using System.Linq;

public class SlotMashineHandler : BaseScreenHandler
{

    #region Enums

    /// <summary>
    /// Currency used for the bet; it picks which variant list, colour and icon tag the labels use.
    /// </summary>
    enum BetCurrency
    {

        gold = 0,
        shrooms = 1
    }

    /// <summary>
    /// Last control the player used. It is stored so OnWinSumClick can replay that action once a
    /// pending win is collected.
    /// </summary>
    enum BetAction
    {
        invalid = 0,
        prevButton = 1,
        nextButton = 2,
        slider = 3,
        spin = 4,
        toggleGold = 5,
        toggleShroo = 6
    }

    #endregion

    #region public fields

    // Бараны
    public SlotBarabanHandler spin1;
    public SlotBarabanHandler spin2;
    public SlotBarabanHandler spin3;

    /// <summary>
    /// Per-reel stop buttons. They are enabled only after the server result has set
    /// slot1Value..slot3Value, so a manual stop always lands on the server's slot.
    /// </summary>
    public UICheckbox2Texture stopBtn1;
    public UICheckbox2Texture stopBtn2;
    public UICheckbox2Texture stopBtn3;


    // Слайдер ставки
    public UISlider moneySlider;

    // Кнопки ставки вперед и назад
    public UIButton moneyPrevBtn;
    public UIButton moneyNextBtn;

    public UICheckbox checkBoxGold;
    public UICheckbox checkBoxShrooms;

    public Transform winCombinations;


    public UILabel labelJackpot;
    public UILabel labelNoTokens;
    public UILabel labelWin;
    public UILabel labelTokens;
    public UILabel labelBet;

    public UICheckbox2Texture spinBtn;
    public UICheckbox2Texture spinBtnAuto;

    /// <summary>
    /// Delays for the auto-mode TweenValue timers: after any stop, after a plain win, and after a
    /// win that opens the gamble round.
    /// </summary>
    public float autoModeTime = .5f;
    public float autoModeTimeWin = 0.1f;
    public float autoModeTimeGambling = 5f;

    public GamblingHandler gamblingHandler;


    #endregion

    #region AutoMode

    /// <summary>
    /// Backing field for AutoMode; read it through the property so the auto button and the pending
    /// timer stay in sync.
    /// </summary>
    bool autoMode_;
    /// <summary>
    /// Auto-spin flag. Setting it also updates the auto checkbox.
    /// </summary>
    public bool AutoMode
    {
        get
        {
            return autoMode_;
        }
        set
        {
            if (World.UseDebugLog)
                Debug.LogWarning("Auto = " + value);

            autoMode_ = value;
            spinBtnAuto.SetChecked(autoMode_, false);

            // Turning auto mode off removes any TweenValue on this object, so a scheduled
            // OnSlotsStopAuto callback never fires.
            if (!autoMode_)
            {
                TweenValue tw = gameObject.GetComponent<TweenValue>();
                if (tw != null)
                    Destroy(tw);
            }
        }
    }
    #endregion

    #region private fields

    /// <summary>
    /// Starts as gold; Start also forces gold through ClickCheckBoxMoneyGold.
    /// </summary>
    BetCurrency mType = BetCurrency.gold;



    /// <summary>
    /// Bet amount in the selected currency. It is taken from the variant list at the slider step,
    /// or forced to 0 or 1 when there are fewer than two variants.
    /// </summary>
    int curentBetMoney = 0;



    CharacterInfo mainUser;

    /// <summary>
    /// Allowed bet sizes for gold (money1Variants) and shrooms (money2Variants), rebuilt from the
    /// player's balances by FillMoneyVariants.
    /// </summary>
    List<int> money1Variants = new List<int>();
    List<int> money2Variants = new List<int>();


    /// <summary>
    /// Action that HasWinClickHandler may intercept and OnWinSumClick replays.
    /// </summary>
    BetAction lastClick;

    /// <summary>
    /// While true, AeroOnSpinStopButton keeps the auto button disabled. It is cleared when all
    /// reels stop for the first time.
    /// </summary>
    bool isTutorial = false;

    public ParticleSystem ParticlesGetMoney;


    #endregion



    #region Locales

    string locale_win;
    #endregion

    #region HandleEvent

    /// <summary>
    /// One-shot handler set for some winning combinations and invoked when every reel has stopped;
    /// OnWinCard_01Sound clears it.
    /// </summary>
    EventHandler win1Checkbox;
    /// <summary>
    /// Number of the last winning combination, shared statically so other code can build names with
    /// GetCombinationName.
    /// </summary>
    internal static int combinationIndex = -1;
    /// <summary>
    /// Static notifications raised on bet step changes, spin start and full reel stop; subscribers
    /// receive null sender and args.
    /// </summary>
    internal static EventHandler onBetStepChanged;
    internal static EventHandler onSpinStarted;
    internal static EventHandler onSpinStopped;
    internal static EventHandler onCombinationSettled;
    /// <summary>
    /// True between Start and OnDestroy of the screen.
    /// </summary>
    internal static bool isSlotActive = false;

    #endregion

    #region Montyes

    /// <summary>
    /// Payout coefficient of comb_01 from the server; UpdateJackPotValue multiplies it by the bet.
    /// </summary>
    int coeffMoneyVariants = 0;

    /// <summary>
    /// Current jackpot amounts for gold (money1) and shrooms (money2), refreshed by each server
    /// reply.
    /// </summary>
    int money1 = 0;
    int money2 = 0;

    /// <summary>
    /// Target slot for each reel. The server "result" array overwrites them before any stop is
    /// requested; the constructor gives 1, 2 and 3.
    /// </summary>
    int slot1Value;
    int slot2Value;
    int slot3Value;

    /// <summary>
    /// Minimum bets per currency that add the jackpot to the display and set isGambling.
    /// </summary>
    int min_bet_money1;
    int min_bet_money2;


    /// <summary>
    /// Server flag "can_play_mini": after this win the gamble round starts instead of paying out
    /// directly.
    /// </summary>
    bool gabmling_can_play = false;

    // Выигрыш до гамблинга
    string lastWinComb_ = string.Empty;
    /// <summary>
    /// True when the reply had a winning combination (or was a tutorial win). HasWinClickHandler
    /// clears it at the start of a collect, which makes later clicks wait.
    /// </summary>
    bool isWin = false;

    #endregion

    #region win

    /// <summary>
    /// Set only when comb_01 wins and the bet met the jackpot minimum (isGambling). That path shows
    /// the jackpot dialog and suppresses balance-zero refreshes.
    /// </summary>
    bool hasWinGoldCard = false;
    /// <summary>
    /// True when the current bet is at or above the jackpot minimum for its currency; recomputed by
    /// UpdateJackPotValue.
    /// </summary>
    bool isGambling = false;
    /// <summary>
    /// Pending win amount, read from the winning combination's WinCombinationHandler.sum. Any value
    /// above zero makes HasWinClickHandler intercept clicks until it is reset to 0.
    /// </summary>
    int winSum = 0;
    /// <summary>
    /// Token bonus from "won_money4"; UpdateWin appends it to the win label when above zero.
    /// </summary>
    int winMoneySum_ = 0;

    #endregion

    #region setup

    /// <summary>
    /// Default slot targets; JoinToGoldServerResponse replaces them with the server result before
    /// any stop is requested.
    /// </summary>
    public SlotMashineHandler()
    {
        slot1Value = 1;
        slot2Value = 2;
        slot3Value = 3;

        lastWinComb_ = string.Empty;

    }

    /// <summary>
    /// Builds a two-digit padded name: index 7 gives "comb_07", 11 gives "comb_11", the initial -1
    /// gives "comb_-1".
    /// </summary>
    internal static string GetCombinationName()
    {
        return "comb_" + combinationIndex.ToString().PadLeft(2, '0');
    }

    /// <summary>
    /// Pairs "Arrow" with the current combination name for code that targets both objects.
    /// </summary>
    internal static string[] GetArrowAndCombinationNames()
    {
        return new string[] { "Arrow", GetCombinationName() };
    }

    #endregion

    #region StartStop
    /// <summary>
    /// The spin button stays disabled after setup. It is enabled only when OnJackpotInfoReceived
    /// calls UpdateNowMoneyState, so spins wait for the server's jackpot and coefficient data.
    /// </summary>
    protected override void Start()
    {
        // Balance change callbacks keep bet variants and control states current; OnDestroy removes
        // them.
        World.GetCharacter().AddGoldChangedHandler(new ProgressHandler(OnGoldChanged));
        World.GetCharacter().AddShroomsChangedHandler(new ProgressHandler(OnShroomsChanged));

        isSlotActive = true;

        base.Start();

        mainUser = World.Instance.Character;

        // Checks gold before ClickCheckBoxMoneyGold runs. That call also turns auto off and resets
        // the slider step to 0.
        checkBoxGold.SetChecked(true, false);

        // Обновим состояние денег
        UpdateNowMoneyState();

        // Обновим монетки/золотые
        ClickCheckBoxMoneyGold();

        // Серые стоп кнопки
        AeroOnFlashlightsAnchor(false);

        // спин-кнопка отключена при init
        AeroOnSpinStopButton(false);

        // setup jackpot coeffs
        RequestJackpotCoefficents();

        locale_win = Locale.GetText(1273);

        World.SetTransitionVisible(false);

        // Tutorial branch, taken only when the slot machine tutorial part is pending and not
        // cancelled. It records the current screen, and isTutorial keeps the auto button disabled
        // until the first full stop.
        if (World.ActiveAction.IsPartPending("FIRST_PART_SLOTMACHINE") && World.ActiveAction.IsFlagClear(TutorialFlags.TUTOR_CANCEL))
        {
            PlayerPrefs.SetInt("LastScreen", (int)ScreenHandler.currentScreen.ScreenID);
            isTutorial = true;

            // The tutorial step starts only for an inactive character that has both gold and
            // tokens to bet.
            if (!mainUser.IsActive() && mainUser.GetGoldCount() > 0 && mainUser.GetTokenCount() > 0)
            {
                AutoMode = false;
                World.StartTutorialStep(44u);
                SetEnableAutoMode(false);
            }

            // The shrooms toggle stays disabled in the tutorial when the player has no shrooms.
            checkBoxShrooms.collider.isTrigger = mainUser.GetShroomsCount() == 0;
        }
    }


    /// <summary>
    /// Enables or disables the auto-spin button and shows the disabled state by halving the RGB of
    /// its sprites (0.5, 0.5, 0.5); alpha is kept.
    /// </summary>
    void SetEnableAutoMode(bool _enable)
    {
        spinBtnAuto.SetEnable(_enable);

        UISprite[] sprites = spinBtnAuto.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            Color c = sprites[i].color;
            c.r = (_enable ? 1f : 0.5f);
            c.g = (_enable ? 1f : 0.5f);
            c.b = (_enable ? 1f : 0.5f);
            sprites[i].color = c;
        }
    }

    /// <summary>
    /// Recomputes all money-dependent UI in a fixed order. It enables spin, rebuilds the bet
    /// variants, then disables spin and auto when tokens or the chosen currency are at zero. The
    /// early enable is refused while any reel still spins.
    /// </summary>
    void UpdateNowMoneyState()
    {
        AeroOnSpinStopButton(true);
        FillMoneyVariantsMsg();

        // With zero tokens, auto stops, the "no tokens" label is shown and the win combination
        // table is hidden.
        if (mainUser.GetTokenCount() == 0)
        {
            AutoMode = false;
        }

        labelNoTokens.gameObject.active = mainUser.GetTokenCount() == 0;
        TransformTools.SetActiveRecursively(winCombinations.gameObject, mainUser.GetTokenCount() != 0);

        // у игрока закончились золотые, но он выбрал за них играть
        if (mainUser.GetGoldCount() == 0 && mType == BetCurrency.gold)
        {
            curentBetMoney = 0;
            AeroOnSpinStopButton(false);
            AutoMode = false;
        }

        // у игрока закончились шрумы, но он выбрал за них играть
        if (mainUser.GetShroomsCount() == 0 && mType == BetCurrency.shrooms)
        {
            curentBetMoney = 0;
            AeroOnSpinStopButton(false);
            AutoMode = false;
        }

        // The token label is refreshed even when spin ends up disabled.
        UpdateMoneyCount();

        if (mainUser.GetTokenCount() == 0)
        {
            AeroOnSpinStopButton(false);
        }

        // Runs last so that toggles for currencies with a positive balance become clickable again.
        OnMoneyUpdated();
    }

    #endregion

    #region loss aero

    // кнопка Spin
    private void ResetSlider()
    {
        // Moves the slider back to step 0 with no steps and disables the spin controls.
        moneySlider.SetValue(0f);
        moneySlider.currentStep = 0;
        moneySlider.NumberOfSteps = 0;

        AeroOnSpinStopButton(false);
    }

    /// <summary>
    /// Shared enable/disable for the spin area. Enabling is ignored while any reel spins. The code
    /// uses collider.isTrigger = true as the disabled state for the slider, the arrows and the
    /// currency toggles, and halves sprite brightness for the spin and auto buttons.
    /// </summary>
    void AeroOnSpinStopButton(bool _enable)
    {
        if (_enable)
        {
            if (spin1.isSpinning || spin2.isSpinning || spin3.isSpinning)
            {
                return;
            }
        }

        spinBtn.SetEnable(_enable);

        UISprite[] sprites = spinBtn.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            Color c = sprites[i].color;
            c.r = (_enable ? 1f : 0.5f);
            c.g = (_enable ? 1f : 0.5f);
            c.b = (_enable ? 1f : 0.5f);
            sprites[i].color = c;
        }

        // During the tutorial the auto button stays disabled even when spin is enabled.
        bool autoEn = isTutorial ? false : _enable;

        spinBtnAuto.SetEnable(autoEn);

        sprites = spinBtnAuto.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            Color c = sprites[i].color;
            c.r = (autoEn ? 1f : 0.5f);
            c.g = (autoEn ? 1f : 0.5f);
            c.b = (autoEn ? 1f : 0.5f);
            sprites[i].color = c;
        }

        if (_enable)
        {
            spinBtn.SetChecked(false, false);
        }


        // Bet controls use the inverse flag: disabled whenever spin is disabled, so the bet cannot
        // change mid-spin.
        moneySlider.thumb.collider.isTrigger = !_enable;
        moneySlider.collider.isTrigger = !_enable;

        moneyPrevBtn.collider.isTrigger = !_enable;
        moneyNextBtn.collider.isTrigger = !_enable;


        // Disabling blocks both currency toggles. Enabling unblocks only the toggles whose balance
        // is above zero.
        if (!_enable)
        {
            checkBoxGold.collider.isTrigger = !_enable;
            checkBoxShrooms.collider.isTrigger = !_enable;
        }
        else
        {
            checkBoxGold.collider.isTrigger = World.GetCharacter().GetGoldCount() == 0;
            checkBoxShrooms.collider.isTrigger = World.GetCharacter().GetShroomsCount() == 0;
        }


    }

    /// <summary>
    /// Unblocks a currency toggle only when its balance is positive; a zero balance leaves the
    /// toggle as it was.
    /// </summary>
    void OnMoneyUpdated()
    {
        if (mainUser.GetGoldCount() > 0)
        {
            checkBoxGold.collider.isTrigger = false;
        }

        if (mainUser.GetShroomsCount() > 0)
        {
            checkBoxShrooms.collider.isTrigger = false;
        }
    }

    // кнопки-фонарики 
    void AeroOnFlashlightsAnchor(bool _enable)
    {

        // Кнопки Фонарики
        stopBtn1.collider.isTrigger = !_enable;

        // Enabling also unchecks each stop button so it can be pressed again. Disabling greys the
        // normal sprite.
        if (_enable)
        {
            stopBtn1.SetChecked(false, false);
        }

        stopBtn1.normalSprite.color = _enable ? Color.white : Color.gray;

        stopBtn2.collider.isTrigger = !_enable;

        if (_enable)
        {
            stopBtn2.SetChecked(false, false);
        }

        stopBtn2.normalSprite.color = _enable ? Color.white : Color.gray;

        stopBtn3.collider.isTrigger = !_enable;

        if (_enable)
        {
            stopBtn3.SetChecked(false, false);
        }

        stopBtn3.normalSprite.color = _enable ? Color.white : Color.gray;
    }

    /// <summary>
    /// Blocks the three stop buttons without changing their checked state or colour.
    /// </summary>
    void AeroFlashlightsOFF()
    {
        stopBtn1.collider.isTrigger = true;
        stopBtn2.collider.isTrigger = true;
        stopBtn3.collider.isTrigger = true;
    }

    /// <summary>
    /// Off, on, off: the middle call unchecks the stop buttons, so they end up unchecked, grey and
    /// blocked.
    /// </summary>
    void ResetFlashlightsAnchor()
    {
        AeroOnFlashlightsAnchor(false);
        AeroOnFlashlightsAnchor(true);
        AeroOnFlashlightsAnchor(false);
    }
    #endregion

    #region Money handler

    /// <summary>
    /// Gold toggle handler. Auto is turned off before the win check, so a click that only collects
    /// a pending win still stops auto mode. The win check can defer the rest to OnWinSumClick.
    /// </summary>
    private void ClickCheckBoxMoneyGold()
    {
        // выкл автоспин
        AutoMode = false;
        lastClick = BetAction.toggleGold;

        if (HasWinClickHandler())
            return;

        World.PlayFx("bet", EFXflag.none);

        labelWin.UpdateLocale();

        mType = BetCurrency.gold;
        // Switching currency always restarts the bet at the first step.
        moneySlider.currentStep = 0;

        UpdateNowMoneyState();
    }

    private void ClickCheckBoxMoneyShroo()
    {
        // выкл автоспин
        AutoMode = false;
        lastClick = BetAction.toggleShroo;

        if (HasWinClickHandler())
            return;

        World.PlayFx("bet", EFXflag.none);


        labelWin.UpdateLocale();

        mType = BetCurrency.shrooms;
        moneySlider.currentStep = 0;

        UpdateNowMoneyState();
    }

    /// <summary>
    /// Rebuilds both variant lists and fits the slider to the active currency; used after a win
    /// without a gamble round. With fewer than two variants the slider locks to one step.
    /// </summary>
    private void FillMoneyVariants()
    {

        FillMoneyVariants(ref money1Variants, mainUser.GetGoldCount());
        FillMoneyVariants(ref money2Variants, mainUser.GetShroomsCount());

        int curStep = moneySlider.currentStep;
        moneySlider.NumberOfSteps = mType == BetCurrency.gold ? money1Variants.Count : money2Variants.Count;

        // если у игрока 0 или 1 монет, дадим возможность выбрать только одну ставку
        if (moneySlider.NumberOfSteps <= 1)
        {
            // Bet is 0 with no variants and 1 with a single variant, because a balance of 1 or 2
            // gives the list [1].
            curentBetMoney = moneySlider.NumberOfSteps == 0 ? 0 : 1;
            moneySlider.NumberOfSteps = 1;
            moneySlider.SetCurrentStep(0);

            moneySlider.collider.isTrigger = true;
            moneySlider.thumb.collider.isTrigger = true;
        }
        else
        {
            moneySlider.SetCurrentStep(Mathf.Clamp(curStep, 0, moneySlider.NumberOfSteps));

            moneySlider.collider.isTrigger = false;
            moneySlider.thumb.collider.isTrigger = false;
        }
    }

    /// <summary>
    /// Same rebuild as FillMoneyVariants, but it sets the step through SetCurrentStepMsg and then
    /// refreshes the bet label and broadcast. UpdateNowMoneyState calls this version.
    /// </summary>
    private void FillMoneyVariantsMsg()
    {
        
        FillMoneyVariants(ref money1Variants, mainUser.GetGoldCount());
        FillMoneyVariants(ref money2Variants, mainUser.GetShroomsCount());
        int curStep = moneySlider.currentStep;
        moneySlider.NumberOfSteps = mType == BetCurrency.gold ? money1Variants.Count : money2Variants.Count;

        // если у игрока 0 или 1 монет, дадим возможность выбрать только одну ставку
        if (moneySlider.NumberOfSteps <= 1)
        {
            curentBetMoney = moneySlider.NumberOfSteps == 0 ? 0 : 1;
            moneySlider.NumberOfSteps = 1;
            // The slider is locked at one step and its colliders are blocked so the bet cannot be
            // dragged.
            moneySlider.SetCurrentStepMsg(0);

            moneySlider.collider.isTrigger = true;
            moneySlider.thumb.collider.isTrigger = true;
        }
        else
        {

            moneySlider.SetCurrentStepMsg(Mathf.Clamp(curStep, 0, moneySlider.NumberOfSteps));

            moneySlider.collider.isTrigger = false;
            moneySlider.thumb.collider.isTrigger = false;
        }


        // Refreshes the bet label and broadcasts the bet, including the forced 0 or 1.
        UpdateBetMoney();
    }

    /// <summary>
    /// Rebuild used when a currency balance goes from zero to positive. It also runs the full
    /// UpdateNowMoneyState so spin and toggles come back.
    /// </summary>
    private void FillMoneyVariantsForce()
    {
        
        FillMoneyVariants(ref money1Variants, mainUser.GetGoldCount());
        FillMoneyVariants(ref money2Variants, mainUser.GetShroomsCount());

        int curStep = moneySlider.currentStep;
        moneySlider.NumberOfSteps = mType == BetCurrency.gold ? money1Variants.Count : money2Variants.Count;

        // если у игрока 0 или 1 монет, дадим возможность выбрать только одну ставку
        if (moneySlider.NumberOfSteps <= 1)
        {
            curentBetMoney = moneySlider.NumberOfSteps == 0 ? 0 : 1;
            moneySlider.NumberOfSteps = 1;
            moneySlider.SetCurrentStep(0);

            moneySlider.collider.isTrigger = true;
            moneySlider.thumb.collider.isTrigger = true;
        }
        else
        {

            moneySlider.SetCurrentStep(Mathf.Clamp(curStep, 0, moneySlider.NumberOfSteps));

            moneySlider.collider.isTrigger = false;
            moneySlider.thumb.collider.isTrigger = false;
        }


        UpdateBetMoney();
        UpdateNowMoneyState();
    }

    // кнопка "<"
    private void ClickPrev()
    {
        // Left arrow: moves the bet one step down. A pending win is collected first, and the click
        // is replayed afterwards.
        AutoMode = false;
        lastClick = BetAction.prevButton;

        if (HasWinClickHandler())
            return;

        World.PlayFx("bet", EFXflag.none);

        labelWin.UpdateLocale();

        // Blocked slider colliders mean the bet is locked (single variant or spin disabled), so
        // the step is not changed.
        if (moneySlider.collider.isTrigger)
            return;

        // Changes the step directly and then runs OnSliderChange by hand so the bet amount follows
        // the new step.
        --moneySlider.currentStep;



        OnSliderChange(moneySlider);

        if (onBetStepChanged != null)
        {
            onBetStepChanged(null, null);
        }
    }

    // кнопка ">"
    private void ClickNext()
    {
        // Right arrow: mirror of ClickPrev, one step up.
        AutoMode = false;
        lastClick = BetAction.nextButton;

        if (HasWinClickHandler())
            return;
        World.PlayFx("bet", EFXflag.none);

        labelWin.UpdateLocale();

        if (moneySlider.collider.isTrigger)
            return;

        ++moneySlider.currentStep;


        OnSliderChange(moneySlider);

        if (onBetStepChanged != null)
        {
            onBetStepChanged(null, null);
        }
    }

    // слайдер
    private void OnSliderChangeEnd(UISlider sender)
    {
        // End of a slider drag. A hand-made drag turns auto off, and the flag is reset so it
        // counts once. Then listeners are notified and the bet is recalculated.
        if (sender.handMadeClick)
        {
            AutoMode = false;
            sender.handMadeClick = false;
        }
        if (onBetStepChanged != null)
        {
            onBetStepChanged(null, null);
        }

        World.PlayFx("bet", EFXflag.none);
        OnSliderChange(sender);
    }

    // слайдер
    private void OnSliderChange(UISlider sender)
    {
        // Recomputes the bet from the step. The lastClick is recorded before the win check so a
        // collect can replay the slider change. The bet is left unchanged when the step is past
        // the variant list.
        if (sender.handMadeClick)
        {
            AutoMode = false;
            sender.handMadeClick = false;
        }
        lastClick = BetAction.slider;

        if (HasWinClickHandler())
            return;

        labelWin.UpdateLocale();

        if (mType == BetCurrency.gold)
        {
            if (money1Variants.Count > sender.currentStep)
                curentBetMoney = money1Variants[sender.currentStep];
        }

        if (mType == BetCurrency.shrooms)
        {
            if (money2Variants.Count > sender.currentStep)
                curentBetMoney = money2Variants[sender.currentStep];
        }

        UpdateBetMoney();
        UpdateJackPotValue();
    }

    /// <summary>
    /// Builds the bet label with a currency colour, the amount and an icon tag, then sends "SetBet"
    /// with the amount to every component under this object.
    /// </summary>
    private void UpdateBetMoney()
    {
        labelBet.text = Locale.GetText(1272) + " " + (mType == BetCurrency.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms)) + World.GetText(curentBetMoney) + "[-]" + (mType == BetCurrency.gold ? " [i:i_gold]" : " [i:i_shroo]");

        // Receivers of the "SetBet" message sit in this object's hierarchy.
        gameObject.BroadcastMessage("SetBet", curentBetMoney);
    }

    private void UpdateMoneyCount()
    {
        labelTokens.text = "[i:i_token] " + mainUser.GetTokenCount().ToString();
    }

    /// <summary>
    /// Shows the potential top payout as coeffMoneyVariants times the bet, with the jackpot
    /// appended once the bet reaches the currency minimum. Example: coefficient 100, bet 5 and min
    /// 5 with jackpot 2000 gives "500 + 2000". The same test sets isGambling.
    /// </summary>
    private void UpdateJackPotValue()
    {
        string jpmoney1 = String.Empty;
        isGambling = false;

        // At most one of the two branches applies because mType holds a single currency.
        if (mType == BetCurrency.gold && curentBetMoney >= min_bet_money1)
        {
            jpmoney1 = " + " + money1;
            isGambling = true;
        }
        if (mType == BetCurrency.shrooms && curentBetMoney >= min_bet_money2)
        {
            jpmoney1 = " + " + money2;
            isGambling = true;
        }

        // The "[-]" closes the colour tag that sits inside the jackpot string.
        labelJackpot.text = (coeffMoneyVariants * curentBetMoney).ToString() + jpmoney1 + "[-]" + (mType == BetCurrency.gold ? "[i:i_gold]" : "[i:i_shroo]");
    }

    /// <summary>
    /// Asks the server for jackpot amounts and combination coefficients; OnJackpotInfoReceived
    /// handles the reply.
    /// </summary>
    private void RequestJackpotCoefficents()
    {
        Packet pSend = new SlotMachineIndexPacket();
        ServerHandler.QueuePacket(pSend, new EventHandler(OnJackpotInfoReceived));
    }

    /// <summary>
    /// Builds bet sizes 1..5 times powers of ten, capped at half the balance. The last entry is
    /// replaced by half the balance once it would reach or pass it. Balance 37 (half 18) gives
    /// 1,2,3,4,5,10,18. Balance 20 gives 1,2,3,4,5,10. Balance 0 gives an empty list, and 1 gives
    /// [1].
    /// </summary>
    private void FillMoneyVariants(ref List<int> lst, int moneyCount)
    {
        lst = new List<int>();

        // Нет токенов
        if (moneyCount == 0)
            return;


        // Всего 1 токен - минималка
        if (moneyCount == 1)
        {
            lst.Add(1);
            return;
        }

        // The loop always ends because d grows by ten each round until a*d reaches half the
        // balance.
        int n = 0;
        int d = 1;
        bool _break = false;
        while (_break == false)
        {
            for (int a = 1; a < 6; ++a)
            {
                lst.Add(a * d);

                // Integer division: for a balance of 3, half is 1, so the list is [1].
                if (a * d > moneyCount / 2)
                {
                    lst[lst.Count - 1] = moneyCount / 2;
                    return;
                }

                if (a * d == moneyCount / 2)
                {
                    lst[lst.Count - 1] = moneyCount / 2;
                    return;
                }
                ++n;
            }

            // After 1..5 the next round uses 10..50, then 100..500, and so on.
            d *= 10;
        }
    }

    #endregion

    #region SpinClickHandler

    /// <summary>
    /// Gate run before any bet or spin action. It returns true when the action must wait. With a
    /// win shown (isWin), the first call starts the collect: it ends the gamble round, disables
    /// spin and sends SlotMachineFinishPacket. While that request is pending (winSum &gt; 0 but
    /// isWin cleared), every click is swallowed.
    /// </summary>
    bool HasWinClickHandler()
    {
        // A collect is already in flight; OnWinSumClick sets winSum to 0 once it is confirmed.
        if (winSum > 0 && !isWin)
            return true;


        // Clearing isWin here is what turns later clicks into the waiting case above.
        if (winSum > 0 && isWin)
        {
            // Для окна с выигрышем
            isWin = false;

            if (gabmling_can_play)
            {
                gabmling_can_play = false;
                gamblingHandler.ResetGambling();
                gamblingHandler.DestroyDoubleSound();
            }

            AeroOnSpinStopButton(false);

            Packet pSend = new SlotMachineFinishPacket();
            ServerHandler.QueuePacket(pSend, new EventHandler(OnWinSumClick));
            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-null sender means a user click, which ends auto mode. The replay from OnWinSumClick
    /// passes null, so auto mode survives a collect.
    /// </summary>
    void SpinClick(object sender)
    {
        if (sender != null)
        {
            AutoMode = false;
        }

        if (onSpinStarted != null)
        {
            onSpinStarted(null, null);
        }

        lastClick = BetAction.spin;

        if (HasWinClickHandler())
            return;

        SpinProcess();
    }

    /// <summary>
    /// Auto checkbox: checking it enables auto and spins at once, subject to the same win gate.
    /// Unchecking only turns auto off.
    /// </summary>
    void SpinAutoClick(bool isChecked)
    {

        if (isChecked)
        {
            AutoMode = true;


            if (onSpinStarted != null)
            {
                onSpinStarted(null, null);
            }

            lastClick = BetAction.spin;

            if (HasWinClickHandler())
                return;

            SpinProcess();

        }
        else
        {
            AutoMode = false;
        }

    }

    /// <summary>
    /// TweenValue finish callback scheduled by PlanHandle; it starts the next spin only if auto
    /// mode is still on.
    /// </summary>
    void OnSlotsStopAuto()
    {
        if (AutoMode)
        {
            SpinAutoClick(true);
        }
    }

    /// <summary>
    /// Checks that a spin is affordable: tokens above zero and a positive balance in the selected
    /// currency. All checks run, so each one that fails also turns off auto and, for currencies,
    /// zeroes the bet and disables spin.
    /// </summary>
    bool MoneyHandler()
    {
        bool _isOk = true;

        if (mainUser.GetTokenCount() == 0)
        {
            AutoMode = false;
            _isOk = false;
        }

        // у игрока закончились золотые, но он выбрал за них играть
        if (mainUser.GetGoldCount() == 0 && mType == BetCurrency.gold)
        {
            curentBetMoney = 0;
            AeroOnSpinStopButton(false);
            AutoMode = false;
            _isOk = false;
        }

        // у игрока закончились шрумы, но он выбрал за них играть
        if (mainUser.GetShroomsCount() == 0 && mType == BetCurrency.shrooms)
        {
            curentBetMoney = 0;
            AeroOnSpinStopButton(false);
            AutoMode = false;
            _isOk = false;
        }

        return _isOk;
    }

    /// <summary>
    /// Starts a spin. It clears the win display, resets the stop buttons and disables spin, then
    /// either sends the real bet or, for an active character, feeds a scripted reply into the same
    /// handler.
    /// </summary>
    private void SpinProcess()
    {

        // This flag is set at spin start. It is cleared again when the round ends: a losing stop,
        // a confirmed collect, a lost gamble or closing the jackpot dialog.
        World.IsOfflineMode = true;
        labelWin.text = string.Empty;
        gameObject.BroadcastMessage("ResetWinCombination");

        ResetFlashlightsAnchor();
        AeroOnSpinStopButton(false);

        if (!MoneyHandler())
        {

            UpdateNowMoneyState();
            return;
        }

        // Inactive character: real bet. Only the selected currency carries the bet; the other is
        // sent as 0.
        if (!World.GetCharacter().IsActive())
        {
            int money1 = mType == BetCurrency.gold ? curentBetMoney : 0;
            int money2 = mType == BetCurrency.shrooms ? curentBetMoney : 0;

            // A zero bet returns before the reels start.
            if (money1 == 0 && money2 == 0)
                return;


            spin1.Play();
            spin2.Play();
            spin3.Play();


            // Отправка на сервер показание барабанов и следующей ставки
            Packet pSend = new StartSlotMachinePacket(money1, money2);
            // The reels are already spinning; the server reply decides where they stop.
            ServerHandler.QueuePacket(pSend, new EventHandler(JoinToGoldServerResponse));

            if (money2 > 0)
            {
                GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "SlotMashine", money2);
            }

        }
        else
        {
            // Запуск синхронизации крутки барабанов

            spin1.Play();
            // Active character: the reels spin, then a locally built reply is handled with a fixed
            // result, a tutorial win flag and comb_11. No request is sent.
            spin2.Play();
            spin3.Play();

            Dictionary<string, object> tutorAnswer = new Dictionary<string, object>();
            ArrayList data = new ArrayList() { 8, 4, 4 };

            tutorAnswer.Add("result", data);
            tutorAnswer.Add("tutorial_win", 1);
            tutorAnswer.Add("combination", "comb_11");

            JoinToGoldServerResponse(tutorAnswer, null);
        }


    }

    /// <summary>
    /// Runs when the server confirms a collect. It zeroes winSum and re-enables spin, then replays
    /// the click that started the collect. That click now passes the win gate. Example: after a
    /// win, "&gt;" collects first and then moves the bet step.
    /// </summary>
    void OnWinSumClick(object sender, EventArgs e)
    {
        // Unity's overloaded == also matches a destroyed object, so a reply that arrives after the
        // screen closed is dropped.
        if (this == null)
            return;


        gameObject.BroadcastMessage("ResetWinCombination");
        World.PlayFx("cash", EFXflag.none);
        winSum = 0;
        AeroOnSpinStopButton(true);
        switch (lastClick)
        {
            case BetAction.nextButton: ClickNext(); World.IsOfflineMode = false; break;
            case BetAction.prevButton: ClickPrev(); World.IsOfflineMode = false; break;
            case BetAction.slider: OnSliderChange(moneySlider); World.IsOfflineMode = false; break;
            // The spin replay returns early: SpinProcess handles money state and the flag itself,
            // and running UpdateNowMoneyState here would re-enable spin mid-spin.
            case BetAction.spin: SpinClick(null); labelWin.text = string.Empty; return;
            case BetAction.toggleGold: ClickCheckBoxMoneyGold(); World.IsOfflineMode = false; break;
            case BetAction.toggleShroo: ClickCheckBoxMoneyShroo(); World.IsOfflineMode = false; break;
        }

        UpdateNowMoneyState();
        labelWin.text = string.Empty;
    }

    /// <summary>
    /// Manual stop for reel 1, passing 3 as the second argument; OnFirstStop checks whether all
    /// reels are now still. The button blocks itself after one press.
    /// </summary>
    void Stop1Click()
    {
        if (spin1.isSpinning)
            spin1.StopOnSlot(slot1Value, 3, new GUIJalrizo.ElementBase.ClickEventDelegate(OnFirstStop));

        World.PlayFx("stopreel1");
        stopBtn1.collider.isTrigger = true;
    }
    void Stop2Click()
    {
        if (spin2.isSpinning)
            spin2.StopOnSlot(slot2Value, 3, new GUIJalrizo.ElementBase.ClickEventDelegate(OnFirstStop));

        World.PlayFx("stopreel2");
        stopBtn2.collider.isTrigger = true;
    }
    void Stop3Click()
    {
        if (spin3.isSpinning)
            spin3.StopOnSlot(slot3Value, 3, new GUIJalrizo.ElementBase.ClickEventDelegate(OnFirstStop));

        World.PlayFx("stopreel3");
        stopBtn3.collider.isTrigger = true;
    }
    #endregion

    #region serverhandles

    /// <summary>
    /// Stores jackpot amounts, minimum bets and coefficients from the server. It pushes each
    /// coefficient into the matching comb_01..comb_11 scene object, then refreshes the jackpot
    /// label and money state, which enables spin for the first time.
    /// </summary>
    internal void OnJackpotInfoReceived(object sender, EventArgs e)
    {
        if (this == null)
            return;

        if (sender == null)
        {
            return;
        }
        // Keys missing from the reply keep their previous values.
        Dictionary<string, object> _res = (Dictionary<string, object>)sender;
        if (_res.ContainsKey("jackpot"))
        {
            Dictionary<string, object> _res2 = (Dictionary<string, object>)_res["jackpot"];

            if (_res2.ContainsKey("money1"))
            {
                money1 = (int)_res2["money1"];
            }
            if (_res2.ContainsKey("money2"))
            {
                money2 = (int)_res2["money2"];
            }

            if (_res2.ContainsKey("min_bet_money1"))
            {
                min_bet_money1 = (int)_res2["min_bet_money1"];
            }
            if (_res2.ContainsKey("min_bet_money2"))
            {
                min_bet_money2 = (int)_res2["min_bet_money2"];
            }
        }



        if (_res.ContainsKey("combinations"))
        {
            Dictionary<string, object> combs = (Dictionary<string, object>)_res["combinations"];
            if (combs != null)
            {

                // Only objects named comb_01 to comb_11 are looked up; entries for other names are
                // ignored.
                for (int i = 1; i <= 11; ++i)
                {
                    string combName = "comb_" + i.ToString().PadLeft(2, '0');

                    GameObject comb = GameObject.Find(combName);

                    if (comb != null)
                    {
                        if (combs.ContainsKey(combName))
                        {
                            // Setup num
                            WinCombinationHandler c = comb.GetComponent<WinCombinationHandler>();
                            if (c != null)
                            {
                                c.SetCoeff((int)combs[combName]);
                            }

                            // comb_01's coefficient is also kept for the jackpot label formula.
                            if (combName == "comb_01")
                            {
                                coeffMoneyVariants = (int)combs["comb_01"];
                            }
                        }
                    }
                }
            }
        }

        UpdateJackPotValue();
        UpdateNowMoneyState();
    }

    /// <summary>
    /// Maps a winning combination to a gamble music choice. It is built lazily once and shared by
    /// all instances.
    /// </summary>
    static Dictionary<string, int> s_gamblingMusicByWinComb;

    /// <summary>
    /// Handles the spin reply. It resets the win state and reads the reel targets, jackpot data,
    /// gamble permission, winning combination and token bonus. Then it schedules all three reels to
    /// stop, which leads to OnFirstStop.
    /// </summary>
    void JoinToGoldServerResponse(object sender, EventArgs e)
    {
        if (this == null)
            return;

        // No reply: the internet error is shown and the screen is left.
        if (sender == null)
        {
            ServerHandler.ShowInternetError(false);
            World.GoBackScreen();
            return;
        }

        if (!(sender is Dictionary<string, object>))
        {
            return;
        }

        Dictionary<string, object> res = (Dictionary<string, object>)sender;

        isWin = false;
        lastWinComb_ = string.Empty;

        gabmling_can_play = false;
        winMoneySum_ = 0;

        // The scripted tutorial reply marks a win even before its combination string is read.
        if (World.GetCharacter().IsActive() && res.ContainsKey("tutorial_win"))
        {
            isWin = true;
        }

        if (res.ContainsKey("result"))
        {
            ArrayList items = (ArrayList)res["result"];
            slot1Value = (int)items[0];
            slot2Value = (int)items[1];
            slot3Value = (int)items[2];
        }

        if (res.ContainsKey("jackpot"))
        {
            Dictionary<string, object> _res2 = (Dictionary<string, object>)res["jackpot"];
            if (_res2.ContainsKey("money1"))
            {
                money1 = (int)_res2["money1"];
            }
            if (_res2.ContainsKey("money2"))
            {
                money2 = (int)_res2["money2"];
            }
            if (_res2.ContainsKey("min_bet_money1"))
            {
                min_bet_money1 = (int)_res2["min_bet_money1"];
            }
            if (_res2.ContainsKey("min_bet_money2"))
            {
                min_bet_money2 = (int)_res2["min_bet_money2"];
            }

            UpdateJackPotValue();
        }

        if (res.ContainsKey("can_play_mini"))
        {
            gabmling_can_play = (bool)res["can_play_mini"];
        }

        // A win needs a string "combination". winSum comes from that scene object's sum, so the
        // win is 0 when the object is not found.
        if (res.ContainsKey("combination") && res["combination"].GetType() == typeof(string))
        {
            isWin = true;
            lastWinComb_ = (string)res["combination"];
            // The jackpot dialog path applies only to comb_01 with the bet at or above the jackpot
            // minimum.
            hasWinGoldCard = lastWinComb_ == "comb_01" ? isGambling : false;

            // Example: "comb_07" gives 7, and any combination from comb_02 to comb_09 installs the
            // one-shot win handler.
            combinationIndex = GetCombNumber(lastWinComb_);

            if (combinationIndex <= 9 && lastWinComb_ != "comb_01")
            {
                win1Checkbox = new EventHandler(OnWinCard_01Sound);
            }

            GameObject comb = GameObject.Find(lastWinComb_);
            if (comb != null)
            {
                WinCombinationHandler c = comb.GetComponent<WinCombinationHandler>();
                if (c != null)
                {
                    winSum = c.sum;
                }
            }
        }

        // Picks the gamble music: comb_02 uses "10_3mushes", and all other combinations use
        // "double_sound".
        if (gabmling_can_play)
        {
            string winCombinationName = lastWinComb_;
            if (winCombinationName != null)
            {
                if (s_gamblingMusicByWinComb == null)
                {
                    s_gamblingMusicByWinComb = new Dictionary<string, int>(2)
                    {
                        { "comb_01", 0},
                        { "comb_02", 1}
                    };
                }
                int index;
                if (s_gamblingMusicByWinComb.TryGetValue(winCombinationName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            gamblingHandler.curentgambligMusic = "double_sound";
                            break;
                        case 1:
                            gamblingHandler.curentgambligMusic = "10_3mushes";
                            break;
                    }
                }
                else
                {
                    gamblingHandler.curentgambligMusic = "double_sound";
                }
            }
            else
            {
                gamblingHandler.curentgambligMusic = "double_sound";
            }
        }

        if (res.ContainsKey("won_money4"))
        {
            winMoneySum_ = (int)res["won_money4"];
        }

        // Each reel gets a larger second argument than the one before (6, 12, 18); every stop
        // calls OnFirstStop.
        spin1.StopOnSlot(slot1Value, 6, new ClickEventDelegate(OnFirstStop));
        spin2.StopOnSlot(slot2Value, 12, new ClickEventDelegate(OnFirstStop));
        spin3.StopOnSlot(slot3Value, 18, new ClickEventDelegate(OnFirstStop));

        // Stop buttons are enabled only now, after the reel targets are known.
        AeroOnFlashlightsAnchor(true);
    }

    /// <summary>
    /// Callback for each reel's stop; plays the stop sound, then checks the common stop logic.
    /// </summary>
    void OnFirstStop(object sender, EventArgs e)
    {
        World.PlayFx("stopreel_self");

        OnFirstStop();
    }

    /// <summary>
    /// Runs its logic only once the last reel has stopped, because earlier calls return while any
    /// reel spins. It fires the one-shot handler and the stop event, and schedules the next auto
    /// spin. Then it shows either a loss, a gamble round, a plain win or the jackpot dialog.
    /// </summary>
    void OnFirstStop()
    {
        if (spin1.isSpinning || spin2.isSpinning || spin3.isSpinning)
            return;

        // The first full stop ends the tutorial lock on the auto button; the one-shot handler runs
        // at most once because it clears itself.
        isTutorial = false;

        // Если был обработчик - вызываем
        if (win1Checkbox != null)
            win1Checkbox(null, null);

        // The base auto timer is scheduled here; the win branches schedule again with their own
        // delays.
        if (onSpinStopped != null)
        {
            onSpinStopped(null, null);
        }

        // Плантирование на время прокрутки
        PlanHandle(autoModeTime);

        // Loss: stop buttons reset, spin back on, balances refreshed and the flag cleared.
        if (!isWin)
        {

            ResetFlashlightsAnchor();
            AeroOnSpinStopButton(true);
            UpdateNowMoneyState();
            labelWin.UpdateLocale();
            World.IsOfflineMode = false;
            return;
        }

        if (isWin)
        {
            // Нужно подствить выигрышную комбинацию
            gameObject.BroadcastMessage("SetWinCombination", lastWinComb_);

            // Вывод выигрыша
            UpdateWin();

            // Gamble round: spin stays enabled so the next click collects the win through
            // HasWinClickHandler.
            if (gabmling_can_play)
            {
                PlanHandle(autoModeTimeGambling);
                AeroOnSpinStopButton(true);
                GamblingProccess();
            }
            else
            {
                // Plain win without a gamble round: bet variants are rebuilt for the new balance.
                PlanHandle(autoModeTimeWin);
                gamblingHandler.ResetGambling();

                // Пересчет ставок
                FillMoneyVariants();

                // No jackpot: the player can spin again at once.
                if (!hasWinGoldCard)
                {
                    World.IsOfflineMode = false;
                    AeroOnSpinStopButton(true);
                }
                else
                {
                    // Jackpot: auto stops and a dialog shows the win plus the jackpot. Closing the
                    // dialog leaves the screen.
                    AutoMode = false;

                    string text = Locale.GetText(1291);
                    // "&value" becomes the winSum, a plus sign and the current jackpot of the
                    // selected currency, for example "40+2000" inside the colour tag.
                    text = text.Replace("&value", ColorManager.GetColorHTML((mType == BetCurrency.gold ? EColor.gold : EColor.shrooms)) + winSum + "+" + (mType == BetCurrency.gold ? money1 : money2) + "[-]");
                    if (mType == BetCurrency.gold)
                    {
                        text = text.Replace("[i:i_shroo]", "[i:i_gold]");
                    }

                    DialogManager.ShowDialogWindowNGUI(
                        new WrapWndParams()
                        {
                            NoticeId = mType == BetCurrency.gold ? "ib_jackpot_gold" : "ib_jackpot",
                            Caption = Locale.GetText(1292),
                            text = text,
                            sound = EDialogSound.ui_uspeh,
                            WindowId = 654,
                            Style = new ButtonResultHandler(OnClickWinSumWindow)
                        }
                    );


                    World.PlayFxCicle("11_3artifacts");
                }
            }
        }
    }

    /// <summary>
    /// Schedules OnSlotsStopAuto after the given time through a 0-to-1 TweenValue on this object.
    /// It does nothing outside auto mode, and the AutoMode setter removes the tween when auto
    /// stops.
    /// </summary>
    void PlanHandle(float time)
    {
        if (!AutoMode)
            return;

        TweenValue tw = TweenValue.Begin(gameObject, time, 1f);
        tw.from = 0f;
        tw.eventReceiver = gameObject;
        tw.callWhenFinished = "OnSlotsStopAuto";
    }

    /// <summary>
    /// Closing the jackpot dialog leaves the screen and clears the flag; returning true reports the
    /// button as handled.
    /// </summary>
    bool OnClickWinSumWindow(object sender, EButton btn)
    {
        World.GoBackScreen();
        World.IsOfflineMode = false;
        return true;
    }

    /// <summary>
    /// Writes the win label for a given amount in the selected currency's colour and icon.
    /// </summary>
    void OnSetValueWinSum(int val)
    {
        labelWin.text = locale_win + " " + (mType == BetCurrency.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms)) + val.ToString() + "[-] " + (mType == BetCurrency.gold ? "[i:i_gold]" : "[i:i_shroo]");
    }

    /// <summary>
    /// Hands control to the gamble handler, which reports back through WinGambling, LooseGambling
    /// or EndGamblingByTimer.
    /// </summary>
    void GamblingProccess()
    {
        gamblingHandler.StartGambling();
    }

    /// <summary>
    /// Timeout of the gamble round: it collects the current winSum through HasWinClickHandler.
    /// </summary>
    internal void EndGamblingByTimer()
    {
        if (World.UseDebugLog)
            Debug.LogWarning("EndGamblingByTimer");

        AeroOnSpinStopButton(false);
        // Replaying the currency toggle after the collect resets the bet slider to its first step.
        lastClick = (mType == BetCurrency.gold) ? BetAction.toggleGold : BetAction.toggleShroo;
        HasWinClickHandler();
        gamblingHandler.ResetGambling();
        gamblingHandler.DisableButtons();
        gamblingHandler.DestroyDoubleSound();
    }

    /// <summary>
    /// Shows the current bet amount in the win label.
    /// </summary>
    private void InitWin()
    {
        OnSetValueWinSum(curentBetMoney);
    }

    /// <summary>
    /// Restores the win label text and clears the highlighted combination.
    /// </summary>
    private void ResetWin()
    {
        labelWin.UpdateLocale();
        gameObject.BroadcastMessage("ResetWinCombination");
    }

    #endregion

    #region gambling

    /// <summary>
    /// Won gamble: the pending win doubles (40 becomes 80) and a new gamble round starts; the label
    /// shows the new sum.
    /// </summary>
    internal void WinGambling()
    {
        gamblingHandler.ResetGambling();

        gamblingHandler.StartGambling();

        // Doubling only the client copy changes what is displayed, since the collect itself sends
        // only SlotMachineFinishPacket.
        winSum *= 2;
        UpdateWin();

        if (World.ActiveAction.IsPartPending("GAMBLING") && World.ActiveAction.IsFlagClear(TutorialFlags.TUTOR_CANCEL) && !World.ActiveAction.IsPartPending("GAMBLING_CLICK"))
        {
            AutoMode = false;
            World.StartTutorialStep(50u);
        }
    }

    /// <summary>
    /// Lost gamble: the gamble UI is shut down and winSum is set to 0. HasWinClickHandler then lets
    /// the next click through without a collect, and spin is enabled at once.
    /// </summary>
    internal void LooseGambling()
    {
        gamblingHandler.ResetGambling();
        gamblingHandler.DisableButtons();

        gamblingHandler.DestroyDoubleSound();

        gameObject.BroadcastMessage("ResetWinCombination");

        winSum = 0;
        UpdateWin();

        ResetFlashlightsAnchor();
        AeroOnSpinStopButton(true);

        UpdateNowMoneyState();

        if (World.ActiveAction.IsPartPending("GAMBLING") && World.ActiveAction.IsFlagClear(TutorialFlags.TUTOR_CANCEL) && !World.ActiveAction.IsPartPending("GAMBLING_CLICK"))
        {
            AutoMode = false;
            World.StartTutorialStep(51u);
        }
        World.IsOfflineMode = false;
    }

    /// <summary>
    /// Win label with the amount in the currency colour, followed by a token bonus part when
    /// won_money4 was above zero.
    /// </summary>
    private void UpdateWin()
    {
        string winMoneyString = string.Empty;

        // Выдача выигрыша
        if (winMoneySum_ > 0)
        {
            // The trailing spaces are part of the label text.
            winMoneyString = " + [i:i_token] " + ColorManager.GetColorHTML(EColor.gold) + winMoneySum_.ToString() + "      ";
        }

        labelWin.text = locale_win + " " + (mType == BetCurrency.gold ? ColorManager.GetColorHTML(EColor.gold) : ColorManager.GetColorHTML(EColor.shrooms)) + winSum.ToString() + "[-] " + (mType == BetCurrency.gold ? "[i:i_gold]" : "[i:i_shroo]") + winMoneyString;

    }

    #endregion

    #region other


    /// <summary>
    /// Teardown runs only while the world and character still exist. It unregisters the balance
    /// callbacks and removes the looping jackpot effect.
    /// </summary>
    void OnDestroy()
    {
        if (World.Instance != null && World.GetCharacter() != null)
        {
            World.GetCharacter().RemoveGoldChangedHandler(new ProgressHandler(OnGoldChanged));
            World.GetCharacter().RemoveShroomsChangedHandler(new ProgressHandler(OnShroomsChanged));

            isSlotActive = false;

            GameObject flFx = GameObject.Find("FX: 11_3artifacts");
            if (flFx != null)
            {
                Destroy(flFx);
            }

            // A finish packet goes out unless a collect is already pending: HasWinClickHandler
            // sends one for a shown win, and this branch sends one when nothing is pending.
            if (!HasWinClickHandler())
            {
                Packet pSend = new SlotMachineFinishPacket();
                ServerHandler.QueuePacket(pSend);
            }

            World.IsOfflineMode = false;
        }
    }

    /// <summary>
    /// Gold balance callback, used only when gold is the selected currency. Going from 0 to
    /// positive rebuilds everything; dropping to exactly 0 refreshes the state unless a gamble or
    /// jackpot is pending.
    /// </summary>
    private void OnGoldChanged(int _old, int _delta)
    {
        if (mType == BetCurrency.gold && _old == 0 && _delta > 0)
        {
            FillMoneyVariantsForce();
        }

        if (mType == BetCurrency.gold && _old + _delta == 0)
        {
            // During a gamble or jackpot win the zero-balance refresh is skipped so the win
            // controls stay as they are.
            if (gabmling_can_play || hasWinGoldCard)
                return;

            UpdateNowMoneyState();
        }
    }

    /// <summary>
    /// Shrooms twin of OnGoldChanged, active only while shrooms are selected.
    /// </summary>
    private void OnShroomsChanged(int _old, int _delta)
    {
        if (mType == BetCurrency.shrooms && _old == 0 && _delta > 0)
        {
            FillMoneyVariantsForce();
        }

        if (mType == BetCurrency.shrooms && _old + _delta == 0)
        {
            if (gabmling_can_play || hasWinGoldCard)
                return;

            UpdateNowMoneyState();
        }
    }

    /// <summary>
    /// Takes the number after "comb_". int.TryParse writes 0 when the rest is not a number, so an
    /// unparsable name gives 0.
    /// </summary>
    private int GetCombNumber(string comb)
    {
        string gettedCombVal = comb.Replace("comb_", string.Empty);
        int val = 9;
        int.TryParse(gettedCombVal, out val);

        return val;
    }

    /// <summary>
    /// One-shot handler for a win: it clears itself first, then advances the slot machine tutorial
    /// flags when that tutorial part is pending and not cancelled.
    /// </summary>
    void OnWinCard_01Sound(object sender, EventArgs e)
    {
        win1Checkbox = null;
        if (World.ActiveAction.IsPartPending("SLOTMACHINE") && World.ActiveAction.IsFlagClear(TutorialFlags.TUTOR_CANCEL))
        {

            // Resets or sets the SLOT_MACHINE_BEGIN flag depending on whether that part is still
            // pending.
            if (!World.ActiveAction.IsPartPending("SLOTMACHINE_BEGIN"))
            {
                World.ActiveAction.Reset(TutorialFlags.SLOT_MACHINE_BEGIN);
            }
            else
            {
                World.ActiveAction.SetFlag(TutorialFlags.SLOT_MACHINE_BEGIN);
            }

            // Nothing more happens once the GAMBLING flag is set; otherwise an inactive character
            // gets a tutorial step and auto is disabled.
            if (!World.ActiveAction.IsFlagClear(TutorialFlags.GAMBLING))
                return;

            if (!mainUser.IsActive())
            {
                SlotsSyncWin2(null, null);
            }

            SetEnableAutoMode(false);

        }
    }


    /// <summary>
    /// Tutorial hook: turns auto off and starts step 48.
    /// </summary>
    void SlotsSyncWin2(object sender, EventArgs e)
    {
        AutoMode = false;
        World.StartTutorialStep(48u);
    }

    /// <summary>
    /// Tutorial hook: turns auto off and starts step 51.
    /// </summary>
    void SlotsSyncWinGambling(object sender, EventArgs e)
    {
        AutoMode = false;
        World.StartTutorialStep(51u);
    }

    /// <summary>
    /// Tutorial hook: turns auto off and starts step 50.
    /// </summary>
    void SlotsSyncWinGamblingWin(object sender, EventArgs e)
    {
        AutoMode = false;
        World.StartTutorialStep(50u);
    }

    #endregion


}
