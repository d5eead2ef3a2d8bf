/*
 * Handles the login answer: applies the current user to the character, then runs the news,
 * initial-events and registration-notice tables through their own actions. It loads races for a
 * temporary user and records the pending server and the server time. Finally it reports to the
 * handler. Every block is optional, except races for a temporary user, whose absence is logged and
 * reported as an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class LoginResultAction : Action
{
	private bool tmp_user;

	private EventHandler current;

	private EScreenID screenID;

	internal LoginResultAction(Dictionary<string, object> tbl, EventHandler evnt, bool from_vars)
	{
		this.tmp_user = true;
		if (World.UseTango && World.Instance.tango != null && World.Instance.tango.accountId != string.Empty)
		{
			World.Instance.tango.BindTangoIdOnServer();
		}
		this.current = evnt;
		if (tbl.ContainsKey("current_user"))
		{
			Dictionary<string, object> item = (Dictionary<string, object>)tbl["current_user"];
			World.Instance.Character.ApplyTable((Dictionary<string, object>)item["user"], from_vars);
		}
		if (tbl.ContainsKey("news"))
		{
			new NewsAction((Dictionary<string, object>)tbl["news"], null);
		}
		if (tbl.ContainsKey("init_events"))
		{
			new EventsDispatchAction((ArrayList)tbl["init_events"], null);
		}
		if (tbl.ContainsKey("reg_notification"))
		{
			new MailEventAction((Dictionary<string, object>)tbl["reg_notification"], null);
		}
		// Temporary status is read only after current_user is applied, replacing the initial true.
		this.tmp_user = World.IsTempUser();
		if (this.tmp_user)
		{
			if (tbl.ContainsKey("races"))
			{
				World.Instance.Character.SetItemsFromServer(tbl["races"]);
			}
			else
			{
				if (World.UseDebugLog)
				{
					UnityEngine.Debug.LogError("Races - not found");
				}
				ErrorReportException.SentFormattedMSG(" Action Init Error ", " races not found ");
			}
		}
		if (tbl.ContainsKey("hs"))
		{
			ServerHandler.PendingServer = (string)tbl["hs"];
		}
		// The time value is stored in World.ErrorCount and is also passed to SetServerTime as a
		// double.
		if (tbl.ContainsKey("time"))
		{
			World.ErrorCount = (int)tbl["time"];
			World.SetServerTime((double)World.ErrorCount);
		}
		// Read after ApplyTable, so it is the screen from the current user block when that block
		// was sent.
		this.screenID = World.Instance.Character.screenId;
		this.ReportLoginDone();
	}

	/// <summary>
	/// Reports the finished login: a null sender means success, and the arguments say whether the
	/// user is temporary and which screen the server stored.
	/// </summary>
	private void ReportLoginDone()
	{
		if (this.current != null)
		{
			ScreenOpenArgs args = new ScreenOpenArgs();
			args.m_FirstLaunch = this.tmp_user;
			args.m_Screen = this.screenID;
			this.current(null, args);
		}
	}
}
