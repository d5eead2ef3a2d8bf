using System;

class SignalAction : Action
{
	#region Constructor

	/// <summary>
	/// Notifies the handler.
	/// </summary>
	/// <param name="e">Event.</param>
	internal SignalAction(EventHandler e)
	{
        // Handler is called with null sender and null args; it only signals.
        if (e != null)
            e(null, null);
	}

	#endregion
}
