internal partial class ErrorResponseAction : Action
{
	/// <summary>
	/// Locks and the transaction flag are cleared first, before the error is read and processed.
	/// </summary>
	internal ErrorResponseAction(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table, global::System.EventHandler e)
	{
		Action.RemoveLocks();
		if (global::Transaction.IsTransaction)
		{
			global::Transaction.IsTransaction = false;
		}
		// errorID is required and must be a boxed Int32, or the lookup or cast throws. user_id
		// stays 0 when absent, and the FIGHT_NOT_ENOUGH_HEALTH case compares against it.
		this.errorId = (global::System.Int32)table["errorID"];
		if (table.ContainsKey("user_id"))
		{
			this.user_id = (global::System.Int32)table["user_id"];
		}
		this.handler = e;
		this.ProcessError(table);
	}

	/// <summary>
	/// Close callback for the error dialog. BackEx goes back to the previous screen, Exit quits the
	/// application, and any other button goes to DialogHandler. It always returns true.
	/// </summary>
	private global::System.Boolean OnClose(global::System.Object sender, EButton e)
	{
		this.dialogShown = false;
		if (e == EButton.BackEx)
		{
			World.GoBackScreen();
		}
		else if (e == EButton.Exit)
		{
			global::UnityEngine.Application.Quit();
		}
		else
		{
			global::DialogHandler.HandleButton(e);
		}
		return true;
	}

