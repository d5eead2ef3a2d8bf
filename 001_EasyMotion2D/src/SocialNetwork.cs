/*
 * Holds the settings of one sign-in flow, filled in by subclasses, and runs its browser half.
 * OpenAuthPage joins the settings into an authorization URL and asks the Android bridge to open it
 * in a web view that calls OnRedirectUrl on the "world" object; OnRedirectUrl then reads an error
 * or an access token from the URL and reports to every added handler, passing true or false as the
 * sender argument.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using UnityEngine;

public class SocialNetwork
{
	internal string authUrlBase = string.Empty;
	internal string tokenUrlBase = string.Empty;
	internal string redirectUri = string.Empty;

	internal string clientId = string.Empty;
	internal string clientSecret = string.Empty;
	internal string accessToken = string.Empty;

	internal string responseType = string.Empty;
	internal string scope = string.Empty;

	internal string authParams = string.Empty;
	internal string authCode = string.Empty;

	internal string errorMarker = string.Empty;
	internal string redirectHost = string.Empty;
	
	internal bool isConnected = false;
	internal bool hasError = false;

	private EventHandler resultHandler;

	/// <summary>
	/// Synchronized makes add and remove run one at a time per instance.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddResultHandler(EventHandler value)
	{
		resultHandler += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveResultHandler(EventHandler value)
	{
		resultHandler -= value;
	}

	internal void OpenAuthPage()
	{
		string p = string.Empty;
		
		// Base URL and client id are required; without either no page opens. client_id follows
		// authUrlBase directly, so the base must already end with the query separator.
		if (!(string.IsNullOrEmpty(this.authUrlBase)))
			p += this.authUrlBase;
		else
			return;
		
		if (!(string.IsNullOrEmpty(this.clientId)))
			p += "client_id=" + this.clientId;
		else
			return;
		
		if (!(string.IsNullOrEmpty(this.authParams)))
			p += this.authParams;
		
		if (!(string.IsNullOrEmpty(this.responseType)))
			p += "&response_type=" + this.responseType;
		
		if (!(string.IsNullOrEmpty(this.scope)))
			p += "&scope=" + this.scope;
		
		// Only the redirect URI is escaped; authParams, scope and the other values go in as
		// written.
		if (!(string.IsNullOrEmpty(this.redirectUri)))
			p += "&redirect_uri=" + WWW.EscapeURL(this.redirectUri);
		
		if (World.AndroidBridge != null)
			World.AndroidBridge.CallStatic("openWebView", "world", "OnRedirectUrl", p);
	}
	
	internal virtual void GetAccessToken()
	{
		string p = string.Empty;
		
		if (!(string.IsNullOrEmpty(this.tokenUrlBase)))
			p += this.tokenUrlBase;
		else
			return;
		
		if (!(string.IsNullOrEmpty(this.clientId)))
			p += "client_id=" + this.clientId;
		else
			return;
		
		if (!(string.IsNullOrEmpty(this.clientSecret)))
			p += "&client_secret=" + this.clientSecret;
		
		if (!(string.IsNullOrEmpty(this.authCode)))
			p += "&code=" + this.authCode;
		
	}
	
	internal void RequestUserInfo()
	{
		string[] decodedOnArray = {"access_token", "YOUR_FACEBOOK_ACCESS_TOKEN"};
		string pg = World.OpenUrl("https://graph.facebook.com/me", "POST", decodedOnArray);
		if(World.UseDebugLog) Debug.LogWarning("#################### = " + pg);
	}
	
	
	private void OnEhandler(object sender, EventArgs e)
	{
		if(World.UseDebugLog) Debug.LogWarning(sender.ToString());
	}

	internal virtual void OnRedirectUrl(string url)
	{
		if (url.Contains(this.redirectHost) && url.Contains(this.errorMarker))
		{
			this.hasError = true;
			if (resultHandler != null)
				resultHandler(false, null);
		}
		
		// '#' becomes '&' so fragment values split like query ones:
		// "x#access_token=abc&expires_in=5" yields accessToken "abc" and a true result.
		if (url.Contains("#access_token="))
		{
			url = url.Replace("#", "&");
			string[] parts = url.Split('&');
			foreach (string part in parts)
			{
				if (part.StartsWith("access_token="))
				{
					this.accessToken = part.Replace("access_token=", string.Empty);
					if (resultHandler != null)
						resultHandler(true, null);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing here; subclasses start their own flow.
	/// </summary>
	internal virtual void Login()
	{
	}

}
