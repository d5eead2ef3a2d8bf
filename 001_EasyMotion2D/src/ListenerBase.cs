/*
 * Base for listeners that subclasses switch on and off through Activate and DeActivate.
 */
using System;

internal abstract class ListenerBase
{
	internal ListenerBase()
	{
	}

	protected void EventAction(object sender, EventArgs e)
	{
	}

	internal abstract void Activate();

	internal abstract void DeActivate();
}
