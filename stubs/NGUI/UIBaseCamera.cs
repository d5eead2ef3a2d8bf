// Stands in for part of the NGUI interface library: UIBaseCamera, the interface camera (NGUI's UICamera under the
// game's name). It holds what the game reads while an input message is handled: the camera in use and the current
// touch (position, movement, touched and pressed objects). The host sends the input messages themselves (OnPress,
// OnClick, OnDrag ...) to the objects, as this camera does.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Camera")]
[RequireComponent(typeof(Camera))]
public class UIBaseCamera : MonoBehaviour
{
	/// <summary>
	/// Whether the release of a press is also reported as a click.
	/// </summary>
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	/// <summary>
	/// The state of one mouse button or finger.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 pos;             // Current position in screen pixels
		public Vector2 delta;           // Movement since the last frame
		public GameObject current;      // Object under the pointer
		public GameObject pressed;      // Object that was pressed
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>
	/// Camera of the interface, the one that turns the touch's screen position into a ray.
	/// </summary>
	public static Camera currentCamera;

	/// <summary>
	/// The mouse, or the finger that the message being handled comes from.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>
	/// Whether the pointer is over the object.
	/// </summary>
	public static bool IsHighlighted(GameObject go)
	{
		return currentTouch != null && go != null && currentTouch.current == go;
	}

	void Awake()
	{
		currentCamera = GetComponent<Camera>();
		UpdateTouch();
	}

	void Update()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
		UpdateTouch();
	}

	/// <summary>
	/// The mouse position is the touch's position.
	/// </summary>
	static void UpdateTouch()
	{
		if (currentTouch == null) currentTouch = new MouseOrTouch();
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		currentTouch.delta = pos - currentTouch.pos;
		currentTouch.pos = pos;
	}
}
