internal partial class UserIdAction : Action
{
	/// <summary>
	/// Clears locks and any open transaction before reading the reply.
	/// </summary>
	internal UserIdAction(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table, global::System.EventHandler e)
	{
		Action.RemoveLocks();
		if (global::Transaction.IsTransaction)
		{
			global::Transaction.IsTransaction = false;
		}
		// id and user_id stay 0 when the reply omits them.
		if (table.ContainsKey("id"))
		{
			this.id = (global::System.Int32)table["id"];
		}
		if (table.ContainsKey("user_id"))
		{
			this.user_id = (global::System.Int32)table["user_id"];
		}
		// The callback is kept in a static field, so a later UserIdAction replaces it.
		global::UserIdAction.sharedHandler = e;
		this.HandleTable(table);
	}

	private global::System.Int32 id;

	private global::System.Int32 user_id;

	internal static global::System.EventHandler sharedHandler;

	private global::System.Boolean processed;

	/// <summary>
	/// Shows the dialog that the "error" block describes: optional caption, text and buttons
	/// ("Name" or "Name:method", the method being one of World's reserved commands). A non-zero id
	/// picks the dialog's window id and its default texts.
	/// </summary>
	private void HandleTable(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table)
	{
		global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> error = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)table["error"];
		global::WrapWndParams wp = (this.id != 0) ? global::DialogManager.GetWndParams(this.id, null) : new global::WrapWndParams();
		if (error.ContainsKey("caption"))
		{
			wp.Caption = (global::System.String)error["caption"];
		}
		if (error.ContainsKey("text"))
		{
			wp.text = (global::System.String)error["text"];
		}
		if (error.ContainsKey("buttons"))
		{
			wp.Buttons.Clear();
			wp.ParseButtons((global::System.Collections.ArrayList)error["buttons"]);
		}
		global::DialogManager.ShowDialogWindowNGUI(wp);
		this.processed = true;
	}
}
