// Stands in for part of the NGUI interface library: UITexture, a widget that shows one whole texture. It loads its
// texture by name through the game's ResourceHandler, sizes itself to it (pixel-perfect, limited by maxWidth and
// maxHeight, times scaleCoeff) and raises m_EventTextureLoad when the texture arrived. Drawing is plain.
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Texture")]
public class UITexture : UIWidget
{
	/// <summary>
	/// Size the widget to its texture each time a texture arrives.
	/// </summary>
	public bool m_UseAutoPixelPerfect = false;

	// Limits applied to the pixel-perfect size when useMaxHeight is set, keeping the texture's proportions.
	public float maxWidth = 0f;
	public float maxHeight = 0f;
	public bool useMaxHeight = false;

	// Factor applied to the pixel-perfect size when useScaleCoeff is set.
	public float scaleCoeff = 1f;
	public bool useScaleCoeff = false;

	/// <summary>
	/// Raised, with the texture widget as sender, when a texture was loaded or set.
	/// </summary>
	public event EventHandler m_EventTextureLoad;

	/// <summary>
	/// Name of the texture resource shown. Setting it loads that texture.
	/// </summary>
	public override string TextureName
	{
		get
		{
			return base.TextureName;
		}
		set
		{
			base.TextureName = value;
			if (!string.IsNullOrEmpty(value)) Load(value);
		}
	}

	public void SetTexture(Texture2D tex)
	{
		ApplyTexture(tex);
	}

	/// <summary>
	/// The texture's size in pixels, limited by maxWidth and maxHeight when useMaxHeight is set and multiplied by
	/// scaleCoeff when useScaleCoeff is set.
	/// </summary>
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			float w = tex.width;
			float h = tex.height;

			if (useMaxHeight)
			{
				float factor = 1f;
				if (maxHeight > 0f && h > maxHeight) factor = maxHeight / h;
				if (maxWidth > 0f && w * factor > maxWidth) factor = maxWidth / w;
				w *= factor;
				h *= factor;
			}
			if (useScaleCoeff)
			{
				w *= scaleCoeff;
				h *= scaleCoeff;
			}

			Vector3 scale = cachedTransform.localScale;
			scale.x = w;
			scale.y = h;
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}

		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		cachedTransform.localPosition = pos;
	}

	protected override void OnStart()
	{
		if (IsAutoload && mainTexture == null && !string.IsNullOrEmpty(TextureName))
		{
			Load(TextureName);
		}
		else if (AutoPixelPerfect && mainTexture != null)
		{
			MakePixelPerfect();
		}
	}

	void Load(string textureName)
	{
		ResourceHandler.Load(textureName, new WrapAssignDelegate(OnTextureLoaded, textureName));
	}

	/// <summary>
	/// A load that comes back after the widget was destroyed, or after another name was set, is dropped.
	/// </summary>
	void OnTextureLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
	{
		if (this == null) return;
		if (wd != null && (string)wd.m_Params != TextureName) return;

		Texture tex = assign as Texture;
		if (tex == null && assign is Material) tex = ((Material)assign).mainTexture;
		if (tex == null)
		{
			Debug.LogWarning("UITexture " + name + ": no texture named " + TextureName);
			return;
		}
		ApplyTexture(tex);
	}

	/// <summary>
	/// The texture gets a material of its own, so that textures made from one prefab do not share it.
	/// </summary>
	void ApplyTexture(Texture tex)
	{
		Material mat = (mMat != null) ? new Material(mMat) : ResourceHandler.CreateTransparentMaterial();
		mat.mainTexture = tex;
		material = mat;

		if (tex != null && (m_UseAutoPixelPerfect || AutoPixelPerfect)) MakePixelPerfect();

		if (tex != null && m_EventTextureLoad != null) m_EventTextureLoad(this, EventArgs.Empty);
	}
}
