/*
 * Loads a sprite animation clip by name into a child SpriteAnimation and plays it. Presses on the
 * object become click callbacks through the child SpriteRenderer. A press passes the renderer a
 * normalized mouse position and EventClick, a release passes clickEventUp, and a drag beyond 30
 * units cancels the click. Init runs from Start when clipName is set, or on the next LateUpdate
 * after initNow is set.
 */
using System;
using UnityEngine;
using GUIJalrizo;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/UIAnimationGUI")]
public class UIAnimationGUI : MonoBehaviour {

    public string clipName;

    
    SpriteRenderer _spriteRenderer;
    SpriteAnimation _spriteAnimation;
    SpriteAnimationClip _spriteClip;
    public ElementBase.ClickEventDelegate clickEventDown;
    public ElementBase.ClickEventDelegate clickEventUp;
    string[] animationsNames = new string[1];
    public bool initNow = false;
    /// <summary>
    /// The flag is cleared before Init, so one request loads the clip once.
    /// </summary>
    void LateUpdate()
    {

        
        if (initNow)
        {
            initNow = false;
            Init();
        }
    }

    void Start()
    {

        
        _spriteAnimation = this.gameObject.GetComponentInChildren<SpriteAnimation>();
        _spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
        if (!String.IsNullOrEmpty(clipName))
            Init();
        
    }

    /// <summary>
    /// Relies on Start having found both child components. If the clip fails to load or either
    /// component is missing, it returns without playing anything.
    /// </summary>
    public void Init()
    {
        _spriteClip = SpriteAnimationUtility.LoadClipFromFile(clipName);
        if (_spriteClip == null) return;
        if (_spriteRenderer == null || _spriteAnimation == null) return;

        _spriteAnimation.AddClip(_spriteClip);
        animationsNames[0] = _spriteClip.name;
        _spriteAnimation.StopAll();
        _spriteAnimation.Play(clipName);
        SpriteAnimationState state = _spriteAnimation[clipName];
        
        state.speed = 1f;
    }

    /// <summary>
    /// With only a down handler, the click fires at once and the renderer's click event is
    /// detached. With only an up handler, the renderer turns yellow until release.
    /// </summary>
    public void EventClick(System.Object sender, EventArgs e)
    {
        if (clickEventDown != null && clickEventUp == null)
        {
            clickEventDown(null, null);
            _spriteRenderer.clickEvent = null;
        }
        if (clickEventDown == null && clickEventUp != null)
        {
            if (_spriteRenderer != null)
                _spriteRenderer.color = Color.yellow;
        }
        _clickDown = true;
    }
	// Animate the button when it gets pressed
	void OnPress (bool isPressed)
	{
        if (clickEventDown == null && clickEventUp == null) return;
        Vector2 pos = new Vector2();
		if (isPressed) {
            deltaDrag = Vector2.zero;
            // The mouse position is taken relative to the screen centre and divided by 400 and
            // 240. For example, on an 800×480 screen, (600,240) becomes (200,0) and then (0.5,0).
            pos = new Vector2(Input.mousePosition.x - Screen.width * 0.5f, Input.mousePosition.y - Screen.height * 0.5f);
            pos.x = pos.x / 400f;
            pos.y = pos.y / 240f;
            _spriteRenderer._mousePosition = pos;
            _spriteRenderer.clickEvent = EventClick;
            _clickDown = true;
        }
        else {
            if (_spriteRenderer != null)
                _spriteRenderer.color = Color.white;
            // clickEventUp is handed over only if the press began here and no drag past 30 units
            // cancelled it.
            if (_clickDown && clickEventUp != null)
            {
                _spriteRenderer.clickEvent = clickEventUp;
                pos = new Vector2(Input.mousePosition.x - Screen.width * 0.5f, Input.mousePosition.y - Screen.height * 0.5f);
                pos.x = pos.x / 400f;
                pos.y = pos.y / 240f;
                _spriteRenderer._mousePosition = pos;
            }
            _clickDown = false;        
        }
	}
    bool _clickDown = false;
    public Vector2 deltaDrag = Vector2.zero;
    /// <summary>
    /// A drag that adds up to more than 30 units restores the colour and cancels any pending click.
    /// </summary>
    void OnDrag(Vector2 delta) {
        deltaDrag += delta;
        if (deltaDrag.magnitude > 30f)
        {
            if (_spriteRenderer != null)
            {
                _spriteRenderer.color = Color.white;
                _spriteRenderer.clickEvent = null;
                _clickDown = false; 
            }
        }
    }
}
