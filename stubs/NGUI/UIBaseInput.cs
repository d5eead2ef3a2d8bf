// Stands in for part of the NGUI interface library: UIBaseInput, the text input field (base of the game's UIInput).
// It takes the characters that the host sends with OnInput (as NGUI's camera does), shows its text or its default
// text on its label, and on Enter sends functionName to eventReceiver.
using UnityEngine;

public class UIBaseInput : MonoBehaviour
{
	/// <summary>
	/// Label that shows the text; its text at start is the default text.
	/// </summary>
	public UILabel label;

	/// <summary>
	/// Longest text allowed; zero for no limit.
	/// </summary>
	public int maxChars = 0;

	/// <summary>
	/// Receives functionName when the text is submitted; the input's own object when left empty.
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = string.Empty;
	string mDefaultText = string.Empty;
	bool mSelected = false;
	bool mDoInit = true;

	/// <summary>
	/// The text typed; the default text while nothing was typed.
	/// </summary>
	public string text
	{
		get
		{
			if (mDoInit) Init();
			return mText;
		}
		set
		{
			if (mDoInit) Init();
			mText = (value != null) ? value : string.Empty;
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	/// <summary>
	/// Takes the default text from the label, once.
	/// </summary>
	protected void Init()
	{
		if (!mDoInit) return;
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null)
		{
			mDefaultText = label.text;
			mText = label.text;
		}
	}

	public string GetDefaultText()
	{
		if (mDoInit) Init();
		return mDefaultText;
	}

	/// <summary>
	/// A new default text; shown at once while nothing was typed.
	/// </summary>
	public void SetDefaultText(string value)
	{
		if (mDoInit) Init();
		bool showingDefault = (mText == mDefaultText || string.IsNullOrEmpty(mText));
		mDefaultText = (value != null) ? value : string.Empty;
		if (showingDefault && !mSelected)
		{
			mText = mDefaultText;
			UpdateLabel();
		}
	}

	void Start()
	{
		Init();
	}

	/// <summary>
	/// Selecting the field clears the default text; leaving it empty puts the default text back.
	/// </summary>
	void OnSelect(bool isSelected)
	{
		if (mDoInit) Init();
		mSelected = isSelected;
		if (isSelected)
		{
			if (mText == mDefaultText) mText = string.Empty;
		}
		else if (string.IsNullOrEmpty(mText))
		{
			mText = mDefaultText;
		}
		UpdateLabel();
	}

	/// <summary>
	/// Characters typed into the field: backspace removes the last one, Enter submits.
	/// </summary>
	void OnInput(string input)
	{
		if (!enabled || !gameObject.active) return;
		if (mDoInit) Init();
		if (!mSelected)
		{
			mSelected = true;
			if (mText == mDefaultText) mText = string.Empty;
		}

		for (int i = 0; i < input.Length; ++i)
		{
			char c = input[i];
			if (c == '\b')
			{
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			}
			else if (c == '\r' || c == '\n')
			{
				UpdateLabel();
				Submit();
			}
			else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars))
			{
				mText += c;
			}
		}
		UpdateLabel();
	}

	void Submit()
	{
		GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
		{
			receiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}

	void UpdateLabel()
	{
		if (label == null) return;
		label.text = (!mSelected && string.IsNullOrEmpty(mText)) ? mDefaultText : mText;
	}
}
