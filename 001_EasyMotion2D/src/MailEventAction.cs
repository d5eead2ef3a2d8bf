/// <summary>
/// Handles a mail event reply. For an event whose kind prints as "29", it turns the remaining
/// seconds into a local date and starts World's EventsEx coroutine with a MAIL_REQUIRED_CONFIRM
/// request that carries that date. The handler is called at the end in every case, with or without
/// an event.
/// </summary>
internal class MailEventAction : Action
{
	internal MailEventAction(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> ht_table, global::System.EventHandler e)
	{
		if (ht_table != null && ht_table.ContainsKey("event"))
		{
			global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> eventTable = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)ht_table["event"];
			if (eventTable.ContainsKey("kind") && eventTable["kind"].ToString() == "29")
			{
				global::System.String dateText = string.Empty;
				if (eventTable.ContainsKey("time_left"))
				{
					// time_left is seconds from now in local time, e.g. 86400 gives tomorrow's
					// date as dd.MM.yyyy. Without time_left, the date text stays empty.
					global::System.Int32 seconds = (global::System.Int32)eventTable["time_left"];
					global::System.TimeSpan span = new global::System.TimeSpan(0, 0, seconds);
					global::System.DateTime date = global::System.DateTime.Now + span;
					dateText = date.ToString("dd.MM.yyyy");
				}
				global::KindedData data = new global::KindedData();
				data.Params.Add("time_left", (global::System.Object)dateText);
				data.Kind = EKind.MAIL_REQUIRED_CONFIRM;
				global::World.Instance.StartCoroutine("EventsEx", (global::System.Object)data);
			}
		}
		if (e != null)
		{
			e((object)null, (global::System.EventArgs)null);
		}
	}
}
