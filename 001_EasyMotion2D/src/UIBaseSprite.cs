/*
 * Displays one rectangle of a texture atlas as a single textured quad. The atlas is used as
 * assigned if it is already ready, taken from UIBaseAtlas's cache by mAtlasName, or loaded through
 * ResourceHandler. The static m_Queries table makes the first sprite asking for an unloaded atlas
 * start the load, while later ones subscribe to its notifier. The sprite is looked up lazily from
 * mSpriteName by the sprite getter. UpdateUVs copies its outer rect into mOuterUV in texture
 * coordinates, and OnFill builds the vertices from that. Setting mChanged asks the widget base to
 * rebuild.
 */
using System;
using UnityEngine;

// Sprites are used to display textures in the UI. Can be sliced (9-sliced).
[AddComponentMenu("NGUI/UI/Sprite (Basic)")]
[ExecuteInEditMode]
[Serializable]
public class UIBaseSprite : UIWidget
{
	/// <summary>
	/// Shared by every instance, keyed by atlas name: an entry exists while a load for that atlas
	/// is pending. OnAtlasIsLoaded calls the entry's Update and then removes it, so a later cache
	/// miss starts a fresh load.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, LoadedNotifier> m_Queries = new System.Collections.Generic.Dictionary<string, LoadedNotifier>();

	// Atlas used by the sprite
	[SerializeField] [HideInInspector] UIBaseAtlas mAtlas;
	
	// Sprite within the atlas used to display this widget
	[SerializeField] [HideInInspector] internal string mAtlasName;
	[HideInInspector] [SerializeField] private string mSpriteName;

	// Whether the texture's UV dimensions will be corrected on resize
	[SerializeField] [HideInInspector] bool mUseTexCorrection;

	// texture coords
	protected UIBaseAtlas.Sprite mSprite;
	/// <summary>
	/// UpdateUVs compares this copy of the sprite's outer rect with the sprite's current one to
	/// skip work when nothing moved.
	/// </summary>
	protected Rect mOuter;
	/// <summary>
	/// The same rect as mOuter, converted to 0..1 texture coordinates when the atlas uses pixel
	/// coordinates, otherwise copied unchanged.
	/// </summary>
	protected Rect mOuterUV;

	// Helper variable that lets us know when the sprite name changes without hooking up any notifications
	bool mSpriteSet;
	/// <summary>
	/// OnUpdate compares this with mSpriteName, so a name written straight to the field still
	/// triggers a sprite lookup and UV refresh.
	/// </summary>
	string mLastName = string.Empty;

	[SerializeField] [HideInInspector] private bool m_DoRecovery;

    [HideInInspector]
    [SerializeField]
    private bool m_AutoPixelPerfect;

	public string AtlasName
	{
		get
		{
			return mAtlasName;
		}
	}

	public override bool DoRecovery
	{
		get
		{
			return m_DoRecovery;
		}
		set
		{
			m_DoRecovery = value;
		}
	}

	public override bool AutoPixelPerfect
	{
		get
		{
			return m_AutoPixelPerfect;
		}
		set
		{
			m_AutoPixelPerfect = value;
		}
	}

	public override bool IsUseTextCorrection
	{
		get { return mUseTexCorrection; }
		set { mUseTexCorrection = value; }
	}
	public override bool IsUseTransitionAfterLoad { 
			get
			{
				return false;
			}
			set
			{
			}
	}//do not transition after load, because atlas or sprite

	/// <summary>
	/// This widget has no texture name of its own, and the setters here and in the next two
	/// overrides discard the value, so these flags always read false.
	/// </summary>
	public override string TextureName
	{
		get 
		{ 
			return string.Empty; 
		}
		set 
		{
		}
	}

	public override bool IsAdditive
	{
		get 
		{
			return false;
		}
		set 
		{
		}
	}

	public override bool IsAutoload
	{
		get 
		{
			return false;
		}
		set 
		{
		}
	}

	public override bool IsBackGround
	{
		get 
		{
			return false;
		}
		set 
		{
		}
	}

