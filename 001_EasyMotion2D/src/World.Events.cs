/*
 * Turns server events (KindedData) into player-facing reactions on the World singleton.
 * HandleEvent switches on the event kind: most cases fill a WrapWndParams with localized caption
 * and text, replace "&..." placeholders from the event's Params, and pass it to DialogManager.
 * Some cases also change character state, queue server packets or switch screens. Dialogs with
 * buttons carry a ButtonResultHandler and a Payload, and the handlers further down receive that
 * Payload as their sender. Every handler shown returns true on every path.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public partial class World : MonoBehaviour
{
	/// <summary>
	/// Entry point for one event. A null event is logged (when UseDebugLog is set), reported
	/// through ErrorReportException, and otherwise ignored. Kinds with no matching case, and
	/// SUMMARY_EVENT, do nothing.
	/// </summary>
	internal void HandleEvent(KindedData eh)
	{	
		if(eh == null)
		{
			if (UseDebugLog)
				Debug.LogWarning("########  WORLD CreateEventWnd  eh = NULL");
			ErrorReportException.SentFormattedMSG("WORLD CreateEventWnd  eh = NULL", "WORLD CreateEventWnd  eh = NULL");
			return;
		}
		
		if (UseDebugLog)
			Debug.LogWarning("########  WORLD CreateEventWnd " + eh.Kind.ToString() );
		
		// Each case reads only the Params keys it needs. Most optional keys are checked with
		// ContainsKey before use, so a missing key leaves the placeholder text as the localized
		// string has it.
		switch (eh.Kind)
		{
			case EKind.ITEM_EXPIRED:
				ShowNoticeDialog(eh);
				break;

			// A building-expiry event is routed to the same reply handler used for treasure
			// replies, passing the whole event through.
			case EKind.BUILDING_EXPIRE:
				OnTreasureReply(eh);
				break;

			// All six arena fight outcomes share one news window. ShowNewsArenaWindow receives the
			// event and tells the outcomes apart.
			case EKind.FIGHT_USER_WON:
				ShowNewsArenaWindow(eh);
				break;

			case EKind.FIGHT_USER_LOOSE:
				ShowNewsArenaWindow(eh);
				break;

			case EKind.FIGHT_OPPONENT_WON:
				ShowNewsArenaWindow(eh);
				break;

			case EKind.FIGHT_OPPONENT_LOOSE:
				ShowNewsArenaWindow(eh);
				break;

			case EKind.FIGHT_OPPONENT_DRAW:
				ShowNewsArenaWindow(eh);
				break;

			case EKind.FIGHT_OPPONENT_AVOID_BATTLE:
				ShowNewsArenaWindow(eh);
				break;
			
			// Cave results only pick a fixed dialog id per outcome and raise the mining
			// notification. The event's Params are not read.
			case EKind.SHROOMS_CAVE_SUCCESS:
				DialogManager.ShowDialogWindowNGUI(25);
				GetCharacter().SetNotification(ENotificationType.mining);
				break;

			case EKind.SHROOMS_CAVE_FAIL:
				DialogManager.ShowDialogWindowNGUI(26);
				GetCharacter().SetNotification(ENotificationType.mining);
				break;
			
			// Only a successful quest also queues a CurrentItemsPacket, so the item list is
			// requested again after possible rewards. It has no reply callback.
			case EKind.QUEST_SUCCESS:
				WaitForQuestScreen(eh);
				ServerHandler.QueuePacket(new CurrentItemsPacket(), null);
				break;

			case EKind.QUEST_FAIL:
				WaitForQuestScreen(eh);
				break;
			
			// The guard result dialog takes string parameters, so every Params value is converted
			// with ToString into a new dictionary. The ContainsKey guard keeps Add from throwing
			// if a key is already present.
			case EKind.GUARD_FINISHED:
				GetCharacter().SetNotification(ENotificationType.guard);
				Dictionary<string, string> d = new Dictionary<string, string>();
				foreach(KeyValuePair<string, object> kp in eh.Params)
				{
					if(!d.ContainsKey(kp.Key))
					{
						d.Add(kp.Key, kp.Value.ToString());
					}
				}
				// "experience" is forced to exist, defaulting to "0", so the dialog always has a
				// value for it even when the server omits the field.
				if (!d.ContainsKey("experience")) 
				{
					d.Add("experience", "0");
				}
				DialogManager.ShowDialogWindowNGUI(40, d, null);
				break;

			// The gift list is re-requested for the current user before the dialog is built.
			// OnGiftsRequested stores the reply in the item bag.
			case EKind.GIFT:
				ServerHandler.QueuePacket(new GiftsPacket(true, new string[] { GetCharacter().m_UserID }), new EventHandler(OnGiftsRequested));
				GetCharacter().SetNotification( ENotificationType.gift );
				string gift_type_key = string.Empty;
				string from = string.Empty;
				// gift_title is a locale text id, cast straight to Int32. When it is absent, 0 is
				// passed to Locale.GetText.
				int gift_name = 0;
				if ( eh.Params.ContainsKey("gift_key") )
					gift_type_key = eh.Params[ "gift_key" ].ToString();
				if ( eh.Params.ContainsKey("gift_title") )
					gift_name = (Int32)eh.Params["gift_title"];
				if ( eh.Params.ContainsKey("from") )
					from = eh.Params[ "from" ].ToString();
				
				// The sender name and gift title are wrapped in NGUI colour tags ([RRGGBB] ...
				// [-]) around the localized connecting phrase.
				string str_giftText = string.Concat("[FEA388]", from ,"[-] ", Locale.GetText( 1808 ), " [FEA388]", Locale.GetText( gift_name ) ,"[-]");

				WrapWndParams w_p = new WrapWndParams();
				w_p.FlagFour	= true;
				w_p.LineSpacing = 1.2f;
				w_p.NoticeId = gift_type_key;
				w_p.Caption = Locale.GetText( 1806 );
				w_p.text = str_giftText;
				w_p.sound = EDialogSound.ui_pop_up;
				// The Profile button is offered only when the sender's id is known. That id
				// becomes the Payload, which OnProfileButton later uses as an int user id.
				if (eh.Params.ContainsKey("from_id"))
				{
					w_p.Payload = eh.Params ["from_id"];
					w_p.Buttons = new System.Collections.ArrayList() { EButton.Profile, EButton.Ok };
					w_p.Style = new ButtonResultHandler (OnProfileButton);
				}
				DialogManager.ShowDialogWindowNGUI(w_p);
				break;

			// When a first-payment bonus price is still registered, a purchase consumes it. The
			// registry entry is cleared and every object under the UI anchor is told to drop its
			// bonus balloon, with no error if none handles the message.
			case EKind.SHROOMS_BOUGHT:
				if (PriceRegistry.GetPrice(GameConfigKey.money2_bonus_packs_first_pay) != null)
				{
					PriceRegistry.ClearFirstPayBonus();
					m_UIAnchor.BroadcastMessage("RemoveBonusBaloon", SendMessageOptions.DontRequireReceiver);
				}
				
				// Stops the balance-polling coroutine by name, since the purchase has now been
				// confirmed by the server.
				Instance.StopCoroutine("CheckBalance");
				
				// The displayed amount is money3, with "+bonus" appended only for a positive
				// bonus. For example, money3 100 and money3_bonus 20 give "100+20", and a bonus of
				// 0 gives just "100".
				string msg = ((int)eh.Params["money3"]).ToString();
				if (eh.Params.ContainsKey("money3_bonus"))
				{
					int bonus = (Int32)eh.Params["money3_bonus"];
					if (bonus > 0 ) msg = string.Concat(msg, "+", bonus.ToString());
                }

				// The analytics value is money3 divided by ten and truncated toward zero. For
				// example, 125 becomes 12.5 and is tracked as 12. The payment system defaults to
				// the literal "unknow".
				int path3 = 0;
				if (eh.Params.ContainsKey("money3"))
					path3 = (int)((int)eh.Params["money3"] / 10f);

				string pay_system = "unknow";
				if (eh.Params.ContainsKey("pay_system"))
					pay_system = eh.Params["pay_system"].ToString();

				GoogleAnalytics.instance.TrackItem("Shrooms", "Buy", pay_system, path3);

				DialogManager.ShowDialogWindowNGUI(new WrapWndParams{ WindowId = 52, NoticeId = "ib_success", Caption = Locale.GetText(674), sound = EDialogSound.ui_positive, text = Locale.GetText(725).Replace("&value", msg)});
				// After the success dialog, the "special_boost" merchant category is requested
				// again.
				Merchant.RequestCategory("special_boost");
				break;

			case EKind.LEVEL_UP:
				// At level 3 the level-up also shows the rate prompt, which opens the store when Rate is
				// pressed.
				if (Character.GetLevel() == 3) DialogManager.ShowDialogWindowNGUI(161, new ButtonResultHandler(OnRateButton));
				// The level-up dialog text is localized string 805. "&new_lvl" and "&value" are
				// replaced only when the event carries "level" and "money4", and the level is
				// coloured while money4 is inserted as is.
				WrapWndParams wp = new WrapWndParams ();
				wp.WindowId = 56;
				wp.NoticeId = "ib_success";
				wp.Caption = Locale.GetText (804);
				wp.sound = EDialogSound.ui_level_up;
				wp.text = Locale.GetText (805);
				if (eh.Params.ContainsKey ("level"))
					wp.text = wp.text.Replace ("&new_lvl", "[fea388]" + eh.Params ["level"].ToString () + "[-]");
				if (eh.Params.ContainsKey ("money4"))
					wp.text = wp.text.Replace ("&value", "[fea388]" + eh.Params ["money4"].ToString () + "[-]");
				DialogManager.ShowDialogWindowNGUI (wp);

				// The level-up animation is loaded asynchronously. AttachToAnchor parents it under
				// the UI anchor once the load calls back.
				ResourceHandler.Load("guilevelupanimation", new WrapAssignDelegate(new AssignDelegate(AttachToAnchor), null));
					
				// Level 2 starts tutorial step 33 and marks the level-up tutorial flag.
				if(Character.GetLevel() == 2) {
					StartTutorialStep(33u);
					ActiveAction.SetFlag(TutorialFlags.LEVEL_UP);
				}
				// An optional server command rides on the level-up event and is handed to
				// RunCommand. Unknown commands are ignored there.
				if (eh.Params.ContainsKey("command"))
				{
					RunCommand((string)eh.Params["command"]);
				}
				break;

			// The invite bonus text inserts the coloured inviter name and the plain money2 amount,
			// each only if present.
			case EKind.IVITE_BONUS:
				wp = new WrapWndParams();
				wp.NoticeId = "ib_notice";
				wp.Caption = Locale.GetText( 1086 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText( 1318 );
				if (eh.Params.ContainsKey("name"))
					wp.text = wp.text.Replace("&name", "[fea388]" + eh.Params["name"].ToString() + "[-]"); 
				if (eh.Params.ContainsKey("money2"))
					wp.text = wp.text.Replace("&value", eh.Params["money2"].ToString()); 
				DialogManager.ShowDialogWindowNGUI(wp);
				break;


			// The jackpot notice is skipped for the winner. winner_id and the local user id are
			// both trimmed before comparing, so surrounding whitespace does not cause a mismatch.
			case EKind.GLOBAL_WON_MONEY1_JACKPOT:
				if ( eh.Params.ContainsKey("winner_id") && eh.Params[ "winner_id" ].ToString().Trim() == Instance.Character.m_UserID.Trim() )
					break;

				wp = new WrapWndParams();
				wp.NoticeId = "ib_jackpot_gold";
				wp.Caption = Locale.GetText( 1292 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText( 1315 );

				// The Attack button is offered only when the character is not active. Its payload
				// is the winner's username, which OnJackpotButton uses as the arena search name.
				if ( GetCharacter().IsActive() ) wp.Buttons = new System.Collections.ArrayList(){ EButton.Ok };
				else wp.Buttons = new System.Collections.ArrayList() { EButton.Attack, EButton.Ok };
				wp.Payload = eh.Params[ "username" ];
				wp.Style = new ButtonResultHandler( OnJackpotButton );

				if (eh.Params.ContainsKey("username"))
					wp.text = wp.text.Replace("&username", "[fea388]" + eh.Params["username"].ToString() + "[-]");
				if(eh.Params.ContainsKey("winning"))
					wp.text = wp.text.Replace("&winning", eh.Params["winning"].ToString());
				DialogManager.ShowDialogWindowNGUI(wp);
				break;

			// The second-currency jackpot uses the same winner check and text as the first, but
			// shows only the default buttons and no button handler.
			case EKind.GLOBAL_WON_MONEY2_JACKPOT:
				if ( eh.Params.ContainsKey("winner_id") && eh.Params[ "winner_id" ].ToString().Trim() == Instance.Character.m_UserID.Trim() )
					break;

				wp = new WrapWndParams();
				wp.NoticeId = "ib_jackpot";
				wp.Caption = Locale.GetText( 1292 ); 
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText( 1315 ); 
				if ( eh.Params.ContainsKey("username") )
                    wp.text = wp.text.Replace("&username", "[fea388]" + eh.Params["username"].ToString() + "[-]"); 
				if ( eh.Params.ContainsKey("winning") )
					wp.text = wp.text.Replace("&winning", eh.Params["winning"].ToString()); 
				DialogManager.ShowDialogWindowNGUI(wp);
				break;

			// user_id and id default to 0 when absent. id becomes the dialog's WindowId, and
			// user_id becomes the Payload that OnFriendRequestButton sends back to the server.
			case EKind.FRIENDSHIP_REQUEST:
				GetCharacter().SetNotification( ENotificationType.friend );
				int user_id = 0;
				if ( eh.Params.ContainsKey("user_id") )
					user_id = ( int)eh.Params["user_id"];
			
				int id = 0;
				if ( eh.Params.ContainsKey("id") )
					id = ( int)eh.Params["id"];

				WrapWndParams w_pr = new WrapWndParams();
				w_pr.WindowId = id;
				w_pr.Payload = user_id;
				w_pr.NoticeId = "ib_friends";
				w_pr.Buttons = new System.Collections.ArrayList(){ EButton.Accept, EButton.Reject };
				w_pr.Style = new ButtonResultHandler( OnFriendRequestButton);
				w_pr.Caption = Locale.GetText( 1331 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1333 ); 

				if ( eh.Params.ContainsKey("user_name") )
                    w_pr.text = w_pr.text.Replace("&name", "[fea388]" + eh.Params["user_name"].ToString() + "[-]"); 
				DialogManager.ShowDialogWindowNGUI( w_pr );

				// Calling OnFriendshipAccepted directly marks the friend list dirty and raises
				// DialogClosed. This happens for requests, confirmations and cancellations alike,
				// whatever button is later pressed.
				OnFriendshipAccepted( null, null );
				break;

			case EKind.FRIENDSHIP_CONFIRMED:
				w_pr = new WrapWndParams();
				w_pr.NoticeId = "ib_friends";
				w_pr.Caption = Locale.GetText( 1334 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1335 ); 

				if ( eh.Params.ContainsKey("user_name") )
                    w_pr.text = w_pr.text.Replace("&name", "[fea388]" + eh.Params["user_name"].ToString() + "[-]"); 
				DialogManager.ShowDialogWindowNGUI( w_pr );

				OnFriendshipAccepted( null, null );
				break;

			case EKind.FRIENDSHIP_CANCELED:
				w_pr = new WrapWndParams();
				w_pr.NoticeId = "ib_friends";
				w_pr.Caption = Locale.GetText( 1336 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1337 ); 

				if ( eh.Params.ContainsKey("user_name") )
					w_pr.text = w_pr.text.Replace("&name", "[fea388]" + eh.Params["user_name"].ToString() + "[-]"); 
				DialogManager.ShowDialogWindowNGUI( w_pr );

				OnFriendshipAccepted( null, null );
				break;

			// The time_left value is appended after a colour tag without a closing tag.
			// ShowMailConfirmDialog returns without showing anything for an active character here,
			// because locked is false.
			case EKind.MAIL_REQUIRED_CONFIRM:
				ShowMailConfirmDialog( false, "[feb7b5]" + eh.Params["time_left"] );
				break;

			case EKind.YOU_INVITE:
				w_pr = new WrapWndParams();
				w_pr.NoticeId = "ib_inv_friends";
				w_pr.Caption = Locale.GetText( 1510 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1341 ); 

				if ( eh.Params.ContainsKey("user_name") )
                    w_pr.text = w_pr.text.Replace("&name", "[fea388]" + eh.Params["user_name"].ToString() + "[-]"); 
				DialogManager.ShowDialogWindowNGUI( w_pr );
				break;

			case EKind.YOU_HAVE_BEEN_INVITED:
				w_pr = new WrapWndParams();
				w_pr.NoticeId = "ib_inv_friends";
				w_pr.Caption = Locale.GetText( 1510 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1511 ); 

				if ( eh.Params.ContainsKey("user_name") )
					w_pr.text = w_pr.text.Replace("&name", "[fea388]" + eh.Params["user_name"].ToString() + "[-]"); 
				DialogManager.ShowDialogWindowNGUI( w_pr );
				break;

			// Referral bonus texts replace "&name" without colour tags, unlike the other
			// friendship notices, and fill "&money3" when the amount is present.
			case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
				w_pr = new WrapWndParams();
				w_pr.NoticeId = "ib_inv_friends";
				w_pr.Caption = Locale.GetText( 1510 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1340 ); 

				if ( eh.Params.ContainsKey("referal_name") )
					w_pr.text = w_pr.text.Replace("&name", eh.Params["referal_name"].ToString()); 
				if (eh.Params.ContainsKey("money3"))
					w_pr.text = w_pr.text.Replace("&money3", eh.Params["money3"].ToString()); 
				DialogManager.ShowDialogWindowNGUI( w_pr );
				break;

			case EKind.BONUS_FOR_REFERRAL_REGISTRATION:
				w_pr = new WrapWndParams();
				w_pr.NoticeId = "ib_inv_friends";
				w_pr.Caption = Locale.GetText( 1510 ); 
				w_pr.sound = EDialogSound.ui_message;
				w_pr.text = Locale.GetText( 1511 ); 

				if ( eh.Params.ContainsKey("user_name") )
					w_pr.text = w_pr.text.Replace("&name", eh.Params["user_name"].ToString()); 
				if (eh.Params.ContainsKey("money3"))
					w_pr.text = w_pr.text.Replace("&money3", eh.Params["money3"].ToString()); 
				DialogManager.ShowDialogWindowNGUI( w_pr );
				break;

			case EKind.GIFT_FROM_ADMIN:
				DialogManager.ShowDialogWindowNGUI(new WrapWndParams{ NoticeId = "ib_shr_find", Caption = Locale.GetText( 1721 ), sound = EDialogSound.ui_message, text = Locale.GetText( 1722 )});
				break;

			// money1 takes precedence over money2 and picks a currency-specific text. With neither
			// key, text 1888 is used and "&value" is replaced with an empty string.
			case EKind.MARKET_ITEM:
				string msg_to_seller = string.Empty;
				string mount = string.Empty;
				if ( eh.Params.ContainsKey("money1") )
				{
					msg_to_seller = Locale.GetText( 1886 ); 
					mount = ((int)eh.Params["money1"]).ToString();
				}
				else
					if ( eh.Params.ContainsKey("money2") )
				{
					msg_to_seller = Locale.GetText( 1887 ); 
					mount = ((int)eh.Params["money2"]).ToString();
				} else msg_to_seller = Locale.GetText( 1888 );

				string name = string.Empty;
				if ( eh.Params.ContainsKey( "buyer_name"))
					name = (string)eh.Params["buyer_name"];

				string item = string.Empty;
				if (  eh.Params.ContainsKey("item_title"))
				{
					int title = (Int32)eh.Params["item_title"];
					item = Locale.GetText( title );
				}

				// Without item_id the dialog uses WindowId 147. With it the id is offset, so
				// item_id 42 gives WindowId 100042.
				int item_id = 147;
				if (  eh.Params.ContainsKey("item_id"))
					item_id = 100000 + (int)eh.Params["item_id"]; // 100000 base for user items

				msg_to_seller = msg_to_seller.Replace("&name", "[feb7b5]" + name + "[-]").Replace("&item", "[feb7b5]" + item + "[-]").Replace("&value",mount);

				DialogManager.ShowDialogWindowNGUI(new WrapWndParams{ WindowId = item_id ,NoticeId = "ib_alch_dealer", Caption = Locale.GetText( 1655 ), sound = EDialogSound.ui_message, text = msg_to_seller });
				break;

			case EKind.MARKET_ITEM_RETURNED:
				string item_retrunred = string.Empty;
				if (  eh.Params.ContainsKey("item_title"))
				{
					int title = (Int32)eh.Params["item_title"];
					item_retrunred = Locale.GetText( title );
				}

				// The returned item's title is coloured into text 1888, the same text used for a
				// sale with no currency.
				string msg_to_сreator = Locale.GetText( 1888 ).Replace("&item", "[feb7b5]" + item_retrunred + "[-]"); 

				DialogManager.ShowDialogWindowNGUI(new WrapWndParams{ NoticeId = "ib_alch_dealer", Caption = Locale.GetText( 1656 ), sound = EDialogSound.ui_message, text = msg_to_сreator });
				break;

			// Once the player has dismissed the wheel, the PlayerPrefs key written by
			// OnWheelButton suppresses this prompt on every later event.
			case EKind.CAN_PLAY_WHEEEL_OF_FORTUNE:
				if (PlayerPrefs.HasKey("WheelFortuneDissmiss")) break;

				WrapWndParams wpp = new WrapWndParams();
				wpp.Caption = Locale.GetText( 1890 ); 
				wpp.text = Locale.GetText( 1896 ); 
				wpp.sound = EDialogSound.ui_pop_up;
				wpp.Buttons = new System.Collections.ArrayList() { EButton.Spin, EButton.Dismiss  };
				wpp.NoticeId = "ib_fairgirl";
				wpp.Style = new ButtonResultHandler( OnWheelButton);
				DialogManager.ShowDialogWindowNGUI(wpp);
				break;

			case EKind.DISCOUNT_USED_EXPIRED:
				WrapWndParams wppp = new WrapWndParams();
				wppp.sound = EDialogSound.ui_pop_up;
				wppp.NoticeId = "ib_notice";

				string str_Txt = Locale.GetText(1932);

				// When the event carries "key", the localized name from "title" is coloured into
				// "&name". After the dialog, the item bag refreshes its discounts either way.
				if (eh != null && eh.Params.ContainsKey("key"))
				{
					string str_title = Locale.GetText( (int)eh.Params["title"] );
					str_Txt = str_Txt.Replace("&name", "[FEA388]" + str_title + "[-]");
				}

				wppp.text = str_Txt;
				DialogManager.ShowDialogWindowNGUI(wppp);

				GetCharacter().GetItemBag().RefreshDiscounts();
				break;

			// The tournament id from Params is the Payload. OnTournamentResult opens the results
			// window for it only when it arrives as an int.
			case EKind.TOURNAMENT_IS_FINISHED:
				wp = new WrapWndParams (2115);
				wp.NoticeId = "ib_fairboy";
				wp.Caption = Locale.GetText ( 2116 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText ( 2115 );
				wp.Payload = eh.Params ["tournament_id"];
				wp.Style = new ButtonResultHandler(OnTournamentResult);
				wp.Buttons = new ArrayList () { EButton.SeeResults, EButton.Back };
				DialogManager.ShowDialogWindowNGUI (wp);
				break;
			
			case EKind.TOURNAMENT_WEEKLY_IS_FINISHED:
				wp = new WrapWndParams (2171);
				wp.NoticeId = "ib_fairgirl";
				wp.Caption = Locale.GetText ( 2116 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText ( 2171 );
				wp.Payload = eh.Params ["tournament_id"];
				wp.Style = new ButtonResultHandler(OnTournamentResult);
				wp.Buttons = new ArrayList () { EButton.SeeResults, EButton.Back };
				DialogManager.ShowDialogWindowNGUI (wp);
				break;

			case EKind.SPONSOR_EARNED:
				wp = new WrapWndParams (2194);
				wp.NoticeId = "ib_dealer";
				wp.Caption = Locale.GetText ( 1217 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText ( 2194 );
				if(eh != null && eh.Params.ContainsKey("money3")) {
					string setted_mount = eh.Params["money3"].ToString();
					wp.text = wp.text.Replace("&value", "[bb44bb]" + setted_mount + "[-]");
				}
				// The Dealer button is offered only when the player is not already on the shrooms
				// screen. On that screen only Ok is shown.
				if(GetCurrentScreen() != EScreenID.shrooms) {
					wp.Buttons = new ArrayList () { EButton.Dealer, EButton.Ok };
				} else {
					wp.Buttons = new ArrayList () { EButton.Ok };
				}
				DialogManager.ShowDialogWindowNGUI (wp);
				break;

			// Guild texts colour the guild and creator names through GetPlayerNameColored, and the
			// guild flag goes into ExtraText.
			case EKind.GUILD_KICKED:
				wp = new WrapWndParams(2245);
				wp.NoticeId = "ib_dealer";
				wp.Caption = Locale.GetText( 2248 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText(2245);
				if (eh != null)
				{
					if (eh.Params.ContainsKey("guild_name"))
                        wp.text = wp.text.Replace("&guild", GetPlayerNameColored (eh.Params["guild_name"].ToString ()));
					if (eh.Params.ContainsKey("guild_creator_name"))
                        wp.text = wp.text.Replace("&name", GetPlayerNameColored (eh.Params["guild_creator_name"].ToString ()));
					if (eh.Params.ContainsKey("guild_flag"))
						wp.ExtraText = eh.Params [ "guild_flag" ].ToString ();
					// Leaving the guild only resets state when the kick is for the player's
					// current guild: the guild id drops to zero and the cached guild is cleared.
					if (eh.Params.ContainsKey ("guild_id") && GetCharacter ().GetGuildId () == (int)eh.Params["guild_id"])
					{
						GetCharacter ().StoreGuildId (0);
						CurrentGuild = null;
					}
				}
				wp.Buttons = new System.Collections.ArrayList(){ EButton.Ok };
				DialogManager.ShowDialogWindowNGUI(wp);
				// A kicked player who is on any guild screen is moved to the village after the
				// dialog is shown.
				if (GuildHandler.IsGuildScreen(GetCurrentScreen()))
					ShowScreen(EScreenID.village);
				break;

			// An accepted request stores the new guild id on the character through SetGuildId.
			case EKind.GUILD_REQUEST_ACCEPTED:
				wp = new WrapWndParams(2246);
				wp.NoticeId = "ib_dealer";
				wp.Caption = Locale.GetText( 2249 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText(2246);
				if (eh != null)
				{
					if (eh.Params.ContainsKey("guild_name"))
						wp.text = wp.text.Replace("&guild", GetPlayerNameColored (eh.Params["guild_name"].ToString ()));
					if (eh.Params.ContainsKey("guild_creator_name"))
						wp.text = wp.text.Replace("&name", GetPlayerNameColored (eh.Params["guild_creator_name"].ToString ()));
					if (eh.Params.ContainsKey("guild_flag"))
						wp.ExtraText = eh.Params [ "guild_flag" ].ToString ();
					if (eh.Params.ContainsKey ("guild_id"))
					{
						GetCharacter ().SetGuildId ((int)eh.Params ["guild_id"]);
					}
				}
				wp.Buttons = new System.Collections.ArrayList(){ EButton.Ok };
				DialogManager.ShowDialogWindowNGUI(wp);
				break;

			// A declined request reuses the accepted-request text with a different caption and
			// changes no character state.
			case EKind.GUILD_REQUEST_DECLINED:
				wp = new WrapWndParams(2246);
				wp.NoticeId = "ib_dealer";
				wp.Caption = Locale.GetText( 2250 );
				wp.sound = EDialogSound.ui_message;
				wp.text = Locale.GetText(2246);
				if (eh != null)
				{
					if (eh.Params.ContainsKey("guild_name"))
						wp.text = wp.text.Replace("&guild", GetPlayerNameColored (eh.Params["guild_name"].ToString ()));
					if (eh.Params.ContainsKey("guild_creator_name"))
						wp.text = wp.text.Replace("&name", GetPlayerNameColored (eh.Params["guild_creator_name"].ToString ()));
					if (eh.Params.ContainsKey("guild_flag"))
						wp.ExtraText = eh.Params [ "guild_flag" ].ToString ();
				}
				wp.Buttons = new System.Collections.ArrayList(){ EButton.Ok };
				DialogManager.ShowDialogWindowNGUI(wp);
				break;

			// Each field is parsed with a default (0 or empty), so missing keys do not throw. The
			// item is updated in the bag before any UI is shown.
			case EKind.ITEM_EXTEND_FINISHED:
				string _key = Locale.GetText(JsonUtils.Parse<Int32>(eh.Params, "title", 0));
				string _level =	 JsonUtils.Parse<Int32>(eh.Params, "item_level", 0).ToString();
				string _bfkey = JsonUtils.Parse<String>(eh.Params, "key", string.Empty);
				string _targetId = JsonUtils.Parse<Int32>(eh.Params, "item_id", 0).ToString();
				
				GetCharacter().GetItemBag().UpdateItem(_targetId);
				
				// On the forge screen the dedicated craft result window is loaded and initialised
				// with the item title, key and level. Elsewhere a generic dialog shows the
				// coloured name and level.
				if(GetCurrentScreen() == EScreenID.forge_village)
				{
					GameObject craftWindow = LoadGuiObject( "GUICraftResultDialog", PanelNames.CraftResultPanel(), true );
					GUICraftResultDialogHandler craftResult = craftWindow.GetComponent<GUICraftResultDialogHandler>();
					craftResult.Init(_key, _bfkey, _level);
				}
				else
				{
					wp = new WrapWndParams(2033); 
					wp.NoticeId = "ib_forge_smith";
					wp.Caption = Locale.GetText ( 1655 );
					wp.sound = EDialogSound.ui_message;
					wp.text = Locale.GetText(2033);
					wp.text = wp.text.Replace("&item_name", GetPlayerNameColored(_key)); 
					wp.text = wp.text.Replace("&level", GetPlayerNameColored(_level));
					wp.Buttons = new System.Collections.ArrayList(){ EButton.Ok };
					DialogManager.ShowDialogWindowNGUI(wp); 
				}
				break;
			
			case EKind.SUMMARY_EVENT:
				break;
		}
	}

	/// <summary>
	/// Opens the tournament results window only for SeeResults with an int payload. A null sender,
	/// a failed window load or a missing handler component end quietly.
	/// </summary>
	bool OnTournamentResult (object sender, EButton bt)
	{
		if (sender == null)
			return true; 

		if (bt == EButton.SeeResults) 
		{
			if (sender is int) 
			{
				int _tournamentId = (int)sender;
				GameObject newWindow = LoadGuiObjectWithSnap("GUITournamentResult", PanelNames.TournamentResultPanel(), true, true);
				if(newWindow == null)
					return true;

				GUITournamentsResultsHandler tournamentResults = newWindow.GetComponent<GUITournamentsResultsHandler>();
				if(tournamentResults == null)
					return true;
				
				tournamentResults.Init(_tournamentId);
			} 
		}

		return true;
	}

	/// <summary>
	/// Load callback for the level-up animation. The loaded object is placed under the UI anchor
	/// with unit scale at local position (0, 0, -100), and a null load is ignored.
	/// </summary>
	void AttachToAnchor(UnityEngine.Object sender, WrapAssignDelegate wd)
	{
		if(sender == null)
			return;
		
		GameObject item = (GameObject)sender;
		item.transform.parent = m_UIAnchor.transform; 
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = new Vector3( 0f, 0f, -100f);
	}

	/// <summary>
	/// For the Profile button, opens the player profile window and requests the profile for the int
	/// payload. The loader is stopped silently at any missing window or component.
	/// </summary>
	bool OnProfileButton (object sender, EButton bt)
	{
		if (sender == null)
			return true;

		if (bt == EButton.Profile && sender is int)
		{
			GameObject newWindow = LoadGuiObjectWithSnap("GUIPlayerProfile", PanelNames.PlayerProfilePanel(), true, true);
			if(newWindow == null)
				return true;

			UserProfileHandler profile = newWindow.GetComponent<UserProfileHandler>();
			if(profile == null)
				return true;

			profile.RequestProfile((int)sender, true, true, false);
		}

		return true;
	}

	/// <summary>
	/// Spin opens the fortune game screen. Dismiss persists a PlayerPrefs flag immediately with
	/// Save, which HandleEvent checks before showing the wheel prompt again.
	/// </summary>
	bool OnWheelButton (object sender, EButton bt)
	{
		switch (bt)
		{
			case EButton.Spin:
				ShowScreenWithData(EScreenID.game_fortune, new ScreenSaveData());
				break;

			case EButton.Dismiss:
				PlayerPrefs.SetInt("WheelFortuneDissmiss", 1);
				PlayerPrefs.Save();
				break;
		}
		return true;
	}

	/// <summary>
	/// Runs a server-sent command string. Only "show_wheel" is recognised, and all other commands
	/// do nothing.
	/// </summary>
	void RunCommand (string cmd)
	{
		switch (cmd)
		{
			case "show_wheel":
				// The wheel is offered only when the dragon timer reads 0 and the player is not on
				// the dragon game screen.
				if (GetDragonTimer() == 0 && GetCurrentScreen() != EScreenID.game_dragon)
				{
					if (UseDebugLog)
						Debug.LogWarning("########## CommandProc === show_wheel");
					// Sets the last wheel play time to one day (86400 seconds) before the current
					// server time. It then feeds a synthetic wheel event back through the EventsEx
					// coroutine.
					GetCharacter().wheel_last_play_time = (int)GetServerTime() - 86400;
					KindedData data = new KindedData();
					data.Kind = EKind.CAN_PLAY_WHEEEL_OF_FORTUNE;
					Instance.StartCoroutine("EventsEx", data);
				}
				break;
		}
	}

	/// <summary>
	/// Reply callback for the gifts request. The sender is the parsed response dictionary, and the
	/// gifts list is read from its "vars" entry.
	/// </summary>
	internal static void OnGiftsRequested (object sender, EventArgs e)
	{
		if (sender == null)
			return;

		Dictionary<string, object> response = (Dictionary<string, object>)sender;
		ArrayList gifts = null;
		if (response.ContainsKey("vars"))
		{
			Dictionary<string, object> vars = (Dictionary<string, object>)response["vars"];
			if (vars.ContainsKey("gifts"))
				gifts = (ArrayList)vars["gifts"];
		}
		// When "vars" or "gifts" is missing, null is passed to SetGifts together with the world's
		// Changed callback.
		GetCharacter().GetItemBag().SetGifts(gifts, Instance.Changed);
	}

	/// <summary>
	/// For Attack, silently ignores the press while the fight timer is not ready. With no fights
	/// left it shows dialog 21 instead.
	/// </summary>
	bool OnJackpotButton (object sender, EButton bt)
	{
		if (bt == EButton.Attack)
		{
			if (!Instance.TimerService.IsReady(ETimer.fight_timer))
				return true;

			if (GetCharacter().fights < 1)
			{
				DialogManager.ShowDialogWindowNGUI(21);
				return true;
			}

			// Otherwise the arena is told to search automatically for the jackpot winner's
			// username, taken from the payload, before the arena screen opens.
			ArenaHandler.AutoSearchByName = true;
			ArenaHandler.AutoSearchName = (string)sender;
			ShowScreen(EScreenID.arena);
		}
		return true;
	}

	/// <summary>
	/// Non-locked reminders are skipped for active characters. A locked reminder is always shown
	/// and swaps Later for Exit, and locked is passed as the Payload for OnMailButton.
	/// </summary>
	internal static void ShowMailConfirmDialog (bool locked, string date)
	{
		if (GetCharacter().IsActive() && !locked)
			return;

		string text = Locale.GetText(1460);
		text = text.Replace("&email", "[feb7b5]" + Instance.Character.mail + "[-]");
		ArrayList buttons = new ArrayList() { EButton.ReSend, EButton.Later };
		text = text.Replace("&date", date);
		if (locked)
			buttons = new ArrayList() { EButton.ReSend, EButton.Exit };

		DialogManager.ShowDialogWindowNGUI(new WrapWndParams{ text = text, NoticeId = "ib_shr_find", Buttons = buttons, Style = new ButtonResultHandler(Instance.OnMailButton), sound = EDialogSound.ui_negative, Payload = locked });
	}

	/// <summary>
	/// The payload is read back as the locked flag, which defaults to false.
	/// </summary>
	bool OnMailButton (object sender, EButton bt)
	{
		bool locked = false;
		if (sender != null && sender is bool)
			locked = (bool)sender;

		// For a locked account, resending the mail quits the application once the server replies.
		// Otherwise the packet is queued without a callback.
		if (bt == EButton.ReSend)
		{
			SendConfirmationMailPacket packet = new SendConfirmationMailPacket();
			if (locked)
				ServerHandler.QueuePacket(packet, new EventHandler(QuitApplication));
			else
				ServerHandler.QueuePacket(packet);
		}

		if (bt == EButton.Exit)
			Application.Quit();

		return true;
	}

	void QuitApplication (object sender, EventArgs e)
	{
		Application.Quit();
	}

	/// <summary>
	/// The Rate button opens the store through OpenMarket. Any other button only closes the dialog.
	/// </summary>
	internal static bool OnRateButton (object swnder, EButton e)
	{
		if (e == EButton.Rate)
			OpenMarket();
		return true;
	}

	/// <summary>
	/// The payload is the requesting user's id, defaulting to 0 when it is not an int. Accept
	/// confirms the friendship and refreshes friends on reply, while Reject sends a delete with no
	/// callback.
	/// </summary>
	bool OnFriendRequestButton (object sender, EButton bt)
	{
		int userId = 0;
		if (sender != null && sender.GetType() == typeof(int))
			userId = (int)sender;

		if (bt == EButton.Accept)
		{
			Packet packet = new ConfirmFriendshipPacket(userId);
			ServerHandler.QueuePacket(packet, new EventHandler(OnFriendshipAccepted));
		}

		if (bt == EButton.Reject)
		{
			Packet packet = new DeleteFriendshipPacket2(userId);
			ServerHandler.QueuePacket(packet);
		}

		return true;
	}

	/// <summary>
	/// Marks the cached friend list dirty and notifies DialogClosed listeners, if any, passing null
	/// sender and args.
	/// </summary>
	void OnFriendshipAccepted (object sender, EventArgs e)
	{
		FriendsDirty = true;
		if (DialogClosed != null)
			DialogClosed(null, null);
	}

	/// <summary>
	/// The Treasury button opens the gold treasury screen with fresh save data, and other buttons
	/// do nothing.
	/// </summary>
	bool OnGoldTreasuryButton (object sender, EButton bt)
	{
		if (bt == EButton.Treasury)
			ShowScreenWithData(EScreenID.gold_treasury, new ScreenSaveData());
		return true;
	}

	/// <summary>
	/// The Treasury button opens the shrooms treasury screen with fresh save data, and other
	/// buttons do nothing.
	/// </summary>
	bool OnShroomsTreasuryButton (object sender, EButton bt)
	{
		if (bt == EButton.Treasury)
			ShowScreenWithData(EScreenID.shrooms_treasury, new ScreenSaveData());
		return true;
	}
}
