/*
 * Builds a short-lived balloon on its own object: a panel, a sliced-sprite background in
 * balloonColor, a black text label with a padded background, and a tween whose finish calls
 * HideExPopup to destroy the object. Init places the balloon at a fixed height above the parent's
 * origin; InitEx shifts it from where it already is.
 */
using UnityEngine;

public class SlotMashinePopup : MonoBehaviour
{
	private UISlicedSprite BackSprite;
	private UILabel PopupLabel;
	private UILabelBackground LabelBackground;
	
	/// <summary>
	/// Read only while Init or InitEx builds the balloon, so it must be set before calling them.
	/// </summary>
	internal Color balloonColor = Color.white;

	public void SlotMashinePopupInit(int LocaleId)
	{
		Init(Locale.GetText(LocaleId), 30.0f);
	}
	
	public void Init(string locale, float deltaY){
		gameObject.AddComponent<UIPanel>();

		transform.localPosition = new Vector3(0, deltaY, -5);

		BackSprite = NGUITools.AddWidget<UISlicedSprite>(gameObject);

		BackSprite.atlas = World.GetWindowAtlas();
		BackSprite.transform.localScale = new Vector3(1, 1, 1);
		BackSprite.spriteName = "slider_baloon";
		BackSprite.depth = 1;
		BackSprite.color = balloonColor;
		
		PopupLabel = NGUITools.AddWidget<UILabel>(gameObject);
		
		LabelBackground = gameObject.AddComponent<UILabelBackground>();
		LabelBackground.CustomPadding = new RectOffset(6,6,6,6);
		
		PopupLabel.transform.localScale = new Vector3(18, 18, 0);
		PopupLabel.transform.localPosition = new Vector3(0, 0, -6);
		PopupLabel.font = World.GetFontComponent();
		PopupLabel.color = Color.black;
		PopupLabel.text = locale;
		
		TweenValue tw = TweenValue.Begin(gameObject, 1.5f, 1.0f);
		tw.callWhenFinished = "HideExPopup";
		tw.eventReceiver = gameObject;
	}
	
	public void InitEx(string locale, float deltaY){
		gameObject.AddComponent<UIPanel>();

		// Keeps x and adds deltaY to y: from (10, 20, 0) with deltaY 30 the balloon moves to (10,
		// 50, -5).
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + deltaY, -5);
		
		BackSprite = NGUITools.AddWidget<UISlicedSprite>(gameObject);

		BackSprite.atlas = World.GetWindowAtlas();
		BackSprite.transform.localScale = new Vector3(1, 1, 1);
		BackSprite.spriteName = "slider_baloon";
		BackSprite.color = balloonColor;

		PopupLabel = NGUITools.AddWidget<UILabel>(gameObject);

		LabelBackground = gameObject.AddComponent<UILabelBackground>();
		LabelBackground.CustomPadding = new RectOffset(6,6,6,6);

		PopupLabel.transform.localScale = new Vector3(18, 18, 0);
		PopupLabel.transform.localPosition = new Vector3(0, 0, -6);
		PopupLabel.font = World.GetFontComponent();
		PopupLabel.color = Color.black;
		PopupLabel.text = locale;

		TweenValue tw = TweenValue.Begin(gameObject, 1.5f, 1.0f);
		tw.callWhenFinished = "HideExPopup";
		tw.eventReceiver = gameObject;
	}
	
	/// <summary>
	/// Called by name through the tween's callWhenFinished; the name must match the string set in
	/// Init and InitEx.
	/// </summary>
	void HideExPopup()
	{
		Destroy(gameObject);
	}
}
