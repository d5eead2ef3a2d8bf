// Stand-in for the DalvaNex offer-wall plug-in (DalvaNexPlugin, DalvaNexPluginMonoBehaviour.PluginInstance,
// RequestError) that DalvaNexHandler and ShroomDealerHandlerNew use. Not that plug-in, and no offer service:
// it implements the second part's DalvaNex.IDalvaNexPlugin and answers through its delegates. Before Start
// every call reports a native exception; after it the offer wall opens on no offers and closes, no coins
// are earned (a coin request reports a delta of 0), and no brand-engage offer is available.
using System;
using DalvaNex;
using UnityEngine;

public class DalvaNexPlugin : IDalvaNexPlugin
{
	public event NativeExceptionHandler OnNativeExceptionReceived;
	public event OfferWallResultHandler OnOfferWallResultReceived;
	public event Action<string> OnBrandEngageResultReceived;
	public event Action<double, string> OnDeltaOfCoinsReceived;
	public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
	public event Action<bool> OnBrandEngageRequestResponseReceived;
	public event Action<string> OnBrandEngageRequestErrorReceived;

	private string m_AppId = null;
	private string m_UserId = null;
	private bool m_ShowVCSNotifications = true;
	private bool m_ShowBrandEngageRewardNotification = true;

	public void Start(string appId, string userId, string securityToken)
	{
		m_AppId = appId;
		m_UserId = userId;
	}

	public void ReportActionCompletion(string actionId)
	{
		if (IsStarted())
		{
			Debug.Log("DalvaNex: action " + actionId + " completed by " + m_UserId);
		}
	}

	public void LaunchOfferWall(string currencyName)
	{
		if (IsStarted())
		{
			Debug.Log("DalvaNex: the offer wall opens, with no offers");
			if (OnOfferWallResultReceived != null)
			{
				OnOfferWallResultReceived("CLOSED: no offers for " + currencyName);
			}
		}
	}

	public void RequestNewCoins()
	{
		RequestNewCoins(null);
	}

	public void RequestNewCoins(string currencyName)
	{
		if (IsStarted() && OnDeltaOfCoinsReceived != null)
		{
			OnDeltaOfCoinsReceived(0, string.Empty);
		}
	}

	public void ShowVCSNotifications(bool showNotification)
	{
		m_ShowVCSNotifications = showNotification;
	}

	public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
	{
		if (!IsStarted())
		{
			return;
		}
		if (OnBrandEngageRequestResponseReceived != null)
		{
			OnBrandEngageRequestResponseReceived(false);
		}
		if (queryVCS)
		{
			RequestNewCoins(currencyName);
		}
	}

	public void StartBrandEngage()
	{
		if (IsStarted() && OnBrandEngageResultReceived != null)
		{
			OnBrandEngageResultReceived("ERROR: no brand-engage offer");
		}
	}

	public void ShowBrandEngageRewardNotification(bool showNotification)
	{
		m_ShowBrandEngageRewardNotification = showNotification;
	}

	private bool IsStarted()
	{
		if (m_AppId != null)
		{
			return true;
		}
		if (OnNativeExceptionReceived != null)
		{
			OnNativeExceptionReceived("DalvaNex: Start was not called");
		}
		return false;
	}
}

/// <summary>
/// Holds the one plug-in object; the game adds it to the World object where the offer wall is offered.
/// </summary>
public class DalvaNexPluginMonoBehaviour : MonoBehaviour
{
	private static DalvaNexPlugin m_PluginInstance;

	public static DalvaNexPlugin PluginInstance
	{
		get
		{
			if (m_PluginInstance == null)
			{
				m_PluginInstance = new DalvaNexPlugin();
			}
			return m_PluginInstance;
		}
	}
}

/// <summary>
/// Why a coin request failed, as OnDeltaOfCoinsRequestFailed reports it.
/// </summary>
public enum RequestError
{
}
