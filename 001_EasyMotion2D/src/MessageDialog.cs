internal partial class MessageDialog
{
	/// <summary>
	/// Fields start empty, with kind -1, so Parse only has to set what the table holds.
	/// </summary>
	internal MessageDialog(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic)
	{
		this.title = string.Empty;
		this.kind = -1;
		this.short_description = string.Empty;
		this.long_description = string.Empty;
		this.icon = string.Empty;
		this.Parse(dic);
	}

	internal MessageDialog(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic, global::System.Boolean _fromInfBoard)
	{
		this.title = string.Empty;
		this.kind = -1;
		this.short_description = string.Empty;
		this.long_description = string.Empty;
		this.icon = string.Empty;
		this.fromInfoBoard = _fromInfBoard;
		this.Parse(dic);
	}

	/// <summary>
	/// Replaces each "&amp;key" with its value; text without "&amp;" is left as it is.
	/// </summary>
	internal static void ReplaceTokens(ref global::System.String text, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic)
	{
		if (text.Contains("&"))
		{
			foreach (global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object> pair in dic)
			{
				// Keys are checked in dictionary order, so if one key is the start of another,
				// "&a" can replace part of "&ab".
				if (text.Contains("&" + pair.Key))
				{
					// Int values are taken as Unix seconds and shown as day/month/year
					// hour:minute.
					if (pair.Value.GetType() == typeof(global::System.Int32))
					{
						global::System.UInt32 seconds = 0u;
						try
						{
							// An int cast to uint wraps negatives to large values, so a negative
							// time gives a far-off date.
							seconds = (global::System.UInt32)((global::System.Int32)pair.Value);
						}
						catch (global::System.Exception value)
						{
							if (World.UseDebugLog)
								global::UnityEngine.Debug.LogError((object)("ERROR : " + value.Message));
						}
						global::System.DateTime date = global::Utility.GetDateTimeFromUnixTime(seconds);
						global::System.String formatted = global::System.String.Format("{0:dd/MM/yyyy HH:mm}", (object)date);
						text = text.Replace("&" + pair.Key, formatted);
					}
					else
					{
						text = text.Replace("&" + pair.Key, pair.Value.ToString());
					}
				}
			}
		}
	}

	private void Init()
	{
		global::WrapWndParams parameters = new global::WrapWndParams();
		parameters.Caption = global::Locale.GetText(1087);
		// The title and the long text are split by a blank line; the short text is not shown.
		parameters.text = this.title + "\n\n " + this.long_description;
		parameters.NoticeId = this.icon;
		parameters.sound = EDialogSound.ui_message;
		parameters.FlagOne = this.fromInfoBoard;
		parameters.FlagThree = true;
		// With no buttons set, the dialog keeps its default buttons.
		if (this.buttons != null && this.buttons.Count > 0)
		{
			// During the tutorial the buttons are always replaced by a single Ok.
			if (World.Instance.Character.IsInTutorial())
			{
				this.buttons = new global::System.Collections.ArrayList();
				this.buttons.Add((object)EButton.Ok);
			}
			parameters.Buttons = this.buttons;
		}
		global::DialogManager.ShowDialogWindowNGUI(parameters);
	}

	private global::System.String title;

	private global::System.Int32 kind;

	private global::System.String short_description;

	private global::System.String long_description;

	private global::System.String icon;

	private global::System.Collections.ArrayList buttons;

	private global::System.Boolean fromInfoBoard;
}
