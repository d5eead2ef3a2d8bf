// Stands in for part of the NGUI interface library: UIBaseLabel, the text widget (base of the game's UILabel). It keeps
// its text, font and style, takes its text from the game's Locale by LocaleID, measures and wraps the text with its
// font, and tells eventReciever (functionNameOnRecalc) when the text was measured again. Drawing is plain.
using UnityEngine;

public class UIBaseLabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	/// <summary>
	/// The game's font: a label that has no font of its own prints with it.
	/// </summary>
	public static UIBaseFont GameFont;

	/// <summary>
	/// Pixels added to every label's font scale when it starts (set for the smallest screens).
	/// </summary>
	public static int DeltaScaleFont = 0;

	[HideInInspector][SerializeField] UIBaseFont mFont;
	[HideInInspector][SerializeField] string mText = string.Empty;
	[HideInInspector][SerializeField] int mLocaleID = 0;
	[HideInInspector][SerializeField] int mLineWidth = 0;
	[HideInInspector][SerializeField] Effect mEffectStyle = Effect.None;

	/// <summary>
	/// Receives functionNameOnRecalc, with the label, each time the label's text was measured again.
	/// </summary>
	public Transform eventReciever;
	public string functionNameOnRecalc;

	bool mShouldBeProcessed = true;
	string mProcessedText = string.Empty;
	Vector2 mSize = Vector2.zero;

	public UIBaseFont font
	{
		get
		{
			return (mFont != null) ? mFont : GameFont;
		}
		set
		{
			if (mFont != value)
			{
				mFont = value;
				MarkAsChanged();
			}
		}
	}

	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			if (value == null) value = string.Empty;
			if (mText != value)
			{
				mText = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Sets the text and measures it again even when it did not change.
	/// </summary>
	public string force_text
	{
		set
		{
			mText = (value != null) ? value : string.Empty;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Id of the label's text in the game's Locale; zero means the text is set by code. A new id takes its text at
	/// once, and UpdateLocale takes it again (after a change of language).
	/// </summary>
	public int LocaleID
	{
		get
		{
			return mLocaleID;
		}
		set
		{
			if (mLocaleID != value)
			{
				mLocaleID = value;
				UpdateLocale();
			}
		}
	}

	/// <summary>
	/// Width in pixels beyond which the text wraps; zero for no wrapping.
	/// </summary>
	public int lineWidth
	{
		get
		{
			return mLineWidth;
		}
		set
		{
			if (mLineWidth != value)
			{
				mLineWidth = value;
				MarkAsChanged();
			}
		}
	}

	public Effect effectStyle
	{
		get
		{
			return mEffectStyle;
		}
		set
		{
			if (mEffectStyle != value)
			{
				mEffectStyle = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Size of the printed text in units of the label's scale: width in line heights, height in lines.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (mShouldBeProcessed) ProcessText();
			return mSize;
		}
	}

	public override void MarkAsChanged()
	{
		mShouldBeProcessed = true;
		base.MarkAsChanged();
	}

	/// <summary>
	/// Takes the label's text from the game's Locale again, when it has a LocaleID.
	/// </summary>
	public void UpdateLocale()
	{
		if (mLocaleID != 0)
		{
			text = Locale.GetText(mLocaleID);
		}
	}

	/// <summary>
	/// Takes the text from the Locale again and measures it now.
	/// </summary>
	public void UpdateLabel()
	{
		UpdateLocale();
		ProcessText();
	}

	/// <summary>
	/// Size that the given text would have on this label, in units of the label's scale, wrapped as the label wraps.
	/// </summary>
	public Vector2 CalculateSize(string value)
	{
		UIBaseFont f = font;
		if (f == null || f.size <= 0) return Vector2.one;

		string wrapped = f.WrapText(value, WrapWidth(f));
		return f.CalculatePrintedSize(wrapped) / f.size;
	}

	/// <summary>
	/// A label's scale is its font size in pixels.
	/// </summary>
	public override void MakePixelPerfect()
	{
		UIBaseFont f = font;
		if (f != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = f.size;
			scale.y = f.size;
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}

	protected override void OnStart()
	{
		if (DeltaScaleFont != 0)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x += DeltaScaleFont;
			scale.y += DeltaScaleFont;
			cachedTransform.localScale = scale;
			MarkAsChanged();
		}
		UpdateLocale();
		if (AutoPixelPerfect) MakePixelPerfect();
	}

	public override bool OnUpdate()
	{
		if (mShouldBeProcessed)
		{
			ProcessText();
			return true;
		}
		return false;
	}

	// Wrap width in font pixels.
	float WrapWidth(UIBaseFont f)
	{
		float scale = cachedTransform.localScale.x;
		if (mLineWidth <= 0 || scale <= 0f) return 0f;
		return mLineWidth / scale * f.size;
	}

	void ProcessText()
	{
		mShouldBeProcessed = false;
		mChanged = true;

		UIBaseFont f = font;
		if (f == null || f.size <= 0)
		{
			mProcessedText = mText;
			mSize = Vector2.one;
		}
		else
		{
			mProcessedText = f.WrapText(mText, WrapWidth(f));
			mSize = f.CalculatePrintedSize(mProcessedText) / f.size;
		}

		if (eventReciever != null && !string.IsNullOrEmpty(functionNameOnRecalc))
		{
			eventReciever.SendMessage(functionNameOnRecalc, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
