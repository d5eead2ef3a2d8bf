/*
 * Wraps static calls on one Android Java class for a background notification service, the
 * install-source check, referral data and an invite email. Each method opens an AndroidJavaClass
 * in a using block, makes one static call and disposes it. Most methods return a default early
 * when not running on Android; GetReferral and ClearReferral have no such check. Logging runs only
 * when World.UseDebugLog is set.
 */
using System;
using System.Linq;


using UnityEngine;

public class NotificationPlugin
{
	/// <summary>
	/// Fully qualified Java class name that every AndroidJavaClass here is built from.
	/// </summary>
	public static string NotificationPakadgeName = "net.jalrizo.angryheroes.notifications.GameNotification";
	
	public static void SetEnableNotification(bool enable)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  SetEnableNotification");
		
		// Delegates with the init flag set to false.
		SetEnableNotification(enable, false);
	}

	public static bool InstalledFromMarket()
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  InstalledFromMarket");
		
		bool ret = false;
		
		// Off Android this returns false without creating a Java class.
		if (Application.platform != RuntimePlatform.Android)
			return false;
		
		using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
			ret = pluginClass.CallStatic<bool>("isInstalledFromMarket");
			return ret;
		}
	}

	public static string GetActiveNotification()
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  GetActiveNotification");
		
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;
		
		using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
			string ret = pluginClass.CallStatic<string>("getActiveNotification");
			if (World.UseDebugLog)
				Debug.LogWarning(" Plugin Result = "+ ret);
			return ret;
		}
	}

	public static void ResetPluginStartWithInit()
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  ResetPluginStartWithInit");
		
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
			pluginClass.CallStatic("ResetStartInitFlag");
		}
	}

	public static void SetEnableNotification(bool enable, bool whithinit)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  SetEnableNotification 1");
		
		// An empty server URL ends the call before the auth connection string is read.
		if (ServerHandler.ServerUrl == string.Empty)
			return;
		
		// Read before the platform check, so LoginHandler.authData is accessed on every platform
		// once a server URL is set.
		string connString = LoginHandler.authData.GetConnectionString();
		
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		if (enable) {
			
			using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
				// The Java service receives the server URL with each "api" replaced by "widget",
				// the device id, the init flag and the connection string.
				pluginClass.CallStatic("startService", ServerHandler.ServerUrl.Replace("api","widget"), SystemInfo.deviceUniqueIdentifier, whithinit, connString);
			}
		} else {
			using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
				pluginClass.CallStatic("stopService");
			}
		}
	}

	public static string GetReferral()
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  GetReferral");
		
		string ret = string.Empty;
		
		using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
			ret = pluginClass.CallStatic<string>("getReferral");
		}
		
		// Parsing runs only if the result has both '&' and "utm_source"; otherwise the raw string
		// is returned as is, so a lone "utm_source=abc" comes back unchanged.
		if (!string.IsNullOrEmpty(ret) && ret.Contains("&") && ret.Contains("utm_source")) {
			
			string[] split = ret.Split(new char[] {'&'});
			foreach(string sub in split) {
				
				// For "utm_source=abc&utm_medium=x" the first piece splits into "utm_source" and
				// "abc", so "abc" is returned; pieces without '=' fail the length test and are
				// skipped.
				string[] split2 = sub.Split('=');
				if (split2.Length > 1 && split2[0] == "utm_source") {
					if (World.UseDebugLog)
						Debug.LogWarning("######## NotificationPlugin 1 Referral = "+ split2[1]);
					return split2[1];
				}
			}
			
		}
		
		// Reached when parsing was skipped or no piece was named utm_source; the full string is
		// returned then.
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin 2 Referral = "+ ret);
		
		return ret;
	}

	public static void ClearReferral()
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  ClearReferral");
		
		using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
			pluginClass.CallStatic("clearReferral");
		}
	}

	public static void SendInvite(string subject, string bodyText)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######## NotificationPlugin  SendInvite");
		
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		using (AndroidJavaClass pluginClass = new AndroidJavaClass(NotificationPakadgeName)) {
			pluginClass.CallStatic("sendEmail", subject, bodyText);
		}
	}
}