	/// <summary>
	/// Maps a server error code to a dialog message id and fills dic with the dialog's token
	/// values. Codes it doesn't list return -1. GLOBAL_IN_ACTIVITY returns 0, for which
	/// ProcessError shows nothing. Several cases call the handler themselves, with a ServerResponse
	/// holding their own error number and null arguments; while ProcessError runs this method, the
	/// handler is wrapped so such a call is recorded.
	/// </summary>
	private global::System.Int32 GetMessageId(global::System.Int32 m_ErrorID, ref global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table)
	{
		switch ((global::ServerErrorCode)m_ErrorID)
		{
		case ServerErrorCode.GLOBAL_IN_ACTIVITY:
			return 0;
		case ServerErrorCode.AUTHORIZATION_LOGIN_IS_TOO_SHORT:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 11006;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			return 87;
		case ServerErrorCode.AUTHORIZATION_LOGIN_IS_TOO_LONG:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 11007;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			return 87;
		case ServerErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_ENERGY:
			return 35;
		case ServerErrorCode.AUTHORIZATION_PLAYING_FROM_OTHER_DEVICE:
			return 135;
		case ServerErrorCode.NO_REFERER_WITH_THIS_INVITE_CODE:
			return 215;
		case ServerErrorCode.USER_ALREADY_HAVE_REFERER:
			return 216;
		case ServerErrorCode.INVITE_CODE_CANT_BE_BLANK:
			return 217;
		case ServerErrorCode.GUARD_USE_TIME_MORE_THAN_AVAILABLE:
			// The resume cost starts from the registry price's second slot. If the reply has a
			// guard_resume_price with a price block, that block's money2 plus money3 replaces it,
			// e.g. 5 and 3 give count "8". value is the time used: guard_max_time (default 8)
			// minus time_left, e.g. 8 and 3 give "5".
			global::GuardResumePrice price = (global::GuardResumePrice)global::PriceRegistry.GetPrice(global::GameConfigKey.guard_resume_price);
			global::System.Int32 maxTime = 8;
			global::System.Int32 timeLeft = 0;
			if (table.ContainsKey("guard_max_time"))
			{
				maxTime = (global::System.Int32)table["guard_max_time"];
			}
			if (table.ContainsKey("time_left"))
			{
				timeLeft = (global::System.Int32)table["time_left"];
			}
			global::System.Int32 cost = 0;
			global::System.String costText = global::System.String.Empty;
			if (price != null)
			{
				cost = price.cost_[1];
				costText = cost.ToString();
			}
			if (table.ContainsKey("guard_resume_price"))
			{
				global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> resumePrice = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)table["guard_resume_price"];
				if (resumePrice != null && resumePrice.ContainsKey("price"))
				{
					global::System.Int32 sum = 0;
					resumePrice = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)resumePrice["price"];
					if (resumePrice != null && resumePrice.ContainsKey("money2"))
					{
						sum += (global::System.Int32)resumePrice["money2"];
					}
					if (resumePrice != null && resumePrice.ContainsKey("money3"))
					{
						sum += (global::System.Int32)resumePrice["money3"];
					}
					cost = sum;
					costText = sum.ToString();
				}
			}
			// The cost is stored for GuardHandler before the handler is called with a null sender.
			global::GuardHandler.money2_cost_renew = cost;
			dic.Add("count", (object)costText);
			dic.Add("value", (object)(maxTime - timeLeft).ToString());
			dic.Add("time_left", (object)timeLeft.ToString());
			if (this.handler != null)
			{
				this.handler((object)null, (global::System.EventArgs)null);
			}
			return 80;
		// Fills the same three tokens as the guard case, but with no registry fallback, so count
		// stays empty when the reply has no price. It neither stores the cost nor calls the
		// handler.
		case ServerErrorCode.ACTIVITY_GUARD_USE_TIME_MORE_THAN_AVAILABLE:
			global::System.Int32 activityMaxTime = 8;
			global::System.Int32 activityTimeLeft = 0;
			if (table.ContainsKey("guard_max_time"))
			{
				activityMaxTime = (global::System.Int32)table["guard_max_time"];
			}
			if (table.ContainsKey("time_left"))
			{
				activityTimeLeft = (global::System.Int32)table["time_left"];
			}
			global::System.String activityCostText = global::System.String.Empty;
			if (table.ContainsKey("guard_resume_price"))
			{
				global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> resumePrice = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)table["guard_resume_price"];
				if (resumePrice != null && resumePrice.ContainsKey("price"))
				{
					resumePrice = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)resumePrice["price"];
					global::System.Int32 sum = 0;
					if (resumePrice != null && resumePrice.ContainsKey("money2"))
					{
						sum += (global::System.Int32)resumePrice["money2"];
					}
					if (resumePrice != null && resumePrice.ContainsKey("money3"))
					{
						sum += (global::System.Int32)resumePrice["money3"];
					}
					activityCostText = sum.ToString();
				}
			}
			dic.Add("count", (object)activityCostText);
			dic.Add("value", (object)(activityMaxTime - activityTimeLeft).ToString());
			dic.Add("time_left", (object)activityTimeLeft.ToString());
			return 80;
		case ServerErrorCode.AUTHORIZATION_LOGIN_CONTAINS_SPECIAL_SYMBOLS:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 11008;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			return 87;
		case ServerErrorCode.SHOP_THING_CANT_USE:
			return 16;
		case ServerErrorCode.AUTHORIZATION_USER_NOT_EXISTS:
			return 136;
		case ServerErrorCode.AUTHORIZATION_MAIL_NOT_VALID:
			return 137;
		case ServerErrorCode.FIGHT_NOT_ENOUGH_HEALTH:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 13002;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			// m_UserID is parsed as an integer, so an id that isn't numeric throws here. A reply
			// user_id equal to the own id picks 89 and any other picks 92; an absent user_id
			// counts as 0.
			global::System.Int32 ownUserId = global::System.Int32.Parse(global::World.Instance.Character.m_UserID);
			if (ownUserId == this.user_id)
			{
				return 89;
			}
			return 92;
		case ServerErrorCode.FIGHT_OPPONENT_AVOIDED_BATTLE:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 13004;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			return 116;
		case ServerErrorCode.SHOP_NOT_ENOUGH_SPACE_FOR_ITEMS:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 12009;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			return 48;
		case ServerErrorCode.SHOP_NOT_ENOUGH_SPACE_FOR_POTIONS:
			return 48;
		case ServerErrorCode.FIGHT_OPPONENT_IS_TOO_WEAK:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 13005;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			// The level token is '<' followed by the character level minus 5, e.g. level 20 gives
			// "<15".
			dic.Add("level", (object)("<" + (global::World.Instance.Character.GetLevel() - 5).ToString()));
			return 119;
		case ServerErrorCode.FIGHT_OPPONENT_IS_TOO_STRONG:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 13006;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			// Uses the same level minus 5, prefixed with '>' here, e.g. level 20 gives ">15".
			dic.Add("level", (object)(">" + (global::World.Instance.Character.GetLevel() - 5).ToString()));
			return 120;
		case ServerErrorCode.FIGHT_OPPONENT_WAIT_1_HOUR:
			if (this.handler != null)
			{
				global::ServerResponse response = new global::ServerResponse();
				response.error = 13007;
				this.handler((object)response, (global::System.EventArgs)null);
			}
			return 122;
		case ServerErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_HEALTH:
			return 126;
		case ServerErrorCode.ACTIVITY_SHROOMS_CAVE_LOW_LEVEL:
			return 132;
		case ServerErrorCode.ACTIVITY_BARTENDER_HAVE_MAX_ENERGY:
			return 162;
		// ProcessError reads -1 as an unmapped error, which it tells unless a case already did.
		default:
			return -1;
		}
	}

	private global::System.Int32 errorId;

	private global::System.Int32 user_id;

	private global::System.EventHandler handler;

	private global::System.Boolean dialogShown;

	/// <summary>
	/// Shows the dialog that GetMessageId maps the error to. The handler is told only of an error that
	/// GetMessageId does not know (its own cases tell the handler themselves or leave it untold), in
	/// the two forms the callbacks read: a ServerResponse{error, Payload = the reply block} sender and
	/// EmptyEventArgs2 arguments. A taken hero name is shown as the other name refusals are (87, the
	/// handler told); a taken guild name as the guild name refusal (209), whose handler reads only a
	/// guild. An unknown login (11016) is told as well: the login drops its saved key, the forgotten
	/// password shows its refusal. An unknown player and a friend request made before are told to no
	/// handler: the friend request's takes any call for its success.
	/// </summary>
	private void ProcessError(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table)
	{
		// The real handler is saved. While GetMessageId runs it is swapped for a wrapper that sets
		// told, so a case that already called the handler is not told a second time below. The
		// field is restored straight after the call.
		global::System.EventHandler packetHandler = this.handler;
		global::System.Boolean told = false;
		if (packetHandler != null)
		{
			this.handler = delegate(global::System.Object sender, global::System.EventArgs e)
			{
				told = true;
				packetHandler(sender, e);
			};
		}
		global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>();
		global::System.Int32 messageId = this.GetMessageId(this.errorId, ref dic, table);
		this.handler = packetHandler;
		// By default only an error that GetMessageId neither mapped nor told is told. The switch
		// then overrides the message id or the telling for specific codes.
		global::System.Boolean tell = messageId < 0 && !told;
		switch ((global::ServerErrorCode)this.errorId)
		{
		case ServerErrorCode.AUTHORIZATION_LOGIN_IS_BUSY:
			messageId = 87;
			break;
		case ServerErrorCode.GUILD_NAME_IS_BUSY:
			messageId = 209;
			tell = false;
			break;
		case ServerErrorCode.AUTHORIZATION_USER_NOT_EXISTS:
			tell = true;
			break;
		case ServerErrorCode.GLOBAL_USER_NOT_FOUND:
		case ServerErrorCode.FRIENDSHIP_REQUEST_ALREADY_SENT:
		case ServerErrorCode.FRIENDSHIP_REQUEST_ALREADY_FRIENDS:
			tell = false;
			break;
		}
		// Message ids 0 and -1 show no dialog. Each token value is turned into a string, and
		// dialogShown stays true until OnClose runs.
		if (messageId > 0)
		{
			global::System.Collections.Generic.Dictionary<global::System.String, global::System.String> prms = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>();
			foreach (global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object> item in dic)
			{
				prms.Add(item.Key, item.Value.ToString());
			}
			this.dialogShown = true;
			global::DialogManager.ShowDialogWindowNGUI(messageId, prms, new ButtonResultHandler(this.OnClose));
		}
		// The restored handler is the unwrapped one, so this call does not touch told.
		if (tell && this.handler != null)
		{
			global::ServerResponse response = new global::ServerResponse();
			response.error = this.errorId;
			response.Payload = table;
			this.handler((object)response, new global::EmptyEventArgs2());
		}
	}
}
