/*
 * Sets the OAuth parameters for VK authorization, asking for a token response, and logs in by
 * opening the authorization page; the given handler receives the result.
 */
using System;

public class SVKontakte : SocialNetwork
{
    internal SVKontakte(EventHandler AutorizeResult)
    {
        AddResultHandler(AutorizeResult);
        clientId = "YOUR_VK_APP_ID";
        clientSecret = "YOUR_VK_APP_SECRET";
        redirectUri = "http://game.example:8080/login/?";
        responseType = "token";
        authUrlBase = "https://oauth.vk.com/authorize?";
        scope = "1026";
        authParams = "&display=mobile";
    }

    internal override void Login()
    {
        OpenAuthPage();
    }
}
