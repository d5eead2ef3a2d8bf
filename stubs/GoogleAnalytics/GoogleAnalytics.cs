// Stand-in for the Google Analytics tracker plug-in (the GoogleAnalytics class and its GATracker) that the
// game reports screens, events, timings, purchases and sessions to. Not that plug-in: it sends nothing and
// writes each hit to the debug output (UnityEngine.Debug.Log). The files reach it as GoogleAnalytics.instance
// and GoogleAnalytics.Instance (one object), and as GATracker through ServerHandler.cs's
// "using static GoogleAnalytics;".
using System;
using UnityEngine;

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics instance = new GoogleAnalytics();
	public static GoogleAnalytics Instance => instance;

	/// <summary>
	/// The campaign or invite that brought the player, sent with the hits that follow.
	/// </summary>
	public static string referral = string.Empty;

	private string m_Account = string.Empty;
	private string m_Application = string.Empty;
	private string m_Version = string.Empty;

	/// <summary>
	/// Seconds since 1970 (UTC); GAUserTimer takes two of them apart.
	/// </summary>
	public long GetEpochTime()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public void TrackAppview(EScreenID screen)
	{
		Hit("appview", screen.ToString());
	}

	public void TrackEvent(string category, string action, string label, int value)
	{
		Hit("event", category + "/" + action + "/" + label + " = " + value);
	}

	public void TrackItem(string category, string action, string label, int value)
	{
		Hit("item", category + "/" + action + "/" + label + " = " + value);
	}

	/// <summary>
	/// The timer runs until it is reported: reporting stops it.
	/// </summary>
	public void TrackTiming(GAUserTimer timer)
	{
		timer.Stop();
		Hit("timing", timer.Category + "/" + timer.Variable + "/" + timer.Label + " = " + timer.GetElapsedMilliseconds() + " ms");
	}

	public void TrackSession(bool start)
	{
		Hit("session", start ? "start" : "end");
	}

	private void Hit(string kind, string text)
	{
		Debug.Log("GoogleAnalytics " + m_Account + " " + m_Application + " " + m_Version + " " + kind + ": " + text + (!string.IsNullOrEmpty(referral) ? " (referral " + referral + ")" : string.Empty));
	}

	public static class GATracker
	{
		public static void StartSession(string account, string application, string version)
		{
			instance.m_Account = account;
			instance.m_Application = application;
			instance.m_Version = version;
			instance.Hit("tracker", "started");
		}

		public static void TrackSession(bool start)
		{
			instance.TrackSession(start);
		}

		public static void TrackEvent(string category, string action, string label, int value)
		{
			instance.TrackEvent(category, action, label, value);
		}
	}
}
