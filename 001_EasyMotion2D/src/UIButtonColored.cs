/*
 * Drives a button's look: a press swaps target's sprite and tints targetBg, and the disabled state
 * tints it with colorDisable. With AutoSize under a UIButtonsGroup parent, the sprite, background
 * and BoxCollider are widened to the label text plus the sprite border on both sides, then the
 * group is repositioned. Start fills missing references, takes colors from a dialog button style
 * when m_Button is not Ok, applies IsEnable and runs the first resize. A resize that finds no
 * sliced sprite yet is retried from LateUpdate.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Button Colored")]
[ExecuteInEditMode]
public class UIButtonColored : MonoBehaviour
{	
	public UISprite target;
	public UISpriteBackground targetBg;
	public string   normalSprite;	// Sprite used for the normal state.
	public string   pressedSprite;	// Sprite used for the pressed state.
	
	public Color    colorNormal;	// Color used for the normal state of the target.
	public Color    colorPressed;	// Color used for the pressed state.
	public Color    colorDisable;	// Color used for the disabled state.
	public bool 	_isEnable = true;
	public bool		AutoSize;
	public bool 	IsLockDisable = true;
	
	[SerializeField]
	internal EButton m_Button = EButton.Ok;
	
	public bool IsEnable{
		get{return _isEnable;}
		set{
			_isEnable = value;
			
			// targetBg must be set before this setter runs; SetEnable checks it first.
			targetBg.color = _isEnable? colorNormal : colorDisable;
			
			// With IsLockDisable, a disabled button's BoxCollider becomes a trigger, so the object
			// must carry a BoxCollider.
			if(IsLockDisable) gameObject.GetComponent<BoxCollider>().isTrigger = !_isEnable;
			
			targetBg.SetChanged();
		}
	}
	
	public Color ColorNormal{
		get{return colorNormal;}
		set{
			colorNormal = value;
			if(targetBg!=null) targetBg.color = colorNormal;
		}
	}
	
	public Color ColorPressed{
		get{return colorPressed;}
		set{
			colorPressed = value;
		}
	}	
	
	public Color ColorDisable{
		get{return colorDisable;}
		set{
			colorDisable = value;
		}
	}
	
	void Awake(){
		// Without AutoSize the label is still found in OnEnable, which runs after Awake.
		if(!AutoSize) return;
		label = transform.GetComponentInChildren<UILabel>();
		if(label!=null){
			label.effectStyle = UIBaseLabel.Effect.Shadow;
		}
	}
	
	/// <summary>
	/// Sizes from the label's rendered size (relativeSize times scale) rather than from locale
	/// text; for example, a label 80 wide with a 6-unit sprite border gives a width of 80 + 2*6 =
	/// 92.
	/// </summary>
	void OnFillLabel(UIBaseLabel lbl){
		if(transform.parent.GetComponent<UIButtonsGroup>()==null) return;
		Vector3 lsize = new Vector3(
			lbl.relativeSize.x*lbl.transform.localScale.x,
			lbl.relativeSize.y*lbl.transform.localScale.y,
			1.0f);

		UISlicedSprite spr = target.GetComponent<UISlicedSprite>();
		if(spr!=null && spr.sprite!=null){
			float b = spr.sprite.inner.xMin - spr.sprite.outer.xMin;//b - текущий запас
						
			target.transform.localScale = new Vector3(lsize.x + (b*2.0f), target.transform.localScale.y, target.transform.localScale.z);
			targetBg.transform.localScale = new Vector3(lsize.x + (b*2.0f), target.transform.localScale.y, target.transform.localScale.z);
			
			BoxCollider bcol = transform.GetComponent<BoxCollider>();
			Vector3 v = bcol.size;
			v.x = lsize.x + (b*2.0f);
			bcol.size = v;
			
			//UIButtonsGroup
			UIButtonsGroup gg = transform.parent.GetComponent<UIButtonsGroup>();
			if(gg!=null) gg.Reposition(true);
		}
	}
	
	UILabel label;
	/// <summary>
	/// Set when the sliced sprite is missing; LateUpdate then calls FirstResize again each frame
	/// until it finds one.
	/// </summary>
	bool need_autosize = false;
	void FirstResize(){
		if(transform.parent.GetComponent<UIButtonsGroup>()==null) return;
		if(label==null) return;
		if(!AutoSize) return;
		// Width comes from the localized text for LocaleID as measured by the label, so labels
		// with LocaleID 0 keep their size.
		if(label.LocaleID==0) return;
		float new_lsize_x = label.CalculateSize (Locale.GetText(label.LocaleID)).x*label.transform.localScale.x;
		UISlicedSprite spr = target.GetComponent<UISlicedSprite>();
		if(spr==null)
		{
			need_autosize = true;
			return;
		}
		if(spr.sprite==null)
		{
			need_autosize = true;
			return;
		}
		
		float b = spr.sprite.inner.xMin - spr.sprite.outer.xMin;//b - текущий запас
		
		target.transform.localScale = new Vector3(new_lsize_x + (b*2.0f), target.transform.localScale.y, target.transform.localScale.z);
		targetBg.transform.localScale = new Vector3(new_lsize_x + (b*2.0f), target.transform.localScale.y, target.transform.localScale.z);
		
		BoxCollider bcol = transform.GetComponent<BoxCollider>();
		Vector3 v = bcol.size;
		v.x = new_lsize_x + (b*2.0f);
		bcol.size = v;
		
		//UIButtonsGroup
		UIButtonsGroup gg = transform.parent.GetComponent<UIButtonsGroup>();
		if(gg!=null) gg.Reposition(true);
	}
	void LateUpdate(){
		if(need_autosize){
			need_autosize=false;
			FirstResize();
		}
	}

	void Start ()
	{
		if(target==null) target = GetComponentInChildren<UISprite>();
		if(targetBg==null) targetBg = GetComponentInChildren<UISpriteBackground>();
		
		// With Ok, the colors set in the inspector stay.
		if(m_Button!=EButton.Ok)
		{
			GUIJalrizo.DialogButtonStyle but = GUIJalrizo.DialogButtonManager.GetButtonStyle(m_Button);
			colorNormal = but.ButtonColorNormal;
			colorPressed = but.ButtonColorPressed;
			
			targetBg.color = colorNormal;
		}
		
		if(label!=null){
			label.effectStyle = UIBaseLabel.Effect.Shadow;
		}
		
		// Running the setter pushes the stored state onto the background and collider.
		IsEnable = _isEnable;
		FirstResize();
	}
	void OnEnable(){
		if(label==null){
			label = transform.GetComponentInChildren<UILabel>();
			if(label!=null){
				label.effectStyle = UIBaseLabel.Effect.Shadow;
			}
			FirstResize();
		}
	}
	
    public void SetEnable (bool isEnable){
		if(target==null) target = GetComponentInChildren<UISprite>();
		if(targetBg!=null){
			IsEnable = isEnable;
            targetBg.color = isEnable ? colorNormal : colorDisable;
       }
    }
	
	void Enable(bool enable){
		SetEnable(enable);
	}

	/// <summary>
	/// A disabled button keeps colorDisable while pressed; an enabled one also drops the label
	/// shadow until release.
	/// </summary>
	void OnPress (bool pressed)
	{
		if (target != null)
		{
			if(IsEnable){
				target.spriteName = pressed ? pressedSprite : normalSprite;
				if(targetBg!=null) targetBg.color = pressed ? colorPressed : colorNormal;
				if(label!=null)
					label.effectStyle = pressed ? UIBaseLabel.Effect.None : UIBaseLabel.Effect.Shadow;
			}
			else if(targetBg!=null) targetBg.color = colorDisable;
		}
	}

	void OnClick ()
	{
		World.PlayButtonSound(this);
	}
}
