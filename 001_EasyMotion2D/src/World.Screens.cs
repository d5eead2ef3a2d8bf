/*
 * Handles screen navigation, pack-file bookkeeping, tutorial start-up, number and text formatting,
 * and the component's start-up in Awake. AssignScreen swaps the active ScreenBase under the
 * "AssignScreen" lock and pushes the caller's ScreenSaveData onto screenHistory. GoBackScreen pops
 * that history to rebuild an earlier screen, and falls back to ScreenReturnMap when the history is
 * empty. Both paths share ScreenHandler.currentScreen, CurrentScreen2, PrevScreen and the spinner
 * locks, and both run Init, ReloadHolder and PostInit before raising BackRequested. Awake must run
 * first, because it sets Instance, ActiveLocks, Device and the building tables that the static
 * helpers read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// Each of the five skills maps to its own localized text; any other SkillID gives an empty
	/// string.
	/// </summary>
	internal static string GetSkillName(SkillID id) {
		switch (id) {
		case SkillID.agility :
			return Locale.GetText(686);
		case SkillID.attack :
			return Locale.GetText(683);
		case SkillID.defence :
			return Locale.GetText(687);
		case SkillID.health :
			return Locale.GetText(684);
		case SkillID.luck :
			return Locale.GetText(685);
		}
		return string.Empty;
	}

	/// <summary>
	/// The method has no yield. When it is started as a coroutine, Unity steps the returned
	/// AsyncOperationEnumerator instead.
	/// </summary>
	private IEnumerator UnloadUnUsed()
	{
		return new AsyncOperationEnumerator();
	}

	/// <summary>
	/// The localized template 1224 is used when present, otherwise the built-in English text. In
	/// both cases &amp;freespace becomes the size wrapped in an NGUI colour tag, so size 40 inserts
	/// "[feb7b5]40[-]".
	/// </summary>
	internal static string GetDiskSpaceMessage(int size)
	{
		var s = Locale.GetText(1224);
		if (s == string.Empty) s = "Not enough disk space or can't access the device storage. \n  Free up disk space &freespace [feb7b5]Mb [-] " +
                "or  check if your SD card is in place or the device is not being used as USB storage. and restart the application.";

        s = s.Replace("&freespace", "[feb7b5]" + size + "[-]");
		return s;
	}

	/// <summary>
	/// Falls back to the literal "Error" when localized text 1225 is empty.
	/// </summary>
	internal static string GetErrorTitle()
	{
		var s = Locale.GetText(1225);
		if (s == string.Empty) s = "Error";
		return s;
	}

	/// <summary>
	/// Only size feeds the result: it is converted and added to the caller's running total through
	/// the ref parameter, so repeated calls accumulate across entries.
	/// </summary>
	private void AccumulateLoadedSize(ref float size_loaded, int size_total, int i, int size, UIProgressBarColored bar)
	{
		// Converts bytes to megabytes, for example 5242880 → 5.0.
		var size_curr_load = size/(1024.0f*1024.0f);
		size_loaded += size_curr_load;
	}

	/// <summary>
	/// The method has no yield. It wraps the link in an UpdateProgressState that holds it both as
	/// Data and as PendingLink, and that object becomes the coroutine body.
	/// </summary>
	private IEnumerator UpdateProgressLoad(WrapLinkData wl)
	{
		var routine = new UpdateProgressState();
		routine.Data = wl;
		routine.PendingLink = wl;
		return routine;
	}

	/// <summary>
	/// Writes the downloaded bytes to PackPath/LinkName, creating any missing folders on the way.
	/// Any exception from the directory, stream or write ends in the catch block rather than
	/// propagating.
	/// </summary>
	private void SavePackFile(WrapLinkData wl, byte[] arr)
	{
		try
		{
			// The link name may contain subfolders, so the directory of the full path is created
			// before writing.
			var hd = Path.GetDirectoryName(wl.PackPath + "/" + wl.LinkName);
			if (!Directory.Exists(hd)) {
				Directory.CreateDirectory(hd);
			}

			// FileMode.Create overwrites an existing pack of the same name.
			using (var stream = new FileStream(wl.PackPath + "/" + wl.LinkName, FileMode.Create))
			{
				stream.Write(arr, 0, arr.Length);
				stream.Flush();
				stream.Close();
			}
		}
		catch (Exception any)
		{
			// The link is marked save_error and any partial file is deleted, because
			// TryLoadPackEntry treats any file already at this path as fully downloaded.
			wl.Priority = SaveLoadStatus.save_error;
			if (File.Exists(wl.PackPath + "/" + wl.LinkName))
			{
				File.Delete(wl.PackPath + "/" + wl.LinkName);
			}
			ErrorReportException.SentFormattedMSG("ERROR: save pack: " + any.Message, "World");
		}
	}

    /// <summary>
    /// Exit is the only button, so the player cannot dismiss this dialog and continue.
    /// </summary>
    private void ShowDiskSpaceDialog()
    {
        WrapWndParams param = new WrapWndParams();
        param.WindowId = 147;
        param.Caption = GetErrorTitle();
        param.Extras = new Dictionary<string, object>();
        // Asks for twice RequiredSpace.
        param.text = GetDiskSpaceMessage(RequiredSpace * 2);

        param.Buttons = new ArrayList();
        param.Buttons.Add(EButton.Exit);
        DialogManager.ShowDialogWindowNGUI(param);
    }
		   
	/// <summary>
	/// Localized texts 1174 and 1175 are used when present, otherwise English fallbacks.
	/// OnInternetDialogButton is registered as the button handler through Style, and the failed
	/// link is attached as Payload.
	/// </summary>
	internal void ShowInternetProblemDialog(WrapLinkData wl)
	{
		var caption = Locale.GetText(1174);
		if (caption == string.Empty) caption = "Internet problem";
		var text = Locale.GetText(1175);
		if (text == string.Empty) text = "There was a problem with your internet connection. Please check your settings. This is online game and it requires a permanent internet connection.";
		var wp = new WrapWndParams {WindowId = 9998, NoticeId = "ib_notice", Caption = caption, text = text, Buttons = new ArrayList()};
		wp.Buttons.Add(EButton.Ok);
		wp.Buttons.Add(EButton.Exit);
		wp.Style   = new ButtonResultHandler(this.OnInternetDialogButton);
		wp.sound   = EDialogSound.ui_negative;
		wp.Payload = wl;
		DialogManager.ShowDialogWindowNGUI(wp);
	}

	/// <summary>
	/// Returns true on every path. A null sender means no link is attached, so the press is
	/// ignored.
	/// </summary>
	private bool OnInternetDialogButton(object sender, EButton e)
	{
		WrapLinkData wl = null;
		if (sender != null) wl = (WrapLinkData)sender;
		if (wl == null) return true;
		if (e == EButton.Exit)
		{
			// Application.Quit does not stop the running code, so ExitGUI throws Unity's
			// ExitGUIException to abort the current IMGUI event at once.
			Application.Quit();
			GUIUtility.ExitGUI();
		}
		if (e == EButton.Ok)
		{
			wl.Data.IsLocked = true;
			// Coroutines here are started by method name, so renaming ResourceLoadCoroutineEx,
			// UnPack or LoadPageProofs breaks these calls silently. Ok locks the data before the
			// retry starts.
			this.StartCoroutine("UpdateData", wl.Data);
		}
		return true;
	}
	
	private void OnPackLoaded(object sender, EventArgs e) {
		// Each finished link is removed from its WrapData. Unpacking starts only once every link
		// of the set has arrived. A WrapData sender is unpacked at once.
		if (sender != null && sender is WrapLinkData) {
			WrapLinkData wl = sender as WrapLinkData;
            // Removal is keyed by link name, so IsEmpty turns true only when the last outstanding
            // link of this WrapData has finished.
            wl.Data.Remove(wl.LinkName);
			if (wl.Data.IsEmpty()) {
				this.StartCoroutine("UnPack", wl.Data);
			}
		}
        else if (sender != null && sender is WrapData) {
            StartCoroutine("UnPack", sender as WrapData);
        }
	}

	/// <summary>
	/// The method has no yield. It returns a ResourceExtractRoutine that holds the data twice and
	/// this World as Owner, and OnPackLoaded starts it by name.
	/// </summary>
	private IEnumerator UnPack(WrapData e)
	{
		var routine = new ResourceExtractRoutine();
		routine.Data = e;
		routine.DataRef = e;
		routine.Owner = this;
		return routine;
	}

	/// <summary>
	/// Returns true when no download is needed. On false the WrapData and the progress total are
	/// left untouched, so the caller must fetch the entry.
	/// </summary>
	private bool TryLoadPackEntry(string path_pack, string name_lnk, ref float size_loaded, int size_total, int i, WrapData e) 	{
		// An entry already on disk is treated as downloaded. Its size is added to the progress
		// only while the data is not locked, and it is removed from the pending list.
		if (File.Exists(path_pack + "/" + name_lnk))
		{
			var file = new FileInfo(path_pack + "/" + name_lnk);
			if (!e.IsLocked)
			{
				this.AccumulateLoadedSize(ref size_loaded, size_total, i, (int)file.Length, e.ProgressBar);
			}
			e.Offset = size_total;
			e.Remove(name_lnk);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Like ShowDiskSpaceDialog, but it shows the given size unchanged rather than doubled and also
	/// sets FlagTwo.
	/// </summary>
	internal void ShowSizeErrorDialog(int size) 	{
       WrapWndParams param = new WrapWndParams();
       param.WindowId = 1225;
       param.Caption = GetErrorTitle();
       param.text = GetDiskSpaceMessage(size);
       param.Buttons = new ArrayList();
       param.Buttons.Add(EButton.Exit);
       param.FlagTwo = true;
       DialogManager.ShowDialogWindowNGUI(param);
    }

	/// <summary>
	/// AssignScreen passes id.ToString(), so these keys must match EScreenID member names. A
	/// location without a case, such as "arena", yields an empty string.
	/// </summary>
	internal static string GetScreenLocationName(string str)
	{
		switch (str)
		{
		case "tower" :
			return Locale.GetText(659);
		case "wall" :
			return Locale.GetText(657);
		case "road" :
			return Locale.GetText(658);
		case "landscape" :
			return Locale.GetText(662);
		case "golden_mine" :
			return Locale.GetText(660);
		case "stable" :
			return Locale.GetText(661);
		case "gold_treasury" :
			return Locale.GetText(655);
		case "shrooms_treasury" :
			return Locale.GetText(656);
		}
		return string.Empty;
	}

	internal static void DoNothing()
	{
	}

	/// <summary>
	/// The character's active flag is cleared before the merchant list is requested, and the reply
	/// goes to Merchant.OnItemListReceived.
	/// </summary>
	private static void SendMerchantRequest(object sender, EventArgs e)
	{
		Instance.Character.SetIsActive(false);
		Packet packet = new MerchantItemsPacket();
		ServerHandler.QueuePacket(packet, new EventHandler(Merchant.OnItemListReceived));
	}

	/// <summary>
	/// Maps a tutorial step to its part name, with steps 50 and 51 sharing GAMBLING. The result is
	/// true, meaning the step must not start, when ActiveAction no longer reports that part as
	/// pending.
	/// </summary>
	private static bool IsTutorialStepBlocked(int step)
	{
		var name = string.Empty;
		switch (step)
		{
		case 30 :
			name = "TAVERN";
			break;
		case 52 :
			name = "CAVE";
			break;
		case 32 :
			name = "GUARDING";
			break;
		case 33 :
			name = "LEVEL_UP";
			break;
		case 43 :
			name = "MANSION";
			break;
		case 47 :
			name = "FIRST_PART_SLOTMACHINE";
			break;
		case 49 :
			name = "SLOTMACHINE";
			break;
		case 50 :
			name = "GAMBLING";
			break;
		case 51 :
			name = "GAMBLING";
			break;
		}
		return !ActiveAction.IsPartPending(name);
	}

	private static void CancelTutorialRequest(object sender, EventArgs e)
	{
		ServerHandler.QueuePacket(new MerchantItemsPacket(), new EventHandler(Merchant.OnItemListReceived));
		GetUiRoot().BroadcastMessage("TutorialIsCanceled", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The checks run in a fixed order. A tutorial already on screen wins. Then steps 58 and 57
	/// need their target panel, and without it they end the tutorial on the server and broadcast
	/// TutorialIsCanceled. Then disabled actions or step 49 end the tutorial. Then blocked parts
	/// are dropped silently, and only a step that passes all of these loads the tutorial panel.
	/// </summary>
	internal static void StartTutorialStep(uint step)
	{
		if (TutorialHandler.isInstanceActive)
		{
			return;
		}
		// GameObject.Find only returns active objects, so a panel that exists but is inactive also
		// ends the tutorial.
		if (step == 58 && GameObject.Find(PanelNames.GetSecondTargetPanel()) == null)
		{
			ServerHandler.QueuePacket(new EndTutorialPacket(), new EventHandler(CancelTutorialRequest));
			return;
		}
		if (step == 57 && GameObject.Find(PanelNames.GetFirstTargetPanel()) == null)
		{
			ServerHandler.QueuePacket(new EndTutorialPacket(), new EventHandler(CancelTutorialRequest));
			return;
		}
		// Step 49 is always ended here. The end packet is sent only if the character was marked
		// active, but the flag is cleared in both cases.
		if (ActiveAction.IsDisabled() || step == 49)
		{
			if (Instance.Character.IsActive())
			{
				ServerHandler.QueuePacket(new EndTutorialPacket(), new EventHandler(CancelTutorialRequest));
			}
			Instance.Character.SetIsActive(false);
			return;
		}
		if (IsTutorialStepBlocked((int)step))
		{
			return;
		}
		// The ready handler must be registered before the tutorial panel loads, so
		// OnTutorialStarted can jump to currentStepIndex.
		TutorialHandler.AddReadyHandler(new EventHandler(OnTutorialStarted));
		Instance.Character.SetIsActive(true);
		TutorialHandler.currentStepIndex = (int)step;
		LoadGuiObject("tutorial", PanelNames.GetTutorialPanel(), false);
	}

	/// <summary>
	/// The sender is cast to TutorialHandler without a check, so only the tutorial panel's ready
	/// event may raise this handler.
	/// </summary>
	internal static void OnTutorialStarted(object sender, EventArgs e)
	{
		// Unsubscribes itself, so the handler fires once per started step.
		TutorialHandler.RemoveReadyHandler(new EventHandler(OnTutorialStarted));
		var handler = (TutorialHandler)sender;
		IsFirstLaunch = true;
		handler.GoToStep(TutorialHandler.currentStepIndex);
	}

	/// <summary>
	/// The abbreviated number is wrapped in the currency colour and followed by its icon tag, so
	/// 1500 gold gives the gold colour, then "1.5K[-] [i:i_gold]". Any other currency returns the
	/// plain text.
	/// </summary>
	internal static string GetText(int val, Ecurrency currency)
	{
		var s = GetText(val);
		switch (currency)
		{
		case Ecurrency.gold :
			s = ColorManager.GetColorNGUI(EColor.gold) + s + "[-] [i:i_gold]";
			break;
		case Ecurrency.shrooms :
			s = ColorManager.GetColorNGUI(EColor.shrooms) + s + "[-] [i:i_shroo]";
			break;
		}
		return s;
	}

	/// <summary>
	/// Worked example: 1234567 formats as "1,234,567.0", is cut to "1,234,567", and splits into
	/// three groups, giving "1.2M". Values below 1000, including every negative value, are returned
	/// unabbreviated.
	/// </summary>
	internal static string GetText(int val)
	{
		if (val < 1000)
		{
			return val.ToString();
		}
		// Invariant culture guarantees ',' groups and a '.' decimal point, which the Substring and
		// Split below depend on.
		var s = val.ToString("N1", System.Globalization.CultureInfo.InvariantCulture);
		s = s.Substring(0, s.IndexOf('.'));
		var parts = s.Split(new char[] {','});
		if (parts.Length == 0)
		{
			return "0";
		}
		var suffix = string.Empty;
		// The suffix comes from the number of thousand groups, and int.MaxValue, with four groups,
		// gives "2.1G".
		switch (parts.Length)
		{
		case 2 :
			suffix = "K";
			break;
		case 3 :
			suffix = "M";
			break;
		case 4 :
			suffix = "G";
			break;
		}
		var fraction = string.Empty;
		// Only the first digit of the second group becomes the fraction, and a zero digit is
		// dropped, so 2050 gives "2K".
		if (parts.Length > 1 && parts[1].Length > 0)
		{
			var digit = parts[1][0];
			if (digit != '0')
			{
				fraction = "." + digit;
			}
		}
		return parts[0] + fraction + suffix;
	}

	/// <summary>
	/// The trailing [-] closes the colour tag opened by the prefix.
	/// </summary>
	internal static string GetPlayerNameColored(string name)
	{
		return ColorManager.GetColorNGUI(EColor.playerName) + name + "[-]";
	}

	/// <summary>
	/// Reads the map built by FillScreenReturnMap. A screen with no entry gives invalid.
	/// </summary>
	internal static EScreenID GetScreenReturn(EScreenID id)
	{
		if (Instance.ScreenReturnMap.ContainsKey(id))
		{
			return Instance.ScreenReturnMap[id];
		}
		return EScreenID.invalid;
	}

	/// <summary>
	/// CurrentScreen2 is preferred whenever it is non-zero, because AssignScreen sets it to the
	/// target before the old screen is destroyed. Sub-screens then collapse to their parent
	/// location, for example battlefield and battle_debriefing both report arena.
	/// </summary>
	internal static EScreenID GetNormalizedScreen()
	{
		var id = CurrentScreen2;
		if (id == 0)
		{
			id = GetCurrentScreen();
		}
		switch (id)
		{
		case EScreenID.battlefield :
			return EScreenID.arena;
		case EScreenID.battle_debriefing :
			return EScreenID.arena;
		case EScreenID.intro :
			return EScreenID.craft_hero;
		case EScreenID.table_cost :
			return EScreenID.mansion;
		case EScreenID.shroomsmine :
			return EScreenID.cave;
		case EScreenID.battlefield_quest :
			return EScreenID.suspicious_stranger;
		case EScreenID.quest :
			return EScreenID.suspicious_stranger;
		case EScreenID.facebook_synch :
			// The sync screen belongs to hero creation while the tutorial runs, and to the village
			// otherwise.
			if (Instance != null && Instance.Character != null && Instance.Character.isInTutorial)
			{
				return EScreenID.craft_hero;
			}
			return EScreenID.village;
		}
		return id;
	}

	/// <summary>
	/// Returns the text "0" when no screen is active.
	/// </summary>
	internal static string GetCurrentScreenIdString()
	{
		if (ScreenHandler.currentScreen == null)
		{
			return 0.ToString();
		}
		return ScreenHandler.currentScreen.ScreenIDStr;
	}

	internal static EScreenID GetCurrentScreen()
	{
		if (ScreenHandler.currentScreen == null)
		{
			return EScreenID.invalid;
		}
		return ScreenHandler.currentScreen.ScreenID;
	}

	internal static ScreenBase GetCurrentScreenBase()
	{
		if (ScreenHandler.currentScreen == null)
		{
			return null;
		}
		return ScreenHandler.currentScreen;
	}

	/// <summary>
	/// Every ShowScreen variant ends in AssignScreen with destroyPrev false, so requesting the
	/// screen already shown keeps its state.
	/// </summary>
	internal static void ShowScreenWithHandler(EScreenID id, EventHandler evnt)
	{
		ShowScreenWithTag(id, null, null);
	}

	internal static void ShowScreenWithData(EScreenID id, ScreenSaveData dt)
	{
		ShowScreenWithTag(id, dt, null);
	}

	internal static void ShowScreenWithTag(EScreenID id, ScreenSaveData dt, object tag)
	{
		ShowScreenWithDialogFlag(id, dt, tag, true);
	}

	internal static void ShowScreenWithDialogFlag(EScreenID id, ScreenSaveData dt, object tag, bool useDialoglst)
	{
		AssignScreen(id, dt, tag, useDialoglst, false);
	}

	/// <summary>
	/// While no character exists, every screen is allowed.
	/// </summary>
	private static bool IsScreenAllowed(EScreenID id)
	{
		if (GetCharacter() == null)
		{
			return true;
		}
		return GetCharacter().CanOpenScreen(id, true);
	}

	/// <summary>
	/// A button handler that accepts every button. AssignScreen passes it with dialog 250.
	/// </summary>
	internal static bool AcceptDialog(object sender, EButton bt)
	{
		return true;
	}

	/// <summary>
	/// The checks up to the guild test may change id, or show a dialog and return before any lock
	/// is taken. After that the outgoing screen is recorded, its data is pushed, the new ScreenBase
	/// is built and initialised, and the lock is released.
	/// </summary>
	internal static void AssignScreen(EScreenID id, ScreenSaveData dt, object tag, bool useDialoglst, bool destroyPrev)
	{
		if (UseDebugLog)
		{
			Debug.Log("--------------------AssignCurrScreen = " + id);
		}
		// An id of 0 is ignored outright.
		if (id == 0)
		{
			return;
		}
		// A restricted location shows dialog 258 with the location name inserted and does not
		// switch screens.
		if (GameSettings.m_WrongScreens.ContainsKey(id) && !IgnoreScreenRestrictions)
		{
			var wp = DialogManager.GetWndParams(258, null);
			wp.text = wp.text.Replace("&location", GetScreenLocationName(id.ToString()));
			DialogManager.ShowDialogWindowNGUI(wp);
			return;
		}
		// Intro and hero creation are only reachable during the tutorial. Otherwise the request
		// goes to the village.
		if (id == EScreenID.intro || id == EScreenID.craft_hero)
		{
			if (GetCharacter() != null && !GetCharacter().isInTutorial)
			{
				id = EScreenID.village;
			}
		}
		// The dragon screen needs IsAvailable and a launch check. Low life shows dialog 250, low
		// level shows 261, and any other warning returns without a message.
		if (id == EScreenID.game_dragon)
		{
			if (!IsAvailable())
			{
				return;
			}
			var warning = WarningKind.invalid;
			if (!DragonMapHandler.CheckLaunchAllowed(out warning))
			{
				if (warning == WarningKind.low_life)
				{
					DialogManager.ShowDialogWindowNGUI(250, new ButtonResultHandler(AcceptDialog));
				}
				else if (warning == WarningKind.low_level)
				{
					DialogManager.ShowDialogWindowNGUI(261);
				}
				return;
			}
		}
		// While restrictions apply, the guild is never opened, and dialog 76 is shown instead.
		if (id == EScreenID.guild && !IgnoreScreenRestrictions)
		{
			DialogManager.ShowDialogWindowNGUI(76);
			return;
		}
		// A screen the character may not open falls back to the mansion for the golden mine and to
		// the village for everything else.
		if (!IsScreenAllowed(id))
		{
			if (id == EScreenID.golden_mine)
			{
				id = EScreenID.mansion;
			}
			else
			{
				id = EScreenID.village;
			}
		}
		// GoBackScreen uses the same lock key, so a screen switch through either path holds it the
		// same way.
		AddLock("AssignScreen");
		if (Instance == null)
		{
			return;
		}
		Instance.SetExitRequested(false);
		// ActiveScreen and PrevScreen both capture the outgoing screen before anything changes,
		// and its spinner lock is released.
		ActiveScreen = GetCurrentScreen();
		PrevScreen = ActiveScreen;
		if (ActiveScreen != 0)
		{
			Instance.m_SpinnerHandler.SetLock(ActiveScreen.ToString(), false);
		}
		// Data coming from the battle debriefing is never pushed, so Back never returns to a
		// finished battle.
		if (dt != null && ActiveScreen != EScreenID.battle_debriefing)
		{
			Instance.screenHistory.Push(dt);
		}
		if (ActiveScreen != 0)
		{
			// Mansion and village keep the panel position they were on, so returning to them
			// restores the view.
			if (ActiveScreen == EScreenID.mansion || ActiveScreen == EScreenID.village)
			{
				if (SceneObject != null)
				{
					var scene = SceneObject.GetComponent<SceneHandler>();
					if (scene != null)
					{
						var point = new ScorePoint();
						point.Point = scene.ScenePanel.CurrentScreen;
						scene.SavedPoint = point;
					}
				}
			}
		}
		// Set before the old screen is destroyed, so GetNormalizedScreen already reports the
		// target while the switch runs.
		CurrentScreen2 = id;
		if (ScreenHandler.currentScreen != null)
		{
			// Only a different screen, or an explicit destroyPrev, gets torn down and rebuilt.
			// Re-requesting the same screen releases the lock and keeps its state.
			if (ScreenHandler.currentScreen.ScreenID != id || destroyPrev)
			{
				ScreenHandler.currentScreen.Destroy();
				ScreenHandler.currentScreen = null;
			}
			else
			{
				RemoveLock("AssignScreen");
				return;
			}
		}
		// GetScreenByID may return null, which the null check further down handles by rebuilding
		// the previous screen.
		ScreenHandler.currentScreen = ScreenBase.GetScreenByID(id);
		// Screens listed here are never stored as "LastScreen" and never send the blank packet.
		// This covers startup, hero creation and the battle debriefing.
		if (id != EScreenID.init && id != 0 && id != EScreenID.craft_hero && id != EScreenID.battle_debriefing)
		{
			if (ScreenHandler.currentScreen != null && ScreenHandler.currentScreen.IsSendBlank())
			{
				Packet packet = new BlankPacket();
				ServerHandler.QueuePacket(packet);
			}
			if (ScreenHandler.currentScreen != null && ScreenHandler.currentScreen.CanSetScreen())
			{
				PlayerPrefs.SetInt("LastScreen", (int)ScreenHandler.currentScreen.ScreenID);
				PlayerPrefs.Save();
			}
		}
		// If no screen exists for id, the screen that was active before the switch is rebuilt, so
		// the init sequence below always gets an object.
		if (ScreenHandler.currentScreen == null)
		{
			ScreenHandler.currentScreen = ScreenBase.GetScreenByID(ActiveScreen);
		}
		TooltipBaseHandler.ShowTooltip(null);
		if (ScreenHandler.currentScreen.IsUseTransition)
		{
			SetTransitionVisible(true);
		}
		// Init, ReloadHolder and PostInit must run in this order, after the transition is shown
		// and tooltips are cleared.
		ScreenHandler.currentScreen.Init(tag);
		ScreenHandler.currentScreen.ReloadHolder();
		ScreenHandler.currentScreen.PostInit();
		// BackRequested fires after every switch, both here and in GoBackScreen, with the new
		// screen as sender.
		if (BackRequested != null)
		{
			BackRequested(ScreenHandler.currentScreen, null);
		}
		// The unload runs after the old screen was destroyed, so its assets are no longer held by
		// it. The flag is reset so the next switch skips the unload unless it is requested again.
		if (UIBaseAtlas.NeedUnload)
		{
			Resources.UnloadUnusedAssets();
			UIBaseAtlas.NeedUnload = false;
		}
		RemoveLock("AssignScreen");
	}

	internal static void ShowScreenOption(EScreenID curr, bool useDialoglst)
	{
		ShowScreenWithDialogFlag(curr, null, null, useDialoglst);
	}

	internal static void ShowScreen(EScreenID curr)
	{
		ShowScreenWithDialogFlag(curr, null, null, true);
	}

	internal static void PopScreenHistory()
	{
		Instance.screenHistory.Pop();
	}

	/// <summary>
	/// Only the topmost entry is checked. A matching entry deeper in the history stays.
	/// </summary>
	internal static void RemoveScreenFromHistory(EScreenID id)
	{
		if (Instance.screenHistory.Count == 0)
		{
			return;
		}
		if (Instance.screenHistory.Peek().ScreenID == id)
		{
			Instance.screenHistory.Pop();
		}
	}

	/// <summary>
	/// Returns invalid when the history is empty or before Awake has set Instance.
	/// </summary>
	internal static EScreenID PeekScreenHistory()
	{
		if (Instance != null && Instance.screenHistory.Count > 0)
		{
			var id = Instance.screenHistory.Peek().ScreenID;
			return id;
		}
		return EScreenID.invalid;
	}

	/// <summary>
	/// Pops the newest saved entry and rebuilds that screen, passing its saved State to Init.
	/// Entries for 0 or init are consumed without a switch. With an empty history, the return map
	/// chooses the destination instead.
	/// </summary>
	internal static void GoBackScreen()
	{
		AddLock("AssignScreen");
		// Clears any control held by an IMGUI press, so the old screen's button does not stay
		// captured.
		GUIUtility.hotControl = 0;
		if (Instance.screenHistory.Count != 0)
		{
			PrevScreen = GetCurrentScreen();
			var data = Instance.screenHistory.Pop();
			if (data.ScreenID == 0 || data.ScreenID == EScreenID.init)
			{
				RemoveLock("AssignScreen");
				return;
			}
			// Mansion sub-locations are never restored directly. Going back to one of them lands
			// on the mansion itself.
			if (data.ScreenID == EScreenID.road || data.ScreenID == EScreenID.stable || data.ScreenID == EScreenID.wall || data.ScreenID == EScreenID.tower || data.ScreenID == EScreenID.golden_mine)
			{
				data.ScreenID = EScreenID.mansion;
			}
			// CurrentScreen2 is set before the craft_hero check, so a popped hero-creation entry
			// changes it while the displayed screen stays as it was.
			CurrentScreen2 = data.ScreenID;
			if (CurrentScreen2 == EScreenID.craft_hero)
			{
				RemoveLock("AssignScreen");
				return;
			}
			if (ScreenHandler.currentScreen != null)
			{
				if (ScreenHandler.currentScreen.ScreenID != 0)
				{
					Instance.m_SpinnerHandler.SetLock(ScreenHandler.currentScreen.ScreenID.ToString(), false);
				}
				ScreenHandler.currentScreen.Destroy();
				ScreenHandler.currentScreen = null;
			}
			ScreenHandler.currentScreen = ScreenBase.GetScreenByID(data.ScreenID);
			if (ScreenHandler.currentScreen != null && ScreenHandler.currentScreen.IsSendBlank())
			{
				Packet packet = new BlankPacket();
				ServerHandler.QueuePacket(packet);
			}
			if (ScreenHandler.currentScreen != null && ScreenHandler.currentScreen.CanSetScreen())
			{
				if (UseDebugLog)
				{
					Debug.LogWarning("Store Screen from Prefs ######### <<<<<< = " + ScreenHandler.currentScreen.ScreenID);
				}
				PlayerPrefs.SetInt("LastScreen", (int)ScreenHandler.currentScreen.ScreenID);
				PlayerPrefs.Save();
			}
			if (ScreenHandler.currentScreen == null)
			{
				RemoveLock("AssignScreen");
				Application.Quit();
			}
			if (ScreenHandler.currentScreen.IsUseTransition)
			{
				SetTransitionVisible(true);
			}
			TooltipBaseHandler.ShowTooltip(null);
			ScreenHandler.currentScreen.Init(data.State);
			ScreenHandler.currentScreen.ReloadHolder();
			ScreenHandler.currentScreen.PostInit();
			if (BackRequested != null)
			{
				BackRequested(ScreenHandler.currentScreen, null);
			}
			if (UIBaseAtlas.NeedUnload)
			{
				if (UseDebugLog)
				{
					Debug.Log("----------------------------------------- UnloadUnusedAssets");
				}
				Resources.UnloadUnusedAssets();
				UIBaseAtlas.NeedUnload = false;
			}
		}
		else if (ScreenHandler.currentScreen != null)
		{
			// Example: on a screen mapped to village, Back with an empty history calls
			// ShowScreen(village). An unmapped screen passes invalid to AssignScreen.
			ShowScreen(GetScreenReturn(ScreenHandler.currentScreen.ScreenID));
		}
		RemoveLock("AssignScreen");
	}

	private void LogObjects(StreamWriter sw, Object[] arr)
	{
	}

	private void ResetState2()
	{
	}

	/// <summary>
	/// The tooltip object is activated recursively before the text is sent to it through
	/// SendMessage.
	/// </summary>
	internal static void ShowTimerTransition(ETimer timer_from, ETimer timer_to)
	{
		TransformTools.SetActiveRecursively(Instance.Tooltip.gameObject, true);
		Instance.Tooltip.SendMessage("ShowMessage", GetTimerTransitionText(timer_from, timer_to));
	}

	/// <summary>
	/// Shows localized text localId through the same tooltip path as ShowTimerTransition.
	/// </summary>
	internal static void ShowTimerMessage(int localId, ETimer tmr)
	{
		TransformTools.SetActiveRecursively(Instance.Tooltip.gameObject, true);
		Instance.Tooltip.SendMessage("ShowMessage", Locale.GetText(localId));
	}

	internal static void ClearTimerBlock(object sender, EventArgs e)
	{
		IsServerOnline = false;
	}

	/// <summary>
	/// Example: leaving guard_timer for quest_timer gives text 888. fight_timer and dragon_timer
	/// share one text for each source, and any pair without a case, including every pair from fight
	/// or dragon, gives an empty string.
	/// </summary>
	private static string GetTimerTransitionText(ETimer timer_from, ETimer timer_to)
	{
		switch (timer_from)
		{
		case ETimer.shrooms_cave_timer :
			switch (timer_to)
			{
			case ETimer.guard_timer :
				return Locale.GetText(884);
			case ETimer.quest_timer :
				return Locale.GetText(889);
			case ETimer.fight_timer :
				return Locale.GetText(882);
			case ETimer.dragon_timer :
				return Locale.GetText(882);
			}
			break;
		case ETimer.guard_timer :
			switch (timer_to)
			{
			case ETimer.shrooms_cave_timer :
				return Locale.GetText(886);
			case ETimer.quest_timer :
				return Locale.GetText(888);
			case ETimer.fight_timer :
				return Locale.GetText(881);
			case ETimer.dragon_timer :
				return Locale.GetText(881);
			}
			break;
		case ETimer.quest_timer :
			switch (timer_to)
			{
			case ETimer.shrooms_cave_timer :
				return Locale.GetText(887);
			case ETimer.guard_timer :
				return Locale.GetText(885);
			case ETimer.fight_timer :
				return Locale.GetText(883);
			case ETimer.dragon_timer :
				return Locale.GetText(883);
			}
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Each configured pair maps a screen to where GetScreenReturn sends Back when the history is
	/// empty. It adds entries and never clears the map first.
	/// </summary>
	private void FillScreenReturnMap()
	{
		foreach (ScreenCurrLastPair pair in m_ScreenCurrLastPair)
		{
			ScreenReturnMap.Add(pair.m_ScreenCurr, pair.m_ScreenLast);
		}
	}

	/// <summary>
	/// Delegates to the ScreenScaler created in Awake, so it needs Awake to have run.
	/// </summary>
	public static float GetScaleScreen(bool isWidth)
	{
		return Instance.Device.GetScaleScreen(isWidth);
	}

	/// <summary>
	/// Only the 1920x1200 and 800x480 types have their own bundle, and every other type falls back
	/// to the 800x480 one, giving "screen800x480/screen800x480.u3d".
	/// </summary>
	private string GetScreenBundleName()
	{
		var s = EScreenTypes.screen800x480.ToString();
		if (ScreenScaler.GetScreenType() == EScreenTypes.screen1920x1200 || ScreenScaler.GetScreenType() == EScreenTypes.screen800x480)
		{
			s = ScreenScaler.GetScreenType().ToString();
		}
		return s + "/" + s + ".u3d";
	}

	/// <summary>
	/// Instance and Character are set before the LoadPageProfile coroutine starts. ActiveLocks
	/// exists before ClearLocks, and LoadBuildData fills the building tables that
	/// BuildingFromScreen and related lookups reload only when empty.
	/// </summary>
	private void Awake()
	{
		TimerService = new TimerManager();
		if (Application.platform == RuntimePlatform.IPhonePlayer && !ServerHandler.GetPackageName().Contains("tango") && UseDebugLog)
		{
			NerdGPG.Use = true;
		}
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform != RuntimePlatform.WindowsEditor)
		{
			UseEditorLoadPageProofs = false;
		}
		// Arrows default to shown on the first launch only. An existing choice is kept.
		if (!PlayerPrefs.HasKey("SHOW_ARROWS"))
		{
			PlayerPrefs.SetInt("SHOW_ARROWS", 1);
			PlayerPrefs.Save();
		}
		Instance = this;
		Character = new CharacterInfo(EPoliticalSide.self);
		StartCoroutine("LoadPageProfile");
		NotificationPlugin.ResetPluginStartWithInit();
		AndroidBridge = new AndroidJavaClass("net.jalrizo.angryheroes.plugin.GameActivity");
		if (!m_UseDebugLog)
		{
			UseDebugLog = PlayerPrefs.GetInt("dbgmode", 0) == 1;
		}
		SetPassChanged(PlayerPrefs.GetInt("PassChanged", 0) != 0);
		SetSkipPassChanged(PlayerPrefs.GetInt("SkipPassChanged", 0) != 0);
		if (UseDebugLog)
		{
			Debug.LogError(string.Concat(new object[] {"PASS CHANGED ---------------------  ", GetPassChanged(), " SKIP CHANGE PASS -------------------", GetSkipPassChanged()}));
		}
		CheckOn = PlayerPrefs.GetInt("checkon", 0) == 1;
		ActivateCurrentHoliday();
		FontRoot = m_HeroFont;
		TransformTools.SetActiveRecursively(m_Transition.gameObject, true);
		ActiveLocks = new Dictionary<string, int>();
		ScreenCollider = gameObject.GetComponent<BoxCollider>();
		ScreenCollider.isTrigger = false;
		Input.multiTouchEnabled = false;
		UsePathList = m_UsePathList;
		UseDebugLog = m_UseDebugLog;
		UsePathList = false;
		// Keeps the display from dimming while resources load and during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		LoadBuildData();
		// With m_UsePause true, OnApplicationPause handles pause and resume, rather than quitting
		// the application.
		m_UsePause = IsPaused = true;
		Camera.main.orthographic = true;
		Instance = this;

        HandlersByKind = new Dictionary<EKind, ScreenRouteInfo>();

		// The window rect holds the screen size as it was at start-up, not later sizes.
		BaseWindowRect = new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height);
        Device = new ScreenScaler();

        // Device must be initialised before the screen-type check below, which reads the type it
        // detects.
        Device.Init();
        // The smallest screen type gets a larger font delta and zero horizontal spacing on the
        // hero font.
        if (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240)
        {
            UIBaseLabel.DeltaScaleFont = 2;
            if (m_HeroFont != null)
            {
                m_HeroFont.GetComponent<UIFont>().horizontalSpacing = 0;
            }
        }
       
        if (UseDebugLog)
        {
            Debug.LogWarning(string.Concat(new object[] {" ################ ScreenCoeff = ", GetScaleFactor(), "  y = ", ScaleCoeff.y, "  x = ", ScaleCoeff.x, " ", BaseWindowRect}));
        }
		// Locks are cleared before the ScreenHandler component is ensured, so the first
		// AssignScreen starts with no held locks.
		ClearLocks();
		EnsureScreenHandler();
	}

	/// <summary>
	/// Allows only the two landscape orientations, for both the screen and the on-screen keyboard.
	/// </summary>
	private void SetAutorotation()
	{
		TouchScreenKeyboard.autorotateToPortrait           = false;
		TouchScreenKeyboard.autorotateToPortraitUpsideDown = false;
		TouchScreenKeyboard.autorotateToLandscapeLeft      = true;
		TouchScreenKeyboard.autorotateToLandscapeRight     = true;
		Screen.autorotateToLandscapeLeft                   = true;
		Screen.autorotateToLandscapeRight                  = true;
		Screen.autorotateToPortrait                        = false;
		Screen.autorotateToPortraitUpsideDown              = false;
	}

	/// <summary>
	/// Only the two landscape readings change Screen.orientation. Portrait, face-up, face-down and
	/// unknown readings keep the current orientation.
	/// </summary>
	private void UpdateOrientation()
	{
		CurrentOrientation = Input.deviceOrientation;
		if (CurrentOrientation == DeviceOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		else if (CurrentOrientation == DeviceOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}
}
