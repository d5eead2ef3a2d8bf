/*
 * Passes a Boolean result to the handler as its sender, with null event arguments.
 */
using UnityEngine;
using SimpleJSON;
using System;

/// <summary>
/// Передаёт результат обработчику.
/// </summary>
class BoolResultAction : Action
{
    internal BoolResultAction(Boolean result, EventHandler ev)
    {
        if (ev != null)
            ev(result, null);
    }
}
