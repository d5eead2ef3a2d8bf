// Stands in for part of the NGUI interface library: UIDraggablePanel, a clipped panel whose contents are dragged with
// the pointer (Press and Drag, forwarded by the contents), kept in step with its scroll bars, and, as the game uses it,
// moved screen by screen: screen n stands at x = n times the screen width, from minStep to maxStep. When a drag starts
// it sends OnEndDragStep "start" up its parents (to the view's handler), and when the panel has settled "end"; then
// LocationChanged tells the screen it stands on.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("NGUI/Interaction/Draggable Panel")]
public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>
	/// Screen of the panel that settled last.
	/// </summary>
	public static int mCurrentScreen = 0;

	/// <summary>
	/// Raised with the screen each time a paged panel settles on one.
	/// </summary>
	internal static event IntHandler LocationChanged;

	/// <summary>
	/// Axes the contents follow the pointer on: (1, 0, 0) for sideways, (0, 1, 0) for up and down.
	/// </summary>
	public Vector3 scale = new Vector3(1f, 0f, 0f);

	/// <summary>
	/// Width of one screen; the clip width when zero. A panel with minStep equal to maxStep is not paged.
	/// </summary>
	public float stepSize = 0f;
	public int minStep = 0;
	public int maxStep = 0;

	public float springStrength = 13f;

	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	/// <summary>
	/// Asks the panel to centre its contents in its clip rectangle in the next LateUpdate.
	/// </summary>
	public bool SetScrollToCenter = false;

	/// <summary>
	/// Asks the panel to stand again, at once, on the saved screen (mCurrentScreen) in the next LateUpdate.
	/// </summary>
	public bool forceStart = false;

	int mScreen = 0;
	bool mPressed = false;
	bool mIgnoreCallbacks = false;
	UIBasePanel mPanel;
	Transform mTrans;

	/// <summary>
	/// Screen the panel stands on. Setting it changes the number only; the caller moves the panel.
	/// </summary>
	public int CurrentScreen
	{
		get
		{
			return mScreen;
		}
		set
		{
			mScreen = value;
			mCurrentScreen = value;
		}
	}

	bool paged
	{
		get { return minStep != maxStep; }
	}

	float screenWidth
	{
		get
		{
			if (stepSize > 0f) return stepSize;
			return (panel != null && panel.clipRange.z > 0f) ? panel.clipRange.z : 1f;
		}
	}

	UIBasePanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIBasePanel>();
			return mPanel;
		}
	}

	Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public bool CanSetScreen(int screen)
	{
		return screen >= minStep && screen <= maxStep;
	}

	/// <summary>
	/// Moves to the screen (kept within minStep to maxStep) with a spring.
	/// </summary>
	public void SetCurrentScreen(int screen)
	{
		SetCurrentScreen(screen, false);
	}

	/// <summary>
	/// Moves to the screen (kept within minStep to maxStep), at once when immediate is set, else with a spring.
	/// </summary>
	public void SetCurrentScreen(int screen, bool immediate)
	{
		screen = Mathf.Clamp(screen, minStep, maxStep);
		CurrentScreen = screen;

		Vector3 target = cachedTransform.localPosition;
		target.x = screen * screenWidth;

		if (immediate)
		{
			MoveRelative(target - cachedTransform.localPosition);
			Settled();
		}
		else
		{
			SpringPanel sp = SpringPanel.Begin(gameObject, target, springStrength);
			sp.eventReceiver = gameObject;
			sp.callWhenFinished = "OnSpringFinished";
		}
	}

	/// <summary>
	/// Moves to the screen with a spring, as a flick of the contents does.
	/// </summary>
	public void SetCurrentScreenMomentum(int screen)
	{
		SetCurrentScreen(screen, false);
	}

	/// <summary>
	/// Ends the drag that is going on without moving the panel, when something else takes the pointer over.
	/// </summary>
	public void SkipDrag()
	{
		mPressed = false;
	}

	/// <summary>
	/// The contents were pressed or released. A release settles the panel: on the nearest screen when paged, or back
	/// within its clip rectangle.
	/// </summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.active) return;

		if (pressed)
		{
			mPressed = true;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
			Send("start");
		}
		else if (mPressed)
		{
			mPressed = false;
			if (paged)
			{
				SetCurrentScreen(Mathf.RoundToInt(cachedTransform.localPosition.x / screenWidth), false);
			}
			else
			{
				RestrictWithinBounds();
			}
		}
	}

	/// <summary>
	/// The contents were dragged by delta screen pixels.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed || !enabled || !gameObject.active) return;

		Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f) * UIRoot.coeff, scale);
		MoveRelative(offset);
	}

	/// <summary>
	/// Sets the scroll bars from where the contents stand in the clip rectangle.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null) return;
		if (horizontalScrollBar == null && verticalScrollBar == null) return;

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform);
		Vector4 clip = panel.clipRange;
		mIgnoreCallbacks = true;

		if (horizontalScrollBar != null)
		{
			float view = clip.z;
			float content = b.size.x;
			float clipMin = clip.x - view * 0.5f;
			horizontalScrollBar.barSize = (content > view && content > 0f) ? view / content : 1f;
			horizontalScrollBar.scrollValue = (content > view) ? (clipMin - b.min.x) / (content - view) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float view = clip.w;
			float content = b.size.y;
			float clipMax = clip.y + view * 0.5f;
			verticalScrollBar.barSize = (content > view && content > 0f) ? view / content : 1f;
			verticalScrollBar.scrollValue = (content > view) ? (b.max.y - clipMax) / (content - view) : 0f;
		}
		mIgnoreCallbacks = false;
	}

	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIBasePanel>();
	}

	void Start()
	{
		if (horizontalScrollBar != null) horizontalScrollBar.onChange += OnScrollBar;
		if (verticalScrollBar != null) verticalScrollBar.onChange += OnScrollBar;
		UpdateScrollbars(true);
	}

	void LateUpdate()
	{
		if (SetScrollToCenter)
		{
			SetScrollToCenter = false;
			CenterContents();
		}
		if (forceStart)
		{
			forceStart = false;
			SetCurrentScreen(mCurrentScreen, true);
		}
	}

	void OnSpringFinished(SpringPanel sp)
	{
		Settled();
	}

	void Settled()
	{
		UpdateScrollbars(false);
		Send("end");
		if (paged && LocationChanged != null) LocationChanged(mScreen);
	}

	void Send(string state)
	{
		gameObject.SendMessageUpwards("OnEndDragStep", state, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Moves the contents; the clip rectangle moves the other way, so the visible window stays where it is.
	/// </summary>
	void MoveRelative(Vector3 relative)
	{
		cachedTransform.localPosition += relative;
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			panel.clipRange = cr;
		}
		UpdateScrollbars(false);
	}

	/// <summary>
	/// Contents that show an empty edge in the clip rectangle spring back until they fill it (or, when smaller, sit at
	/// its top left).
	/// </summary>
	void RestrictWithinBounds()
	{
		if (panel == null)
		{
			Send("end");
			return;
		}

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform);
		Vector4 clip = panel.clipRange;
		float clipMinX = clip.x - clip.z * 0.5f, clipMaxX = clip.x + clip.z * 0.5f;
		float clipMinY = clip.y - clip.w * 0.5f, clipMaxY = clip.y + clip.w * 0.5f;
		Vector3 offset = Vector3.zero;

		if (scale.x != 0f)
		{
			if (b.size.x <= clip.z || b.min.x > clipMinX) offset.x = clipMinX - b.min.x;
			else if (b.max.x < clipMaxX) offset.x = clipMaxX - b.max.x;
		}
		if (scale.y != 0f)
		{
			if (b.size.y <= clip.w || b.max.y < clipMaxY) offset.y = clipMaxY - b.max.y;
			else if (b.min.y > clipMinY) offset.y = clipMinY - b.min.y;
		}

		if (offset.sqrMagnitude > 0.0001f)
		{
			SpringPanel sp = SpringPanel.Begin(gameObject, cachedTransform.localPosition + offset, springStrength);
			sp.eventReceiver = gameObject;
			sp.callWhenFinished = "OnSpringFinished";
		}
		else Settled();
	}

	/// <summary>
	/// Puts the centre of the contents on the centre of the clip rectangle, along the axes the panel moves on.
	/// </summary>
	void CenterContents()
	{
		if (panel == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform);
		Vector4 clip = panel.clipRange;
		Vector3 offset = Vector3.zero;
		if (scale.x != 0f) offset.x = clip.x - b.center.x;
		if (scale.y != 0f) offset.y = clip.y - b.center.y;
		MoveRelative(offset);
	}

	/// <summary>
	/// A scroll bar that was moved moves the contents to the same share of their extent.
	/// </summary>
	void OnScrollBar(UIScrollBar sb)
	{
		if (mIgnoreCallbacks || panel == null) return;

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform);
		Vector4 clip = panel.clipRange;
		Vector3 offset = Vector3.zero;

		if (sb == horizontalScrollBar && b.size.x > clip.z)
		{
			float clipMin = clip.x - clip.z * 0.5f;
			float wanted = b.min.x + sb.scrollValue * (b.size.x - clip.z);
			offset.x = clipMin - wanted;
		}
		else if (sb == verticalScrollBar && b.size.y > clip.w)
		{
			float clipMax = clip.y + clip.w * 0.5f;
			float wanted = b.max.y - sb.scrollValue * (b.size.y - clip.w);
			offset.y = clipMax - wanted;
		}

		mIgnoreCallbacks = true;
		MoveRelative(offset);
		mIgnoreCallbacks = false;
	}
}
