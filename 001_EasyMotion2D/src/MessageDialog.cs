internal partial class MessageDialog
{
	/// <summary>
	/// Defaults are set before Parse, so fields the table lacks keep empty texts and kind -1. This
	/// overload never counts as from the info board, so nothing shows until Show is called.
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

	/// <summary>
	/// fromInfoBoard has to be set before Parse, because Parse shows the dialog at once when it is
	/// true.
	/// </summary>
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
	/// Does nothing unless the text contains '&amp;'. For each table key found as "&amp;key", an
	/// Int32 value is read as Unix seconds and written as dd/MM/yyyy HH:mm, and any other value is
	/// written with ToString. Keys are tried in the dictionary's enumeration order.
	/// </summary>
	internal static void ReplaceTokens(ref global::System.String text, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic)
	{
		if (text.Contains("&"))
		{
			foreach (global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object> pair in dic)
			{
				if (text.Contains("&" + pair.Key))
				{
					if (pair.Value.GetType() == typeof(global::System.Int32))
					{
						global::System.UInt32 seconds = 0u;
						try
						{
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

	/// <summary>
	/// Reads the message: title, kind, short and long text, icon and buttons (EButton names). A
	/// number stands for a locale text; "&amp;key" tokens in the texts take the table's values. A
	/// message opened from the info board shows at once.
	/// </summary>
	private void Parse(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic)
	{
		if (dic == null)
		{
			return;
		}
		this.title = global::MessageDialog.ReadText(dic, "title", this.title);
		this.short_description = global::MessageDialog.ReadText(dic, "short_description", this.short_description);
		this.long_description = global::MessageDialog.ReadText(dic, "long_description", this.long_description);
		this.icon = global::MessageDialog.ReadText(dic, "icon", this.icon);
		if (dic.ContainsKey("kind") && dic["kind"] != null)
		{
			// A kind that isn't an integer string leaves 0, not -1, because TryParse writes its
			// out value even when it fails.
			global::System.Int32.TryParse(dic["kind"].ToString(), out this.kind);
		}
		if (dic.ContainsKey("buttons") && dic["buttons"] is global::System.Collections.IList)
		{
			// Null entries and entries that are not EButton names are dropped. If none are left,
			// buttons is an empty list and Init keeps the window's default buttons.
			this.buttons = new global::System.Collections.ArrayList();
			foreach (global::System.Object button in (global::System.Collections.IList)dic["buttons"])
			{
				EButton value;
				if (button != null && global::System.Enum.TryParse(button.ToString(), out value))
				{
					this.buttons.Add((object)value);
				}
			}
		}
		// Tokens are replaced after every text has been read, so locale texts can carry &key
		// tokens too. The icon gets no replacement.
		global::MessageDialog.ReplaceTokens(ref this.title, dic);
		global::MessageDialog.ReplaceTokens(ref this.short_description, dic);
		global::MessageDialog.ReplaceTokens(ref this.long_description, dic);
		if (this.fromInfoBoard)
		{
			this.Init();
		}
	}

	private static global::System.String ReadText(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic, global::System.String key, global::System.String text)
	{
		// A key that is absent or null keeps the current text; an Int32 value is a locale id, and
		// any other value is taken with ToString.
		if (!dic.ContainsKey(key) || dic[key] == null)
		{
			return text;
		}
		if (dic[key] is global::System.Int32)
		{
			return global::Locale.GetText((global::System.Int32)dic[key]);
		}
		return dic[key].ToString();
	}

	/// <summary>
	/// Shows the message.
	/// </summary>
	internal void Show()
	{
		this.Init();
	}

	/// <summary>
	/// A message opened from the info board need not wait for the HUD.
	/// </summary>
	internal global::System.Boolean IsFromInfoBoard()
	{
		return this.fromInfoBoard;
	}

	/// <summary>
	/// The window text is the title, a blank line and the long description. During the tutorial,
	/// any supplied buttons are replaced by a single Ok.
	/// </summary>
	private void Init()
	{
		global::WrapWndParams parameters = new global::WrapWndParams();
		parameters.Caption = global::Locale.GetText(1087);
		parameters.text = this.title + "\n\n " + this.long_description;
		parameters.NoticeId = this.icon;
		parameters.sound = EDialogSound.ui_message;
		parameters.FlagOne = this.fromInfoBoard;
		parameters.FlagThree = true;
		if (this.buttons != null && this.buttons.Count > 0)
		{
			if (World.Instance.Character.isInTutorial)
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
