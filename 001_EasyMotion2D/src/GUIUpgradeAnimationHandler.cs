/*
 * Popup celebrating an upgrade. Awake builds a title label, a text label and a framed background
 * under the target transforms, then fades the labels in through SetAlpha. Start waits one second,
 * plays the "idle" animation once and starts a firework loop that repeats until the popup is
 * destroyed. The popup registers with DialogManager as 1010 in Start and unregisters in OnDestroy;
 * the static isActive flag is true between Awake and OnDestroy. A click or the global escape
 * closes it.
 */
using System;
using UnityEngine;

public class GUIUpgradeAnimationHandler : MonoBehaviour
{
    public AnimationHandler animationHandler;
    public ParticleEmitter particles;
    public Transform labelTarget;
    private UILabel labelUpgradeTitle;
    private UILabel labelTitle;
    public Transform textTarget;
    public string upgradeText = string.Empty;
    public UISlicedSprite frame;
    public UITiledSprite frameBg;

    public static bool isActive = false;

    void Awake()
    {
        isActive = true;

        labelUpgradeTitle = NGUITools.AddWidget<UILabel>(labelTarget.gameObject);
        labelUpgradeTitle.font = World.GetFontComponent();
        labelUpgradeTitle.transform.localScale = new Vector3(26, 26, 1);
        labelUpgradeTitle.transform.localPosition = new Vector3(0, 8, -1);
        labelUpgradeTitle.effectStyle = UIBaseLabel.Effect.Shadow;
        labelUpgradeTitle.LocaleID = 780;
        labelUpgradeTitle.alpha = 0;

        labelTitle = NGUITools.AddWidget<UILabel>(textTarget.gameObject);
        labelTitle.font = World.GetFontComponent();
        labelTitle.transform.localScale = new Vector3(20, 20, 1);
        labelTitle.transform.localPosition = new Vector3(0, 0, -1);
        labelTitle.effectStyle = UIBaseLabel.Effect.Shadow;
        labelTitle.lineWidth = 430;
        labelTitle.alpha = 0;

        // Tweens toward 1 over one second and passes each value to SetAlpha on this object, fading
        // both labels in together.
        TweenValue tw = TweenValue.Begin(labelUpgradeTitle.gameObject, 1, 1);
        tw.target = transform;
        tw.customFunction = "SetAlpha";

        frame = NGUITools.AddWidget<UISlicedSprite>(textTarget.gameObject);
        frame.atlas = World.GetWindowAtlas();
        frame.transform.localScale = new Vector3(450, 80, 1);
        frame.transform.localPosition = Vector3.zero;
        frame.spriteName = "frame_arena";
        // The frame at depth 1 draws above the tiled background at depth 0.
        frame.depth = 1;

        frameBg = NGUITools.AddWidget<UITiledSprite>(textTarget.gameObject);
        frameBg.atlas = World.GetWindowAtlas();
        frameBg.transform.localScale = new Vector3(440, 72, 1);
        frameBg.transform.localPosition = Vector3.zero;
        frameBg.spriteName = "win_bg";
        frameBg.depth = 0;
    }

    void SetAlpha(float val)
    {
        if(labelUpgradeTitle != null)
            labelUpgradeTitle.alpha = val;
        if(labelTitle != null)
            labelTitle.alpha = val;
    }

	void Start ()
    {
        TweenValue t = TweenValue.Begin(gameObject, 1, 1);
        t.eventReceiver = gameObject;
        t.callWhenFinished = "StartAnimation";

        DialogManager.RegisterDialog(1010, gameObject);
        // The text is read here rather than in Awake, so upgradeText can be set right after
        // instantiating.
        labelTitle.text = upgradeText;
	}

    private void StartAnimation()
    {
        animationHandler.Play("idle", WrapMode.Once);
        StartFireWorks();
    }

    private void StartFireWorks()
    {
        if (particles != null)
        {
            Vector3 vect = new Vector3();
            // Random.Range(0, 2) on integers yields 0 or 1, so each burst lands on either side at
            // random.
            vect.x = UnityEngine.Random.Range(360, 100) * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
            vect.y = UnityEngine.Random.Range(-200, 200);
            vect.z = particles.transform.localPosition.z;
            particles.transform.localPosition = vect;
            particles.Emit();

            // A 0.6 second tween calls this method again, so bursts repeat every 0.6 seconds; a
            // null emitter ends the loop.
            TweenValue tw = TweenValue.Begin(gameObject, 0.6f, 1);
            tw.from = 0;
            tw.callWhenFinished = "StartFireWorks";
        }
    }

    void OnGlobalEscapeClick()
    {
        OnClick();
    }

    void OnClick()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        DialogManager.UnRegisterDialog(1010);
        isActive = false;
    }
}
