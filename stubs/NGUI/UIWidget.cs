// Stands in for part of the NGUI interface library: UIWidget, the base of every drawn interface element
// (sprites, labels, textures). It keeps the widget's state (colour, alpha, pivot, depth, material); drawing is plain.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
		Custom,
	}

	[HideInInspector][SerializeField] protected Material mMat;
	[HideInInspector][SerializeField] protected Color mColor = Color.white;
	[HideInInspector][SerializeField] protected Pivot mPivot = Pivot.Center;
	[HideInInspector][SerializeField] protected Vector2 mCustomPivot = Vector2.zero;
	[HideInInspector][SerializeField] protected int mDepth = 0;
	[HideInInspector][SerializeField] bool mAutoPixelPerfect;
	[HideInInspector][SerializeField] bool mDoRecovery;
	[HideInInspector][SerializeField] bool mUseTexCorrection;
	[HideInInspector][SerializeField] bool mUseTransitionAfterLoad;
	[HideInInspector][SerializeField] bool mAdditive;
	[HideInInspector][SerializeField] bool mAutoload;
	[HideInInspector][SerializeField] bool mBackGround;
	[HideInInspector][SerializeField] string mTextureName = string.Empty;

	// Set whenever something that changes the widget's look changes; cleared after the widget's update.
	protected bool mChanged = true;
	Transform mTrans;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public Color color
	{
		get
		{
			return mColor;
		}
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public float alpha
	{
		get
		{
			return mColor.a;
		}
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	public Pivot pivot
	{
		get
		{
			return mPivot;
		}
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Pivot point in local units, used when pivot is Custom.
	/// </summary>
	public Vector2 customPivot
	{
		get
		{
			return mCustomPivot;
		}
		set
		{
			mCustomPivot = value;
			mChanged = true;
		}
	}

	public int depth
	{
		get
		{
			return mDepth;
		}
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	public virtual Material material
	{
		get
		{
			return mMat;
		}
		set
		{
			if (mMat != value)
			{
				mMat = value;
				mChanged = true;
			}
		}
	}

	public virtual Texture mainTexture
	{
		get
		{
			Material mat = material;
			return (mat != null) ? mat.mainTexture : null;
		}
	}

	public virtual bool AutoPixelPerfect
	{
		get { return mAutoPixelPerfect; }
		set { mAutoPixelPerfect = value; }
	}

	public virtual bool DoRecovery
	{
		get { return mDoRecovery; }
		set { mDoRecovery = value; }
	}

	public virtual bool IsUseTextCorrection
	{
		get { return mUseTexCorrection; }
		set { mUseTexCorrection = value; }
	}

	public virtual bool IsUseTransitionAfterLoad
	{
		get { return mUseTransitionAfterLoad; }
		set { mUseTransitionAfterLoad = value; }
	}

	public virtual bool IsAdditive
	{
		get { return mAdditive; }
		set { mAdditive = value; }
	}

	public virtual bool IsAutoload
	{
		get { return mAutoload; }
		set { mAutoload = value; }
	}

	public virtual bool IsBackGround
	{
		get { return mBackGround; }
		set { mBackGround = value; }
	}

	public virtual string TextureName
	{
		get { return mTextureName; }
		set { mTextureName = value; }
	}

	/// <summary>
	/// Offset of the widget's top-left corner from its position, as a fraction of its size: a
	/// Center pivot gives (-0.5, 0.5), a BottomRight pivot (-1, 1).
	/// </summary>
	public virtual Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	/// <summary>
	/// Size of the widget in units of its scale; one by one for a plain quad, the printed text's
	/// size for a label.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// <summary>
	/// Rounds position and scale to whole units.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		scale.x = Mathf.RoundToInt(scale.x);
		scale.y = Mathf.RoundToInt(scale.y);
		t.localScale = scale;

		Vector3 pos = t.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.RoundToInt(pos.z);
		t.localPosition = pos;
	}

	/// <summary>
	/// A widget that draws from no atlas keeps its own look.
	/// </summary>
	public virtual void ReplaceAtlas(UIBaseAtlas atl)
	{
	}

	/// <summary>
	/// Called once from Start, before the first update.
	/// </summary>
	protected virtual void OnStart()
	{
	}

	/// <summary>
	/// Called every frame; returns true when the widget changed in a way that needs a rebuild.
	/// </summary>
	public virtual bool OnUpdate()
	{
		return false;
	}

	/// <summary>
	/// Fills the geometry buffers. The stand-in draws nothing, so a plain widget adds no geometry.
	/// </summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols,
	                           BetterList<Vector3> verts_i, BetterList<Vector2> uvs_i, BetterList<Color> cols_i)
	{
	}

	void Start()
	{
		OnStart();
	}

	/// <summary>
	/// The widget's per-frame update; the rebuild that a change asks for is the drawing, which is plain
	/// here, so the change flag is consumed at once.
	/// </summary>
	void Update()
	{
		OnUpdate();
		mChanged = false;
	}
}
