// Stands in for part of the NGUI interface library: UIBaseAtlas, the sprite atlas (base of the game's UIAtlas), with
// its list of sprites read from the atlas' data and a cache of loaded atlases by name. The atlas' image is a blank
// placeholder of the atlas' size.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UIBaseAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);

		// Padding is a fraction of the sprite's size, trimmed off when the atlas was packed.
		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;
	}

	public enum Coordinates
	{
		Pixels,
		TexCoords,
	}

	/// <summary>
	/// Set when an atlas was released, so that the next screen change unloads unused assets.
	/// </summary>
	public static bool NeedUnload = false;

	// Atlases that were initialised, by name.
	static Dictionary<string, UIBaseAtlas> mCache = new Dictionary<string, UIBaseAtlas>();

	[HideInInspector][SerializeField] Material material;
	[HideInInspector][SerializeField] List<Sprite> sprites = new List<Sprite>();
	[HideInInspector][SerializeField] Coordinates mCoordinates = Coordinates.Pixels;
	[HideInInspector][SerializeField] float mPixelSize = 1f;

	// The atlas' data: one sprite a line, "name x y width height [left bottom right top]" in pixels, the optional
	// four numbers being the nine-slice border; or the name of a text resource that holds those lines. With
	// TexCoords coordinates the pixels are turned into texture coordinates of an mWidth by mHeight image.
	[HideInInspector][SerializeField] string mSpriteData = string.Empty;

	// Size of the atlas' image in pixels; when left at zero, the smallest size that holds every sprite.
	[HideInInspector][SerializeField] int mWidth = 0;
	[HideInInspector][SerializeField] int mHeight = 0;

	bool mDataRead = false;
	int mRefCount = 0;

	/// <summary>
	/// The atlas of that name that was initialised and not released, or null. Each hit counts as one more user.
	/// </summary>
	public static UIBaseAtlas GetAtlasFromCache(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;

		UIBaseAtlas atl;
		if (mCache.TryGetValue(name, out atl))
		{
			if (atl != null)
			{
				++atl.mRefCount;
				return atl;
			}
			mCache.Remove(name);
		}
		return null;
	}

	/// <summary>
	/// Releases every cached atlas.
	/// </summary>
	public static void DestroyCache()
	{
		List<UIBaseAtlas> all = new List<UIBaseAtlas>(mCache.Values);
		mCache.Clear();
		for (int i = 0; i < all.Count; ++i)
		{
			if (all[i] != null) all[i].Release();
		}
	}

	public Material spriteMaterial
	{
		get
		{
			if (material == null) CreatePlaceholder();
			return material;
		}
		set
		{
			material = value;
		}
	}

	public Texture texture
	{
		get
		{
			Material mat = spriteMaterial;
			return (mat != null) ? mat.mainTexture : null;
		}
	}

	public List<Sprite> spriteList
	{
		get
		{
			ReadData();
			return sprites;
		}
		set
		{
			sprites = value;
			mDataRead = true;
		}
	}

	public float pixelSize
	{
		get { return mPixelSize; }
		set { mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
	}

	/// <summary>
	/// Whether the sprites' rectangles are in pixels or in texture coordinates. Changing it converts every sprite.
	/// </summary>
	public Coordinates coordinates
	{
		get
		{
			return mCoordinates;
		}
		set
		{
			ReadData();
			if (mCoordinates == value) return;

			Texture tex = texture;
			if (tex != null)
			{
				for (int i = 0; i < sprites.Count; ++i)
				{
					Sprite s = sprites[i];
					if (value == Coordinates.TexCoords)
					{
						s.outer = NGUIMath.ConvertToTexCoords(s.outer, tex.width, tex.height);
						s.inner = NGUIMath.ConvertToTexCoords(s.inner, tex.width, tex.height);
					}
					else
					{
						s.outer = NGUIMath.ConvertToPixels(s.outer, tex.width, tex.height, true);
						s.inner = NGUIMath.ConvertToPixels(s.inner, tex.width, tex.height, true);
					}
				}
			}
			mCoordinates = value;
		}
	}

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;

		List<Sprite> list = spriteList;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].name == name) return list[i];
		}
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<Sprite> list = spriteList;
		List<string> names = new List<string>(list.Count);
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && !string.IsNullOrEmpty(list[i].name)) names.Add(list[i].name);
		}
		return names;
	}

	public void Init()
	{
		Init(false);
	}

	/// <summary>
	/// Reads the atlas' sprites, makes sure it has a material and image, and enters it in the cache under its name.
	/// With force set, the material and image are made again.
	/// </summary>
	public void Init(bool force)
	{
		if (force)
		{
			mDataRead = false;
			material = null;
		}
		ReadData();
		if (material == null || material.mainTexture == null) CreatePlaceholder();

		if (!string.IsNullOrEmpty(name))
		{
			mCache[name] = this;
		}
		++mRefCount;
	}

	/// <summary>
	/// One user of the atlas is done with it; when none is left, it leaves the cache.
	/// </summary>
	public void ReleaseAtlas()
	{
		if (mRefCount > 0) --mRefCount;

		if (mRefCount == 0)
		{
			RemoveFromCache();
			NeedUnload = true;
		}
	}

	/// <summary>
	/// Drops the atlas' material and image and takes it out of the cache, whatever its users.
	/// </summary>
	public void Release()
	{
		mRefCount = 0;
		RemoveFromCache();
		material = null;
		NeedUnload = true;
	}

	void RemoveFromCache()
	{
		UIBaseAtlas atl;
		if (!string.IsNullOrEmpty(name) && mCache.TryGetValue(name, out atl) && ReferenceEquals(atl, this))
		{
			mCache.Remove(name);
		}
	}

	/// <summary>
	/// A blank material whose image has the atlas' size.
	/// </summary>
	void CreatePlaceholder()
	{
		ReadData();

		int w = mWidth;
		int h = mHeight;
		if (w <= 0 || h <= 0)
		{
			if (mCoordinates == Coordinates.Pixels)
			{
				for (int i = 0; i < sprites.Count; ++i)
				{
					if (sprites[i] == null) continue;
					w = Mathf.Max(w, Mathf.CeilToInt(sprites[i].outer.xMax));
					h = Mathf.Max(h, Mathf.CeilToInt(sprites[i].outer.yMax));
				}
			}
			w = Mathf.Max(w, 1);
			h = Mathf.Max(h, 1);
		}

		Texture2D tex = new Texture2D(w, h);
		tex.name = name;
		Material mat = ResourceHandler.CreateTransparentMaterial();
		mat.mainTexture = tex;
		material = mat;
	}

	/// <summary>
	/// Adds the sprites written in the atlas' data to its list, once.
	/// </summary>
	void ReadData()
	{
		if (mDataRead) return;
		mDataRead = true;
		if (sprites == null) sprites = new List<Sprite>();
		if (string.IsNullOrEmpty(mSpriteData)) return;

		string text = mSpriteData;
		if (text.IndexOf('\n') < 0 && text.IndexOf(' ') < 0)
		{
			TextAsset asset = Resources.Load(text) as TextAsset;
			if (asset == null)
			{
				Debug.LogWarning("Atlas " + name + ": no sprite data named " + text);
				return;
			}
			text = asset.text;
		}

		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string[] f = lines[i].Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 5 || f[0].StartsWith("#")) continue;

			float x = ParseFloat(f[1]), y = ParseFloat(f[2]), w = ParseFloat(f[3]), h = ParseFloat(f[4]);
			Sprite s = new Sprite();
			s.name = f[0];
			s.outer = new Rect(x, y, w, h);
			s.inner = s.outer;
			if (f.Length >= 9)
			{
				float left = ParseFloat(f[5]), bottom = ParseFloat(f[6]), right = ParseFloat(f[7]), top = ParseFloat(f[8]);
				s.inner = new Rect(x + left, y + bottom, w - left - right, h - bottom - top);
			}
			if (mCoordinates == Coordinates.TexCoords && mWidth > 0 && mHeight > 0)
			{
				s.outer = NGUIMath.ConvertToTexCoords(s.outer, mWidth, mHeight);
				s.inner = NGUIMath.ConvertToTexCoords(s.inner, mWidth, mHeight);
			}
			if (GetSpriteRaw(s.name) == null) sprites.Add(s);
		}
	}

	Sprite GetSpriteRaw(string spriteName)
	{
		for (int i = 0; i < sprites.Count; ++i)
		{
			if (sprites[i] != null && sprites[i].name == spriteName) return sprites[i];
		}
		return null;
	}

	static float ParseFloat(string s)
	{
		float v;
		float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		return v;
	}
}
