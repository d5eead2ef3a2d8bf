/*
 * Runs a shell game, in which a ball is hidden under one of several shells, they are shuffled and
 * the player picks one, with bets placed from a slider. Start loads the sprite animation and
 * requests the bet limits from the server. The Go button sends the bet, and the reply's swap code
 * is parsed into the winning shell, a speed and a list of swap codes. ReplaceShells then plays the
 * reveal and each swap in turn, moving on when the shells report that their moves are done. A
 * three-second pick timer follows. Picking a shell, letting the timer run out or destroying the
 * handler sends a play packet, and the reply sets the win label and whether another round is
 * allowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class GUIShellHandler : BaseScreenHandler
{
	public Shell[]shells;
	public Transform ball;

	public float speedReplace;

    public UISlider  sliderMoney;
    public UILabel   labelCost;
    public UILabel   labelTokens;
    public UILabel   labelBet;
    public UILabel   labelWin;
    public UILabel   labelInfo;

	public Transform desk24;
	public Transform buttons;

	public UIButtonColored buttonGo;

	public UIDigitLabel lblTimer1;
	public Transform  timer;
	public bool replaceNow;
	/// <summary>
	/// Static flag that is true from Awake until OnDestroy, so other code can tell that a shell
	/// game is open.
	/// </summary>
	public static bool isActive = false;

	private SpriteAnimationClip animClip;
	private GUIJalrizo.AnimationsGUI animGUI;
	private SpriteAnimationScenario animScen;

	/// <summary>
	/// A false value also fades the interface out, and once that fade ends the desk24 object is
	/// shown.
	/// </summary>
	bool enableReplace
	{
		set
		{
			btnsEnable = value;
			if(!btnsEnable)
			{
				HideInterface();
			}
		}
	}

	/// <summary>
	/// Input and shell colliders stay off until the intro fade ends (OnIntroFinish), and the money
	/// handler added here is removed in OnDestroy.
	/// </summary>
	void Awake()
	{
		winPrefix = Locale.GetText(1273);
		TransformTools.SetActiveRecursively(desk24.gameObject, false);
		Enable(false);
		World.GetCharacter().AddValueChangeHandler(OnMoneyChange);


		SetActiveCollidersShells(false);
		isActive = true;

		TransformTools.SetActiveRecursively(timer.gameObject, false);
	}

	protected override void Start ()
	{
		base.Start ();
		ball.gameObject.active = false;
		LoadClip();
		Packet req = new ThimblesInitPacket();
		ServerHandler.QueuePacket(req, OnGetparams);
	}

	void OnGetparams(object sender, EventArgs e)
	{
		// Unity's overloaded == is true for a destroyed component, so a late server reply after
		// the handler is gone is ignored.
		if(this == null) return;
        Dictionary<string, object> dict = sender as Dictionary<string, object>;

        if (dict.ContainsKey("min_bet")) min_bet = (int) dict["min_bet"];
        if (dict.ContainsKey("max_bet")) max_bet = (int) dict["max_bet"];
        if (dict.ContainsKey("price_money4")) price_token = (int) dict["price_money4"];
		// A missing can_play_next counts as false, which hides the interface.
		if(dict.ContainsKey("can_play_next"))
		{
			enableReplace = (bool)dict["can_play_next"];
		}else{
			enableReplace = false;
		}

		UpdateTokenCostLabel();
		UpdateTokensAmount();
		labelWin.text = Locale.GetText(1274);

		RecalcSliderLabelValues();
	}

	/// <summary>
	/// Ignored while showResult is false, that is from the moment a bet is sent until a reply
	/// arrives, so the slider is not rebuilt mid-round.
	/// </summary>
	void OnMoneyChange(object sneder, EventArgs e)
	{
		if(showResult == false) return;
		UpdateTokensAmount();
		RecalcSliderLabelValues();
	}

	void OnSGetMoneyChange(int old, int newMoney)
	{
		UpdateTokensAmount();
		RecalcSliderLabelValues();
	}

	/// <summary>
	/// Rebuilds the bet steps capped at min(money, max_bet), then selects the step equal to the
	/// current bet if one exists.
	/// </summary>
	void RecalcSliderLabelValues()
	{
		CachedSliderStep(ref sliderValue, Mathf.Min(World.GetCharacter().GetMoney(), max_bet));
        sliderMoney.NumberOfSteps = sliderValue.Count;
        // If no step equals the current bet, currentStep keeps its previous index.
        for(int i =0; i < sliderMoney.NumberOfSteps; i++)
        {
            if (currentBetValue == sliderValue[i])
            {
				sliderMoney.currentStep = i;
				break;
            }
        }
		// Re-reads the bet from the selected step and reapplies the saved enable state to the
		// slider, which the rebuild would otherwise lose.
		ChangeSliderValue();
        sliderMoney.IsEnable(enableButtons);
	}


	/// <summary>
	/// Puts the flag in enableButtons so RecalcSliderLabelValues can reapply it later. Every box
	/// collider under buttons gets isTrigger set to the opposite of the flag.
	/// </summary>
	void Enable(bool _enable)
	{
		enableButtons = _enable;
		BoxCollider[] colliders = buttons.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in colliders)
		{
			col.isTrigger = !_enable;
		}
        sliderMoney.IsEnable(_enable);

		buttonGo.SetEnable(_enable);
	}

	/// <summary>
	/// The reply is split on '.', each part is base-36 decoded, and the decoded numbers are joined
	/// into one digit string. For example, "235214" gives winning shell index 1, speed 0.35 and
	/// swap codes [1, 0, 3].
	/// </summary>
	void ParseResult(string serverResp)
	{
		// Unconvert minigame data from base36
		string[] parts = serverResp.Split('.');
		string server_data = string.Empty;
		foreach (string part in parts)
		{
			server_data += Base36.Decode(part).ToString();
		}
		if(World.UseDebugLog) Debug.LogWarning(server_data);

		// Parse received string
		string cipher = server_data;
		// First digit: the winning shell, 1-based.
		int win_idx = int.Parse(cipher[0].ToString()) - 1;

		int parseSpeed = 0;
		// The second and third digits form a two-digit number in hundredths of the swap speed.
		parseSpeed = int.Parse(cipher[1].ToString()) * 10;
		parseSpeed += int.Parse(cipher[2].ToString());
		speedReplace = parseSpeed / 100.0f;

		// Each remaining digit, minus one, is a swap code that ReplaceShells reads in order.
		string data = cipher.Substring(3);
		currentReplaceList = new int[data.Length];
		for(int i = 0; i < data.Length; i++)
		{
			currentReplaceList[i] = int.Parse(data[i].ToString()) - 1;
		}

		// Set winner shell
		for(int i = 0; i < shells.Length; i++)
		{
			// Exactly the shell at win_idx gets the ball. An index outside the array leaves every
			// shell without it.
			shells[i].withBall = i == win_idx;
		}
	}


	/// <summary>
	/// The array entries are swapped before the moves start, so shells[i] always stands for the
	/// slot a shell will end up in. Each shell is then sent to the other's old position.
	/// </summary>
	void ReplaceShells(int idx1, int idx2, float speed)
	{
		Shell tmpShell = shells[idx1];
		shells[idx1] = shells[idx2];
		shells[idx2] = tmpShell;

		Vector3 tmpPos1 = shells[idx1].transform.localPosition;
		Vector3 tmpPos2 = shells[idx2].transform.localPosition;

		replaceMovesDone = 0;
		shells[idx1].StartReplace(tmpPos2, true, OnShellReplaceMove, speed);
		shells[idx2].StartReplace(tmpPos1, false, OnShellReplaceMove, speed);
	}

	/// <summary>
	/// Advances to the next swap only after replacesCount moves have reported back: two for a
	/// single swap, four for a double swap.
	/// </summary>
	void OnShellReplaceMove(object sender, EventArgs e)
	{
		replaceMovesDone++;
		if(replaceMovesDone >= replacesCount)
			ReplaceShells();
	}

	void BallHide(object sender, EventArgs e)
	{
		Enable(true);
	}

	/// <summary>
	/// Random.Range with int bounds leaves out the upper one, so one of replace1 to replace3 plays.
	/// The shuffle sound has an even chance of each clip, lasting the whole list times the speed,
	/// times 1.1.
	/// </summary>
	void coutDownIdle(object sender, EventArgs e)
	{
		PlayAnimStep("replace" + UnityEngine.Random.Range(1, 4).ToString());
		if(UnityEngine.Random.Range(0, 10) < 5)
			World.PlayFxCicleTime("sfx_shells_shuffle_1", currentReplaceList.Length * speedReplace * 1.1f);
		else
			World.PlayFxCicleTime("sfx_shells_shuffle_2", currentReplaceList.Length * speedReplace * 1.1f);

		ReplaceShells();
	}


	/// <summary>
	/// Steps through the shuffle. An index of -1 means the ball is first shown under the winning
	/// shell. Indexes 0 to Length-1 play one swap code each, and the call after the last code opens
	/// the pick phase.
	/// </summary>
	void ReplaceShells()
	{
        // The end sound starts as the last swap begins.
        if (currentReplaceIndex == currentReplaceList.Length - 1)
        {
            World.PlayFx("sfx_shells_shuffle_end");
        }

		// The ball's ShowAnimation calls coutDownIdle, which starts the first swap, so the index
		// is set to 0 here before that callback comes.
		if(currentReplaceIndex == -1)
		{
			for(int i = 0; i < shells.Length; i++)
			{
				if(shells[i].withBall)
				{
					Vector3 tmp = ball.localPosition;
					tmp.x = shells[i].transform.localPosition.x;
					ball.localPosition = tmp;
					ball.gameObject.active = true;
					shells[i].ShowAnimation(coutDownIdle);
					PlayAnimStep("show");
				}
			}
			currentReplaceIndex = 0;
		}
		else
		{
			ball.gameObject.active = false;
			if(currentReplaceIndex < currentReplaceList.Length)
			{
				// Codes 0 to 5 name a row of replaceOption whose two entries are the slots to
				// swap. Codes 3 to 5 move 10% slower, because speedReplace scales the duration the
				// sound code also multiplies by.
				if(currentReplaceList[currentReplaceIndex] <= 2)
				{
					replacesCount = 2;
					ReplaceShells(replaceOption[currentReplaceList[currentReplaceIndex], 0], 
				              	  replaceOption[currentReplaceList[currentReplaceIndex], 1],
				              		speedReplace);
				}
				else if(currentReplaceList[currentReplaceIndex] <= 5)
				{
					replacesCount = 2;
					ReplaceShells(replaceOption[currentReplaceList[currentReplaceIndex], 0], 
				              	  replaceOption[currentReplaceList[currentReplaceIndex], 1],
				              		speedReplace * 1.1f);
				}
				else
				{
					// Codes 6 to 8 swap two pairs at once, so four move callbacks are needed
					// before the next step.
					replacesCount = 4;
					switch(currentReplaceList[currentReplaceIndex])
					{
					case 6:
						ReplaceShells(0, 1, speedReplace);
						ReplaceShells(2, 3, speedReplace);
						break;
					case 7:
						ReplaceShells(0, 2, speedReplace * 1.1f);
						ReplaceShells(1, 3, speedReplace * 1.1f);
						break;
					case 8:
						ReplaceShells(2, 1, speedReplace);
						ReplaceShells(0, 3, speedReplace * 1.2f);
						break;
					}
				}
				currentReplaceIndex++;
			}
			else
			{
				// The shells become clickable and the ball is placed back under the winning shell
				// before the pick countdown begins.
				SetActiveCollidersShells(true);
				PlayAnimStep("idle");

				StartTimer();
				
				for(int i = 0; i < shells.Length; i++)
				{
					if(shells[i].withBall)
					{
						Vector3 tmp = ball.localPosition;
						tmp.x = shells[i].transform.localPosition.x;
						ball.localPosition = tmp;
						ball.gameObject.active = true;
					}
				}
			}
		}

	}

	void StartTimer()
	{
		timerSeconds = 3;
		timerEnable = true;
		// One extra second is added, so timerValue starts at 4 while the label starts on 3.
		timerValue = timerSeconds + 1;
		TransformTools.SetActiveRecursively(timer.gameObject, true);

		lblTimer1.autoRecalc = false;
		lblTimer1.SetCurrentDigit(0);
		lblTimer1.SetNextDigit(timerSeconds - 1);
		lblTimer1.ResetDigits();
	}

	void CloseTimer()
	{
		timerEnable = false;
		timerValue = -1;
		TransformTools.SetActiveRecursively(timer.gameObject, false);
	}
	void Update()
	{
		if(timerEnable)
		{
			if(timerValue > 0)
			{
				timerValue -= Time.deltaTime;
				// The label is rewritten only when the whole-second ceiling changes. For example,
				// 2.5 seconds left rounds up to 3.
				int newTime = Mathf.CeilToInt(timerValue);
				if(timerSeconds != newTime)
				{
					timerSeconds = newTime;
					lblTimer1.autoRecalc = false;
					lblTimer1.SetCurrentDigit(timerSeconds);
					lblTimer1.SetNextDigit( Mathf.Max(0, timerSeconds - 1) );
					lblTimer1.ResetDigits();

					lblTimer1.DigitProcess();
				}
			}
			else
			{
				// Time ran out: ShowWinLooseAnimation calls CloseTimer, which clears timerEnable,
				// so this branch runs only once per round.
				SetActiveCollidersShells(false);
                ShowWinLooseAnimation(false);
				TweenValue tween = TweenValue.Begin(gameObject, 2.5f, 1f);
				tween.eventReceiver = gameObject;
				tween.callWhenFinished = "OnEndLooseByTimer";
				showResult = true;
				// The same packet is sent from OnDestroy when the handler closes during the pick
				// phase.
				Packet req = new ThimblesPlayPacket(5);
				ServerHandler.QueuePacket(req, OnShow);
			}
		}
	}


	void OnEndLooseByTimer()
	{
		for(int i = 0; i < shells.Length; i++)
		{
			if(shells[i].withBall)
			{
                shells[i].ShowAnimation(BallHide);
			}
		}
	}

	private void SetActiveCollidersShells(bool _active)
	{
		for(int i = 0; i < shells.Length; i++)
		{
			shells[i].transform.GetComponent<BoxCollider>().isTrigger = !_active;
		}
	}

	/// <summary>
	/// Sends the index of the picked shell to the server. The result is applied in OnShow.
	/// </summary>
	void EndShowBol(Shell shell)
	{
		int shellN = 0;
		for(int i = 0; i < shells.Length; i++)
		{
			if( shells[i] == shell) shellN = i;
		}
		showResult = true;
		Packet req = new ThimblesPlayPacket(shellN);
		ServerHandler.QueuePacket(req, OnShow);
	}

	/// <summary>
	/// After a miss the shell with the ball is revealed, which re-enables input when it finishes.
	/// After a hit the buttons come back only if another round is allowed.
	/// </summary>
	void EndShowBol1(Shell shell)
	{
		if(!shell.withBall)
		{
			for(int i = 0; i < shells.Length; i++)
			{
				if(shells[i].withBall)
				{
					shells[i].ShowAnimation(BallHide);
				}
			}
		}
		else
		{
			if(btnsEnable) Enable(true);
		}
	}




	bool isWin = false;
	/// <summary>
	/// A missing result counts as a loss, and a missing can_play_next counts as false.
	/// </summary>
	void OnShow(object sender, EventArgs e)
	{
		if(this == null || sender == null) return;
		Dictionary<string, object> dict = sender as Dictionary<string, object>;
		if(dict == null) return;

		isWin = false;
        if (dict.ContainsKey("result")) isWin = (bool)dict["result"];
		if(dict.ContainsKey("can_play_next"))
		{
			enableReplace = (bool)dict["can_play_next"];
		}else{
			enableReplace = false;
		}
        // A win pays twice the bet. For example, a bet of 50 shows 100, and a loss shows 0.
        UpdateState(isWin ? currentBetValue * 2 : 0);
	}


    void UpdateState(int winSum)
	{
        labelWin.text = winPrefix + " [ebb31b]" + winSum.ToString() + "[-][i:i_gold]";
	}

	void ShowWinLooseAnimation(bool win)
	{
		CloseTimer();
		if(win)
		{
            World.PlayFx("sfx_shells_win");
			PlayAnimStep("win");

		}
		else
		{
            World.PlayFx("sfx_shells_lose");
			PlayAnimStep("loose");
		}
	}

    /// <summary>
    /// Input is locked at once. The token and money checks each show their dialog and unlock input
    /// again, and only when both pass is the bet sent.
    /// </summary>
    void OnGoClick()
    {
        Enable(false);
        labelWin.text = Locale.GetText(1274);

        if (World.GetCharacter().GetTokens() < price_token)
        {
            DialogManager.ShowDialogWindowNGUI(232);
            Enable(true);
        }
        else if(World.GetCharacter().GetMoney() <= 0)
        {
            DialogManager.ShowDialogWindowNGUI(233);
            Enable(true);
        }
        else
        {
			Packet req = new ThimblesStartPacket(currentBetValue);
            ServerHandler.QueuePacket(req, OnSetBet);
            // Blocks money-change refreshes until a reply arrives.
            showResult = false;
        }
    }


    void OnSetBet(object sender, EventArgs e)
    {
        if (sender == null || this == null)
        {
            return;
        }

        // A ServerResponse object instead of a dictionary means no round began, so the displays
        // are refreshed and input is unlocked.
        if (sender is ServerResponse)
        {
            showResult = true;
			OnMoneyChange(null, null);
			Enable(true);
            return;
        }
        else
        {
            Dictionary<string, object> dict = sender as Dictionary<string, object>;
            if (dict.ContainsKey("swaps"))
            {
                ParseResult(dict["swaps"].ToString());
                // Index -1 makes ReplaceShells start with the reveal.
                currentReplaceIndex = -1;
                ReplaceShells();
            }
        }
    }

	void OnSliderChange(UISlider sender)
	{
		ChangeSliderValue();
		if(sender.isDragged)
		{
            labelWin.text = Locale.GetText(1274);
		}
	}

	void ChangeSliderValue()
	{
		currentBetValue = sliderValue[sliderMoney.currentStep];
		labelBet.text = Locale.GetText(1272) + " [ebb31b]" + currentBetValue + "[-] [i:i_gold]";
	}

	void UpdateTokenCostLabel()
	{
		labelCost.text = Locale.GetText(610) + " [ebb31b]"+ price_token+"[-] [i:i_token]";
	}
	void UpdateTokensAmount()
	{
		labelTokens.text = "[ebb31b]" + World.GetCharacter().GetTokens() + "[-] [i:i_token]";
	}

	#region Money sleder constructor
	/// <summary>
	/// Builds the steps 1 to 5, 10 to 50, 100 to 500 and so on, and replaces the first step that
	/// reaches or passes moneyCount with moneyCount. For example, 37 gives 1, 2, 3, 4, 5, 10, 20,
	/// 30, 37.
	/// </summary>
	void CachedSliderStep(ref List<int> lst, int moneyCount)
	{
		lst = new List<int>();

		if(moneyCount == 0)
		{
			lst.Add(0);
			return;
		}

		if(moneyCount == 1)
		{
			lst.Add(1);
			return;
		}

		// The loop ends only through a return, so moneyCount is always the last entry.
		int mull = 1;
		bool isTrue = false;
		while(!isTrue)
		{
			for(int i = 1; i < 6; i++)
			{
				lst.Add(i * mull);
                if (i * mull > moneyCount)
                {
                    lst[lst.Count - 1] = moneyCount;
                    return;
                }
                else if (i * mull == moneyCount)
                {
                    lst[lst.Count - 1] = moneyCount;
                    return;
                }
			}
			mull *= 10;
		}
	}
	#endregion

	#region SpriteAnim
	/// <summary>
	/// When the clip's atlas is not loaded yet, the scenario is built from the Loaded callback,
	/// otherwise straight away.
	/// </summary>
	void LoadClip()
	{
		// Init animation
		animGUI = new GUIJalrizo.AnimationsGUI(transform);
		animGUI.Rect = new Rect(0, 0, 100, 100);

		animClip = SpriteAnimationUtility.LoadClipFromFile("fair_game_shell_clip");
		if(animClip == null) return;

		if(animClip.atlas == null)
		{
			animClip.Loaded = OnAnimLoaded;
		}
		else
		{
			OnAnimLoaded(null, null);
		}
	}

	void OnAnimLoaded(object sender, EventArgs e)
	{
		// Init scenario
		animScen = new SpriteAnimationScenario(animClip);
		// idle is the first step. show and win play once and return to idle.
		SpriteAnimationScenarioStep start_idle = animScen.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
		animScen.CurrentStep = start_idle; 
		animScen.AddStep("replace1", "replace1", ESpriteAnimationScenarioAction.Loop);
		animScen.AddStep("replace2", "replace2", ESpriteAnimationScenarioAction.Loop);
		animScen.AddStep("replace3", "replace3", ESpriteAnimationScenarioAction.Loop);
		animScen.AddStep("show", "show", ESpriteAnimationScenarioAction.PlayAndJamp, "idle");
		animScen.AddStep("win", "win", ESpriteAnimationScenarioAction.PlayAndJamp, "idle");
		// loose jumps on to show.
		animScen.AddStep("loose", "loose", ESpriteAnimationScenarioAction.LoopCountAndJamp, 0, "show");


		animClip.scenario = animScen;

		// Show animation
		animGUI.Visible = true;
		animGUI.Color = new Color(1, 1, 1, 0);
		animGUI.SpriteClip = animClip;
		animGUI.Init(transform, OnAnimationCreated);
	}

	/// <summary>
	/// The animation starts fully transparent, and ShowInterface then fades the scene in and
	/// unlocks input at the end.
	/// </summary>
	void OnAnimationCreated(object sender, EventArgs e)
	{
		animGUI.Start(0);
		animGUI.SpriteRenderer.color = new Color(1f, 1f, 1f, 0);

        ShowInterface();
	}

	void PlayAnimStep(string step)
	{
		animGUI.SpriteClip.scenario.JampToStep(step);
	}

	void ShowInterface()
	{
		TweenValue tween = TweenValue.Begin(gameObject, 1.8f, 1f);
		tween.from = 0f;
		tween.target = transform;
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnIntroFinish";
	}

	void OnIntroFinish()
	{
		Enable(true);
	}

    /// <summary>
    /// Uses val as the alpha for the animation and for every shell's sprite and shadow.
    /// </summary>
    void SetValue(float val)
    {
        Color c = new Color(1f, 1f, 1f, val);
		animGUI.SpriteRenderer.color = c;
		for(int i = 0; i < shells.Length; i++)
		{
			shells[i].shellSprite.color = c;
			shells[i].shadowSprite.color = c;
		}
    }

	void HideInterface()
	{
		TweenValue tween = TweenValue.Begin(gameObject, 1.5f, 0f);
		tween.from = 1.0f;
		tween.target = transform;
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnOutroFinish";
	}

	void OnOutroFinish()
	{
		TransformTools.SetActiveRecursively(desk24.gameObject, true);
	}

	/// <summary>
	/// Closing while the pick timer runs sends the timeout packet, so the server still receives a
	/// result for the round.
	/// </summary>
	void OnDestroy()
	{
        if (timerEnable)
        {
            Packet req = new ThimblesPlayPacket(5);
			ServerHandler.QueuePacket(req);
		}

        isActive = false;
        World.GetCharacter().RemoveValueChangeHandler(OnMoneyChange);

		if(animGUI != null) animGUI.Delete();
        Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.UnloadAllSpriteAnimationClips();

	}
	#endregion
    #region Constructor

    private List<int> sliderValue;
    private int currentBetValue;
    private int min_bet, max_bet, price_token;
    private int[] currentReplaceList;
    /// <summary>
    /// -1 means the reveal comes next. Otherwise it is the next swap code to play.
    /// </summary>
    private int currentReplaceIndex;
    private int replaceMovesDone;
    private bool btnsEnable = false;
    /// <summary>
    /// Controls whether money-change events refresh the bet UI. It is false only while a bet is
    /// waiting for its reply.
    /// </summary>
    private bool showResult = false;
    private bool timerEnable;
    private string winPrefix;

    //Hard coded
    private int[,] replaceOption = new int[,] { { 0, 1 }, { 1, 0 }, { 0, 0 }, { 1, 1 }, { 0, 1 }, { 1, 2 }, { 2, 3 }, {3, 2} };
    private int replacesCount = 0;
    private bool enableButtons = false;


	private int timerSeconds;
	private float timerValue;
	#endregion
}
