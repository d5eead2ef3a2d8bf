/*
 * Handles one hidden-object icon. The first press reports the hit, marks the object found, plays a
 * sound and starts a tween; SetValue grows, spins and fades the icon, and OnScaleFinish refreshes
 * the word list and frees the texture, material and object.
 */
using System;
using UnityEngine;

public class GUIHiddenObjectsElementHandler : MonoBehaviour {
	internal UITexture iconTexture;
	internal GUIHiddenObjectsHandler hiddenObjectsHandler;
	internal int objectIndex;
	private bool pressed;
	private Vector2 scale;
	private Vector3 pos;
	private float angle;
	
	public GUIHiddenObjectsElementHandler() {
		scale = Vector2.one;
		pos = Vector3.zero;
		// Spin size in degrees; the press picks its sign.
		angle = 180;
	}
	
	private void OnPress(bool pressed) {
		if (GUIHiddenObjectsHandler.isError) 
		{
			return;
		}
		
		// A found icon ignores more presses, so each object is reported only once.
		if(this.pressed)
			return;
		
		if(pressed) 
		{
			hiddenObjectsHandler.CheckTouch(new Vector3(400 + iconTexture.transform.localPosition.x + scale.x / 2, 240 -(iconTexture.transform.localPosition.y - scale.y / 2)));
			hiddenObjectsHandler.Find(objectIndex);
			World.PlayFx("mg_hog_found");
			iconTexture.alpha = 1;
			scale.x = iconTexture.transform.localScale.x;
			scale.y = iconTexture.transform.localScale.y;
			pos = transform.localPosition;
			// With the pivot moved to the centre, the object is shifted by half its size so the
			// icon stays in place on screen.
			iconTexture.pivot = UIWidget.Pivot.Center;
			transform.localPosition = new Vector3(pos.x + scale.x / 2, pos.y - scale.y / 2);
			this.pressed = true;
			TweenValue tw = TweenValue.Begin(gameObject, 1.5f, 1f);
			tw.target = transform;
			// Random.Range with ints returns 0 to 9, so 6 to 9 keeps the positive spin and 0 to 5
			// reverses it.
			angle *= UnityEngine.Random.Range(0, 10) > 5?1:-1;
			tw.eventReceiver = gameObject;
			tw.callWhenFinished = "OnScaleFinish";
		}
	}
	
	private void SetValue(float val) {
		// At val 1 the icon is twice its size and turned by the full angle. The alpha stays 1 up
		// to val 0.5, then falls linearly to 0.5 at val 1.
		transform.localScale = new Vector3(scale.x * (1 + val), scale.y * (1 + val), 1);
		TransformTools.LocalRotateZ(transform, angle * val);
		if(val >= 0.5f)
			iconTexture.alpha = 1.5f - val;
	}
	
	private void OnScaleFinish() {
		hiddenObjectsHandler.RefreshLabelWords();
		
		// The icon's texture and material belong to this icon, so both are released before the
		// object is destroyed.
		Resources.UnloadAsset(iconTexture.material.mainTexture);
		Destroy(iconTexture.material);
		Destroy(gameObject);
	}
}
