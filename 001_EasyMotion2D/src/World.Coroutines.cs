/*
 * Coroutines on World that hold work back until the interface is free. EventsEx takes a KindedData
 * event and polls once a second until the HUD is visible and no dragon scene, offline slot
 * machine, dialog or debriefing screen is in the way. It then either builds one combined summary
 * window for a SUMMARY_EVENT, or shows a notification button while a mini-game, battle or shop is
 * active, waits for it to end and passes the event to HandleEvent. The remaining coroutines fade
 * an audio source back up, show the forced password change dialog after the player reaches the
 * mansion or village, reinitialise the avatar after a second, and open the account-attach prompt
 * after five minutes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;


public partial class World : MonoBehaviour {

	/// <summary>
	/// Gates run in a fixed order: HUD, offline slot machine, dragon scenes, the quest-result
	/// shortcut, open dialogs, then the summary branch or the mini-game waits. Each wait polls once
	/// per second, so an event can be delayed for as long as the blocking state lasts.
	/// </summary>
	IEnumerator EventsEx(object eventArg) {
		// The argument must be a KindedData; any other type throws at this cast before the first
		// yield.
		KindedData currentEvent = (KindedData)eventArg;

		while (!IsHudVisible) {
			yield return new WaitForSeconds(1.0f);
		}
		// The offline slot-machine wait is only checked once World.Instance exists.
		if (World.Instance != null) {
			while (World.GetCurrentScreen() == EScreenID.slot_mashine && World.IsOfflineMode) {
				yield return new WaitForSeconds(1.0f);
			}
		}
		while (World.GetCurrentScreen() == EScreenID.game_dragon || DragonOutroHandler.isActive || DragonIntroHandler.isActive || DragonMapHandler.IsActive) {
			yield return new WaitForSeconds(1.0f);
		}
		// A quest result that arrives on the quest screen clears both the screen's dialogs and the
		// DialogManager list and is handled at once, so it does not wait for those dialogs to
		// close in the loop below.
		if (currentEvent.Kind == EKind.QUEST_FAIL || currentEvent.Kind == EKind.QUEST_SUCCESS) {
			if (World.GetCurrentScreen() == EScreenID.quest) {
				World.GetCurrentScreenBase().RemoveAllDialogs();
				DialogManager.RemoveAllDialogs();
				HandleEvent(currentEvent);
				yield break;
			}
		}
		// Waits until no NGUI dialog is open and the battle debriefing screen has been left.
		while (DialogManager.DialogListNGUI.Count > 0 || World.GetCurrentScreen() == EScreenID.battle_debriefing) {
			yield return new WaitForSeconds(1.0f);
		}
		
		string notificationText = string.Empty;

		// A summary event is turned into one window listing every sub-event and ends the
		// coroutine; it never reaches HandleEvent.
		if (currentEvent.Kind == EKind.SUMMARY_EVENT) {

			Dictionary<string, object> eventParams = currentEvent.Params;

			bool needsAlert = false;
			bool isFightResult = false;
			bool lastEnterLongAgo = false;
			bool hasGift = false;
			// Each key is a numeric EKind and non-numeric keys are skipped. A value is either an
			// int count, meaning several events of that kind, or a details dictionary.
			if (eventParams.Count > 0) {
				foreach(KeyValuePair<string, object> currentParam in eventParams) {
					int parsedKind = 0;
					if (int.TryParse(currentParam.Key, out parsedKind)) {
						EKind kind = (EKind)parsedKind;
						Dictionary<string, object> paramData = null;
						if (currentParam.Value.GetType() != typeof(int)) {
							// Any value that is not an int is cast to Dictionary<string, object>,
							// so values must be one of those two types.
							paramData = (Dictionary<string, object>)currentParam.Value;
						}
						if (World.UseDebugLog) {
							Debug.LogWarning(">>>>>>>>>>>>>>>>>>>. KIND " + kind);
						}
						// A fight result sets isFightResult, which drops the last line of the
						// header built later.
						if (kind == EKind.FIGHT_OPPONENT_AVOID_BATTLE || kind == EKind.FIGHT_OPPONENT_DRAW || kind == EKind.FIGHT_OPPONENT_LOOSE || kind == EKind.FIGHT_OPPONENT_WON) {
							isFightResult = true;
							needsAlert = true;
							string arenaText = string.Empty;
							if (currentParam.Value.GetType() == typeof(int)) { //много боёв
								arenaText = Locale.GetText(1161);
								// For example, a value of 3 replaces &count with the colour-tagged
								// 3, with [-] closing the colour.
								arenaText = arenaText.Replace("&count", "[feb7b5]" + ((int)currentParam.Value).ToString() + "[-]"); 
							} else { //определённый бой
								arenaText = Locale.GetText(1160);
								if (paramData != null) { //пришли более детальные данные
									if (paramData.ContainsKey("name")) {
										arenaText = arenaText.Replace("&name", "[feb7b5]" + paramData["name"].ToString() + "[-]");
									}
									// If both name and user_name are present, the first Replace
									// has already consumed &name, so name wins and user_name is
									// used only when name is absent.
									if (paramData.ContainsKey("user_name")) {
										arenaText = arenaText.Replace("&name", "[feb7b5]" + paramData["user_name"].ToString() + "[-]");
									}
								} 				
							}
							notificationText += "\n[t:notif_arena]  " + arenaText + "\n";
						}
						if (kind == EKind.GIFT) {
							hasGift = true;
							string giftText = string.Empty;
							if (currentParam.Value.GetType() == typeof(int)) {
								giftText = Locale.GetText(1902);
							} else {
								giftText = Locale.GetText(1901);
								// The detailed gift text needs both keys; gift_title is itself a
								// locale id, cast to int and looked up again.
								if (paramData != null && paramData.ContainsKey("from") && paramData.ContainsKey("gift_title")) { //пришли более детальные данные
									giftText = giftText.Replace("&name", "[FEA388]" + paramData["from"].ToString() + "[-]");
									giftText = giftText.Replace("&gift", "[FEA388]" + Locale.GetText((int)paramData["gift_title"]) + "[-]");
								} 				
							}
							notificationText += "\n[t:notif_gift]  " + giftText + "\n";
						}
						// An expired item whose key starts with g_ also counts as a gift, so the
						// gift list is requested again below.
						if (kind == EKind.ITEM_EXPIRED
							&& paramData != null 
							&& paramData.ContainsKey("key") 
							&& paramData["key"].ToString().StartsWith("g_")) 
						{
							hasGift = true;
						}

						if (kind == EKind.GUARD_FINISHED) {
							needsAlert = true;
							notificationText += "\n[t:notif_guard]  " + Locale.GetText(1179) + "\n";
						}

						if (kind == EKind.QUEST_SUCCESS) {
							needsAlert = true;
							notificationText += "\n[t:notif_quest]  " + Locale.GetText(1177) + "\n";
						}
						if (kind == EKind.QUEST_FAIL) {
							needsAlert = true;
							notificationText += "\n[t:notif_quest]  " + Locale.GetText(1178) + "\n";
						}
						if (kind == EKind.SHROOMS_CAVE_SUCCESS) {
							needsAlert = true;
							notificationText += "\n[t:notif_mining]  " + Locale.GetText(1180) + "\n";
						}
						if (kind == EKind.SHROOMS_CAVE_FAIL) {
							needsAlert = true;
							notificationText += "\n[t:notif_mining]  " + Locale.GetText(1181) + "\n";
						}

						if (kind == EKind.LEVEL_UP) {
							needsAlert = true;
							string levelText = Locale.GetText(1094);
							// Without details nothing is added for a level-up; if level is
							// missing, the template is appended with its placeholders unreplaced.
							if (paramData != null) {
								if (paramData.ContainsKey("level")) {
									levelText = levelText.Replace("&level", paramData["level"].ToString());
									if (paramData.ContainsKey("money4")) {
										levelText = levelText.Replace("&value", ((int)paramData["money4"]).ToString());
									} else {
										levelText = levelText.Replace("&value", "0");
									}
								} 
								notificationText += "\n[t:i_level]  " + levelText + "\n";
							} 
						}

						// Item extension and the income, building and friendship lines add text
						// without setting needsAlert.
						if (kind == EKind.ITEM_EXTEND_FINISHED) {
							string extendText = Locale.GetText(2304);
							notificationText += "\n[t:i_it_lvl]  " + extendText + "\n";
						}

						if (kind == EKind.TEMP_ERN_MONEY && paramData != null && paramData.ContainsKey("ern_money")) {
							string ernMoneyText = Locale.GetText(1171);
							// For example, hours_pass 30 selects the other template, while 23
							// keeps the default one.
							if (paramData.ContainsKey("hours_pass") && (int)paramData["hours_pass"] >= 24) { //1 день
								ernMoneyText = Locale.GetText(1201);
							}
							ernMoneyText = ernMoneyText.Replace("&value", paramData["ern_money"].ToString());
							notificationText += "\n[t:i_gold]  " + ernMoneyText + "\n";
						}

						// Only the gold and shrooms treasuries produce a line, both from the same
						// template with a different icon.
						if (kind == EKind.BUILDING_EXPIRE) {
							string buildingName = string.Empty;
							string buildingIcon = string.Empty;
							if (paramData != null && paramData.ContainsKey("userbuilding")) {
								buildingName = (string)paramData["userbuilding"];
							}
							if (buildingName == EBuildings.gold_treasury.ToString()) {
								buildingIcon = "[i:i_gold]";
								string goldTreasuryText = Locale.GetText(1309);
								goldTreasuryText = goldTreasuryText.Replace("&icon", buildingIcon);
								notificationText += "\n" + goldTreasuryText + "\n";
							}
							if (buildingName == EBuildings.shrooms_treasury.ToString()) {
								buildingIcon = "[i:i_shroo]";
								string shroomsTreasuryText = Locale.GetText(1309);
								shroomsTreasuryText = shroomsTreasuryText.Replace("&icon", buildingIcon);
								notificationText += "\n" + shroomsTreasuryText + "\n";
							}
						}

						if (kind == EKind.FRIENDSHIP_REQUEST){
							string friendRequestText = string.Empty;
							// An int value gives the count text; a dictionary without user_name
							// still appends the icon with empty text.
							if (currentParam.Value.GetType() == typeof(int)) { 
								friendRequestText = Locale.GetText(1370).Replace("&value", "[feb7b5]" + ((int)currentParam.Value).ToString() + "[-]"); 
							} else if (paramData != null && paramData.ContainsKey("user_name")) { //пришли более детальные данные
								friendRequestText = Locale.GetText(1367).Replace("&name", "[feb7b5]" + paramData["user_name"].ToString() + "[-]"); 
							}
							notificationText += "\n[t:notif_friend]  " + friendRequestText + "\n";
						}
					
						if (kind == EKind.FRIENDSHIP_CONFIRMED ){ 
							string friendConfirmedText = string.Empty;
							if (currentParam.Value.GetType() == typeof(int)) { 
								friendConfirmedText = Locale.GetText(1368).Replace("&value", "[feb7b5]" + ((int)currentParam.Value).ToString() + "[-]"); 
							} else if (paramData != null && paramData.ContainsKey("user_name")) { //пришли более детальные данные
								friendConfirmedText = Locale.GetText(1365).Replace("&name", "[feb7b5]" + paramData["user_name"].ToString() + "[-]"); 
							}
							notificationText += "\n[t:notif_friend]  " + friendConfirmedText + "\n";
						}
						if (kind == EKind.FRIENDSHIP_CANCELED ){
							string friendCanceledText = string.Empty;
							if (currentParam.Value.GetType() == typeof(int)) { 
								friendCanceledText = Locale.GetText(1369).Replace("&value", "[feb7b5]" + ((int)currentParam.Value).ToString() + "[-]"); 
							} else if (paramData != null && paramData.ContainsKey("user_name")) { //пришли более детальные данные
								friendCanceledText = Locale.GetText(1366).Replace("&name", "[feb7b5]" + paramData["user_name"].ToString() + "[-]"); 
							}
							notificationText += "\n" + friendCanceledText + "\n";
						}				

						if (kind == EKind.TOURNAMENT_IS_FINISHED) {
							needsAlert = true;
							notificationText += "\n[t:notif_tour]  " + Locale.GetText(2120) + "\n";
						}
						if (kind == EKind.TOURNAMENT_WEEKLY_IS_FINISHED) {
							needsAlert = true;
							notificationText += "\n[t:notif_tour]  " + Locale.GetText(2172) + "\n";
						} 

						// Only flags the event here; the flag replaces the whole window content
						// after the loop.
						if (kind == EKind.LAST_ENTER_MORE_THEN_WEEK) {
							lastEnterLongAgo = true;
						}

						if (kind == EKind.GLOBAL_DRAGON_FLY_OUT) {
							needsAlert = true;
							notificationText += "\n[t:notif_dragon]  " + Locale.GetText(2151) + "\n";
						}
						if (kind == EKind.GLOBAL_DRAGON_KILLED) {
							needsAlert = true;
							notificationText += "\n[t:notif_dragon]  " + Locale.GetText(2151) + "\n";
						}
						if (kind == EKind.SPONSOR_EARNED) {
							needsAlert = true;
							string sponsorText = Locale.GetText(2195);
							if (paramData != null && paramData.ContainsKey("money3")) { 
								string sponsorMoney = paramData["money3"].ToString();
								sponsorText = sponsorText.Replace("&value", "[bb44bb]" + sponsorMoney + "[-]");
							}
							notificationText += "\n[t:i_shroo]  " + sponsorText + "\n";
						}
					}
				}
			}
			// For example, needsAlert true and isFightResult false gives three lines: the title,
			// the alert line and the trailing line; a fight result keeps only the first two.
			string headerText = Locale.GetText(1156) + "\n" + Locale.GetText(needsAlert ? 1158 : 1157) + (isFightResult ? string.Empty : ("\n" + Locale.GetText(1159)));
			
			// A long absence overrides everything: only that header is shown and the collected
			// notification text is discarded.
			if (lastEnterLongAgo) {
				headerText = Locale.GetText(1723);
				notificationText = string.Empty;
			}

			if (hasGift) {
				// Queues a gifts request for the current character's user id, with
				// World.OnGiftsRequested as the callback.
				ServerHandler.QueuePacket(new GiftsPacket(true, new string[] {World.GetCharacter().m_UserID}), new EventHandler(World.OnGiftsRequested));
			}

			// The window goes into the top panel; if the loaded object lacks a
			// GUIInitEventsHandler it is destroyed rather than left empty.
			GameObject eventsObject = World.LoadGuiObjectWithSnap("GUIInitEvents", PanelNames.GetTopPanel(), true, true); //нужно поверх всего
			if (eventsObject != null) {
				GUIInitEventsHandler eventsHandler = eventsObject.GetComponent<GUIInitEventsHandler>();
				if (eventsHandler != null) {
					eventsHandler.labelHeader.text = headerText;
					eventsHandler.labelText.text = notificationText;
				} else {
					Object.Destroy(eventsObject);
				}
			}
			yield break;
		}
		
		// Other events wait while a quest is active; quest results break out at once because they
		// concern that quest.
		while (QuestHandler.isActive) {
			if (currentEvent.Kind == EKind.QUEST_FAIL || currentEvent.Kind == EKind.QUEST_SUCCESS) {
				break;
			} else {
				yield return new WaitForSeconds(1.0f);
			}
		}
		
		// While a battle, mini-game, gift screen, merchant, market or dragon game is open, the
		// event is signalled only by a notification button of the matching type, and the full
		// handling waits below.
		if (ArenaBattleFieldHandler.IsActive || 
		    QuestBattleFieldHandler.IsActive ||
		    GUIAlchemyGameHandler.gameProcess || 
		    GiftsMainUserHandler.giftsIsActive || 
		    GiftsUserHandler.giftsIsActive || 
		    GUIWheelOfFortuneHandler.IsActive || 
		    GUIShellHandler.isActive || 
		    FairGameBowHandler.isActive || 
		    SlotMashineHandler.isSlotActive ||
		    MerchantHandler.IsActive ||
		    MarketHandler.IsActive || 
		    World.GetCurrentScreen() == EScreenID.game_dragon
			)
		{
			// Only draw, loose and won map to the arena button; other kinds, including a
			// friendship confirmation, show no button.
			if (currentEvent.Kind == EKind.FIGHT_OPPONENT_DRAW || currentEvent.Kind == EKind.FIGHT_OPPONENT_LOOSE || currentEvent.Kind == EKind.FIGHT_OPPONENT_WON) {
				World.GetCharacter().ShowButtonWithType(ENotificationType.arena);
			}
			if (currentEvent.Kind == EKind.QUEST_FAIL || currentEvent.Kind == EKind.QUEST_SUCCESS) {
				World.GetCharacter().ShowButtonWithType(ENotificationType.quest);
			}
			if (currentEvent.Kind == EKind.GUARD_FINISHED) {
				World.GetCharacter().ShowButtonWithType(ENotificationType.guard);
			}
			
			if (currentEvent.Kind == EKind.SHROOMS_CAVE_FAIL || currentEvent.Kind == EKind.SHROOMS_CAVE_SUCCESS) {
				World.GetCharacter().ShowButtonWithType(ENotificationType.mining);
			}
			if (currentEvent.Kind == EKind.GIFT) {
				World.GetCharacter().ShowButtonWithType(ENotificationType.gift);
			}
			if (currentEvent.Kind == EKind.FRIENDSHIP_REQUEST ){
				World.GetCharacter().ShowButtonWithType(ENotificationType.friend);
			}
		}
		
		// Same conditions as above, polled until all of them are false.
		while (ArenaBattleFieldHandler.IsActive || 
		       QuestBattleFieldHandler.IsActive || 
		       GUIAlchemyGameHandler.gameProcess || 
		       GiftsMainUserHandler.giftsIsActive || 
		       GiftsUserHandler.giftsIsActive || 
		       GUIWheelOfFortuneHandler.IsActive || 
		       GUIShellHandler.isActive || 
		       FairGameBowHandler.isActive || 
		       SlotMashineHandler.isSlotActive ||
		       MerchantHandler.IsActive ||
		       MarketHandler.IsActive || 
		       World.GetCurrentScreen() == EScreenID.game_dragon
		       )
		{
			yield return new WaitForSeconds(1.0f);
		}


		// The wheel-of-fortune event also waits until the character has no dialog or wheel open; a
		// missing character does not block it.
		if (currentEvent.Kind == EKind.CAN_PLAY_WHEEEL_OF_FORTUNE) {
			while ((World.GetCharacter() != null && World.GetCharacter().IsDialogOrWheelOn()) || DragonIntroHandler.isActive || World.GetCurrentScreen() == EScreenID.game_dragon) {
				yield return new WaitForSeconds(1.0f);	
			}
		}

		// Dragon scenes are checked again because one may have started during the earlier waits.
		while (World.GetCurrentScreen() == EScreenID.game_dragon || DragonOutroHandler.isActive || DragonIntroHandler.isActive || DragonMapHandler.IsActive) {
			yield return new WaitForSeconds(1.0f);	
		}

		// Reached only after every gate has passed; the final yield simply ends the coroutine.
		HandleEvent(currentEvent);
		yield return 0;
	}
	
	// делаем звук нормальным
	IEnumerator _MakeMusicNormalFade(GameObject target) {
		if (target != null) {
			AudioSource audioSource = target.GetComponent<AudioSource>();
			AudioOnGameObject audioOnObject = target.GetComponent<AudioOnGameObject>();
			
			float targetVolume = 1.0f;
			if (audioOnObject != null) {
				// Without an AudioOnGameObject the full fade volume, scale 1, is the target.
				targetVolume = audioOnObject.customPercentVolume; //бывают фоновые звуки, которые делаем тише в несколько раз
			}
			
			if (audioSource != null) {
				// The null check stops the loop if the source is destroyed mid-fade. If the target
				// is 0 or below, or the volume is already there, the loop never runs.
				while (audioSource != null && audioSource.volume < World.musicFadeVolume * targetVolume) {
					audioSource.volume += Time.deltaTime * 5.0f;
					// Clamping prevents overshoot. For example, with deltaTime 0.02 and a target
					// of 0.5, each step adds 0.1, so about five steps reach 0.5.
					audioSource.volume = Mathf.Clamp(audioSource.volume, 0, World.musicFadeVolume * targetVolume);
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		yield return 0;
	}

	IEnumerator _WaitElementAndCallback(object stateArg) {
		// The state argument must be a WrapAssignDelegate whose m_Params is a string, or these
		// casts throw.
		WrapAssignDelegate assignDelegate = (WrapAssignDelegate)stateArg;
		string delegateParams = (string)assignDelegate.m_Params;
		while (true) {
			GUIJalrizo.ElementBase element = null;
			if (element != null) {
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		// The callback is invoked with null sender and null arguments.
		if (assignDelegate.Callback != null) {
			assignDelegate.Callback.Invoke(null, null);
		}
		yield return 0;
	}
		
	IEnumerator _CoroutineForceDataScreen() {
		// Starting from init means the first pass never shows the dialog; the check uses the
		// screen recorded two seconds earlier.
		EScreenID previousScreen = EScreenID.init;
		while (true) {
			// The dialog appears only when no dialog or wheel is open and the previously sampled
			// screen was the mansion or the village.
			if (!World.GetCharacter().IsDialogOrWheelOn() && 
			    (previousScreen == EScreenID.mansion || previousScreen == EScreenID.village)) { //не все экраны подряд, а Особняк или Деревня
				
				GameObject forcePassDialog = World.LoadGuiObjectWithSnap("GUIDlgForcePassChange", PanelNames.GetDialogPanel(), true, true);
				// Tells the loaded dialog to enter forced mode; DontRequireReceiver avoids an
				// error if no component handles SetForcePass.
				forcePassDialog.SendMessage("SetForcePass", SendMessageOptions.DontRequireReceiver);
				yield return 0;
				// The dialog is shown once and the polling loop ends.
				yield break;
			}
			previousScreen = World.GetCurrentScreen();
			yield return new WaitForSeconds(2.0f);
		}
	}

	IEnumerator _AvatarReinit() {
		// The one-second delay runs before the character is rebuilt; a missing character is
		// skipped.
		yield return new WaitForSeconds(1.0f);
		if (World.GetCharacter() != null) {
			World.GetCharacter().Reinit();
			// The view mode is set after Reinit so that the avatar visibility applies to the
			// rebuilt character.
			World.GetCharacter().SetViewMode(ViewVisibilityMode.avatar);
		}
		yield return 0;
	}

	IEnumerator _InitLoginWnd() {
		// Waits 300 seconds, five minutes, before showing the account-attached login prompt with
		// these three flags.
		yield return new WaitForSeconds(300.0f);
		LoginHandler.ShowAccountAttached(true, false, false);
	}
	
}
