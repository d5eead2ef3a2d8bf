/*
 * Binds a bone to a textured part with a pivot and position, and writes or reads it as six binary
 * fields; Load must read in Save's exact order, and Texture is not written.
 */
using System.IO;
using UnityEngine;

public partial class SkeletonElement
{
	public EBoneType Bone;

	public string TextureName;

	public Texture2D Texture;

	public Vector2 Pivot;

	public Vector2 Position;

	internal void Save(BinaryWriter bw)
	{
		bw.Write((int)Bone);
		bw.Write(TextureName);
		bw.Write(Pivot.x);
		bw.Write(Pivot.y);
		bw.Write(Position.x);
		bw.Write(Position.y);
	}

	internal void Load(BinaryReader br)
	{
		Bone = (EBoneType)br.ReadInt32();
		TextureName = br.ReadString();
		Pivot.x = br.ReadSingle();
		Pivot.y = br.ReadSingle();
		Position.x = br.ReadSingle();
		Position.y = br.ReadSingle();
	}
}
