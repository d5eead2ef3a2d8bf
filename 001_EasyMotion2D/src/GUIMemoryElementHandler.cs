/*
 * One card of the memory grid: a click on a face-down, unmatched card tweens it face up and hands
 * it to GUIMemoryHandler.instance, which later calls Hide or SetFinded on it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIMemoryElementHandler : MonoBehaviour 
{
	public int id;
	public UITexture 	icon;
	public UISlicedSprite elementBackBg;
	public GUIMemoryHandler memoryHandler;
	private bool isFace = true;
	private bool finded = false;
	public void SetFinded()
	{
		finded = true;
	}
	void OnClick()
	{
		// isFace starts true, so clicks do nothing until the broadcast Hide turns the card face
		// down.
		if(finded || isFace) return;
		Show();
		GUIMemoryHandler.instance.SelectElement(this);
	}
	public void Hide()
	{
		TweenRotation rot = (TweenRotation)TweenRotation.Begin(gameObject, .2f,  Quaternion.Euler(new Vector3(0,-180,0)));
		rot.from = new Vector3(0,0,0);
		isFace = false;
	}
	public void Show()
	{
		TweenRotation rot = (TweenRotation)TweenRotation.Begin(gameObject, .2f, Quaternion.Euler(new Vector3(0,0,0)));
		rot.from = new Vector3(0,-180,0);
		isFace = true;
	}
}
