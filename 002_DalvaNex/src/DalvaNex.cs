/*
 * Declares a plugin contract of nine void methods, with RequestNewCoins overloaded, plus two
 * delegate types that each take one string message.
 */
using UnityEngine;

namespace DalvaNex
{
	public interface IDalvaNexPlugin
	{
		void Start (string appId, string userId, string securityToken);
		void ReportActionCompletion (string actionId);
		void LaunchOfferWall (string currencyName);
		void RequestNewCoins ();
		void RequestNewCoins (string currencyName);
		void ShowVCSNotifications (bool showNotification);
		void RequestBrandEngageOffers (string currencyName, bool queryVCS);
		void StartBrandEngage ();
		void ShowBrandEngageRewardNotification (bool showNotification);
	}

	/// <summary>
	/// Both delegates share one signature but are distinct types, so an instance of one cannot be
	/// assigned to the other without wrapping.
	/// </summary>
	public delegate void OfferWallResultHandler (string message);
	public delegate void NativeExceptionHandler (string message);
}
