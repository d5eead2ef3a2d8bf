/*
 * Screen flags sent as event arguments; new ones start active, unlocked, not ready.
 */
using System;

class ScreenFlags : EventArgs
{
    internal bool IsActive = true;
    internal bool IsLocked;
    internal bool IsReady;
}
