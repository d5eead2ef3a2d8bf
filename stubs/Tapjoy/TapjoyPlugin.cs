// Stand-in for the Tapjoy ads and offer-wall plug-in (TapjoyPlugin and its events, TapjoyEvent) that
// TapjoySample.cs and ITapjoyEvent.cs use. Not that plug-in, and no ad service: a connect request fails (no
// service to reach) and raises connectCallFailed, no ad is there to show, and the tap-point balance stays what
// was earned here, which is nothing. Each call is written to the debug output when logging is on.
using System;
using System.Collections.Generic;
using UnityEngine;

// System.Action is written out: the game has a class of its own named Action.
public class TapjoyPlugin : MonoBehaviour
{
	public static event System.Action connectCallSucceeded;
	public static event System.Action connectCallFailed;
	public static event System.Action<int> getTapPointsSucceeded;
	public static event System.Action getTapPointsFailed;
	public static event System.Action<int> spendTapPointsSucceeded;
	public static event System.Action spendTapPointsFailed;
	public static event System.Action awardTapPointsSucceeded;
	public static event System.Action awardTapPointsFailed;
	public static event System.Action<int> tapPointsEarned;
	public static event System.Action getFullScreenAdSucceeded;
	public static event System.Action getFullScreenAdFailed;
	public static event System.Action getDisplayAdSucceeded;
	public static event System.Action getDisplayAdFailed;
	public static event System.Action videoAdStarted;
	public static event System.Action videoAdFailed;
	public static event System.Action videoAdCompleted;
	public static event System.Action<TapjoyViewType> viewOpened;
	public static event System.Action<TapjoyViewType> viewClosed;
	public static event System.Action showOffersFailed;

	private static bool m_Logging = false;
	private static int m_TapPoints = 0;

	public static void EnableLogging(bool enable)
	{
		m_Logging = enable;
	}

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		RequestTapjoyConnect(appId, secretKey, null);
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> options)
	{
		Log("connect " + appId + ": no ad service");
		if (connectCallFailed != null)
		{
			connectCallFailed();
		}
	}

	public static int QueryTapPoints()
	{
		return m_TapPoints;
	}

	public static void ShowDefaultEarnedCurrencyAlert()
	{
		Log("tap points: " + m_TapPoints);
	}

	public static void ShowFullScreenAd()
	{
		Log("no full screen ad to show");
	}

	public static void ShowDisplayAd()
	{
		Log("no display ad to show");
	}

	private static void Log(string text)
	{
		if (m_Logging)
		{
			Debug.Log("TapjoyPlugin: " + text);
		}
	}
}

/// <summary>
/// An event sent to Tapjoy, as ITapjoyEvent's callbacks name it.
/// </summary>
public class TapjoyEvent
{
}
