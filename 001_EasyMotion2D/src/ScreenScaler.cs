internal partial class ScreenScaler
{
	/// <summary>
	/// Starts as identity scaling: a unit scale and a factor of 1.
	/// </summary>
	public ScreenScaler()
	{
		this.scale = global::UnityEngine.Vector2.one;
		this.scaleFactor = 1f;
	}

	/// <summary>
	/// Fewer than 384000 pixels give screen400x240; anything else gives screen800x480. For example,
	/// 480x320 (153600) gives the small type, and 800x480 (exactly 384000) gives the large one.
	/// </summary>
	internal static global::EScreenTypes GetScreenType()
	{
		global::System.Int32 pixels = global::UnityEngine.Screen.width * global::UnityEngine.Screen.height;
		if (pixels < 384000)
		{
			return global::EScreenTypes.screen400x240;
		}
		if (pixels < 216000)
		{
			return global::EScreenTypes.screen800x480;
		}
		if (pixels < 2304000)
		{
			return global::EScreenTypes.screen800x480;
		}
		return global::EScreenTypes.screen800x480;
	}

	/// <summary>
	/// The design size as a multiple of the base size: (1, 1) for screen800x480 and (2, 2) for
	/// screen400x240.
	/// </summary>
	internal static global::UnityEngine.Vector2 GetDesignSize()
	{
		return new global::UnityEngine.Vector2(800f / (global::System.Single)global::ScreenScaler.GetBaseWidth(), 480f / (global::System.Single)global::ScreenScaler.GetBaseHeight());
	}

	/// <summary>
	/// Returns the factor only for the axis that Init fitted; the other axis, and every axis in
	/// mode none, gives 1.
	/// </summary>
	public global::System.Single GetScaleScreen(global::System.Boolean isWidth)
	{
		if (isWidth && this.scaleMode == EScaleScreenType.width)
		{
			return this.scaleFactor;
		}
		if (!isWidth && this.scaleMode == EScaleScreenType.height)
		{
			return this.scaleFactor;
		}
		return 1f;
	}

	internal void Init()
	{
		global::System.Single aspect = (global::System.Single)global::UnityEngine.Screen.width / (global::System.Single)global::UnityEngine.Screen.height;
		global::System.Single designAspect = 1.66666663f;
		global::System.Single baseWidth = (global::System.Single)global::ScreenScaler.GetBaseWidth();
		global::System.Single baseHeight = (global::System.Single)global::ScreenScaler.GetBaseHeight();
		// Only an exact match with the base resolution leaves the scaling off, and scale and
		// factor keep their constructor values.
		if (global::UnityEngine.Screen.width == global::ScreenScaler.GetBaseWidth() && global::UnityEngine.Screen.height == global::ScreenScaler.GetBaseHeight())
		{
			this.scaleMode = EScaleScreenType.none;
		}
		else if (aspect > 1.66666663f)
		{
			// A wider screen gets a centred full-height band. For 1136x640 (aspect 1.775), the
			// band is 1066.67 wide at x 34.67, the scale is about 1.333 on both axes against
			// 800x480, and the factor is 1.6667/1.775, about 0.939.
			global::System.Single width = (global::System.Single)global::UnityEngine.Screen.height * 1.66666663f;
			global::UnityEngine.Rect rect = new global::UnityEngine.Rect(((global::System.Single)global::UnityEngine.Screen.width - width) * 0.5f, 0f, width, (global::System.Single)global::UnityEngine.Screen.height);
			global::World.BaseWindowRect = rect;
			this.scale.x = rect.width / baseWidth;
			this.scale.y = rect.height / baseHeight;
			this.scaleFactor = designAspect / ((global::System.Single)global::UnityEngine.Screen.width / (global::System.Single)global::UnityEngine.Screen.height);
			this.scaleMode = EScaleScreenType.width;
		}
		else
		{
			// A narrower screen, or one of equal aspect at another size, gets a centred full-width
			// band. For 1024x768 the band is 614.4 high at y 76.8, the scale is 1.28 on both axes,
			// and the factor is 1.333/1.6667 = 0.8.
			global::System.Single height = (global::System.Single)global::UnityEngine.Screen.width / 1.66666663f;
			global::UnityEngine.Rect rect = new global::UnityEngine.Rect(0f, (global::UnityEngine.Screen.height - height) * 0.5f, (global::System.Single)global::UnityEngine.Screen.width, height);
			global::World.BaseWindowRect = rect;
			this.scale.x = rect.width / baseWidth;
			this.scale.y = rect.height / baseHeight;
			this.scaleFactor = (global::System.Single)global::UnityEngine.Screen.width / (global::System.Single)global::UnityEngine.Screen.height / designAspect;
			this.scaleMode = EScaleScreenType.height;
		}
	}

	internal const global::System.Single DesignWidth = 800f;

	internal const global::System.Single DesignHeight = 480f;

	internal const global::System.Single DesignAspect = 1.66666663f;

	internal global::System.Single scaleFactor;

	/// <summary>
	/// Per-axis scale from the base size to the design band on screen, set by Init.
	/// </summary>
	internal global::UnityEngine.Vector2 scale;

	internal global::UnityEngine.Vector2 scaleCoeff
	{
		get { return this.scale; }
	}

	/// <summary>
	/// The base size is the resolution the screen type is named after, e.g. 800x480.
	/// </summary>
	internal static global::System.Int32 GetBaseWidth()
	{
		// Reads the digits between "screen" and 'x', e.g. "screen800x480" gives 800. This relies
		// on every screen type name following that pattern.
		global::System.String name = global::ScreenScaler.GetScreenType().ToString();
		global::System.Int32 x = name.IndexOf('x');
		return global::System.Int32.Parse(name.Substring("screen".Length, x - "screen".Length));
	}

	internal static global::System.Int32 GetBaseHeight()
	{
		global::System.String name = global::ScreenScaler.GetScreenType().ToString();
		// Reads the digits after 'x', e.g. "screen800x480" gives 480.
		return global::System.Int32.Parse(name.Substring(name.IndexOf('x') + 1));
	}

	/// <summary>
	/// A screen narrower than the design aspect (an iPad) leaves bands above and below the design.
	/// </summary>
	internal static global::System.Boolean IsNarrowScreen()
	{
		return (global::System.Single)global::UnityEngine.Screen.width / (global::System.Single)global::UnityEngine.Screen.height < DesignAspect;
	}

	/// <summary>
	/// A screen wider than the design aspect (an iPhone 5) leaves bands left and right of the design.
	/// </summary>
	internal static global::System.Boolean IsWideScreen()
	{
		return (global::System.Single)global::UnityEngine.Screen.width / (global::System.Single)global::UnityEngine.Screen.height > DesignAspect;
	}

	/// <summary>
	/// Both texture switches follow the aspect tests directly, so at exactly the design aspect
	/// neither is on.
	/// </summary>
	internal static global::System.Boolean ActivateTexture() { return IsNarrowScreen(); }

	internal static global::System.Boolean ActivateTextureIPhone5() { return IsWideScreen(); }

	/// <summary>
	/// The scene arrows are off on a narrow screen, whose lower band holds the short-key panel.
	/// </summary>
	internal static global::System.Boolean IsArrowDisabled() { return IsNarrowScreen(); }

	/// <summary>
	/// Reads the mode reported by World, not this instance's scaleMode.
	/// </summary>
	internal static global::System.Boolean IsScaled()
	{
		return global::World.GetScaleScreenType() != EScaleScreenType.none;
	}

	internal EScaleScreenType scaleMode;
}
