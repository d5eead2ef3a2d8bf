/*
 * Caches one Material per texture for each sprite render mode, in a fixed table of 16 slots
 * indexed by the mode's integer value. Settings must be registered first: an empty slot makes
 * GetMaterial return null and IsSortedByDepth return false. Materials are created lazily from the
 * registered shader on the first request for a texture and are destroyed by the release methods,
 * using Destroy in play mode and DestroyImmediate in the editor.
 */
using System;
using UnityEngine;

public class SpriteMaterialManager
{
	public static Material GetMaterial(SpriteRenderMode rm, Texture tex)
	{
		// For example, a mode with value 3 reads slot 3; None always reads slot 0.
		int num = (rm != SpriteRenderMode.None) ? ((int)rm) : 0;
		SpriteRenderModeGroup spriteRenderModeGroup = SpriteMaterialManager.infoGroup[num];
		Material material = null;
		if (spriteRenderModeGroup != null)
		{
			// An unseen texture looks up null, so a material is built from the slot's shader,
			// bound to the texture, and cached both in the slot and in the setting's own list.
			material = (spriteRenderModeGroup.materials[tex] as Material);
			if (material == null)
			{
				material = ResourceHandler.CreateMaterial(spriteRenderModeGroup.setting.shader);
				material.mainTexture = tex;
				spriteRenderModeGroup.materials[tex] = material;
				spriteRenderModeGroup.setting.materials.Add(material);
			}
			return material;
		}
		if (World.UseDebugLog)
		{
			Debug.LogError("unknown RenderMode " + rm);
		}
		return material;
	}

	internal static bool IsSortedByDepth(SpriteRenderMode rm)
	{
		// None uses slot 0, as in GetMaterial; other modes must lie within 0..15.
		int num = (rm != SpriteRenderMode.None) ? ((int)rm) : 0;
		SpriteRenderModeGroup spriteRenderModeGroup = SpriteMaterialManager.infoGroup[num];
		return spriteRenderModeGroup != null && spriteRenderModeGroup.setting.sortByDepth;
	}

	internal static void RegisterSettings(SpriteRenderModeSetting[] settings)
	{
		foreach (SpriteRenderModeSetting setting in settings)
		{
			SpriteMaterialManager.RegisterSetting(setting);
		}
	}

	internal static void RegisterSetting(SpriteRenderModeSetting setting)
	{
		if (setting != null)
		{
			int num = (int)setting.renderMode;
			// Only 16 slots; a mode outside them is logged and reported, not stored.
			if (num >= 0 && num < SpriteMaterialManager.infoGroup.Length)
			{
				SpriteRenderModeGroup spriteRenderModeGroup = SpriteMaterialManager.infoGroup[num];
				// The first registration for a mode creates its slot; later ones for the same mode
				// replace only the setting and keep the cached materials.
				if (spriteRenderModeGroup == null)
				{
					spriteRenderModeGroup = (SpriteMaterialManager.infoGroup[num] = new SpriteRenderModeGroup());
					spriteRenderModeGroup.isValid = true;
				}
				spriteRenderModeGroup.setting = setting;
			}
			else
			{
				if (World.UseDebugLog)
				{
					Debug.LogError(string.Concat(new object[]
					{
						"ERORR: invalid array idx: renderMode= ",
						num,
						" Length = ",
						SpriteMaterialManager.infoGroup.Length
					}));
				}
				ErrorReportException.SentFormattedMSG("ERORR: invalid array idx: renderMode= " + num + " Length = " + SpriteMaterialManager.infoGroup.Length, string.Empty);
			}
		}
	}

	/// <summary>
	/// Destroys one mode's cached materials but leaves the destroyed entries in the slot, whereas
	/// ReleaseAllMaterials also clears each slot's cache.
	/// </summary>
	internal static void ReleaseMaterials(SpriteRenderModeSetting settings)
	{
		SpriteRenderModeGroup spriteRenderModeGroup = SpriteMaterialManager.infoGroup[(int)settings.renderMode];
		foreach (Material material in spriteRenderModeGroup.materials.Values)
		{
			if (Application.isPlaying)
			{
				UnityEngine.Object.Destroy(material);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(material);
			}
		}
	}

	internal static void ReleaseAllMaterials()
	{
		foreach (SpriteRenderModeGroup spriteRenderModeGroup in SpriteMaterialManager.infoGroup)
		{
			if (spriteRenderModeGroup != null && spriteRenderModeGroup.materials != null)
			{
				foreach (Material material in spriteRenderModeGroup.materials.Values)
				{
					if (Application.isPlaying)
					{
						UnityEngine.Object.Destroy(material);
					}
					else
					{
						UnityEngine.Object.DestroyImmediate(material);
					}
				}
				spriteRenderModeGroup.materials.Clear();
			}
		}
	}

	/// <summary>
	/// A null slot means no setting has been registered for that mode.
	/// </summary>
	private static SpriteRenderModeGroup[] infoGroup = new SpriteRenderModeGroup[16];
}
