using UnityEngine;
using System;
using System.Collections.Generic;
 
// Put this script onto any game object in your scene
[RequireComponent (typeof(TapjoyPlugin))]
public class TapjoySample : MonoBehaviour {
	
	private string tapPointsLabel = string.Empty;
	private bool autoRefresh = false;
	/// <summary>
	/// Set by any view-opened event and cleared by any view-closed event; while it is set, a
	/// fetched display ad is not shown.
	/// </summary>
	private bool openingFullScreenAd = false;
	
	private string APP_ID = "YOUR_TAPJOY_APP_ID";
	private string SECRET_KEY = "YOUR_TAPJOY_SECRET_KEY";
	
	// Do things in Start() that you don't want executed each time the game object is instantiated
	void Start () {

		// APP_ID supplied by Tapjoy (Required)
		// SECRET_KEY supplied by Tapjoy (Required)
		
		if (Application.platform == RuntimePlatform.Android)
		{
			// Attaches this thread to the Java VM so that the plugin's JNI calls made from it can
			// reach the Android side.
			AndroidJNI.AttachCurrentThread();
		}
		
		// Logging is configured before connecting so that the connect request itself follows the
		// debug flag.
		TapjoyPlugin.EnableLogging(World.UseDebugLog);
		
		if (Application.platform == RuntimePlatform.Android)
		{
			// Only Android and iOS connect. On other platforms no request is sent and none of the
			// handlers below is called.
			TapjoyPlugin.RequestTapjoyConnect(APP_ID, SECRET_KEY);
    	}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
      // Extra connect options are passed on iOS only; Android connects with the key pair alone.
      Dictionary<string, string> dic = new Dictionary<string, string>();
      dic.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
      
      TapjoyPlugin.RequestTapjoyConnect(APP_ID, SECRET_KEY, dic);
   		}
	}
	
	// Register listeners for Tapjoy events
	void Awake () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: Awaking and adding Tapjoy Events");
		}
		
		// Awake runs before Start, so every handler is attached before the connect request can
		// report back. The events are static, so the plugin holds a reference to this component
		// until OnDisable removes it.
		TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
		
		// Registering the TapPoints methods
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
		TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
		
		// Register for full screen ad status events
		TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed;

		// Register for display ad status events
		TapjoyPlugin.getDisplayAdSucceeded += HandleGetDisplayAdSucceeded;
		TapjoyPlugin.getDisplayAdFailed += HandleGetDisplayAdFailed;
		
		// Register for video ad status events
		TapjoyPlugin.videoAdStarted += HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed += HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted;
		
		// Register for view type status events (useful for Sending Push Notifications when user is in a view [Promotions category must be set to none])
		TapjoyPlugin.viewOpened += HandleViewOpened;
		TapjoyPlugin.viewClosed += HandleViewClosed;
		
		// Showing Offers without Awarding TapPoints (MUST disable TapPoints in Dashboard when using Show Offers)
		TapjoyPlugin.showOffersFailed += HandleShowOffersFailed;
  	}
	
	/// <summary>
	/// Handlers are attached only in Awake, so once this runs they stay detached even if the
	/// component is enabled again.
	/// </summary>
	void OnDisable () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: Disabling and removing Tapjoy Events");
		}
		
		TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed;

		// Unregistering the TapPoints methods
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed;
		TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed;
		TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned;
		
		// Unregister for full screen ad status events
		TapjoyPlugin.getFullScreenAdSucceeded -= HandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed -= HandleGetFullScreenAdFailed;

		// Unregister for display ad status events
		TapjoyPlugin.getDisplayAdSucceeded -= HandleGetDisplayAdSucceeded;
		TapjoyPlugin.getDisplayAdFailed -= HandleGetDisplayAdFailed;
		
		// Unregister for video ad status events
		TapjoyPlugin.videoAdStarted -= HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed -= HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted -= HandleVideoAdCompleted;

		// Unregister for view type status events (useful for Sending Push Notifications when user is in a view [Promotions category must be set to none])
		TapjoyPlugin.viewOpened -= HandleViewOpened;
		TapjoyPlugin.viewClosed -= HandleViewClosed;
		
		// Showing Offers without Awarding TapPoints (MUST disable TapPoints in Dashboard when using Show Offers)
		TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed;
	}
	
	// Listeners for various Tapjoy events
	public void HandleTapjoyConnectSuccess () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleTapjoyConnectSuccess");
		}
	}
	
	public void HandleTapjoyConnectFailed () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleTapjoyConnectFailed");
		}
	}
	
	// Tapjoy TapPoints Methods
	private void HandleGetTapPointsSucceeded (int points) {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleGetTapPointsSucceeded: "+points);
		}

		// The label takes the total from QueryTapPoints(); the points argument is only logged.
		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
	}
	
	public void HandleGetTapPointsFailed () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleGetTapPointsFailed");
		}
	}
	
	public void HandleSpendTapPointsSucceeded (int points) {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleSpendTapPointsSucceeded: "+points);
		}

		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
	}
	
	public void HandleSpendTapPointsFailed () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleSpendTapPointsFailed");
		}
	}
	
	public void HandleAwardTapPointsSucceeded () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleAwardTapPointsSucceeded");
		}

		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
	}
	
	public void HandleAwardTapPointsFailed () {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleAwardTapPointsFailed");
		}
	}
	
	public void HandleTapPointsEarned (int points) {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: CurrencyEarned: "+points);
		}

		// Shows the amount just earned rather than the total, until a later get, spend or award
		// success overwrites it.
		tapPointsLabel = "Currency Earned: " + points;

		TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();
	}
	
	// Tapjoy Full Screen Ad Methods
	public void HandleGetFullScreenAdSucceeded() {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleGetFullScreenAdSucceeded");
		}

		// The ad is shown as soon as its fetch succeeds.
		TapjoyPlugin.ShowFullScreenAd();
	}
	
	public void HandleGetFullScreenAdFailed() {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleGetFullScreenAdFailed");
		}
	}
	
	// Tapjoy Display Ad Methods
	public void HandleGetDisplayAdSucceeded() {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleGetDisplayAdSucceeded");
		}

		// Check if Full Screen Ad is opening (in which case, don't show this Display Ad)
		if(!openingFullScreenAd)
		{
			TapjoyPlugin.ShowDisplayAd();
		}
	}
	
	public void HandleGetDisplayAdFailed() {
		if(World.UseDebugLog)
		{	
			Debug.Log("C#: HandleGetDisplayAdFailed");
		}
	}
	
	// Tapjoy Video Ad Methods
	public void HandleVideoAdStarted() {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleVideoAdStarted");
		}
	}
	
	public void HandleVideoAdFailed() {
		if(World.UseDebugLog)
		{	
			Debug.Log("C#: HandleVideoAdFailed");
		}
	}
	
	public void HandleVideoAdCompleted() {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleVideoAdCompleted");
		}
	}
	
	// Tapjoy View Type Methods
	public void HandleViewOpened(TapjoyViewType viewType) {
		if(World.UseDebugLog)
		{	
			Debug.Log("C#: HandleViewOpened of view type "+viewType);
		}
		
		// Set for every view type, not only full screen ads, so display ads are held back while
		// any view is open.
		openingFullScreenAd = true;
	}
	
	public void HandleViewClosed(TapjoyViewType viewType) {
		if(World.UseDebugLog)
		{
			Debug.Log("C#: HandleViewClosed of view type "+viewType);
		}
		
		openingFullScreenAd = false;
	}
	
	// Listener for showOffersFailed event
	public void HandleShowOffersFailed () {
		if(World.UseDebugLog)
		{
			Debug.Log ("C#: HandleShowOffersFailed");
		}
	}
	
	public void ResetTapPointsLabel() {
		// Placeholder text that stays until one of the success handlers writes a new value.
		tapPointsLabel = "Updating Tap Points...";
	}
}
