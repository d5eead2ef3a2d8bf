/*
 * Dialog for writing a short text message to one friend and sending it through
 * World.Instance.tango. Init must supply the friend before Start runs, since Start reads the
 * friend's names and avatar. Sending cleans the text and drops blank input or the text of locale
 * entry 1076. It then sends the message, clears the static IsSending flag and destroys the dialog.
 */
using System;
using UnityEngine;

public class GUITangoSendMessageHandler : MonoBehaviour
{
    public UITexture avatarTexture;
    public UIInput messageInput;
    public UILabel gameName;
    public UILabel socialName;
    public UILabel labelMessage;

    public UILabel labelTitle;

    string _Textmessage = string.Empty;
    Friend mfriend;

    /// <summary>
    /// Set in Start and cleared only after a send, so closing through back leaves it true.
    /// </summary>
    internal static bool IsSending;

    /// <summary>
    /// 32 * 8 = 256 characters per message.
    /// </summary>
    private const int _lettersInMessage = 32*8;

	void Start ()
    {
        IsSending = true;
        labelMessage.text = Locale.GetText(1077) + " Tango";
        gameName.text = mfriend.gameName;
        socialName.text = mfriend.socialName;
        avatarTexture.SetTexture(mfriend.socialAvatar);
        messageInput.eventReceiver = gameObject;
	}

    private void OnSubmit()
    {
        if (messageInput.text.Length > _lettersInMessage)
            messageInput.text = messageInput.text.Substring(0, _lettersInMessage);
    }

    internal void Init(Friend _friend)
    {
        mfriend = _friend;
    }

    private void OnBackClick()
    {
        Destroy(gameObject);
    }

    private void OnGlobalKeyClick(KeyCode key)
    {
        if (key == KeyCode.Backspace)
        {
            OnBackClick();
        }
    }

    private void OnSendClick()
    {
        // The text is read from messageInput.
        _Textmessage = messageInput.text;
        
        _Textmessage = SanitizeMessage(_Textmessage);

        if (_Textmessage.Trim() == string.Empty || _Textmessage == Locale.GetText(1076))
            return;
        SendMessage();
    }

    private void OnReciveSmile(string spriteName)
    {
        string smile = ChatHandler.GetSmileyText(spriteName);
        // While the input still shows its default text, a smiley replaces it rather than being
        // appended.
        if (messageInput.text == messageInput.GetDefaultText())
        {
            messageInput.text = smile;
            return;
        }
        messageInput.text += smile;
    }

    internal static string SanitizeMessage(string inputStr)
    {
        return CleanAndTrim(inputStr, _lettersInMessage);
    }

    internal static string CleanAndTrim(string inputStr, int _lettersInMessage1)
    {
        string str = inputStr;

        // Brackets become parentheses and line breaks or tabs become spaces, so "[b]hi\n" turns
        // into "(b)hi ". Truncation comes after this, so the length counts the replaced text.
        str = str.Replace('[', '(').
            Replace(']', ')').
            Replace('\n', ' ').
            Replace('\t', ' ').
            Replace('\r', ' ');
        if (str.Length > _lettersInMessage1)
            str = str.Substring(0, _lettersInMessage1);
        return str;
    }

    private void SendMessage()
    {
        World.Instance.tango.SendMessageToFriend(mfriend.socialId, _Textmessage);
        IsSending = false;
        OnBackClick();
    }
}
