/*
 * Swaps the target sprite's image as the pointer hovers over or presses the button and resizes it
 * pixel-perfect after each swap. If no target is assigned, the first child UISprite found at Start
 * is used.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Image Button"), ExecuteInEditMode]
public class UIImageButton : MonoBehaviour
{
	public UISprite target;

	public string normalSprite;

	public string hoverSprite;

	public string pressedSprite;

	private void Start()
	{
		if (this.target == null)
		{
			this.target = base.GetComponentInChildren<UISprite>();
		}
	}

	private void OnHover(bool isOver)
	{
		if (this.target != null)
		{
			this.target.spriteName = ((!isOver) ? this.normalSprite : this.hoverSprite);
			this.target.MakePixelPerfect();
		}
	}

	private void OnPress(bool pressed)
	{
		if (this.target != null)
		{
			this.target.spriteName = ((!pressed) ? this.normalSprite : this.pressedSprite);
			this.target.MakePixelPerfect();
		}
	}
}
