/*
 * Initializes the character's city data from the list, then passes the list to the handler if set.
 */
using System;
using System.Collections;

internal class TableInitAction : Action
{
    internal TableInitAction(ArrayList tbl, EventHandler ev)
    {
        World.GetCharacter().cityData.Init(tbl);
        if (ev != null)
        {
            ev(tbl, null);
        }
    }
}
