/*
 * Configures the shared sign-in flow of SocialNetwork for one network: the constructor fills the
 * fields OpenAuthPage reads, Login opens that page, and OnRedirectUrl lets the base class parse
 * the redirect before logging a failure.
 */
using System;
using UnityEngine;

public class SOdnoklassniki : SocialNetwork
{
	internal SOdnoklassniki(EventHandler AutorizeResult)
	{
		this.AddResultHandler(AutorizeResult);

		this.clientId = "YOUR_CLIENT_ID";
		this.clientSecret = "YOUR_CLIENT_SECRET";
		this.scope = "SET STATUS";
		this.authUrlBase = "http://api-sandbox.odnoklassniki.ru:8088/api/oauth/authorize?";
		this.redirectUri = "http://auth.example:8080/social/oks";
		this.errorMarker = "error=";
		this.responseType = "code";
		this.redirectHost = "www.google.com";
	}
	
	internal override void Login()
	{
		OpenAuthPage();
	}

	internal override void OnRedirectUrl(string url)
	{
		base.OnRedirectUrl(url);
		
		if (this.hasError)
		{
			if(World.UseDebugLog) Debug.LogWarning("Social autorize with error :" + url);
			return;
		}
	}
}
