/*
 * Keeps one countdown per ETimer in a private store and runs them down from Tick, which is given
 * the seconds passed. A timer that reaches zero is removed, and its request and callback are
 * queued on World.PendingDialogs; static events report each store change, each finish and the
 * moment no timer is left. SetTimer starts, restarts or stops a timer, with zero meaning stop.
 * Before an activity starts, CheckTimerConflicts looks for another running activity timer and
 * sends the player to its screen. Many one-line methods forward to the same few queries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

internal class TimerManager
{
    public TimerManager()
    {
        timers = new TimerStore();
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so these adds and removes of the static
    /// events do not interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void AddTimerFinished(TimerHandler2 value)
    {
        timerFinished += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void AddAllTimersStopped(TextHandler value)
    {
        allTimersStopped += value;
    }

    internal bool IsTimerRunning(ETimer timer)
    {
        // A timer not in the store reads 0 and is not running; neither is one that has run down to
        // 0.
        return this.GetTimerValue(timer) > 0f;
    }

    internal bool CanStartTimerSaving(ETimer timer, bool saveprev)
    {
        return this.CheckTimerConflicts(timer, saveprev, true);
    }

    internal bool CheckTimerConflicts(ETimer timer, bool saveprev, bool withGoToScreen)
    {
        // Looks at the first three ETimer values other than the requested one. The first that is
        // running and is a guard, quest or cave timer blocks the start: the player is sent to its
        // screen when withGoToScreen is set, with a new ScreenSaveData when saveprev is set and
        // null otherwise, the transition is shown and false is returned. A running timer of
        // another kind among those three does not block.
        ScreenSaveData screenSaveData = saveprev ? new ScreenSaveData() : null;
        for (int i = 0; i < 3; i++)
        {
            ETimer etimer = (ETimer)i;
            if (etimer != timer && this.GetTimerValue(etimer) > 0f)
            {
                ETimer etimer2 = etimer;
                switch (etimer2)
                {
                    case ETimer.guard_timer:
                    {
                        if (withGoToScreen)
                        {
                            World.ShowScreenWithData(EScreenID.guard, screenSaveData);
                        }
                        World.ShowTimerTransition(ETimer.guard_timer, timer);
                        return false;
                    }
                    case ETimer.quest_timer:
                    {
                        if (withGoToScreen)
                        {
                            World.ShowScreenWithData(EScreenID.quest, screenSaveData);
                        }
                        World.ShowTimerTransition(ETimer.quest_timer, timer);
                        return false;
                    }
                    case ETimer.shrooms_cave_timer:
                    {
                        if (withGoToScreen)
                        {
                            World.ShowScreenWithData(EScreenID.shroomsmine, screenSaveData);
                        }
                        World.ShowTimerTransition(ETimer.shrooms_cave_timer, timer);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    internal static string FormatTime(float m_TimerVal)
    {
        // Rounds up to whole seconds and uses TimeSpan's text: 61.2 becomes 62 and "00:01:02";
        // zero or less gives "--:--".
        if (m_TimerVal > 0f)
        {
            return new TimeSpan(0, 0, Mathf.CeilToInt(m_TimerVal)).ToString();
        }
        return "--:--";
    }

    internal Packet CreateTimerPacket(ETimer timer)
    {
        // The request a timer sends when it runs out, kept in its DelayedCall. Most are blank; the
        // forge and dragon timers load their lists, and any other timer gets null, so it sends
        // nothing.
        switch (timer)
        {
            case ETimer.shrooms_cave_timer:
            {
                return new BlankPacket();
            }
            case ETimer.guard_timer:
            {
                return new BlankPacket();
            }
            case ETimer.quest_timer:
            {
                return new BlankPacket();
            }
            case ETimer.fight_timer:
            {
                return new BlankPacket();
            }
            case ETimer.slot_timer:
            {
                return new BlankPacket();
            }
            case ETimer.shield_effect:
            {
                return new BlankPacket();
            }
            case ETimer.extending_forge_timer:
            {
                return new ExtendableItemsPacket();
            }
            case ETimer.dragon_timer:
            {
                return new DragonIndexPacket();
            }
        }
        return null;
    }

    internal void SetTimer(ETimer tm, float val, float len, EventHandler evnt)
    {
        // A non-zero val starts the timer with val seconds left and len as its full length,
        // replacing one that runs; both branches store a fresh DelayedCall. Zero stops it, and
        // stopping a running quest timer first queues a blank request. A negative val also starts
        // a timer, which the next Tick ends.
        if (!this.timers.ContainsKey(tm) && val != 0f)
        {
            DelayedCall call = new DelayedCall(val, len, evnt, this.CreateTimerPacket(tm));
            this.timers.Add(tm, call);
        }
        else if (val != 0f)
        {
            DelayedCall delayedCall = new DelayedCall(val, len, evnt, this.CreateTimerPacket(tm));
            this.timers.Add(tm, delayedCall);
        }
        else
        {
            if (tm == ETimer.quest_timer && this.timers.ContainsKey(tm))
            {
                ServerHandler.QueuePacket(new BlankPacket());
            }
            // Removing a timer that is not there still makes the store raise timerChanged.
            this.timers.Remove(tm);
        }
        // Only a stop can leave the store empty here; the listeners get "--:--", FormatTime's text
        // for zero.
        if (this.timers.Count == 0 && allTimersStopped != null)
        {
            TimerManager.allTimersStopped(TimerManager.FormatTime(0f));
        }
    }

    internal float GetTimerValue(ETimer tm)
    {
        return this.timers.GetTimerInfo(tm);
    }

    internal string GetTimerText(ETimer tm)
    {
        return this.timers.GetTimerInfoStrWithDays(tm);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void AddTimerChanged(TimerHandler2 value)
    {
        timerChanged += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void RemoveTimerChanged(TimerHandler2 value)
    {
        timerChanged -= value;
    }

    /// <summary>
    /// Runs down every timer by the seconds passed. A timer that runs out is removed, and its
    /// request and callback go to World.PendingDialogs, which World.Update sends on the main
    /// thread.
    /// </summary>
    internal void Tick(float sc)
    {
        List<ETimer> finished = new List<ETimer>();
        lock (this.timers)
        {
            // GetTimerKeys hands back a copy of the keys.
            foreach (ETimer key in this.timers.GetTimerKeys())
            {
                DelayedCall call = this.timers.GetCall(key);
                // Example: 0.5 s left and a tick of 1 s gives -0.5, set to 0 and marked complete.
                // A call already marked complete is not counted a second time.
                call.remaining -= sc;
                if (call.remaining <= 0f && !call.isComplete)
                {
                    call.remaining = 0f;
                    call.isComplete = true;
                    finished.Add(key);
                }
            }
            // Removal follows the marking pass, still under the store lock, and raises
            // timerChanged for each key.
            foreach (ETimer key in finished)
            {
                DelayedCall call = this.timers.GetCall(key);
                this.timers.Remove(key);
                // A finished timer with neither request nor callback is just dropped.
                if (call.request != null || call.callback != null)
                {
                    // The queue is changed under its own lock as well.
                    lock (World.PendingDialogs)
                    {
                        World.PendingDialogs.Enqueue(call);
                    }
                }
            }
        }
        // timerFinished runs after the lock is released and the timer is gone, so a listener reads
        // 0 for it.
        foreach (ETimer key in finished)
        {
            if (timerFinished != null)
            {
                timerFinished(key);
            }
        }
        // Reported only by a tick that ended a timer and left none; SetTimer reports the stop
        // case.
        if (finished.Count > 0 && this.timers.Count == 0 && allTimersStopped != null)
        {
            TimerManager.allTimersStopped(TimerManager.FormatTime(0f));
        }
    }

    // Starting and stopping a timer under the names its callers use.
    internal void StartTimer(ETimer tm, float val, float len, EventHandler evnt)
    {
        this.SetTimer(tm, val, len, evnt);
    }

    internal void StartBeforeStop(ETimer tm, float val, float len, EventHandler evnt)
    {
        this.SetTimer(tm, val, len, evnt);
    }

    internal void addTimer(ETimer tm, float val, float len, EventHandler evnt)
    {
        this.SetTimer(tm, val, len, evnt);
    }

    internal void StopTimer(ETimer tm)
    {
        this.SetTimer(tm, 0f, 0f, null);
    }

    internal void Stop(ETimer tm)
    {
        this.SetTimer(tm, 0f, 0f, null);
    }

    // The seconds left on a timer (0 when it is not running) under the names its callers use.
    internal float GetTimeLeft(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float Get(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetRemainingTime(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetSecondsLeft(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetTimeleft(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetTimerTime(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetTimerWorld(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetLeftTime(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float GetCurrentSeconds(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float Remain(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    internal float timer_skin(ETimer tm)
    {
        return this.GetTimerValue(tm);
    }

    // The full length a timer was started with.
    internal float GetDuration(ETimer tm)
    {
        return this.timers.GetTimerLength(tm);
    }

    internal float GetTotalSeconds(ETimer tm)
    {
        return this.timers.GetTimerLength(tm);
    }

    internal float GetTotalTime(ETimer tm)
    {
        return this.timers.GetTimerLength(tm);
    }

    // Whether the timer is running.
    internal bool IsRunning(ETimer tm)
    {
        return this.IsTimerRunning(tm);
    }

    internal bool HasTimer(ETimer tm)
    {
        return this.IsTimerRunning(tm);
    }

    internal bool TimerTimeout(ETimer tm)
    {
        return this.IsTimerRunning(tm);
    }

    internal bool Contains(ETimer tm)
    {
        return this.timers.ContainsKey(tm);
    }

    // Whether the activity of the timer may start: no other activity runs. Otherwise the player is
    // led to the screen of the running one.
    internal bool CheckTimer(ETimer tm, bool saveprev)
    {
        return this.CanStartTimerSaving(tm, saveprev);
    }

    internal bool FinishedTimer(ETimer tm, bool saveprev)
    {
        return this.CanStartTimerSaving(tm, saveprev);
    }

    internal bool Is_K_Contains_samples(ETimer tm, bool saveprev)
    {
        return this.CanStartTimerSaving(tm, saveprev);
    }

    /// <summary>
    /// These run the same check without saving the screen, and still send the player to the
    /// blocking activity's screen.
    /// </summary>
    internal bool Expired(ETimer tm)
    {
        return this.CanStartTimerSaving(tm, false);
    }

    internal bool IsTimeLeft(ETimer tm)
    {
        return this.CanStartTimerSaving(tm, false);
    }

    internal bool IsThisTimerActive(ETimer tm)
    {
        return this.CanStartTimerSaving(tm, false);
    }

    internal bool IsReady(ETimer tm)
    {
        return this.CanStartTimerSaving(tm, false);
    }

    internal bool IsTimerEnded(ETimer tm)
    {
        return this.CanStartTimerSaving(tm, false);
    }

    // The time left as text.
    internal string GetTimeText(ETimer tm)
    {
        return this.GetTimerText(tm);
    }

    internal string GetWhenExpired(ETimer tm)
    {
        return this.GetTimerText(tm);
    }

    internal string GetFormatingCurrentTime(ETimer tm)
    {
        return this.GetTimerText(tm);
    }

    internal string GetTimeString(ETimer tm)
    {
        // Minutes and seconds only, hours and days dropped: 3725 s shows "02:05".
        return this.timers.GetTimerInfoStrShort(tm);
    }

    internal string GetStringTimeLeft(ETimer tm)
    {
        // TimeSpan text, "00:00" when absent: 3725 s shows "01:02:05".
        return this.timers.GetTimerInfoStr(tm);
    }

    /// <summary>
    /// The activity shown on the HUD: guard first, then quest, then cave.
    /// </summary>
    internal bool HasActiveTimer()
    {
        // A first-found timer with 0 left yields an empty text, so it counts as none.
        return this.timers.GetActivityTimerInfo() != string.Empty;
    }

    internal string GetTimerText()
    {
        return this.timers.GetActivityTimerInfo();
    }

    internal string GetActiveTimerName()
    {
        // The name of the first running activity timer in the HUD order, or empty; a timer at 0 is
        // passed over here, unlike in GetTimerText().
        if (this.IsTimerRunning(ETimer.guard_timer))
        {
            return ETimer.guard_timer.ToString();
        }
        if (this.IsTimerRunning(ETimer.quest_timer))
        {
            return ETimer.quest_timer.ToString();
        }
        if (this.IsTimerRunning(ETimer.shrooms_cave_timer))
        {
            return ETimer.shrooms_cave_timer.ToString();
        }
        return string.Empty;
    }

    internal List<ETimer> Keys
    {
        get
        {
            // A copy of the running timers' keys.
            return this.timers.GetTimerKeys();
        }
    }

    private TimerStore timers;
    private float elapsed;
    private static TimerHandler2 timerFinished;
    private static TimerHandler2 timerStarted;
    private static TimerHandler2 timerChanged;
    private static TextHandler allTimersStopped;

    /// <summary>
    /// One DelayedCall per timer. Add replaces an existing entry, and both Add and Remove raise
    /// TimerManager.timerChanged with the key, even when Remove finds nothing.
    /// </summary>
    private class TimerStore
    {
        public TimerStore()
        {
            this.entries = new Dictionary<ETimer, DelayedCall>();
        }

        public int Count
        {
            get
            {
                return this.entries.Count;
            }
        }

        public void Clear()
        {
            this.entries.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return this.entries.GetEnumerator();
        }

        public string GetTimerInfoStrShort(ETimer tm)
        {
            if (this.entries.ContainsKey(tm))
            {
                // Rounded up, so 0.2 s left still shows "00:01".
                TimeSpan timeSpan = new TimeSpan(0, 0, Mathf.CeilToInt(this.entries[tm].remaining));
                return timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            return "00:00";
        }

        public string GetTimerInfoStrWithDays(ETimer tm)
        {
            // Days prefix with the localized word, hours only when days or hours are non-zero,
            // then mm:ss. Example: 90061 s gives "1 <word> 01:01:01", 65 s gives "01:05".
            if (this.entries.ContainsKey(tm))
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, Mathf.CeilToInt(this.entries[tm].remaining));
                string text = (timeSpan.Days > 0) ? (timeSpan.Days.ToString() + " " + Locale.GetText(1840) + " ") : string.Empty;
                text += ((timeSpan.Days == 0 && timeSpan.Hours == 0) ? string.Empty : (timeSpan.Hours.ToString().PadLeft(2, '0') + ":"));
                text = text + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":";
                return text + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            return "00:00";
        }

        public string GetTimerInfoStr(ETimer tm)
        {
            if (this.entries.ContainsKey(tm))
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, Mathf.CeilToInt(this.entries[tm].remaining));
                return timeSpan.ToString();
            }
            return "00:00";
        }

        public float GetTimerLength(ETimer tm)
        {
            if (this.entries.ContainsKey(tm))
            {
                return this.entries[tm].duration;
            }
            // Returns 1800 for a timer that is not in the store.
            return 1800f;
        }

        public string GetActivityTimerInfo()
        {
            // Takes the guard timer if present, else quest, else cave; the first present one
            // decides even with 0 left, which gives an empty text. Example: guard at 0 and quest
            // at 90 gives empty.
            float num = 0f;
            if (this.entries.ContainsKey(ETimer.guard_timer))
            {
                num = this.entries[ETimer.guard_timer].remaining;
            }
            else
            {
                if (this.entries.ContainsKey(ETimer.quest_timer))
                {
                    num = this.entries[ETimer.quest_timer].remaining;
                }
                else
                {
                    if (this.entries.ContainsKey(ETimer.shrooms_cave_timer))
                    {
                        num = this.entries[ETimer.shrooms_cave_timer].remaining;
                    }
                }
            }
            if (num != 0f)
            {
                return TimerManager.FormatTime(num);
            }
            return string.Empty;
        }

        public float GetTimerInfo(ETimer tm)
        {
            if (this.entries.ContainsKey(tm))
            {
                return this.entries[tm].remaining;
            }
            return 0f;

        }

        public bool ContainsKey(ETimer key)
        {
            return this.entries.ContainsKey(key);
        }

        public void Remove(ETimer key)
        {
            this.entries.Remove(key);
            if (TimerManager.timerChanged != null)
            {
                TimerManager.timerChanged(key);
            }
        }

        public void Add(ETimer key, DelayedCall value)
        {
            if (!this.entries.ContainsKey(key))
            {
                this.entries.Add(key, value);
            }
            else
            {
                this.entries[key] = value;
            }
            if (TimerManager.timerChanged != null)
            {
                TimerManager.timerChanged(key);
            }
        }

        internal DelayedCall GetCall(ETimer key)
        {
            // Throws KeyNotFoundException for an absent key; Tick passes only keys from
            // GetTimerKeys.
            return this.entries[key];
        }

        internal List<ETimer> GetTimerKeys()
        {
            List<ETimer> list = new List<ETimer>();
            Dictionary<ETimer, DelayedCall>.Enumerator enumerator;
            using (enumerator = this.entries.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<ETimer, DelayedCall> keyValuePair = enumerator.Current;
                    list.Add(keyValuePair.Key);
                }
            }
            return list;
        }

        private Dictionary<ETimer, DelayedCall> entries;
    }
}
