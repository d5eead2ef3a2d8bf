/*
 * Runs a level-up popup. Awake sets the static isActive flag, builds a shadowed label with alpha
 * 0, and tweens its alpha through SetAlpha. Start registers the popup as dialog 1011 and starts a
 * TweenValue whose finish callback plays the "idle" animation once. When that animation completes,
 * fireworks keep re-emitting at random spots on chained 0.6 tweens, and two transforms rock in
 * opposite directions through OnWind. A click or a global escape destroys the object, and
 * OnDestroy then clears both the registration and the flag.
 */
using System;
using UnityEngine;

public class GUILevelUpAnimationHandler : MonoBehaviour
{
	private void Awake()
	{
		GUILevelUpAnimationHandler.isActive = true;
		this.label = NGUITools.AddWidget<UILabel>(this.labelTarget.gameObject);
		this.label.font = World.GetFontComponent();
		this.label.transform.localScale = new Vector3(26f, 26f, 1f);
		this.label.transform.localPosition = new Vector3(0f, 0f, -1f);
		this.label.effectStyle = UIBaseLabel.Effect.Shadow;
		this.label.LocaleID = 804;
		this.label.alpha = 0f;
		// The tween targets this component's transform with customFunction "SetAlpha", so each
		// tween step passes its value to SetAlpha and fades the label up from the alpha of 0 set
		// above.
		TweenValue alphaTween = TweenValue.Begin(this.label.gameObject, 1f, 1f);
		alphaTween.target = base.transform;
		alphaTween.customFunction = "SetAlpha";
		if (this.starBlickTweener != null)
		{
			this.starBlickTweener.customFunction = "SetStarOffset";
		}
	}

	private void Start()
	{
		TweenValue tweenValue = TweenValue.Begin(base.gameObject, 1f, 1f);
		tweenValue.eventReceiver = base.gameObject;
		tweenValue.callWhenFinished = "StartAnimation";
		DialogManager.RegisterDialog(1011, base.gameObject);
	}

	private void StartAnimation()
	{
		this.animationHandler.Play("idle", WrapMode.Once, new EventHandler(this.OnCompleteAnimation));
	}

	private void OnCompleteAnimation(object sender, EventArgs e)
	{
		this.StartFireWorks();
		this.StartWindingAnim();
	}

	private void StartFireWorks()
	{
		if (this.particles != null)
		{
			Vector3 localPosition = default(Vector3);
			// The random sign places the burst on the left or the right side of the centre.
			localPosition.x = (float)(UnityEngine.Random.Range(360, 100) * ((UnityEngine.Random.Range(0, 2) == 0) ? 1 : -1));
			localPosition.y = (float)UnityEngine.Random.Range(-200, 200);
			// Keeping the emitter's own z leaves its depth unchanged, so only the on-screen spot
			// moves.
			localPosition.z = this.particles.transform.localPosition.z;
			this.particles.transform.localPosition = localPosition;
			this.particles.Emit();
			// callWhenFinished names this method again, so each finished tween starts the next
			// burst. With no particles assigned, the chain never starts.
			TweenValue tweenValue = TweenValue.Begin(base.gameObject, 0.6f, 1f);
			tweenValue.from = 0f;
			tweenValue.callWhenFinished = "StartFireWorks";
		}
	}

	private void StartWindingAnim()
	{
		// The starting angles are stored so OnWind offsets from a fixed base instead of adding up
		// across frames.
		this.loc1 = this.wind1.localEulerAngles;
		this.loc2 = this.wind2.localEulerAngles;
		this.starBlickTweener.enabled = true;
		// The value ping-pongs between -3 and 0. OnWind adds it to wind1's z angle and subtracts
		// it from wind2's, so at -3 wind1 turns -3 degrees and wind2 turns +3.
		TweenValue tweenValue = TweenValue.Begin(this.wind1.gameObject, 0.4f, 2f);
		tweenValue.style = UITweener.Style.PingPong;
		tweenValue.from = -3f;
		tweenValue.Value = 0f;
		tweenValue.target = base.transform;
		tweenValue.customFunction = "OnWind";
	}

	private void OnWind(float val)
	{
		this.wind1.localEulerAngles = new Vector3(this.loc1.x, this.loc1.y, this.loc1.z + val);
		this.wind2.localEulerAngles = new Vector3(this.loc2.x, this.loc2.y, this.loc2.z - val);
	}

	private void SetStarOffset(float val)
	{
		this.starBlick.SetOffset(val);
	}

	private void SetAlpha(float val)
	{
		if (this.label != null)
		{
			this.label.alpha = val;
		}
	}

	private void OnGlobalEscapeClick()
	{
		this.OnClick();
	}

	private void OnClick()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Undoes Awake's flag and Start's dialog registration, whichever way the object was destroyed.
	/// </summary>
	private void OnDestroy()
	{
		DialogManager.UnRegisterDialog(1011);
		GUILevelUpAnimationHandler.isActive = false;
	}

	public AnimationHandler animationHandler;

	public ParticleEmitter particles;

	public Transform labelTarget;

	public TweenValue starBlickTweener;

	public starH starBlick;

	public Transform wind1;

	public Transform wind2;

	private Vector3 loc1 = Vector3.zero;

	private Vector3 loc2 = Vector3.zero;

	private UILabel label;

	public static bool isActive = false;
}