	/// <summary>
	/// UV rectangle used by the widget.
	/// </summary>

	public Rect outerUV { get { UpdateUVs(false); return mOuterUV; } }
	/// <summary>
	/// The sprite atlas used by this widget.
	/// </summary>

	public UIBaseAtlas atlas
	{
		get
		{
			return mAtlas;
		}
		set
		{
			// The reset below runs only when the atlas really changes. If no sprite name is set
			// yet and the new atlas has sprites, the first sprite and its name are adopted.
			if (mAtlas != value)
			{
				mAtlas = value;
				mSpriteSet = false;
				mSprite = null;

				// Update the material
				material = (mAtlas != null) ? mAtlas.spriteMaterial : null;

				// Automatically choose the first sprite
				if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
				{
					sprite = mAtlas.spriteList[0];
					mSpriteName = mSprite.name;
				}

				// Re-link the widget using the atlas' sprite name
				if (!string.IsNullOrEmpty(mSpriteName))
				{
					// The name is blanked first so the spriteName setter sees a different value
					// and does not skip the assignment; the UVs are then rebuilt at once.
					string sName = mSpriteName;
					mSpriteName = "";
					spriteName = sName;
					mChanged = true;
					UpdateUVs(true);
				}
			}
			// The stored name is refreshed even when the same atlas is assigned again.
			if (value != null && !string.IsNullOrEmpty(value.name))
			{
				mAtlasName = value.name;
			}
		}
	}

	/// <summary>
	/// Name of the sprite used by this UI widget.
	/// </summary>

