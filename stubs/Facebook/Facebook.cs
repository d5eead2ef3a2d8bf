// Stand-in for the Facebook plug-in (the Facebook class: GetFacebook, Initialize, SetResultDelegate, Authorize,
// Request, Dialog, Logout, sessionValid, fb_accessToken, accessExpires) that FacebookController and World call.
// Not that plug-in, and no Facebook service: nobody is signed in until the player's own Authorize, which signs
// in a local stand-in user with a token made here. Results go, a frame later (the callers run these as
// coroutines), by SendMessage to the method that SetResultDelegate named on the object it named: "completed"
// after sign-in, the Graph answer's JSON text after a request, a text with "error" when not signed in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class Facebook
{
	private static Facebook m_Facebook;

	/// <summary>
	/// The session's token, empty when signed out; FacebookController keeps it in PlayerPrefs.
	/// </summary>
	public string fb_accessToken = string.Empty;

	/// <summary>
	/// When the token ends, in milliseconds since 1970 (UTC); 0 means it does not end.
	/// </summary>
	public long accessExpires = 0;

	private string m_AppId = string.Empty;
	private string m_ResultObject = string.Empty;
	private string m_ResultMethod = string.Empty;
	private int m_PostCount = 0;

	public static Facebook GetFacebook()
	{
		if (m_Facebook == null)
		{
			m_Facebook = new Facebook();
		}
		return m_Facebook;
	}

	public void Initialize(string appId)
	{
		m_AppId = appId;
	}

	public void SetResultDelegate(string objectName, string methodName)
	{
		m_ResultObject = objectName;
		m_ResultMethod = methodName;
	}

	/// <summary>
	/// A token that has not ended.
	/// </summary>
	public bool sessionValid
	{
		get
		{
			return !string.IsNullOrEmpty(fb_accessToken) && (accessExpires == 0 || accessExpires > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		}
	}

	/// <summary>
	/// The player's sign-in: a local stand-in user and a new token for this app, valid for 60 days.
	/// </summary>
	public IEnumerator Authorize(string[] permissions)
	{
		yield return null;
		fb_accessToken = "local." + m_AppId + "." + Guid.NewGuid().ToString("N");
		accessExpires = DateTimeOffset.UtcNow.AddDays(60).ToUnixTimeMilliseconds();
		Debug.Log("Facebook: signed in the local stand-in user " + StandInUserId() + " for " + string.Join(",", permissions));
		SendResult("completed");
	}

	/// <summary>
	/// The Graph path "me" answers the stand-in user; a POST to "me/feed" posts and answers the post's id.
	/// </summary>
	public IEnumerator Request(string graphPath, Dictionary<string, string> parameters, string method)
	{
		yield return null;
		if (!sessionValid)
		{
			SendResult("error: not signed in");
			yield break;
		}
		if (graphPath == "me" && method == "GET")
		{
			SendResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", StandInUserId() }, { "name", "Local Player" } }));
		}
		else if (graphPath == "me/feed" && method == "POST")
		{
			m_PostCount++;
			Debug.Log("Facebook: posted to the feed of " + StandInUserId() + ": " + (parameters != null && parameters.ContainsKey("message") ? parameters["message"] : string.Empty));
			SendResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", StandInUserId() + "_" + m_PostCount } }));
		}
		else
		{
			SendResult("error: unknown graph path " + method + " " + graphPath);
		}
	}

	/// <summary>
	/// Opens the dialog's page in the browser (Application.OpenURL); what happens there does not come back.
	/// </summary>
	public IEnumerator Dialog(string url, Dictionary<string, string> parameters)
	{
		StringBuilder page = new StringBuilder(url);
		foreach (KeyValuePair<string, string> parameter in parameters)
		{
			page.Append(page.ToString().Contains("?") ? "&" : "?").Append(Uri.EscapeDataString(parameter.Key)).Append("=").Append(Uri.EscapeDataString(parameter.Value));
		}
		Application.OpenURL(page.ToString());
		yield break;
	}

	public void Logout()
	{
		fb_accessToken = string.Empty;
		accessExpires = 0;
	}

	/// <summary>
	/// The stand-in user's id: digits made from the token, so a kept token is the same user again.
	/// </summary>
	private string StandInUserId()
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(fb_accessToken));
		return (BitConverter.ToUInt64(hash, 0) % 1000000000000000UL).ToString();
	}

	private void SendResult(string result)
	{
		GameObject target = GameObject.Find(m_ResultObject);
		if (target != null)
		{
			target.SendMessage(m_ResultMethod, result);
		}
	}
}
