// Stands in for part of the NGUI interface library: UIScrollBar, a scroll bar with a value, a bar size and an alpha.
// It keeps its value, tells the draggable panels that follow it (onChange), and sends functionName to eventReciever
// once when the value reaches the end, until messageIsSent is cleared. Drawing is plain.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Scroll Bar")]
public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public UIWidget background;
	public UIWidget foreground;

	/// <summary>
	/// Receives functionName when the value reaches the end (1).
	/// </summary>
	public Transform eventReciever;
	public string functionName;

	/// <summary>
	/// Set when the end message was sent; the receiver clears it when it is ready for the next one.
	/// </summary>
	public bool messageIsSent = false;

	/// <summary>
	/// Told whenever the value changes.
	/// </summary>
	public OnScrollBarChange onChange;

	[HideInInspector][SerializeField] float mScroll = 0f;
	[HideInInspector][SerializeField] float mSize = 1f;

	/// <summary>
	/// Position of the bar, 0 to 1.
	/// </summary>
	public float scrollValue
	{
		get
		{
			return mScroll;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll != val)
			{
				mScroll = val;
				if (onChange != null) onChange(this);
				if (mScroll >= 1f) SendEnd();
			}
		}
	}

	/// <summary>
	/// Share of the content that is visible, 0 to 1.
	/// </summary>
	public float barSize
	{
		get
		{
			return mSize;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
				if (onChange != null) onChange(this);
			}
		}
	}

	/// <summary>
	/// Alpha of the bar's widgets.
	/// </summary>
	public float alpha
	{
		get
		{
			if (foreground != null) return foreground.alpha;
			if (background != null) return background.alpha;
			return 1f;
		}
		set
		{
			if (foreground != null) foreground.alpha = value;
			if (background != null) background.alpha = value;
		}
	}

	void SendEnd()
	{
		if (messageIsSent || eventReciever == null || string.IsNullOrEmpty(functionName)) return;
		messageIsSent = true;
		eventReciever.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
