/*
 * Shows a picture and text that fade in, stay, fade out and then destroy themselves. Start,
 * OnEndFadeIn and OnEndShow each start the next value tween on the same object. The two fade
 * tweens call SetAlpha, which sets all four widgets to the same alpha. Init sets the content and,
 * for one texture name, sends a message to another panel.
 */
using System;
using UnityEngine;

public class GUIFadeMessageHandler : MonoBehaviour
{
	public UITexture texture;
	public UITexture sprite_bg_1;
	public UITexture sprite_bg_2;
	public UILabel label;

	private float fade_in_time = 0.8f;
	private float show_time = 2f;
	private float fade_out_time = 0.8f;

	public void Init(string texture_name, string text, float _fade_in_time, float _show_time, float _fade_out_time)
	{
		// Start reads these durations, so this overload must run before Start for the fade-in time
		// to take effect.
		fade_in_time = _fade_in_time;
		Init(texture_name, text);
		show_time = _show_time;
		fade_out_time = _fade_out_time;
	}

	public void Init(string texture_name, string text)
	{
		texture.TextureName = texture_name;
		label.text = text;
        this.skipSelectServer();
	}

	private void Start()
	{
		TweenValue tahi = TweenValue.Begin(this.gameObject, fade_in_time, 1f);
		tahi.from = 0f;
		tahi.target = transform;
		tahi.eventReceiver = this.gameObject;
		tahi.customFunction = "SetAlpha";
		tahi.callWhenFinished = "OnEndFadeIn";
		World.PlayFx("mg_forge_level6");
	}

	private void OnEndFadeIn()
	{
		// Holds full alpha for show_time; with no custom function, the tween only acts as a timer.
		TweenValue tahi = TweenValue.Begin(this.gameObject, show_time, 1f);
		tahi.from = 0f;
		tahi.eventReceiver = this.gameObject;
		tahi.target = null;
		tahi.customFunction = "";
		tahi.callWhenFinished = "OnEndShow";
	}

	private void OnEndShow()
	{
		TweenValue tahi = TweenValue.Begin(this.gameObject, fade_out_time, 0f);
		tahi.from = 1f;
		tahi.target = transform;
		tahi.eventReceiver = this.gameObject;
		tahi.customFunction = "SetAlpha";
		tahi.callWhenFinished = "OnEndFadeOut";
	}

	private void OnEndFadeOut()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

    private void skipSelectServer()
    {
        switch (this.texture.TextureName)
        {
            case "m_008":
                GameObject go = GameObject.Find(PanelNames.box());
                if (go != null)
                    go.SendMessage("SkipSelectProcces");
                break;
        }
    }

	private void SetAlpha(float value)
	{
		sprite_bg_1.alpha = value;
		sprite_bg_2.alpha = value;
		texture.alpha = value;
		label.alpha = value;
	}
}
