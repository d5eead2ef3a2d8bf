using System;

/// <summary>
/// Holds a delayed callback with its request; speed defaults to 3.
/// </summary>
internal class DelayedCall
{
	internal float m_t;

	internal float duration;

	internal float speed;

	internal EventHandler callback;

	internal Packet request;

	internal bool isComplete;

	/// <summary>
	/// Seconds left until the call is due; the timer service runs it down.
	/// </summary>
	internal float remaining
	{
		get { return m_t; }
		set { m_t = value; }
	}

	internal DelayedCall(float val, float len, EventHandler evnt, Packet pc)
	{
		this.m_t = val;
		this.duration = len;
		// Fixed for every call; callers cannot pass their own speed.
		this.speed = 3f;
		this.callback = evnt;
		this.request = pc;
		this.isComplete = false;
	}
}
