// Stand-in for the Tango SDK (namespace TangoSDK: SessionFactory, Session, Response, Event, ErrorCode,
// Platform, MessagingAction) that Tango.cs signs in, reads the profile, token and friends, and sends messages
// with. Not that SDK, and no Tango service: nothing is signed in until the player's own authenticate, which
// signs in a local stand-in user with a token made here (installTango only marks the app installed). As the
// callers expect, each answer goes by SendMessage to the method they name, on the object that init named: a
// JSON text that Response reads (errorCode, errorText, result), the result being itself a JSON text. Calls
// that need a signed-in user answer GERROR_PLATFORM_AUTHORIZATION_REQUEST until then. The stand-in user has
// no friends, and a message goes nowhere but the debug output.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace TangoSDK
{
	public enum ErrorCode
	{
		NO_ERROR,
		GERROR_PLATFORM_AUTHORIZATION_REQUEST
	}

	public enum Platform
	{
		any,
		ios,
		android
	}

	/// <summary>
	/// A link sent with a message: its name, its URL and the URL's type ("text/url").
	/// </summary>
	public class MessagingAction
	{
		internal readonly string m_Name;
		internal readonly string m_Url;
		internal readonly string m_MimeType;

		public MessagingAction(string name, string url, string mimeType)
		{
			m_Name = name;
			m_Url = url;
			m_MimeType = mimeType;
		}
	}

	/// <summary>
	/// An answer as the session sends it: {"errorCode":N,"errorText":"...","result":"..."}.
	/// </summary>
	public class Response
	{
		public readonly ErrorCode errorCode;
		public readonly string errorText;
		public readonly string result;

		public Response(string message)
		{
			using (JsonDocument document = JsonDocument.Parse(message))
			{
				JsonElement root = document.RootElement;
				errorCode = (ErrorCode)root.GetProperty("errorCode").GetInt32();
				errorText = root.GetProperty("errorText").GetString();
				result = root.GetProperty("result").GetString();
			}
		}

		internal static string Write(ErrorCode code, string text, object result)
		{
			return JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "errorCode", (int)code },
				{ "errorText", text },
				{ "result", result == null ? string.Empty : JsonSerializer.Serialize(result) }
			});
		}
	}

	/// <summary>
	/// A change of the session's state, sent to init's event handler: {"eventCode":N,"content":"..."}.
	/// </summary>
	public class Event
	{
		private readonly int m_EventCode;
		private readonly string m_Content;

		public Event(string message)
		{
			using (JsonDocument document = JsonDocument.Parse(message))
			{
				m_EventCode = document.RootElement.GetProperty("eventCode").GetInt32();
				m_Content = document.RootElement.GetProperty("content").GetString();
			}
		}

		public int getEventCode()
		{
			return m_EventCode;
		}

		public string getContent()
		{
			return m_Content;
		}

		internal static string Write(int code, string content)
		{
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "eventCode", code }, { "content", content } });
		}
	}

	public static class SessionFactory
	{
		private static readonly Session m_Session = new Session();

		public static Session getSession()
		{
			return m_Session;
		}
	}

	public class Session
	{
		private const int EVENT_SIGNED_IN = 1;
		private const int EVENT_SIGNED_OUT = 2;

		private string m_ObjectName = null;
		private string m_EventHandler = null;
		private bool m_Installed = false;
		private string m_AccountId = null;
		private string m_Token = null;
		private uint m_MessageCount = 0;

		/// <summary>
		/// Names the object and its method that hear the session's events; the answers go to that object too.
		/// </summary>
		public bool init(string appId, string appKey, string objectName, string eventHandler)
		{
			m_ObjectName = objectName;
			m_EventHandler = eventHandler;
			return true;
		}

		/// <summary>
		/// Forgets the object; the sign-in is kept, as the Tango app keeps it.
		/// </summary>
		public void uninit()
		{
			m_ObjectName = null;
			m_EventHandler = null;
		}

		public string getVersion()
		{
			return "stand-in";
		}

		public string getEnvironmentName()
		{
			return "local";
		}

		public bool isAuthenticated()
		{
			return m_AccountId != null;
		}

		public bool tangoIsInstalled()
		{
			return m_Installed;
		}

		public void installTango()
		{
			m_Installed = true;
			Debug.Log("TangoSDK: the Tango app is marked installed");
		}

		/// <summary>
		/// The upload details the app hands over; the stand-in only shows them.
		/// </summary>
		public void fillActionMap(string message)
		{
			Debug.Log("TangoSDK: action map " + message);
		}

		/// <summary>
		/// The player's sign-in: a local stand-in user with a new token.
		/// </summary>
		public void authenticate(string callback)
		{
			m_Installed = true;
			m_AccountId = "local-" + Guid.NewGuid().ToString("N");
			m_Token = Guid.NewGuid().ToString("N");
			Answer(callback, ErrorCode.NO_ERROR, string.Empty, new Dictionary<string, object> { { "AccountId", m_AccountId } });
			SendEvent(EVENT_SIGNED_IN, m_AccountId);
		}

		public void resetAuthentication(string callback)
		{
			string accountId = m_AccountId;
			m_AccountId = null;
			m_Token = null;
			Answer(callback, ErrorCode.NO_ERROR, string.Empty, null);
			SendEvent(EVENT_SIGNED_OUT, accountId);
		}

		public void getMyProfile(string callback)
		{
			if (Authorized(callback))
			{
				Dictionary<string, object> profile = new Dictionary<string, object>
				{
					{ "AccountId", m_AccountId },
					{ "FirstName", "Local" },
					{ "LastName", "Player" }
				};
				Answer(callback, ErrorCode.NO_ERROR, string.Empty, new Dictionary<string, object> { { "Profile", new object[] { profile } } });
			}
		}

		public void getAccessToken(string callback)
		{
			if (Authorized(callback))
			{
				Answer(callback, ErrorCode.NO_ERROR, string.Empty, new Dictionary<string, object> { { "Token", m_Token } });
			}
		}

		public void getFriendsProfiles(string callback)
		{
			if (Authorized(callback))
			{
				Answer(callback, ErrorCode.NO_ERROR, string.Empty, new Dictionary<string, object> { { "Friends", new object[0] } });
			}
		}

		/// <summary>
		/// Gives the message an id (0 when not signed in) and answers; the message itself goes to the debug output.
		/// </summary>
		public uint sendMessageToRecipients(List<string> recipients, string text, string mediaUrl, string linkCaption, Dictionary<Platform, MessagingAction> actions, string callback)
		{
			if (!Authorized(callback))
			{
				return 0;
			}
			m_MessageCount++;
			string links = string.Empty;
			foreach (KeyValuePair<Platform, MessagingAction> action in actions)
			{
				links += " " + action.Key + ":" + action.Value.m_Name + "<" + action.Value.m_Url + "," + action.Value.m_MimeType + ">";
			}
			Debug.Log("TangoSDK: message " + m_MessageCount + " from " + m_AccountId + " to " + string.Join(",", recipients) + ": " + text + " [" + mediaUrl + "] " + linkCaption + links);
			Answer(callback, ErrorCode.NO_ERROR, string.Empty, new Dictionary<string, object> { { "MessageId", m_MessageCount } });
			return m_MessageCount;
		}

		private bool Authorized(string callback)
		{
			if (m_AccountId != null)
			{
				return true;
			}
			Answer(callback, ErrorCode.GERROR_PLATFORM_AUTHORIZATION_REQUEST, "Not signed in to Tango", null);
			return false;
		}

		private void Answer(string callback, ErrorCode code, string text, object result)
		{
			Deliver(callback, Response.Write(code, text, result));
		}

		private void SendEvent(int code, string content)
		{
			Deliver(m_EventHandler, Event.Write(code, content));
		}

		private void Deliver(string method, string message)
		{
			GameObject target = m_ObjectName == null ? null : GameObject.Find(m_ObjectName);
			if (target == null || string.IsNullOrEmpty(method))
			{
				Debug.Log("TangoSDK: nobody to hear " + method + " " + message);
				return;
			}
			target.SendMessage(method, message);
		}
	}
}
