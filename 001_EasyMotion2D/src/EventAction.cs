/*
 * Calls the given handler once at construction, with null sender and arguments; a null handler is
 * skipped.
 */
using System;

internal class EventAction : Action
{
    internal EventAction(EventHandler e)
    {
        if (e != null)
        {
            e(null, null);
        }
    }
}
