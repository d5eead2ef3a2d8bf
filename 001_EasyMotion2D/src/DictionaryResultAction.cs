/*
 * Passes the data dictionary to the handler as its sender while being constructed; a null handler
 * drops it.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;

/// <summary>
/// Передаёт словарь данных обработчику.
/// </summary>
class DictionaryResultAction : Action
{
    #region Constructor

    internal DictionaryResultAction(Dictionary<string, object> dic, EventHandler ev)
	{
        if (ev != null)
            ev(dic, null);
	}

	#endregion
}
