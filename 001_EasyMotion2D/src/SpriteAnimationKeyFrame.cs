/*
 * Holds one key frame's transform, color, timing and sprite, and moves it between a binary stream,
 * other key frames and a stored snapshot. SaveToFile and LoadFromFile must match field for field,
 * because the reader has no tags and reads values back in the exact order they were written. A
 * sprite is written either as an index, which is resolved on load through the clip's SpriteCache,
 * or inline as its full data.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public partial class SpriteAnimationKeyFrame 
{
	public Color color;
	public int frameIndex;
	[SerializeField]
	internal bool isSpriteValid;
	public Vector2 position;
	public float rotation;
	public Vector2 scale;
	public Vector2 shear;
	public Sprite sprite;
	public float time;


	[HideInInspector]
	public SpriteAnimationKeyFrame oldFrame;

	public SpriteAnimationKeyFrame()
	{
		this.position = Vector2.zero;
		this.scale = Vector2.one;
		this.shear = Vector2.zero;
		this.color = Color.white;
	}

	public SpriteAnimationKeyFrame(SpriteAnimationKeyFrame other)
	{
		this.position = Vector2.zero;
		this.scale = Vector2.one;
		this.shear = Vector2.zero;
		this.color = Color.white;

		this.Clone(other);
	}

	public void SaveToFile(BinaryWriter bw)
	{

		bw.Write(this.color.r);
		bw.Write(this.color.g);
		bw.Write(this.color.b);
		bw.Write(this.color.a);

		bw.Write(this.frameIndex);
		bw.Write(this.isSpriteValid);

		bw.Write(this.position.x);
		bw.Write(this.position.y);

		bw.Write(this.rotation);

		bw.Write(this.scale.x);
		bw.Write(this.scale.y);

		bw.Write(this.shear.x);
		bw.Write(this.shear.y);

		// The sprite is encoded as two flags, present and then cached. A cached sprite is followed
		// by an int index; an uncached one is followed by its own serialized data.
		if(this.sprite != null)
		{
			bw.Write(true);

			if(ResourceHandler.SpriteCash.ContainsKey(sprite.name))
			{
				bw.Write(true);
				int idx = SpriteAnimationUtility.GetSpriteIndex(sprite.name);
				bw.Write(idx);
			}else
			{
				bw.Write(false);
				sprite.SaveToFile(bw);
			}

		}
		else
		{
			bw.Write(false);
		}

		bw.Write(time);
		// A trailing int 0 that LoadFromFile reads and discards, so both sides must keep it.
		bw.Write(0);

	}

	public void LoadFromFile(BinaryReader bw, SpriteAnimationClip _clip)
	{
		this.color = new Color(bw.ReadSingle(), bw.ReadSingle(), bw.ReadSingle(), bw.ReadSingle());
		this.frameIndex = bw.ReadInt32();
		this.isSpriteValid = bw.ReadBoolean();

		this.position = new Vector2(bw.ReadSingle(), bw.ReadSingle());

		this.rotation = bw.ReadSingle();

		this.scale = new Vector2(bw.ReadSingle(), bw.ReadSingle());
		this.shear = new Vector2(bw.ReadSingle(), bw.ReadSingle());

	
		if (bw.ReadBoolean()) 
		{
			if (bw.ReadBoolean()) 
			{
				int idx = bw.ReadInt32();
				sprite = GetSpriteByIdx(idx, _clip);
			} else 
			{
				Sprite _s = ScriptableObject.CreateInstance<Sprite>();
				_s.LoadFromFile(bw, null);
				sprite = _s;
			}
		}

		this.time = bw.ReadSingle();
		bw.ReadInt32();
	}

	/// <summary>
	/// Returns the sprite at position idx in the enumeration order of the clip's SpriteCache, so
	/// idx 2 gives the third pair. A negative idx, or one past the end, gives null.
	/// </summary>
	Sprite GetSpriteByIdx(int idx, SpriteAnimationClip _clip)
	{
		int _i = 0;
		foreach(KeyValuePair<string, Sprite> pair in _clip.SpriteCache)
		{
			if(_i == idx)
				return pair.Value;
			_i++;
		}
		return null;
	}

	public void Clone(SpriteAnimationKeyFrame other)
	{
		if (other == null) 
		{
			return;
		}
		this.position = other.position;
		this.rotation = other.rotation;
		this.scale = other.scale;
		this.shear = other.shear;
		this.color = other.color;
		this.isSpriteValid = other.isSpriteValid;


		// At runtime a frame with a sprite also takes frameIndex and time and remembers other as
		// oldFrame. It reuses the ResourceHandler.SpriteCash entry with the same spriteName and
		// creates and caches a copy only when no entry exists. Otherwise the sprite reference is
		// shared, and frameIndex and time keep their current values.
		if(!SpriteAnimationUtility.EditorMode && other.sprite != null)
		{
			this.oldFrame = other;
			this.frameIndex = other.frameIndex;
			this.time = other.time;

			if(ResourceHandler.SpriteCash.ContainsKey(other.sprite.spriteName))
			{
				this.sprite = ResourceHandler.SpriteCash[other.sprite.spriteName];
			}else
			{
			
				this.sprite = ScriptableObject.CreateInstance<Sprite>();
				this.sprite.Clone(other.sprite);

				if(!ResourceHandler.SpriteCash.ContainsKey(sprite.spriteName))
				{
					ResourceHandler.SpriteCash.Add(sprite.spriteName, sprite);
				}
			}
		}else
		{
			this.sprite = other.sprite;
		}

	}

	public void FullClone(SpriteAnimationKeyFrame other)
	{
		if (other == null) 
		{
			return;
		}
		this.position = other.position;
		this.rotation = other.rotation;
		this.scale = other.scale;
		this.shear = other.shear;
		this.color = other.color;
		this.isSpriteValid = other.isSpriteValid;

		this.position = other.position;
		this.frameIndex = other.frameIndex;
		this.time = other.time;
		
		this.sprite = other.sprite;
	}

	public void Store()
	{
		this.oldFrame = new SpriteAnimationKeyFrame(this);
	}

	/// <summary>
	/// Rolls back only position, scale, shear and color. Rotation, timing and sprite are left as
	/// they are, and with no stored snapshot nothing changes.
	/// </summary>
	public void Restore()
	{
		if (this.oldFrame != null) {
			this.position = this.oldFrame.position;
			
			this.scale = this.oldFrame.scale;
			this.shear = this.oldFrame.shear;
			this.color = this.oldFrame.color;
		}
	}
}
