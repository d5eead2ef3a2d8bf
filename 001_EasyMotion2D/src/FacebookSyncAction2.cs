/// <summary>
/// Calls the handler with null arguments first, then opens the facebook_synch screen with empty
/// save data. The table and flag are not read.
/// </summary>
internal class FacebookSyncAction2 : Action
{
	internal FacebookSyncAction2(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> tbl, global::System.EventHandler e, global::System.Boolean from_vars)
	{
		if (e != null)
		{
			e((object)null, (global::System.EventArgs)null);
		}
		World.ShowScreenWithData(EScreenID.facebook_synch, new ScreenSaveData());
	}
}
