/*
 * Drives the in-game HUD. It mirrors the character's gold, shrooms, level, experience, life,
 * energy and mail count into labels and progress bars, shows or hides HUD sections for each view
 * mode, and turns button clicks into screen changes. Awake caches the tooltip transforms, fills
 * the values once through RefreshAll, then subscribes to the character's change events, which feed
 * the Set methods. ApplyHudState stores the mode in currentState, and UpdateInfoIcon reads it to
 * decide whether the notification icon may appear. The icon cycles through queued notification
 * types with a tween whose finish callback moves to the next type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HudHandler : MonoBehaviour
{
	[SerializeField]
	private Transform m_BtnGC;
	[SerializeField]
	private UILabel mLabelTooltipKatm;
	[SerializeField]
	private UILabel mLabel_karm;
	[SerializeField]
	private Transform m_BackBtn;
	[SerializeField]
	private Transform m_Facing;

	//the bar container values
	[SerializeField]
	private UIProgressBarColored mPrBar_experience;
	[SerializeField]
	private UIProgressBarColored mPrBar_life;
	[SerializeField]
	private UIProgressBarColored mPrBar_energy;

	//the text of the values
	[SerializeField]
	private UILabel mLabel_gold;
	[SerializeField]
	private UILabel mLabel_shrooms;
	[SerializeField]
	private UILabel mLabel_level;

	//the text on the tooltip
	[SerializeField]
	private UILabel mLabelTooltipGold;
	[SerializeField]
	private UILabel mLabelTooltipShrooms;
	[SerializeField]
	private UILabel mLabelTooltipExperience;
	[SerializeField]
	private UILabel mLabelTooltipLife;
	[SerializeField]
	private UILabel mLabelTooltipEnergy;

	//the text on the timer dialog
	[SerializeField]
	private UILabel mLabelTimer;

	//the text on the Chat button
	[SerializeField]
	private UILabel mLabelMessagesCount;

	[SerializeField]
	private UILabel mLabelOnline;

	[SerializeField]
	private Transform mHud;
	[SerializeField]
	private Transform hud_facing;
	[SerializeField]
	private Transform mHudAvatar;
	[SerializeField]
	private Transform mHudBack;
	[SerializeField]
	private Transform mHudTango;
	/// <summary>
	/// Filled in Awake from the tooltip labels, so ResetIcons can hide them without fetching the
	/// components again.
	/// </summary>
	private Transform mLabelTooltipEnergyObj;
	private Transform mLabelTooltipGoldObj;
	private Transform mLabelTooltipShroomsObj;
	private Transform mLabelTooltipExperienceObj;
	private Transform mLabelTooltipLifeObj;

	//Settings dialog instance
	[SerializeField]
	private GameObject go_settings;

	[SerializeField]
	private UITexture mAvatarTexture;
	[SerializeField]
	private Transform m_Frame;

	[SerializeField]
	private Transform m_TooltipRoot;

	public UISprite AvatarBackground;

	public UISprite HelpBackground;

	public Transform HelpButton;
	public Transform ChatButton;

	public TimersHandler timersHandler;
	/// <summary>
	/// Starts as avatar, but Awake ends by switching to hide; UpdateInfoIcon shows the icon only
	/// while this is back or back_chat.
	/// </summary>
	internal ViewVisibilityMode currentState = ViewVisibilityMode.avatar;

	public UISprite InfoIcon;
	/// <summary>
	/// Queued notification types without duplicates, in the order they were added; the info icon
	/// cycles through them in that order.
	/// </summary>
	List<ENotificationType> lstNotifType = new List<ENotificationType>();

	/// <summary>
	/// Index into lstNotifType of the notification whose sprite is shown; OnAlfaFinish advances it
	/// and wraps it back to 0.
	/// </summary>
	int alfabet = 0;

	/// <summary>
	/// When any handler is attached, OnClickBack calls it and skips the current screen's own back
	/// handling.
	/// </summary>
	private EventHandler backClicked;

	internal void AddBackClickedHandler(EventHandler value)
	{
		backClicked += value;
	}

	internal void RemoveBackClickedHandler(EventHandler value)
	{
		backClicked -= value;
	}

	internal void Reinit()
	{
		Transform hud = mHudAvatar;

		// Turning both HUD trees off and then on again runs each tree through a full deactivate
		// and activate cycle.
		TransformTools.SetActiveRecursively(hud.gameObject, false);
		TransformTools.SetActiveRecursively(mHud.gameObject, false);

		TransformTools.SetActiveRecursively(hud.gameObject, true);
		TransformTools.SetActiveRecursively(mHud.gameObject, true);

		if(hud != null && hud.gameObject != null)
		{
			// Broadcasting OnEnable calls the method of that name on components throughout the
			// hierarchy, so their enable logic runs again.
			hud.gameObject.BroadcastMessage("OnEnable");
		}

		if(mHud != null && mHud.gameObject != null)
		{
			mHud.gameObject.BroadcastMessage("OnEnable");
		}

		TransformTools.SetActiveRecursively(m_BtnGC.gameObject, NerdGPG.Use);
		World.IsReady = false;
	}

	/// <summary>
	/// Reset references pointed to atlas which become another from saved scene
	/// </summary>
	internal void ReplaceAtlas(UIBaseAtlas win_atlas)
	{
		// Passing true includes inactive children, so hidden widgets also switch to the new atlas.
		UIWidget[] wids = transform.GetComponentsInChildren<UIWidget>(true);
		for(int i = 0; i < wids.Length; i++)
		{
			wids[i].ReplaceAtlas(win_atlas);
		}
	}

	internal void ClearBackClickedHandlers()
	{
		backClicked = null;
	}

	void Awake()
	{
		//disable the gc btn
		TransformTools.SetActiveRecursively(m_BtnGC.gameObject, false);
		TransformTools.SetActiveRecursively(m_TooltipRoot.gameObject, true);
		// At this point currentState is still avatar, so this call hides the info icon.
		UpdateInfoIcon();

		mLabelTooltipEnergyObj = mLabelTooltipEnergy.transform;

		mLabelTooltipGoldObj = mLabelTooltipGold.transform;

		mLabelTooltipShroomsObj = mLabelTooltipShrooms.transform;

		mLabelTooltipExperienceObj = mLabelTooltipExperience.transform;

		mLabelTooltipLifeObj = mLabelTooltipLife.transform;

		// The back section starts hidden; RefreshAll hides it again at its end.
		TransformTools.SetActiveRecursively(mHudBack.gameObject, false);

		this.RefreshAll();

		World.Instance.Character.AddLevelChangedHandler(new IntHandler(OnLevelChanged));
		World.Instance.Character.AddEnergyChangedHandler(new ProgressHandler(OnEnergyChanged));
		World.Instance.Character.AddExperienceChanged(new ProgressHandler(OnExperienceChanged));
		World.Instance.Character.AddMessageCountChangedHandler(new EventHandler(OnMessageCountChanged));
		World.Instance.Character.AddLifeChangedHandler(new ProgressHandler(OnLifeChanged));
		World.Instance.Character.AddFightsChanged(new ProgressHandler(OnStatsChanged));
		World.Instance.Character.AddGoldChangedHandler(new ProgressHandler(OnGoldChanged));
		World.Instance.Character.AddNameChangedHandler(new NameHandler(OnNameChanged));
		World.Instance.Character.AddShroomsChangedHandler(new ProgressHandler(OnShroomsChanged));

		ResetIcons();

		// In non-Tango builds the Tango section is destroyed rather than hidden, so later code
		// cannot reactivate it.
		if(!ServerHandler.IsTangoBuild())
		{
			Destroy(mHudTango.gameObject);
		}

		// The HUD starts fully hidden except for m_Facing; callers pick the real mode later
		// through ApplyHudState.
		this.ApplyHudState(ViewVisibilityMode.hide);
	}

	/// <summary>
	/// ApplyHudState calls this in the avatar, back, back_chat and tutor modes, so switching to any
	/// of them closes an open tooltip.
	/// </summary>
	private void ResetIcons()
	{
		TransformTools.SetActiveRecursively(mLabelTooltipEnergyObj.gameObject, false);
		TransformTools.SetActiveRecursively(mLabelTooltipGoldObj.gameObject, false);
		TransformTools.SetActiveRecursively(mLabelTooltipShroomsObj.gameObject, false);
		TransformTools.SetActiveRecursively(mLabelTooltipExperienceObj.gameObject, false);
		TransformTools.SetActiveRecursively(mLabelTooltipLifeObj.gameObject, false);
	}

	void OnLevelChanged(int lvl)
	{
		SetLevel(lvl);
	}

	void OnEnergyChanged(int e, int max_e)
	{
		SetEnergy(e, max_e);
	}

	/// <summary>
	/// The bar's lower bound is prevLevelExperience, not zero.
	/// </summary>
	void OnExperienceChanged(int e, int max_e)
	{
		SetExperience(World.Instance.Character.prevLevelExperience, e, max_e);
	}

	void OnMessageCountChanged(object sender, EventArgs e)
	{
		// The count arrives as the event sender, boxed as an int; a sender of any other type makes
		// the unboxing cast throw.
		SetMessageCount((int)sender, mLabelMessagesCount);
	}

	void OnLifeChanged(int e, int max_e)
	{
		SetLife(e ,max_e);
	}

	void OnStatsChanged(int i, int x)
	{

	}

	/// <summary>
	/// The old and delta arguments are ignored; the total is read again from the character.
	/// </summary>
	void OnGoldChanged(int old, int delta)
	{
		SetGold(World.Instance.Character.GetGold());
	}

	void OnNameChanged(string name)
	{

	}

	void OnShroomsChanged(int old, int delta)
	{
		SetShrooms(World.Instance.Character.GetShrooms(), World.Instance.Character.GetShroomsBonus());
	}

	internal void RefreshAll()
	{
		// Without a world or a character this returns at once and leaves every label unchanged.
		if(World.Instance == null)	return;
		if(World.Instance.Character == null)	return;

		var character_data = World.Instance.Character;

		SetGold(character_data.GetGold());

		SetShrooms(character_data.GetShrooms(), character_data.GetShroomsBonus());

		SetLevel(character_data.GetLevel());

		SetExperience(character_data.prevLevelExperience, character_data.GetExperienceInLevel(), character_data.nextLevelExperience);

		SetLife(character_data.GetLife(), character_data.GetItemChance());

		SetEnergy(character_data.GetEnergy(), character_data.maxEnergy);

		SetMessageCount(character_data.GetMailCount(), mLabelMessagesCount);

		RefreshAvatar();

		SetOnline(World.HudState);
		//init hud to false
		TransformTools.SetActiveRecursively(mHudBack.gameObject, false);
	}

	internal void ApplyHudState(ViewVisibilityMode state)
	{
		//not inited already -> return..
		if(mHud == null) return;

		// The mode is stored first so that UpdateInfoIcon, called after the switch, sees the new
		// mode.
		currentState = state;

		//refresh state...
		if(!m_Facing.gameObject.active && state != ViewVisibilityMode.everythinghide)
		{
			TransformTools.SetActiveRecursively(m_Facing.gameObject, true);
		}
		switch(state)
		{
		case ViewVisibilityMode.everythinghide:
		{
			TransformTools.SetActiveRecursively(m_Facing.gameObject, false);
			TransformTools.SetActiveRecursively(mHud.gameObject, false);
			TransformTools.SetActiveRecursively(mHudAvatar.gameObject, false);
			TransformTools.SetActiveRecursively(mHudBack.gameObject, false);
			TransformTools.SetActiveRecursively(m_Frame.gameObject, false);
			break;
		}
		case ViewVisibilityMode.hide:
		{
			TransformTools.SetActiveRecursively(mHud.gameObject, false);
			TransformTools.SetActiveRecursively(mHudAvatar.gameObject, false);
			TransformTools.SetActiveRecursively(mHudBack.gameObject, false);
			TransformTools.SetActiveRecursively(m_Frame.gameObject, false);
			break;
		}
		case ViewVisibilityMode.avatar:
		{
			//display full hud
			TransformTools.SetActiveRecursively(mHud.gameObject, true);
			TransformTools.SetActiveRecursively(mHudAvatar.gameObject, true);
			// Only avatar (y 116) and back_chat (y 154) move the chat button; the other modes
			// leave it where the last of these put it.
			var pos = ChatButton.transform.localPosition;
			pos.y = 116;
			ChatButton.transform.localPosition = pos;
			//hide status hud
			TransformTools.SetActiveRecursively(mHudBack.gameObject, false);
			TransformTools.SetActiveRecursively(m_Frame.gameObject, true);
			ResetIcons();
			break;
		}
		case ViewVisibilityMode.back:
		{
			TransformTools.SetActiveRecursively(mHud.gameObject, true);
			TransformTools.SetActiveRecursively(m_Frame.gameObject, false);
			ResetIcons();
			TransformTools.SetActiveRecursively(mHudAvatar.gameObject, false);
			TransformTools.SetActiveRecursively(mHudBack.gameObject, true);
			mHudBack.BroadcastMessage("UpdateLocale");
			break;
		}
		case ViewVisibilityMode.back_chat:
		{
			TransformTools.SetActiveRecursively(mHud.gameObject, true);
			TransformTools.SetActiveRecursively(m_Frame.gameObject, false);
			ResetIcons();
			TransformTools.SetActiveRecursively(mHudAvatar.gameObject, false);
			TransformTools.SetActiveRecursively(mHudBack.gameObject, true);
			var pos = ChatButton.transform.localPosition;
			pos.y = 154;
			ChatButton.transform.localPosition = pos;
			TransformTools.SetActiveRecursively(ChatButton.gameObject, true);
			mHudBack.BroadcastMessage("UpdateLocale");
			break;
		}
		case ViewVisibilityMode.tutor:
		{
			TransformTools.SetActiveRecursively(mHud.gameObject, true);
			ResetIcons();
			TransformTools.SetActiveRecursively(mHudAvatar.gameObject, false);
			TransformTools.SetActiveRecursively(mHudBack.gameObject, false); //do not show back button hud
			break;
		}
		}
		UpdateInfoIcon();
		// Each mode change closes the timers dialog.
		TransformTools.SetActiveRecursively(timersHandler.gameObject, false);

		// The GC button appears only in avatar mode, and only when NerdGPG.Use is true.
		TransformTools.SetActiveRecursively(m_BtnGC.gameObject, NerdGPG.Use ? state == ViewVisibilityMode.avatar : false);

		// The switch above leaves the back section active only in the back and back_chat modes,
		// and only then does the current screen's PostInit run.
		if(mHudBack.gameObject.active)
		{
			World.GetCurrentScreenBase().PostInit();
		}
	}

	internal void SetKarma(int karm)
	{
		// The main label shows the World.GetText form of the value, while the tooltip shows the
		// plain number.
		mLabel_karm.text = World.GetText(karm);
		mLabelTooltipKatm.text = karm.ToString();
	}

	internal void SetGold(int money1)
	{
		mLabel_gold.text = World.GetText(money1);
		mLabelTooltipGold.text = money1 + "";
	}

	/// <summary>
	/// money2 is the total and money3 the bonus. The tooltip shows the base part in the shrooms
	/// colour and the bonus in green; for example, total 50 and bonus 10 give 40/10. If the bonus
	/// exceeds the total, as with total 5 and bonus 8, the tooltip falls back to "0/5".
	/// </summary>
	internal void SetShrooms(int money2, int money3)
	{
		mLabel_shrooms.text = World.GetText(money2);
		int checkMoney = money2 - money3;
		if(checkMoney >= 0)
			mLabelTooltipShrooms.text = 
				ColorManager.GetColorHTML(EColor.shrooms) + 
					checkMoney + "[-]/[00ff00]" + money3 + "[-]";
		else
			mLabelTooltipShrooms.text = "0/" + money2;
	}

	internal void SetLevel(int userLevel)
	{
		mLabel_level.text = userLevel + "";
	}

	/// <summary>
	/// The bar runs from the previous level's threshold, not from zero. For example, prev 100, next
	/// 250 and exp 160 give a maximum of 150, a value of (60*150)/150 = 60, and the tooltip
	/// "60/150". When nextExp is not above prevExp, nothing is updated.
	/// </summary>
	internal void SetExperience(int prevExp, int exp, int nextExp)
	{
		if(nextExp - prevExp > 0)
		{
			mPrBar_experience.SetMaxValue(nextExp - prevExp);
			mPrBar_experience.SetValue((exp-prevExp) * (nextExp - prevExp) / (nextExp - prevExp));
			mLabelTooltipExperience.text = string.Format("{0}/{1}", exp-prevExp, nextExp-prevExp);
		}
	}

	internal void SetLife(int life, int maxLife)
	{
		mPrBar_life.SetMaxValue(maxLife);
		mPrBar_life.SetValue(life);

		mLabelTooltipLife.text = life.ToString() + "/" + maxLife.ToString();
	}

	internal void SetEnergy(int energy, int maxEnergy)
	{
		mPrBar_energy.SetMaxValue(maxEnergy);
		mPrBar_energy.SetValue(energy);

		mLabelTooltipEnergy.text = energy.ToString() + "/" + maxEnergy.ToString();
	}

	internal void RefreshAvatar()
	{
		if(World.GetCharacter() == null) return;
		// Characters in the tutorial keep the current avatar and colours.
		if(World.GetCharacter().isInTutorial) return;

		var avatar = World.Instance.Character.appearanceCatalog.GetAvatarName();

		if(mAvatarTexture.TextureName != avatar)
			mAvatarTexture.TextureName = avatar;

		if(AvatarBackground != null)
		{
			AvatarBackground.color = ColorManager.GetRaceColor(World.Instance.Character.CurrRace);
		}

		if(HelpBackground != null)
		{
			HelpBackground.color = ColorManager.GetRaceColor(World.Instance.Character.CurrRace);
		}
	}

	internal void SetOnline(int online)
	{
		mLabelOnline.text = World.GetText(online);
	}

	/// <summary>
	/// Static, and the label is passed in, so it can update any label, not only this HUD's.
	/// </summary>
	internal static void SetMessageCount(int messcount, UILabel mLabelMessagesCount)
	{
		if(mLabelMessagesCount == null) return;

		if(messcount > 0)
		{
			mLabelMessagesCount.text = messcount.ToString();

			//inf. color animation
			var tc = TweenColor.Begin(mLabelMessagesCount.gameObject, 1.0f, Color.yellow);
			tc.from = Color.white;
			tc.method = UITweener.Method.EaseInOut;
			tc.style = UITweener.Style.PingPong;

			//inf. scale animation
			var ts = TweenScale.Begin(mLabelMessagesCount.gameObject, 1.0f, new Vector3(40, 40, 0));
			ts.from = new Vector3(32, 32, 0);
			ts.method = UITweener.Method.EaseInOut;
			ts.style = UITweener.Style.PingPong;

		}
		else
		{
			mLabelMessagesCount.text = string.Empty;

			//stop tween color
			var tc = mLabelMessagesCount.GetComponent<TweenColor>();
			// Zero or a negative count clears the text, destroys the tween components at once and
			// restores the tweens' starting scale and colour.
			if(tc != null) GameObject.DestroyImmediate(tc);

			//stop tween scale
			var ts = mLabelMessagesCount.GetComponent<TweenScale>();
			if(ts != null) GameObject.DestroyImmediate(ts);

			//set original properties
			mLabelMessagesCount.transform.localScale = new Vector3(32, 32, 0);
			mLabelMessagesCount.color = Color.white;
		}


	}

	private void OnClickHero()
	{
		World.ShowScreenWithData(EScreenID.hero, new ScreenSaveData());
	}

	/// <summary>
	/// OnClick handler for settings of the app.
	/// </summary>
	public void OnClickSettings()
	{
		go_settings = World.LoadGuiObjectWithSnap("GUIMenu", PanelNames.GetMenuPanelName(), true, true);
	}

	void OnDestroy()
	{
	}

	private void OnClickGC()
	{
	}

	private void OnClickChat()
	{
		// From the quest screen, chat opens through ShowScreen without save data, and the guild
		// case below is skipped.
		if(World.GetCurrentScreen() == EScreenID.quest)
		{
			World.ShowScreen(EScreenID.chat);
			return;
		}

		if(World.GetCurrentScreen() == EScreenID.guild)
		{
			// Opened from the guild screen, chat starts at window 3.
			ChatHandler.currWndID = 3;
		}

		World.ShowScreenWithData(EScreenID.chat, new ScreenSaveData());
	}

	private void OnClickOnline()
	{
		World.ShowScreenWithData(EScreenID.online, new ScreenSaveData());
	}

	/// <summary>
	/// OnClick handler for infoboard widget.
	/// </summary>
	private void OnClickTango()
	{
		// Without Tango in use, the button starts the Tango login instead of opening the
		// infoboard.
		if (World.UseTango)
		{
			InfoboardHandler.currWndID = 2;

			InfoboardHandler.currFrWndID = 0;
			World.ShowScreenWithData(EScreenID.inf_board, new ScreenSaveData());
		}
		else
		{
			LoginHandler.StartTango();
		}
	}

	private void OnClickHelp()
	{
		// A help panel with this name that already exists blocks a second one; otherwise the help
		// step is taken from the current screen before the panel loads.
		if(GameObject.Find(PanelNames.GetHelpPanelName()) == null)
		{
			GUIHelpHandler.m_step = World.GetCurrentScreenBase().GetHelpID();

			World.LoadGuiObjectWithSnap("GUIHelp", PanelNames.GetHelpPanelName(), true, true);
		}
	}

	private void OnClickBack()
	{
		// Order of precedence: registered handlers, then the current screen's OnBackClick, then
		// World.GoBackScreen.
		if(backClicked != null)
		{
			backClicked(null, null);
		}
		else
		{
			ScreenBase sc = World.GetCurrentScreenBase();
			if(sc != null)
			{
				sc.OnBackClick(null, null);
			}
			else
			{
				World.GoBackScreen();
			}
		}
	}

	private void OnLongClickBack()
	{
		// Ignored while the character is blocked; screens that refuse a long back get a normal
		// back.
		if(World.GetCharacter().IsBlocked()) return;

		if(!World.GetCurrentScreenBase().IsPossibleLongBack())
		{
			OnClickBack();
			return;
		}

		//current level type
		ScorePoint current_type = World.GetScreenLayout(World.GetCurrentScreen());

		//get a type of level where player has clicked
		if(World.SceneObject != null)
		{
			// The scene's own layout, when present, replaces the current screen's layout.
			SceneHandler sh = World.SceneObject.GetComponent<SceneHandler>();
			if(sh != null)
			{
				if(sh.sceneLayout != null)
					current_type = sh.sceneLayout;
			}
		}

		// The village is the target when there is no scene or the scene is the home scene; any
		// other scene goes to the mansion.
		if(World.SceneObject == null)
		{
			World.ShowScreenWithTag(EScreenID.village, null, current_type);
		}
		else if(World.SceneObject.name == PanelNames.GetHomeSceneName())
		{
			World.ShowScreenWithTag(EScreenID.village, null, current_type);
		}
		else
			World.ShowScreenWithTag(EScreenID.mansion, null, current_type);
	}

	internal void SetHelpButtonVisible(bool _show)
	{
		// Toggled only when the requested state differs from the current one.
		if(HelpButton != null && HelpButton.gameObject.active != _show)
			TransformTools.SetActiveRecursively(HelpButton.gameObject, _show);
	}

	/// <summary>
	/// Update the countdown labels.
	/// </summary>
	void Update()
	{
		if(World.Instance.TimerService.HasActiveTimer())
		{

			string text = World.Instance.TimerService.GetTimerText();
			// The label is reassigned only when its text changes; "--:--" stands in while no timer
			// is running.
			if(text != mLabelTimer.text)
				mLabelTimer.text = text;
		}
		else
		{
			if("--:--" != mLabelTimer.text)
				mLabelTimer.text = "--:--";
		}
	}

	/// <summary>
	/// Displays the timers dialog.
	/// </summary>
	private void OnTimersClick()
	{
		// Toggles the dialog; the timer list is rebuilt only when it opens.
		if(timersHandler.gameObject.active == true)
		{
			TransformTools.SetActiveRecursively(timersHandler.gameObject, false);
		}
		else
		{
			TransformTools.SetActiveRecursively(timersHandler.gameObject, true);
			timersHandler.RebuildTimers();
		}
	}

	private void DestroyTimers()
	{
		TransformTools.SetActiveRecursively(timersHandler.gameObject, false);
	}

	/// <summary>
	/// Closes the timers dialog, which lists the potion and boost timers.
	/// </summary>
	internal void DestroyPotionsEndTimers()
	{
		DestroyTimers();
	}

	/// <summary>
	/// The state the HUD was last switched to.
	/// </summary>
	internal ViewVisibilityMode VisibilityMode
	{
		get { return currentState; }
	}

	internal void ShowBadge(ENotificationType notif)
	{
		AddNotification(notif);
	}

	internal void HideBadge(ENotificationType notif)
	{
		RemoveNotification(notif);
	}

	internal void AddNotification(ENotificationType notif)
	{
		// A type already queued is ignored. The sprite shows the first queued type, not the one
		// just added.
		if(!lstNotifType.Contains(notif))
		{
			lstNotifType.Add(notif);
			ChangeIconSprite(lstNotifType[0]);
			UpdateInfoIcon();
		}
	}

	internal void UpdateInfoIcon()
	{
		// The icon appears only in the back and back_chat modes, and only with notifications
		// queued; turning it off and on resets it before the animation restarts.
		if(currentState == ViewVisibilityMode.back || currentState == ViewVisibilityMode.back_chat)
		{
			if(lstNotifType.Count > 0)
			{
				//resets the icon
				TransformTools.SetActiveRecursively(InfoIcon.gameObject, false);
				TransformTools.SetActiveRecursively(InfoIcon.gameObject, true);
				PlayInfoIconAnimation();
			}
			else
			{
				TransformTools.SetActiveRecursively(InfoIcon.gameObject, false);
			}
		}
		else
		{
			TransformTools.SetActiveRecursively(InfoIcon.gameObject, false);
		}
	}

	internal void RemoveNotification(ENotificationType notif)
	{
		if(lstNotifType.Contains(notif))
		{
			lstNotifType.Remove(notif);
		}
		// Runs even when the type was not queued, so the icon always matches the current mode.
		UpdateInfoIcon();
	}

	private void SetAlfaNotifIcon(float val)
	{
		// Maps the tween's 0 to 2 range to an alpha that rises 0 to 1 and then falls back to 0;
		// 0.5 and 1.5 both give 0.5, and 2 gives 0.
		InfoIcon.alpha = val>1? 2f-val:val;
	}

	private void PlayInfoIconAnimation()
	{
		// Tweens a value from 0 to 2 over one second; SetAlfaNotifIcon and OnAlfaFinish on this
		// object are named as the step and finish methods.
		TweenValue tv_al = TweenValue.Begin(InfoIcon.gameObject, 1f, 2);
		tv_al.from = 0f;
		tv_al.callWhenFinished = "OnAlfaFinish";
		tv_al.customFunction = "SetAlfaNotifIcon";
		tv_al.eventReceiver = this.gameObject;
		tv_al.target = this.transform;
	}

	private void OnAlfaFinish()
	{
		// With three queued types, index 2 becomes 3 and wraps to 0.
		alfabet++;
		if(alfabet >= lstNotifType.Count)
			alfabet = 0;

		// If the queue emptied during the fade, the icon is hidden and the cycle stops.
		if(lstNotifType.Count == 0)
		{
			UpdateInfoIcon();
			return;
		}
		// The next fade starts only when the next type has a sprite.
		if(ChangeIconSprite(lstNotifType[alfabet]))
		{
			PlayInfoIconAnimation();
		}
	}

	/// <summary>
	/// Types without a mapping return false and leave the sprite unchanged, which ends the cycle in
	/// OnAlfaFinish; arena uses the notif_lose sprite.
	/// </summary>
	private bool ChangeIconSprite(ENotificationType action)
	{
		string sp = string.Empty;
		{
			if(action == ENotificationType.arena)
			{
				sp = "notif_lose";
			}
			else if(action == ENotificationType.quest)
			{
				sp = "notif_quest";
			}
			else if(action == ENotificationType.message)
			{
				sp = "notif_mess";
			}
			else if(action == ENotificationType.mining)
			{
				sp = "notif_mining";
			}
			else if(action == ENotificationType.guard)
			{
				sp = "notif_guard";
			}
			else if(action == ENotificationType.gift)
			{
				sp = "notif_gift";
			}
			else if(action == ENotificationType.friend)
			{
				sp = "notif_friend";
			}
			else if(action == ENotificationType.fortune)
			{
				sp = "notif_fortune";
			}
			else if(action == ENotificationType.dragon)
			{
				sp = "dragon_ico";
			}

			if(sp != string.Empty)
			{
				InfoIcon.spriteName = sp;

				return true;
			}
		}

		return false;
	}
}
