/*
 * Passes a touch that starts on a button to a draggable panel once it becomes a drag. While
 * pressed, drag deltas add up until their length exceeds boundary; then this object's UIButton is
 * disabled, the panel gets Press(true), and later drags go to it as Drag. Release re-enables the
 * button and sends Press(false) to target and target_obj. All handlers return early while
 * World.GetCharacter().IsActive() is true.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Collader Translator")]
partial class UIButtonColladerTranslator : MonoBehaviour{
	public UIDraggablePanel target;
	public Transform target_obj;
	public float boundary;
	
	bool isActive = false;
	private UIButton buttonTarget;
	float boundary_scroll = 0.005f;
	// Drag gathered since the press, until it passes boundary.
	Vector2 deltaPosition;
	
	public UIButtonColladerTranslator()
	{
		boundary = 10f;
	}
	
	void OnPress(bool isPressed)
	{
		if(World.GetCharacter().IsActive()) return;
		
		isActive = isPressed;
		if(isPressed)
		{
			deltaPosition = Vector2.zero;
		}
		else
		{
			if(buttonTarget!=null)
			{
				buttonTarget.isEnabled = true;
			}
			buttonTarget = null;
			
			if(target != null)target.gameObject.SendMessage ("Press", (bool)false);
			if(target_obj != null)target_obj.gameObject.SendMessage ("Press", (bool)false ,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if(World.GetCharacter().IsActive()) return;
		
		if(!isActive) return;
		
		if(target!=null && buttonTarget!=null) 
		{
			target.gameObject.SendMessage ("Drag", (Vector2)delta);
			return;
		}
		
		// Example with boundary 10: deltas (4,0) then (7,0) sum to length 11, so the second drag
		// triggers the hand-off.
		deltaPosition += delta;
		
		if ( deltaPosition.magnitude > boundary) 
		{
			buttonTarget = gameObject.GetComponent<UIButton>();
			if(buttonTarget!=null) 
			{
				buttonTarget.isEnabled = false;
				if(target!=null) target.gameObject.SendMessage ("Press", (bool)true);
			}
		}
	}

	void OnScroll(float delta)
	{
		if(World.GetCharacter().IsActive()) return;
		
		if(!isActive) return;
		
		if(target!=null && buttonTarget!=null) 
			return;
		
		// A single scroll step above 0.005 disables the button, with no accumulation across steps.
		if ( Mathf.Abs (delta) > boundary_scroll) 
		{
			buttonTarget = gameObject.GetComponent<UIButton>();
			if(buttonTarget!=null) 
			{
				buttonTarget.isEnabled = false;
				if(target!=null) 
					target.gameObject.SendMessage ("OnScroll", (float) delta, SendMessageOptions.DontRequireReceiver);
			}
		}		
	}
}
