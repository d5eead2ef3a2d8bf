/*
 * Plain data record for one sprite: texture and name, position, pivot, rotation, bone type, and
 * two particle system names with one-shot flags placed at particlePosition.
 */
using UnityEngine;

public class SpriteMetadata
{
	public string TextureName = string.Empty;

	public Texture2D Texture;

	public Vector2 Position = Vector2.zero;

	public Vector2 Pivot = Vector2.zero;

	public float Rotation;

	public EBoneType boneType;

	public Vector2 particlePosition = Vector2.zero;

	public string particleSystem1 = string.Empty;

	public bool oneShot1;

	public string particleSystem2 = string.Empty;

	public bool oneShot2;

	public SpriteMetadata()
	{
	}

	/// <summary>
	/// Copies all eleven fields of other; the Texture reference is shared rather than duplicated,
	/// and other must not be null.
	/// </summary>
	public SpriteMetadata(SpriteMetadata other)
	{
		this.TextureName = other.TextureName;
		this.Texture = other.Texture;
		this.Position = other.Position;
		this.Pivot = other.Pivot;
		this.boneType = other.boneType;
		this.Rotation = other.Rotation;
		this.particlePosition = other.particlePosition;
		this.particleSystem1 = other.particleSystem1;
		this.oneShot1 = other.oneShot1;
		this.particleSystem2 = other.particleSystem2;
		this.oneShot2 = other.oneShot2;
	}
}
