/*
 * Holds an event handler together with an arbitrary object payload.
 */
using System;

internal class CallbackHolder {
    internal CallbackHolder() {
    }
    internal EventHandler Handler;
    internal object Payload;
}
