/*
 * Sets up an offer-wall SDK plugin for the current player. Static fields hold the app id, sign
 * key, user id and wall title. Start reads the localized title, builds the user id, takes the
 * shared plugin instance, subscribes the handlers and then starts the plugin with those values.
 * ShowOfferWall depends on Start having stored the plugin. The handlers either log the message
 * when debug logging is on or do nothing.
 */
using DalvaNex;
using UnityEngine;

public class DalvaNexHandler : MonoBehaviour
{
    private static string appid;

    private static string signkey;

    private static string UserID;

    private static string strOFWtitle;

    private DalvaNexPlugin dalvaNexPlugin;

    static DalvaNexHandler()
    {

        appid = "YOUR_APP_ID";
        signkey = "YOUR_SECURITY_TOKEN";
        UserID = string.Empty;
        strOFWtitle = string.Empty;
    }

    public static bool EnableDalvaNex()
    {
        // Compares only against string.Empty, so a null appid would still count as enabled.
        return appid != string.Empty;
    }

    private void Start()
    {
        strOFWtitle = Locale.GetText(783);
        // Joins the server uid and the character's user id with an underscore, so server uid A and
        // user id B give "A_B".
        UserID = GameSettings.server_uid + "_" + World.GetCharacter().m_UserID;

        dalvaNexPlugin = DalvaNexPluginMonoBehaviour.PluginInstance;

        // Handlers are attached before the plugin's Start call, so any result it raises goes to
        // them.
        dalvaNexPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
        dalvaNexPlugin.OnDeltaOfCoinsReceived += OnSPDeltaOfCoinsReceived;
        dalvaNexPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;
        dalvaNexPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
        dalvaNexPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
        dalvaNexPlugin.OnOfferWallResultReceived += OnOFWResultReceived;
        dalvaNexPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;

        dalvaNexPlugin.Start(appid, UserID, signkey);
    }



    internal void ShowOfferWall()
    {
        // The field stays null until Start has run, so an earlier call only logs when debug
        // logging is on.
        if (dalvaNexPlugin != null)
            dalvaNexPlugin.LaunchOfferWall(strOFWtitle);
        else if (World.UseDebugLog)
            Debug.Log("---------------------  dalvaNexPlugin = null");
    }

    // Listeners
    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        if (World.UseDebugLog)
            Debug.LogWarning("DalvaNex callback = " + message);
    }

    public void OnOFWResultReceived(string message)
    {
        if (World.UseDebugLog)
            Debug.LogWarning("DalvaNex callback = " + message);
    }
    public void OnMBEResultReceived(string message)
    {
        if (World.UseDebugLog)
            Debug.LogWarning("DalvaNex callback = " + message);
    }

    public void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
    {}

    public void OnSPDeltaOfCoinsRequestFailed(RequestError error)
    {}

    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {}

    public void OnSPBrandEngageErrorReceived(string message)
    {
        if (World.UseDebugLog)
            Debug.LogWarning("DalvaNex callback = " + message);
    }
}
