/*
 * Drives the Facebook link row of an account screen: it reads the stored Facebook auth parameters
 * and shows either an unlink or a link caption with a matching description. It also sets the
 * inherited currentState, which the click handler branches on. Awake subscribes
 * RefreshAttachButton to AuthManager state changes, and OnDestroy removes that subscription. A
 * click in the refuse state queues an unlink packet under the "SET_AUTH" lock, which OnUnlinkDone
 * releases. A click in the attach state starts a Facebook login and waits once for LoginDone
 * before refreshing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBAccountHandler : BaseAccountHandler
{
	[SerializeField]
	private UILabel m_Desc;
	private Dictionary<string, string> authParams;

	public FBAccountHandler() : base()
	{
		this.authParams = new Dictionary<string, string>();
	}

	private void OnDestroy()
	{
		// Removing with a new delegate works because delegates compare equal by target and method,
		// so this matches the one added in Awake.
		AuthManager.RemoveStateChanged(new EventHandler(this.RefreshAttachButton));
	}

	private void Awake()
	{
		AuthManager.AddStateChanged(new EventHandler(this.RefreshAttachButton));
		this.authParams = LoginHandler.authData.GetParametrs(AuthProvider.fb);
	}

	private void Start()
	{
		this.RefreshState();
	}

	private void RefreshState()
	{
		bool isTokenFacebook;

		// Unity's overloaded equality makes a destroyed component compare equal to null, so a late
		// callback on a destroyed handler stops here.
		if (this == null)
		{
			return;
		}
		this.authParams = LoginHandler.authData.GetParametrs(AuthProvider.fb);
		isTokenFacebook = false;
		if (this.authParams.ContainsKey("facebook_token"))
		{
			string item = this.authParams["facebook_token"];
			// A missing key, a null token and an empty token all leave the view in the attach
			// state.
			if ((item != null) && (item != string.Empty))
			{
				isTokenFacebook = true;
			}
		}
		if (isTokenFacebook)
		{
			UILabel text = this.m_Attach.GetComponentInChildren<UILabel>();
			if (text != null)
			{
				text.LocaleID = 2232;
			}
			this.currentState = BaseAccountHandler.ECurrState.refuse;
			// The nickname replaces "&value" and is wrapped in an NGUI colour tag that is closed
			// by "[-]".
			this.m_Desc.text = Locale.GetText(2236).Replace("&value", "[feb7b5]" + World.GetCharacter().facebook_nick_name + "[-]");
		}
		else
		{
			UILabel label2 = this.m_Attach.GetComponentInChildren<UILabel>();
			if (label2 != null)
			{
				label2.LocaleID = 2231;
			}
			this.currentState = BaseAccountHandler.ECurrState.attach;
			this.m_Desc.text = Locale.GetText(2221);
		}
		this.RefreshAttachButton(null, null);
	}

	private void OnClickRefuseOrFB()
	{
		if (this.currentState == BaseAccountHandler.ECurrState.refuse)
		{
			// OnUnlinkDone releases this lock on both the error path and the success path.
			World.AddLock("SET_AUTH");
			ServerHandler.QueuePacket(new DeleteLinkedAccountPacket(AuthProvider.fb, false), new EventHandler(this.OnUnlinkDone));
		}
		if (this.currentState == BaseAccountHandler.ECurrState.attach)
		{
			// Subscribing before the request is made means the completion still reaches OnUpdate
			// even if it fires during the call.
			LoginHandler.AddLoginDone(new EventHandler(this.OnUpdate));
			LoginHandler.OnFacebookLoginRequested(null, null);
		}
	}

	private void OnUpdate(object sender, EventArgs e)
	{
		// Unsubscribing first makes this a one-shot listener for each login request.
		LoginHandler.RemoveLoginDone(new EventHandler(this.OnUpdate));
		this.RefreshState();
	}

	private void OnUnlinkDone(object sender, EventArgs e)
	{
		World.RemoveLock("SET_AUTH");
		// A non-null sender that is not a ServerResponse only releases the lock, leaving the state
		// and the view unchanged.
		if (sender != null)
		{
			if (sender is ServerResponse)
			{
				DialogManager.ShowDialogWindowNGUI(0x10a);
			}
		}
		else
		{
			if (World.m_Facebook != null)
			{
				World.m_Facebook.Logout();
			}
			DialogManager.ShowDialogWindowNGUI(0x10d);
			// RefreshState recomputes the state from the auth data straight after this, so the
			// result depends on that data.
			this.currentState = BaseAccountHandler.ECurrState.attach;
			this.RefreshState();
		}
	}
}
