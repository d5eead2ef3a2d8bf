/*
 * Runs an add-friend dialog. Init stores the friend id and name, or a close callback. The add
 * action checks the label text against the placeholder and the player's own name, then queues a
 * friendship packet. The reply handler shows a success dialog, calls the callback and destroys the
 * dialog.
 */
using UnityEngine;
using GUIJalrizo;
using System;

public class NewFriendHandler : MonoBehaviour
{
	int mFriendID = -1;

	string mFriendName = string.Empty;

	public UILabel labelName;

	public UILabel labelText;

	ElementBase.ClickEventDelegate mOnClose;

	internal void Init (int id, string name)
	{
		mFriendID = id;
		SetName(name);
	}

	internal void Init(ElementBase.ClickEventDelegate onClose)
	{
		mOnClose = onClose;
	}

	void SetName(string name)
	{
		mFriendName = name;

		// An empty name shows placeholder texts instead and leaves the collider unchanged.
		if (string.IsNullOrEmpty(mFriendName))
		{
			labelName.LocaleID = 1345;
			labelText.LocaleID = 1361;
			return;
		}

		labelText.LocaleID = 1372;
		labelName.text = mFriendName;
		(labelName.transform.parent.collider as BoxCollider).isTrigger = true;
	}

	void OnBackClick()
	{
		Destroy(gameObject);
	}

	void OnAddClick()
	{
		// Placeholder or blank text is refused and the placeholder restored.
		if (labelName.text == Locale.GetText(1345) || labelName.text.Trim() == string.Empty)
		{
			labelName.LocaleID = 1345;
			return;
		}

		// The comparison ignores case and surrounding spaces.
		if (labelName.text.ToUpper().Trim() == World.Instance.Character.GetName().ToUpper().Trim())
		{
			WrapWndParams win = new WrapWndParams(1358);
			win.NoticeId = "ib_notice";
			win.Caption = Locale.GetText(1238);
			win.text = Locale.GetText(1358);
			win.sound = EDialogSound.ui_negative;
			DialogManager.ShowDialogWindowNGUI(win);
			return;
		}

		Packet pkt = new SendFriendshipPacket(mFriendID, labelName.text);
		ServerHandler.QueuePacket(pkt, OnAddFriendResult);
	}

	void OnAddFriendResult(object sender, EventArgs eventData)
	{
		// Unity's equality reports true here once the object has been destroyed before the reply.
		if(this == null) return;

		World.FriendsDirty = true;
		string msg = Locale.GetText(1332);
		// The name shown comes from Init, not from the label text.
		msg = msg.Replace("&name",ColorManager.GetColorHTML(EColor.playerName) + mFriendName  + "[-]");

		WrapWndParams win = new WrapWndParams(1332);
		win.NoticeId = "ib_success";
		win.Caption = Locale.GetText(1331);
		win.text = msg;
		win.sound = EDialogSound.ui_positive;
		DialogManager.ShowDialogWindowNGUI(win);

		if(mOnClose != null)
			mOnClose(null,null);

		OnBackClick();
	}

	void OnGlobalKeyClick(KeyCode key)
	{
		if (key == KeyCode.Backspace)
			OnBackClick();
		if (key == KeyCode.Return)
			OnAddClick();
	}
}
