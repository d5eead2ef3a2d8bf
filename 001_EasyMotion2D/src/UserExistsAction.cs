/*
 * Passes the user-exists flag to the handler as sender, skipping null handlers.
 */
using System;

internal class UserExistsAction : Action
{
	internal UserExistsAction(bool user_exists, EventHandler e)
	{
		if (e != null)
		{
			e(user_exists, null);
		}
	}
}