	public string spriteName
	{
		get
		{
			return mSpriteName;
		}
		set
		{
			// Assigning the current name does nothing. Null or empty clears the name and the
			// cached sprite only if a name was set. The sprite itself is looked up later, on the
			// next read of sprite.
			if (!string.IsNullOrEmpty(value))
			{
				if (mSpriteName != value)
				{
					mSpriteName = value;

					// Clear the sprite and the UVs
					mSprite = null;
					mChanged = true;

					// We don't want to update the sprite and the UVs right away
					if (mSprite != null)
					{
						UpdateUVs(true);
					}
				}
			}
			else if (!string.IsNullOrEmpty(mSpriteName))
			{
				mSpriteName = "";
				mSprite = null;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Sprite within the atlas used to display this widget.
	/// </summary>
    public UIBaseAtlas.Sprite sprite
	{
		get
		{
			// After an atlas change mSpriteSet is false, so a sprite cached for the old atlas is
			// never returned.
			if (!mSpriteSet) mSprite = null;
			
			if (mSprite == null && mAtlas != null)
			{
				if (!string.IsNullOrEmpty(mSpriteName))
				{
					UIBaseAtlas.Sprite sp = mAtlas.GetSprite(mSpriteName); sprite = sp;
				}
				// Falls back to the atlas's first sprite when the name is empty or not found, and
				// overwrites mSpriteName with that sprite's name. For example, the name "x" on an
				// atlas without "x" becomes the name of spriteList[0].
				if (mSprite == null && mAtlas.spriteList.Count > 0)
				{
					UIBaseAtlas.Sprite sp = mAtlas.spriteList[0]; sprite = sp;
					mSpriteName = mSprite.name;
				}

				if (mSprite != null) material = mAtlas.spriteMaterial;
			}
			return mSprite;
		}
		set
		{
			mSprite = value;
			mSpriteSet = true;

			// Update the material
			material = (mSprite != null && mAtlas != null) ? mAtlas.spriteMaterial : null;
		}
	}

    /// <summary>
    /// Offset of the pivot inside the unit quad that OnFill builds (x 0..1, y 0..-1), shifted by
    /// the sprite's padding fractions. With Center and no padding: x = (-1 - 0 + 0) * 0.5 = -0.5
    /// and y = (1 + 0 - 0) * 0.5 = 0.5. With Right: x = -1.
    /// </summary>
    public override Vector2 pivotOffset
    {
        get
        {
            Vector2 zero = Vector2.zero;
            if (sprite != null)
            {
                Pivot pivot = this.pivot;
                if (pivot == Pivot.Top || pivot == Pivot.Center || pivot == Pivot.Bottom)
                {
                    zero.x = (-1f - mSprite.paddingRight + mSprite.paddingLeft) * 0.5f;
                }
                else if (pivot == Pivot.TopRight || pivot == Pivot.Right || pivot == Pivot.BottomRight)
                {
                    zero.x = -1f - mSprite.paddingRight;
                }
                else
                {
                    zero.x = mSprite.paddingLeft;
                }
                if (pivot == Pivot.Left || pivot == Pivot.Center || pivot == Pivot.Right)
                {
                    zero.y = (1f + mSprite.paddingBottom - mSprite.paddingTop) * 0.5f;
                }
                else if (pivot == Pivot.BottomLeft || pivot == Pivot.Bottom || pivot == Pivot.BottomRight)
                {
                    zero.y = 1f + mSprite.paddingBottom;
                }
                else
                {
                    zero.y = -mSprite.paddingTop;
                }
                // A custom pivot replaces both axes, dividing customPivot by the local scale to
                // express it in unit-quad terms.
                if (pivot == Pivot.Custom)
                {
                    zero.x = -this.customPivot.x / transform.localScale.x;
                    zero.y = 1 - this.customPivot.y / transform.localScale.y;
                }
            }
            return zero;
        }
    }



	public override Material material
	{
		get
		{
			Material mat = base.material;
			// When the base has no material, the atlas material is written back through the
			// inherited setter. The cached sprite is dropped so it is looked up again, and the UVs
			// are forced.
			if (mat == null)
			{
				mat = mAtlas != null ? mAtlas.spriteMaterial : null;
				mSprite = null; // Force the sprite update
				material = mat;
				if (mat != null) UpdateUVs(true);
			}
			return mat;
		}
	}

	/// <summary>
	/// Border used by 9-sliced widgets.
	/// </summary>

	virtual public Vector4 border
	{
		get
		{
			return Vector4.zero;
		}
		set
		{
		}
	}

	public int test1
	{
		get
		{
			return m_test;
		}
		set
		{
			m_test = value;
		}
	}

	/// <summary>
	/// Update the UV coordinates. 
	/// </summary>

	virtual public void UpdateUVs(bool force)
	{
		// Needs a resolved sprite, and either force or a changed outer rect. Nothing is updated
		// while mainTexture is null, because the pixel conversion needs the texture's width and
		// height.
		if (sprite != null && (force || mOuter != mSprite.outer))
		{
			Texture tex = mainTexture;

			if (tex != null)
			{
				mOuter = mSprite.outer;
				mOuterUV = mOuter;

				if (mAtlas.coordinates == UIBaseAtlas.Coordinates.Pixels)
				{
					mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
				}
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Adjust the scale of the widget to make it pixel-perfect.
	/// </summary>

	override public void MakePixelPerfect()
	{
        // Comparing this with null catches a destroyed Unity object. The check is repeated after
        // the scale change below.
        if (this == null || sprite == null || mSprite == null)
        {
            // This object or sprite was just destroyed, exit to avoid errors
            return;
        }

        Texture tex = this.mainTexture;
        Vector3 ls = this.cachedTransform.localScale;

        if (tex != null)
        {
            Rect outerUV = this.outerUV;
            Rect pixels = NGUIMath.ConvertToPixels(outerUV, tex.width, tex.height, true);
            float pixelSize = this.atlas.pixelSize;
            // The scale becomes the sprite's pixel size times the atlas pixelSize, rounded. For
            // example, 64x32 pixels at pixelSize 1 gives a scale of (64, 32, 1).
            ls.x = Mathf.RoundToInt((pixels.width * pixelSize));
            ls.y = Mathf.RoundToInt((pixels.height * pixelSize));
            ls.z = 1;
            this.cachedTransform.localScale = ls;
        }

        if (this == null || sprite == null || mSprite == null)
        {
            // This object or sprite was just destroyed, exit to avoid errors
            return;
        }

        // Size in pixels including padding. Its parity decides whether the position snaps to a
        // half pixel. With an odd w = 33 and a Center pivot, x = 10.2 becomes Floor(10.2) + 0.5 =
        // 10.5; with an even width it rounds to 10.
        int w = Mathf.RoundToInt((ls.x * (1f + mSprite.paddingLeft + mSprite.paddingRight)));
        int h = Mathf.RoundToInt((ls.y * (1f + mSprite.paddingTop + mSprite.paddingBottom)));

        Vector3 v = this.cachedTransform.localPosition;
        v.z = Mathf.RoundToInt(v.z);

        if ((w % 2) == 1)
        {
            if (this.pivot == Pivot.Top || this.pivot == Pivot.Center || this.pivot == Pivot.Bottom)
            {
                v.x = Mathf.Floor(v.x) + 0.5f;
            }
            else { v.x = Mathf.Round(v.x); }
        }
        else { v.x = Mathf.Round(v.x); }

        if ((h % 2) == 1)
        {
            // For an odd height with a vertically centred pivot, y = 4.2 becomes Ceil(4.2) - 0.5 =
            // 4.5.
            if (this.pivot == Pivot.Left || this.pivot == Pivot.Center || this.pivot == Pivot.Right)
            {
                v.y = Mathf.Ceil(v.y) - 0.5f;
            }
            else { v.y = Mathf.Round(v.y); }
        }
        else { v.y = Mathf.Round(v.y); }
        this.cachedTransform.localPosition = v;
	}


    protected void OnStart_old()
    {
        if (mAtlas != null && mAtlas.texture != null && mAtlas.spriteMaterial != null)
        {
            UpdateUVs(true);
            return;
        }
        if (!string.IsNullOrEmpty(mAtlasName) && mAtlas == null)
        {
            // FindObjectsOfTypeAll also returns assets and inactive objects, so an atlas already
            // in memory is reused before a load is started.
            UIBaseAtlas[] array = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UIBaseAtlas)) as UIBaseAtlas[];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != null && array[i].name == mAtlasName)
                {
                    atlas = array[i];
                    return;
                }
            }

            if (World.UseDebugLog)
                Debug.LogWarning("Load = " + mAtlasName + " " + name);

            WrapAssignDelegate wr = new WrapAssignDelegate((AssignDelegate)OnAtlasIsLoaded, new Placeholder());
            ResourceHandler.Load(mAtlasName, wr);
        }
    }

    /// <summary>
    /// Handler for sprites that subscribed to another sprite's pending load. It takes the atlas
    /// from the cache by name, which may still yield null.
    /// </summary>
    void OnQueryAtlLoaded(object sender, EventArgs e)
    {
        if (this == null)
            return;

        this.atlas = UIBaseAtlas.GetAtlasFromCache(mAtlasName);
        if (AutoPixelPerfect)
            MakePixelPerfect();
    }

	/// <summary>
	/// Three outcomes: a ready atlas only refreshes UVs, with an optional pixel-perfect pass first;
	/// a cache hit is assigned directly; otherwise this sprite either starts the load or joins the
	/// one already pending for that name.
	/// </summary>
	protected override void OnStart()
	{
		if (mAtlas != null && mAtlas.texture != null && mAtlas.spriteMaterial != null)
        {
			if (AutoPixelPerfect)
				MakePixelPerfect();
			UpdateUVs(true);
			return;
		}

        UIBaseAtlas prefout = UIBaseAtlas.GetAtlasFromCache(mAtlasName);
        if (prefout == null)
        {
            if (!m_Queries.ContainsKey(mAtlasName))
            {
                LoadedNotifier q = new LoadedNotifier();
                m_Queries.Add(mAtlasName, q);
				
				WrapAssignDelegate wr = new WrapAssignDelegate((AssignDelegate)OnAtlasIsLoaded, new Placeholder());
				ResourceHandler.Load(mAtlasName, wr);
            }
            else {
                m_Queries[mAtlasName].m_OnLoaded += OnQueryAtlLoaded;   //subscribe for event
            }
        }
        else
        {
            this.atlas = prefout;
            if (AutoPixelPerfect)
            {
                UpdateUVs(true);
                MakePixelPerfect();
				MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// The loaded object is cast to GameObject, and its UIBaseAtlas component becomes the atlas.
    /// The atlas's Init then runs on it.
    /// </summary>
    public void OnAtlasIsLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        if ((this != null) && (assign != null))
        {
			UIBaseAtlas prefabAtl = ((GameObject)assign).GetComponent<UIBaseAtlas>();
            this.atlas = prefabAtl;
			mAtlas.Init();
	   		if (AutoPixelPerfect)
			{
            	MakePixelPerfect();
	            UpdateUVs(true);
			}
        }

        // This runs even when this sprite was destroyed or nothing was loaded, so the subscribers
        // are still notified and the name is free for a new load.
        if ((m_Queries.ContainsKey(mAtlasName)))
        {
            m_Queries[mAtlasName].Update();
            m_Queries.Remove(mAtlasName);
        }
    }
	internal void SetChanged()
	{
		mChanged = true;
	}
	/// <summary>
	/// Automatically find the matching sprite on the atlas when the sprite name field is populated.
	/// </summary>

	override public bool OnUpdate()
	{
		// Returns true only on the call that first sees a new name. Clearing mSprite makes
		// UpdateUVs, through the sprite getter, look up the sprite for that name.
		if (mLastName != mSpriteName)
		{
			mSprite = null;
			mChanged = true;
			mLastName = mSpriteName;
			UpdateUVs(false);
			return true;
		}
        // Continue regardless
		UpdateUVs(false);
		return false;
	}

	private int m_test = 1;

	/// <summary>
	/// Virtual function called by the UIWidget that fills the buffers.
	/// </summary>

	public override void OnFill
	(
		BetterList<Vector3> verts,
		BetterList<Vector2> uvs,
		BetterList<Color> cols,

		BetterList<Vector3> verts_i,
		BetterList<Vector2> uvs_i,
		BetterList<Color> cols_i
	)
	{
		// Four vertices run top-right, bottom-right, bottom-left, top-left over the unit square
		// (0,0)..(1,-1); the transform scale sets the real size. The top edge receives the rect's
		// yMax.
		Vector2 uv0 = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
		Vector2 uv1 = new Vector2(mOuterUV.xMax, mOuterUV.yMax);

		// Shrinks the UV rect by 0.0005 on each side; for example 0..1 becomes 0.0005..0.9995.
		if (mUseTexCorrection)
		{
			uv1.x -= 0.0005f;
			uv1.y -= 0.0005f;

			uv0.x += 0.0005f;
			uv0.y += 0.0005f;
		}

		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));

		uvs.Add(uv1);
		uvs.Add(new Vector2(uv1.x, uv0.y));
		uvs.Add(uv0);
		uvs.Add(new Vector2(uv0.x, uv1.y));

		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
	}

	/// <summary>
	/// The implicit bool test of the Unity object is false for a destroyed atlas, so the atlas's
	/// own ReleaseAtlas is called only on a live one.
	/// </summary>
	internal void ReleaseAtlas()
	{
		if (this.mAtlas)
		{
			this.mAtlas.ReleaseAtlas();
			this.mAtlas = null;
			this.atlas = null;
		}
	}

	void OnDestroy()
	{
		ReleaseAtlas();
	}

	void OnEnable()
	{
		// The UVs are refreshed only if a sprite is cached, but the widget is always marked
		// changed.
		if (mSprite != null) UpdateUVs(true);
		MarkAsChanged();
	}

    /// <summary>
    /// Goes through the atlas setter, so the sprite, material and UVs are linked again.
    /// </summary>
    public override void ReplaceAtlas(UIBaseAtlas atl)
    {
        atlas = atl;
    }
}
