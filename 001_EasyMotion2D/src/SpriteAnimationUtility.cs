/*
 * Static helpers that load, save, clone and merge 2D skeletal sprite animation clips, and that
 * keep per-texture sprite metadata (pivot, rotation, position and particle settings) in step with
 * their key frames. Metadata is stored in a semicolon-separated text file and in a binary twin.
 * The binary one is read into a shared static dictionary that the texture-swap helpers consult
 * when a texture is put onto a bone. Clip files hold a sprite count, that many sprites, then the
 * clip body. ResourceHandler.SpriteCash is reset when clips are saved or cloned, so GetSpriteIndex
 * counts over the right sprite set. Texture swaps on a clip that is not yet loaded are deferred
 * through a named coroutine.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class SpriteAnimationUtility
{
	/// <summary>
	/// Private so the class is only used through its static members.
	/// </summary>
	private SpriteAnimationUtility()
	{
	}
	
	public static bool EditorMode = false;
	
	/// <summary>
	/// Forwards to the animation's GetClips; SetAnimationClips below likewise forwards to SetClips.
	/// </summary>
	public static SpriteAnimationClip[] GetAnimationClips( SpriteAnimation animation )
	{
		return animation.GetClips();
	}
	
	public static void SetAnimationClips( SpriteAnimation animation, SpriteAnimationClip[] clips )
	{
		animation.SetClips(clips);
	}
	
	/// <summary>
	/// Returns a new array holding Clone() of each clip at the same index. A null clips array
	/// throws at clips.Length, and a null element throws when it is cloned.
	/// </summary>
	public static SpriteAnimationClip[] CloneClips( SpriteAnimationClip[] clips )
	{
		// The shared ResourceHandler.SpriteCash is replaced with an empty dictionary before any
		// clip is cloned, as SaveClipToFile also does before writing.
		ResourceHandler.SpriteCash = new Dictionary<string, Sprite>();
		SpriteAnimationClip[] result = new SpriteAnimationClip[clips.Length];
		
		for(int i = 0; i < clips.Length; i++)
		{
			result[i] = clips[i].Clone();
		}
		return result;
	}
	
	
	/// <summary>
	/// Editor-side texture swap that forces a fresh read of the binary metadata (reload is true) on
	/// every call. It copies rotation and pivot into the frame's sprite only when the metadata's
	/// bone type equals the sprite's. If the texture has no metadata entry, the sprite falls back
	/// to the old frame's rotation with a zero pivot. A known texture on a different bone leaves
	/// the sprite untouched.
	/// </summary>
	public static void SetTextureInSpriteEditor( SpriteAnimationKeyFrame frame, string textureName )
	{
		Dictionary<string, SpriteMetadata> metalist = ReadByteSpritesMetadataInDictEditor();
		if (metalist.ContainsKey(textureName) && frame.sprite != null)
		{
			
			SpriteMetadata sMeta = metalist[textureName];
			if (sMeta.boneType == frame.sprite.BoneType)
			{
				frame.sprite.rotation = sMeta.Rotation;
				frame.sprite.pivot = sMeta.Pivot;
				frame.sprite.Init();
			}
		}
		else if (frame.sprite != null && frame.oldFrame != null)
		{
			frame.sprite.rotation = frame.oldFrame.rotation;
			frame.sprite.pivot = Vector2.zero;
			frame.sprite.Init();
		}
	}

	/// <summary>
	/// Runtime counterpart of SetTextureInSpriteEditor that uses the cached metadata dictionary and
	/// has no fallback: an unknown texture or a mismatched bone type leaves the sprite as it was.
	/// </summary>
	public static void SetTextureInSprite( SpriteAnimationKeyFrame frame, string textureName )
	{
		Dictionary<string, SpriteMetadata> metalist = ReadByteSpritesMetadataInDict();
		if (metalist.ContainsKey(textureName) && frame.sprite != null)
		{
			SpriteMetadata sMeta = metalist[textureName];
			if (sMeta.boneType == frame.sprite.BoneType)
			{
				frame.sprite.rotation = sMeta.Rotation;
				frame.sprite.pivot = sMeta.Pivot;
				frame.sprite.Init();
			}
		}
	}
	
	/// <summary>
	/// Swaps element textures onto every cached sprite of the clip whose bone type matches the
	/// element's bone. Each match gets the texture and an image rect covering the whole texture: a
	/// 256x128 texture gives Rect(0,0,256,128), and no texture gives a 1x1 rect. It then gets the
	/// metadata pivot and rotation when the texture name is known, and finally Init() to rebuild
	/// from the new values. Unlike SetTextureInSprite, the metadata's bone type is not compared
	/// here.
	/// </summary>
	private static void SetTexturesToSprite( SpriteAnimationClip clip, List<SkeletonElement> elements)
	{
		Dictionary<string, SpriteMetadata> metalist = ReadByteSpritesMetadataInDict();
		if (clip == null) return;
		SpriteAnimationComponent[] group = clip.root.childs;
		List<SpriteAnimationKeyFrame> keyList = new List<SpriteAnimationKeyFrame>();
		GetKeyFrameList(group, keyList);

		// Elements that share a bone are applied in list order, so the last one wins on each
		// matching sprite.
		foreach(SkeletonElement elem in elements)
		{
			foreach(KeyValuePair<string, Sprite> spr in clip.SpriteCache)
			{
				if (spr.Value != null && spr.Value.BoneType == elem.Bone)
				{
					spr.Value.image = elem.Texture;
					if (elem.Texture != null)
						spr.Value.imageRect = new Rect(0,0,elem.Texture.width, elem.Texture.height);
					else
						spr.Value.imageRect = new Rect(0,0,1,1);
					
					if (elem.Texture != null && metalist.ContainsKey(elem.Texture.name))
					{
						SpriteMetadata sMeta = metalist[elem.Texture.name];
						spr.Value.rotation = sMeta.Rotation;
						spr.Value.pivot = sMeta.Pivot;
					}
					spr.Value.Init();
				}
			}
		}
	}


	/// <summary>
	/// Applies element textures at once when the clip is loaded or
	/// GUIJalrizo.ElementBase.EditorMode is set. Otherwise it packs the clip and elements into a
	/// ClipElements and starts the "WaitClipLoad" coroutine on World.Instance. That coroutine is
	/// handed a WrapAssignDelegate wrapping DelegateWait, which performs the same
	/// SetTexturesToSprite call when invoked.
	/// </summary>
	internal static void ApplyElementsWhenReady( SpriteAnimationClip clip, List<SkeletonElement> elements)
	{
		if (clip == null)
			return;
		
		if (clip.isLoaded || GUIJalrizo.ElementBase.EditorMode)
		{
			SetTexturesToSprite(clip, elements);
		}
		else
		{
			ClipElements param = new ClipElements();
			param.clip = clip;
			param.elements = elements;
			WrapAssignDelegate wd = new WrapAssignDelegate(new AssignDelegate(DelegateWait), param);
			
			World.Instance.StartNamedCoroutine("WaitClipLoad", (object)wd);
		}
		
	}
	
	/// <summary>
	/// Callback for the deferred path. The assigned object is ignored, and the clip and elements
	/// come back out of the wrapper's m_Params, which must be the ClipElements built in
	/// ApplyElementsWhenReady or the cast throws.
	/// </summary>
	private static void DelegateWait(UnityEngine.Object assigned,  WrapAssignDelegate wd )
	{
		var obj = (ClipElements)wd.m_Params;
		SetTexturesToSprite(obj.clip,obj.elements);
	}
         
	/// <summary>
	/// Appends every key frame under the given components to keyList in pre-order: a component's
	/// own frames, then its whole subtree, then the next sibling. keyList is appended to, not
	/// cleared, and components need non-null keyFrames and childs arrays.
	/// </summary>
	public static void GetKeyFrameList(SpriteAnimationComponent[] list, List<SpriteAnimationKeyFrame> keyList)
	{
		foreach(SpriteAnimationComponent comp in list)
		{
			foreach(SpriteAnimationKeyFrame keyFrame in comp.keyFrames)
				keyList.Add(keyFrame);
			
			if (comp.childs.Length > 0)
				GetKeyFrameList(comp.childs, keyList);

		}
	}
	
	
	/// <summary>
	/// Copies each key frame's current position, rotation, scale, shear, time, frame index and
	/// color into its oldFrame snapshot, for this component and recursively for all its children.
	/// Frames without an oldFrame are skipped. SetTextureInSpriteEditor's fallback and
	/// GetMetaList's position offset both read these snapshots.
	/// </summary>
	public static void SaveNewFramesData(SpriteAnimationComponent comp)
	{
		foreach(SpriteAnimationKeyFrame keyFrame in comp.keyFrames)
		{
			if (keyFrame.oldFrame == null) continue;
			
			// Only reports, when debug logging is on, that the snapshot position is about to
			// change.
			if (keyFrame.oldFrame.position != keyFrame.position)
				if (World.UseDebugLog) Debug.LogWarning(" OLD FRAME");
			
			keyFrame.oldFrame.position = keyFrame.position;
			keyFrame.oldFrame.rotation = keyFrame.rotation;
			keyFrame.oldFrame.scale = keyFrame.scale;
			keyFrame.oldFrame.shear = keyFrame.shear;
			keyFrame.oldFrame.time = keyFrame.time;
			keyFrame.oldFrame.frameIndex = keyFrame.frameIndex;
			keyFrame.oldFrame.color = keyFrame.color;
		}
		foreach(SpriteAnimationComponent _comp in comp.childs)
			SaveNewFramesData(_comp);		
	}
	
	/// <summary>
	/// Collects one metadata entry per texture name from the frames of a component tree, walked in
	/// the same pre-order as GetKeyFrameList. The first frame using a texture decides its entry,
	/// and later frames with that texture are ignored. Frames with no sprite image, or whose bone
	/// type has an integer value of zero or less, are skipped. metaList is added to, not cleared.
	/// </summary>
	public static void GetMetaList(SpriteAnimationComponent[] list, Dictionary<string, SpriteMetadata> metaList)
	{
		foreach(SpriteAnimationComponent comp in list)
		{

			foreach(SpriteAnimationKeyFrame keyFrame in comp.keyFrames)
			{
				if (keyFrame != null && keyFrame.sprite != null && keyFrame.sprite.image != null && (int)keyFrame.sprite.BoneType > 0 && !metaList.ContainsKey(keyFrame.sprite.image.name))
				{
					SpriteMetadata meta = new SpriteMetadata();
					meta.TextureName = keyFrame.sprite.image.name;
					meta.Pivot = keyFrame.sprite.pivot;
					// Position is stored as the offset from the old frame snapshot, or as the
					// absolute position when there is no snapshot: a frame at (5,3) with a
					// snapshot at (2,1) gives (3,2).
					meta.Position = keyFrame.position - (keyFrame.oldFrame == null ? Vector2.zero : keyFrame.oldFrame.position);
					meta.Rotation = keyFrame.sprite.rotation;
					meta.boneType = keyFrame.sprite.BoneType;
					metaList.Add(meta.TextureName, meta);
				}
			}
			if (comp.childs.Length > 0)
				GetMetaList(comp.childs, metaList);
		}
	}
	
    
	/// <summary>
	/// Pushes pivot and rotation from the metadata, keyed by image name, into every matching
	/// frame's sprite. It then recalculates this component's curve before descending, so each
	/// component's curve is rebuilt after its own frames change. Frames whose image name is missing
	/// from mlist keep their values.
	/// </summary>
	public static void AplaySpriteDataInKeyFrames(SpriteAnimationComponent comp, Dictionary<string, SpriteMetadata> mlist)
	{
		foreach(SpriteAnimationKeyFrame keyFrame in comp.keyFrames)
		{
			if (keyFrame != null && keyFrame.sprite != null && keyFrame.sprite.image != null && mlist.ContainsKey(keyFrame.sprite.image.name) && keyFrame.sprite != null)
            {
                keyFrame.sprite.pivot = mlist[keyFrame.sprite.image.name].Pivot;
                keyFrame.sprite.rotation = mlist[keyFrame.sprite.image.name].Rotation;
            }
		}
		comp.CalcCurve();
		foreach(SpriteAnimationComponent _comp in comp.childs)
			AplaySpriteDataInKeyFrames(_comp, mlist);
	}
	
	/// <summary>
	/// Parses the text metadata resource into a dictionary keyed by texture name. Each non-blank
	/// row is name;bone;posX;posY;pivotX;pivotY, optionally followed by rotation, particle position
	/// x and y, the first particle system and its one-shot flag, then the second particle system
	/// and its flag. A missing or unparsable float stays 0, and a flag is true only for the text
	/// "1". The first six columns must be present and the bone must parse as an integer, or the row
	/// throws.
	/// </summary>
	public static Dictionary<string, SpriteMetadata> ReadSpritesMetadataInDict() {
		Dictionary<string, SpriteMetadata> result = new Dictionary<string, SpriteMetadata>();
		TextAsset file = (TextAsset)ResourceHandler.Load("AnimationSpriteData");
		if (file == null) return result;
		
		// Splitting on carriage return and line feed separately turns each CRLF ending into one
		// extra empty row, which the blank check below skips.
		string[] rows = file.text.Split("\r\n".ToCharArray());
		foreach(string row in rows)
		{
			if (row.Trim() == string.Empty)
				continue;
			string[] cols = row.Split(';');
			SpriteMetadata meta = new SpriteMetadata();
			meta.TextureName = cols[0].ToString();
			meta.boneType = (EBoneType)int.Parse(cols[1].ToString());
			Vector2 position = new Vector2(0, 0);
			Vector2 pivot = new Vector2(0, 0);
			float rotation = 0;
			Vector2 particleSystemPos = new Vector2();
			string particleSystem1 = string.Empty;
			bool oneShot1 = false;
			string particleSystem2 = string.Empty;
			bool oneShot2 = false;
			float value;
			if (float.TryParse(cols[2].ToString(), out value))
				position.x = value;
			if (float.TryParse(cols[3].ToString(), out value))
				position.y = value;
			if (float.TryParse(cols[4].ToString(), out value))
				pivot.x = value;
			if (float.TryParse(cols[5].ToString(), out value))
				pivot.y = value;
			if (cols.Length>6 && float.TryParse(cols[6].ToString(), out value))
				rotation = value;
			
			if (cols.Length>7 && float.TryParse(cols[7].ToString(), out value))
				particleSystemPos.x = value;
			
			if (cols.Length>8 && float.TryParse(cols[8].ToString(), out value))
				particleSystemPos.y = value;
			
			if (cols.Length>9)
				particleSystem1 = cols[9].ToString();
			if (cols.Length>10)
				oneShot1 = cols[10].ToString() == "1";
			if (cols.Length>11)
				particleSystem2 = cols[11].ToString();
			if (cols.Length>12)
				oneShot2 = cols[12].ToString() == "1";
			
			meta.Pivot = pivot;
			meta.Position = position;
			meta.Rotation = rotation;
			meta.particlePosition = particleSystemPos;
			meta.particleSystem1 = particleSystem1;
			meta.oneShot1 = oneShot1;
			meta.particleSystem2 = particleSystem2;
			meta.oneShot2 = oneShot2;
			
			// A repeated name replaces the earlier entry, but head variants already generated from
			// the earlier entry are kept.
			if (!result.ContainsKey(meta.TextureName))
			{
				result.Add(meta.TextureName, meta);
				//create _angry, _dead, _glad, _hurt
				if (meta.boneType == EBoneType.Head)
				{
					// Each Head entry also gets four variant entries keyed by the lower-cased name
					// with "head" replaced. For example, "Hero_Head" yields hero_head_angry,
					// hero_head_dead, hero_head_glad and hero_head_hurt, each a copy of this entry
					// with the matching Head_ bone type. A variant key that is already present is
					// left alone, and a later row with that exact name still replaces it.
					string head_type_name = meta.TextureName.ToLower().Replace("head", "head_angry");
					if (!result.ContainsKey(head_type_name))
					{
						SpriteMetadata sm = new SpriteMetadata(meta);
						sm.boneType = EBoneType.Head_angry;
						sm.TextureName = head_type_name;
						result.Add(sm.TextureName, sm);					
					}
					
					head_type_name = meta.TextureName.ToLower().Replace("head", "head_dead");
					if (!result.ContainsKey(head_type_name))
					{
						SpriteMetadata sm = new SpriteMetadata(meta);
						sm.boneType = EBoneType.Head_dead;
						sm.TextureName = head_type_name;
						result.Add(sm.TextureName, sm);					
					}
					
					head_type_name = meta.TextureName.ToLower().Replace("head", "head_glad");
					if (!result.ContainsKey(head_type_name))
					{
						SpriteMetadata sm = new SpriteMetadata(meta);
						sm.boneType = EBoneType.Head_glad;
						sm.TextureName = head_type_name;
						result.Add(sm.TextureName, sm);					
					}
					
					head_type_name = meta.TextureName.ToLower().Replace("head", "head_hurt");
					if (!result.ContainsKey(head_type_name))
					{
						SpriteMetadata sm = new SpriteMetadata(meta);
						sm.boneType = EBoneType.Head_hurt;
						sm.TextureName = head_type_name;
						result.Add(sm.TextureName, sm);					
					}										
				}
			}
			else
			{
				result[meta.TextureName] = meta;
			}
			
		}
		return result;
	}
	
	/// <summary>
	/// Shared cache of the binary metadata, filled on the first read and rebuilt only when a caller
	/// asks for a reload.
	/// </summary>
	private static Dictionary<string, SpriteMetadata> bspDict = null;
	
	/// <summary>
	/// Cached read used by the runtime texture-swap helpers.
	/// </summary>
	public static Dictionary<string, SpriteMetadata> ReadByteSpritesMetadataInDict() {
		return ReadByteSpritesMetadataInDict(true, false);
	}

	/// <summary>
	/// Always rebuilds the shared cache from the resource, so changes to the binary file are picked
	/// up.
	/// </summary>
	public static Dictionary<string, SpriteMetadata> ReadByteSpritesMetadataInDictEditor()
	{
		return ReadByteSpritesMetadataInDict(false, true);
	}

	/// <summary>
	/// Read sprites metadata in dictionary.
	/// </summary>
	/// <returns>The byte sprites metadata in dictionary.</returns>
	/// <param name="use_cache">If set to <c>true</c> use_cache.</param>
	/// <param name="reload">If set to <c>true</c> reload.</param>
	public static Dictionary<string, SpriteMetadata> ReadByteSpritesMetadataInDict(bool use_cache, bool reload) 
	{
		// Returns the cached dictionary as long as one exists and reload is false.
		if (bspDict!=null && !reload)
			return bspDict;
		// The cache is replaced before loading, so a missing resource leaves an empty dictionary
		// cached until the next reload.
		bspDict = new Dictionary<string, SpriteMetadata>();
		TextAsset obj = (TextAsset)Resources.Load("screendefault/AnimationData/AnimationSpriteDatab");
		if (obj == null) return bspDict;
		
		// Record layout, matching WriteByteSpritesMetadata: an int32 count, then per record a
		// length-prefixed name, an int32 bone type and seven floats (position x and y, pivot x and
		// y, rotation, particle position x and y). Each record ends with the first particle system
		// name and one-shot flag, then the second name and flag. Unlike the text reader, every
		// field is required, and a short file throws EndOfStreamException.
		using(MemoryStream ms = new MemoryStream(obj.bytes))
		using(BinaryReader br = new BinaryReader(ms))
		{
			int sz = br.ReadInt32();
			for (int i = 0; i < sz; i++)
			{
				SpriteMetadata meta = new SpriteMetadata();
				meta.TextureName = br.ReadString();
				meta.boneType = (EBoneType)br.ReadInt32();
				
				Vector2 position = new Vector2(0, 0);
				Vector2 pivot = new Vector2(0, 0);
				float rotation = 0;

				
				string particleSystem1 = string.Empty;
				bool oneShot1 = false;
				string particleSystem2 = string.Empty;
				bool oneShot2 = false;
				Vector2 particleSystemPos = new Vector2();
				
				position.x = br.ReadSingle();
				position.y = br.ReadSingle();
				pivot.x = br.ReadSingle();
				pivot.y = br.ReadSingle();
				rotation = br.ReadSingle();
				particleSystemPos.x = br.ReadSingle();
				particleSystemPos.y = br.ReadSingle();
				particleSystem1 = br.ReadString();
				oneShot1 = br.ReadBoolean();
				particleSystem2 = br.ReadString();
				oneShot2 = br.ReadBoolean();
				
				meta.Pivot = pivot;
				meta.Position = position;
				meta.Rotation = rotation;
				meta.particlePosition = particleSystemPos;
				meta.particleSystem1 = particleSystem1;
				meta.oneShot1 = oneShot1;
				meta.particleSystem2 = particleSystem2;
				meta.oneShot2 = oneShot2;
				
				
				// Duplicate names and head variants are handled exactly as in
				// ReadSpritesMetadataInDict.
				if (!bspDict.ContainsKey(meta.TextureName))
				{
					bspDict.Add(meta.TextureName, meta);
					//create _angry, _dead, _glad, _hurt
					if (meta.boneType == EBoneType.Head)
					{
						string head_type_name = meta.TextureName.ToLower().Replace("head", "head_angry");
						if (!bspDict.ContainsKey(head_type_name))
						{
							SpriteMetadata sm = new SpriteMetadata(meta);
							sm.boneType = EBoneType.Head_angry;
							sm.TextureName = head_type_name;
							bspDict.Add(sm.TextureName, sm);					
						}
						
						head_type_name = meta.TextureName.ToLower().Replace("head", "head_dead");
						if (!bspDict.ContainsKey(head_type_name))
						{
							SpriteMetadata sm = new SpriteMetadata(meta);
							sm.boneType = EBoneType.Head_dead;
							sm.TextureName = head_type_name;
							bspDict.Add(sm.TextureName, sm);					
						}
						
						head_type_name = meta.TextureName.ToLower().Replace("head", "head_glad");
						if (!bspDict.ContainsKey(head_type_name))
						{
							SpriteMetadata sm = new SpriteMetadata(meta);
							sm.boneType = EBoneType.Head_glad;
							sm.TextureName = head_type_name;
							bspDict.Add(sm.TextureName, sm);					
						}
						
						head_type_name = meta.TextureName.ToLower().Replace("head", "head_hurt");
						if (!bspDict.ContainsKey(head_type_name))
						{
							SpriteMetadata sm = new SpriteMetadata(meta);
							sm.boneType = EBoneType.Head_hurt;
							sm.TextureName = head_type_name;
							bspDict.Add(sm.TextureName, sm);					
						}										
					}
				}
				else
				{
					bspDict[meta.TextureName] = meta;
				}
			}
		}
		return bspDict;
	}
	
	/// <summary>
	/// List form of the text reader: every row is kept in file order, duplicates included, and no
	/// head variants are generated.
	/// </summary>
	public static List<SpriteMetadata> ReadSpritesMetadata() {
		List<SpriteMetadata> result = new List<SpriteMetadata>();
		TextAsset file = (TextAsset)ResourceHandler.Load("AnimationSpriteData");
		if (file == null) return result;
		
		string[] rows = file.text.Split("\r\n".ToCharArray());
		foreach(string row in rows)
		{
			if (row.Trim() == string.Empty)
				continue;
			string[] cols = row.Split(';');
			SpriteMetadata meta = new SpriteMetadata();
			meta.TextureName = cols[0].ToString();
			meta.boneType = (EBoneType)int.Parse(cols[1].ToString());
			Vector2 position = new Vector2(0, 0);
			Vector2 pivot = new Vector2(0, 0);
			float rotation = 0;
			Vector2 particleSystemPos = new Vector2();
			string particleSystem1 = string.Empty;
			bool oneShot1 = false;
			string particleSystem2 = string.Empty;
			bool oneShot2 = false;
			float value;
			if (float.TryParse(cols[2].ToString(), out value))
				position.x = value;
			if (float.TryParse(cols[3].ToString(), out value))
				position.y = value;
			if (float.TryParse(cols[4].ToString(), out value))
				pivot.x = value;
			if (float.TryParse(cols[5].ToString(), out value))
				pivot.y = value;
			if (cols.Length>6 && float.TryParse(cols[6].ToString(), out value))
				rotation = value;
			
			if (cols.Length>7 && float.TryParse(cols[7].ToString(), out value))
				particleSystemPos.x = value;
			
			if (cols.Length>8 && float.TryParse(cols[8].ToString(), out value))
				particleSystemPos.y = value;
			
			if (cols.Length>9)
				particleSystem1 = cols[9].ToString();
			if (cols.Length>10)
				oneShot1 = cols[10] == "1";
			if (cols.Length>11)
				particleSystem2 = cols[11].ToString();
			if (cols.Length>12)
				oneShot2 = cols[12] == "1";
			
			meta.Pivot = pivot;
			meta.Position = position;
			meta.Rotation = rotation;
			meta.particlePosition = particleSystemPos;
			meta.particleSystem1 = particleSystem1;
			meta.oneShot1 = oneShot1;
			meta.particleSystem2 = particleSystem2;
			meta.oneShot2 = oneShot2;
			result.Add(meta);
			
		}
		return result;
	}
	

	
	/// <summary>
	/// Reads the same text format straight from the file WriteSpritesMetadata writes under
	/// Application.dataPath, bypassing the resource system. A missing file gives an empty list.
	/// </summary>
	public static List<SpriteMetadata> ReadSpritesMetadataEditor()
	{
		List<SpriteMetadata> result = new List<SpriteMetadata>();
		string filePath = Application.dataPath + "/Editor/Animation2D_Data/AnimationSpriteData.txt";
		if (!File.Exists(filePath)) return result;
		
		string[] rows = File.ReadAllText(filePath).Split("\r\n".ToCharArray());
		foreach(string row in rows)
		{
			if (row.Trim() == string.Empty)
				continue;
			string[] cols = row.Split(';');
			SpriteMetadata meta = new SpriteMetadata();
			meta.TextureName = cols[0].ToString();
			meta.boneType = (EBoneType)int.Parse(cols[1].ToString());
			Vector2 position = new Vector2(0, 0);
			Vector2 pivot = new Vector2(0, 0);
			float rotation = 0;
			Vector2 particleSystemPos = new Vector2();
			string particleSystem1 = string.Empty;
			bool oneShot1 = false;
			string particleSystem2 = string.Empty;
			bool oneShot2 = false;
			float value;
			if (float.TryParse(cols[2].ToString(), out value))
				position.x = value;
			if (float.TryParse(cols[3].ToString(), out value))
				position.y = value;
			if (float.TryParse(cols[4].ToString(), out value))
				pivot.x = value;
			if (float.TryParse(cols[5].ToString(), out value))
				pivot.y = value;
			if (cols.Length>6 && float.TryParse(cols[6].ToString(), out value))
				rotation = value;
			
			if (cols.Length>7 && float.TryParse(cols[7].ToString(), out value))
				particleSystemPos.x = value;
			
			if (cols.Length>8 && float.TryParse(cols[8].ToString(), out value))
				particleSystemPos.y = value;
			
			if (cols.Length>9)
				particleSystem1 = cols[9].ToString();
			if (cols.Length>10)
				oneShot1 = cols[10] == "1";
			if (cols.Length>11)
				particleSystem2 = cols[11].ToString();
			if (cols.Length>12)
				oneShot2 = cols[12] == "1";
			
			meta.Pivot = pivot;
			meta.Position = position;
			meta.Rotation = rotation;
			meta.particlePosition = particleSystemPos;
			meta.particleSystem1 = particleSystem1;
			meta.oneShot1 = oneShot1;
			meta.particleSystem2 = particleSystem2;
			meta.oneShot2 = oneShot2;
			result.Add(meta);
			
		}
		return result;
	}	

	
	/// <summary>
	/// Uncached list form of the binary reader: records come back in file order with duplicates
	/// kept and no head variants, and the shared dictionary is not touched.
	/// </summary>
	public static List<SpriteMetadata> ReadByteSpritesMetadataEditor()
	{
		List<SpriteMetadata> result = new List<SpriteMetadata>();
		TextAsset file = (TextAsset) Resources.Load("screendefault/AnimationData/AnimationSpriteDatab");
		if (file == null) return result;

		MemoryStream ms = new MemoryStream(file.bytes);
		BinaryReader br = new BinaryReader(ms);
		int sz = br.ReadInt32();
		for (int i = 0; i < sz; i++)
		{
			SpriteMetadata meta = new SpriteMetadata();
			meta.TextureName = br.ReadString();
			meta.boneType = (EBoneType)br.ReadInt32();
			
			Vector2 position = new Vector2(0, 0);
			Vector2 pivot = new Vector2(0, 0);
			float rotation = 0;
			string particleSystem1 = string.Empty;
			bool oneShot1 = false;
			string particleSystem2 = string.Empty;
			bool oneShot2 = false;
			Vector2 particleSystemPos = new Vector2();
			
			position.x = br.ReadSingle();
			position.y = br.ReadSingle();
			pivot.x = br.ReadSingle();
			pivot.y = br.ReadSingle();
			rotation = br.ReadSingle();
			particleSystemPos.x = br.ReadSingle();
			particleSystemPos.y = br.ReadSingle();
			particleSystem1 = br.ReadString();
			oneShot1 = br.ReadBoolean();
			particleSystem2 = br.ReadString();
			oneShot2 = br.ReadBoolean();
			
			meta.Pivot = pivot;
			meta.Position = position;
			meta.Rotation = rotation;
			meta.particlePosition = particleSystemPos;
			meta.particleSystem1 = particleSystem1;
			meta.oneShot1 = oneShot1;
			meta.particleSystem2 = particleSystem2;
			meta.oneShot2 = oneShot2;
			
			result.Add(meta);
		}
		br.Close();	
		ms.Close();
		
		return result;
	}
	
	/// <summary>
	/// Writes the metadata list twice: first the binary form through WriteByteSpritesMetadata at
	/// path plus "b.bytes", then the text form. The path argument only steers the binary file. The
	/// text file always goes to Editor/Animation2D_Data/AnimationSpriteData.txt under
	/// Application.dataPath, which is the file ReadSpritesMetadataEditor reads.
	/// </summary>
	public static void WriteSpritesMetadata(string path, List<SpriteMetadata> spritelist)
	{	
		if (World.UseDebugLog) Debug.LogError("AAAAAAAAAAAAAAAAAAAAaa   commented for web client!!!!!!!!!!!!!!!!!!!!!!!! ");
			
		string result = string.Empty;	
		WriteByteSpritesMetadata(path, spritelist);
		
		foreach(SpriteMetadata meta in spritelist)
		{
			result += meta.TextureName + ";";
			result += ((int)meta.boneType).ToString()+";";
			// Position is written only for texture names containing "boss" (case-sensitive). Every
			// other entry is saved with a zero position, so reading it back does not restore the
			// position.
			if (!meta.TextureName.Contains("boss"))
			{
				result += "0;";
				result += "0;";
			}
			else
			{
				result += meta.Position.x.ToString() +";";
				result += meta.Position.y.ToString() +";";
			}

			result += meta.Pivot.x.ToString() +";";
			result += meta.Pivot.y.ToString() +";";
			result += meta.Rotation.ToString() +";";
			
			result += meta.particlePosition.x.ToString() +";";
			result += meta.particlePosition.y.ToString() +";";
			result += meta.particleSystem1.ToString() +";";
			result += (meta.oneShot1 ? "1" : "0") +";";
			result += meta.particleSystem2.ToString() +";";
			result += (meta.oneShot2 ? "1" : "0") +";";
			
			// Each row ends with a trailing ";", so the readers see one extra empty column after
			// the second one-shot flag, which they ignore.
			result += "\n";
		}
		path = Application.dataPath+"/Editor/Animation2D_Data/AnimationSpriteData";
		if (File.Exists(path+".txt")) 
			File.Delete(path+".txt");
		File.WriteAllText(path+".txt", result);
	}
	
	
	
	/// <summary>
	/// Binary writer for the layout the binary readers expect, with the same "boss" rule for
	/// position. The "b.bytes" suffix pairs with the AnimationSpriteDatab resource name those
	/// readers load.
	/// </summary>
	public static void WriteByteSpritesMetadata(string path, List<SpriteMetadata> spritelist)
	{
		if (File.Exists(path+"b.bytes")) 
			File.Delete(path+"b.bytes");
		
		FileStream fs = new FileStream(path+"b.bytes", FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fs);
		// The count is the list size, so every element must be written below for readers to stay
		// aligned. A null name or particle system string throws in BinaryWriter.Write.
		bw.Write(spritelist.Count);
		
		foreach(SpriteMetadata meta in spritelist)
		{
			bw.Write(meta.TextureName);
			bw.Write((int)meta.boneType);
			if (!meta.TextureName.Contains("boss"))
			{
				bw.Write(0f);
				bw.Write(0f);
			}
			else
			{
				bw.Write(meta.Position.x);
				bw.Write(meta.Position.y);
			}
			bw.Write(meta.Pivot.x);
			bw.Write(meta.Pivot.y);
			bw.Write(meta.Rotation);
			bw.Write(meta.particlePosition.x);
			bw.Write(meta.particlePosition.y);
			bw.Write(meta.particleSystem1);
			bw.Write(meta.oneShot1);
			bw.Write(meta.particleSystem2);
			bw.Write(meta.oneShot2);

		}
		bw.Flush();
		bw.Close();
		fs.Close();
	}

	/// <summary>
	/// Writes a clip to path/&lt;clip name&gt;.bytes as an int32 sprite count, each sprite's own
	/// serialized block, then the clip body; LoadClipFromFile reads them back in the same order.
	/// After the sprites are written, ResourceHandler.SpriteCash is refilled with exactly this
	/// clip's sprites, in the order they were written, before the clip body is saved.
	/// </summary>
	public static void SaveClipToFile( SpriteAnimationClip clip, string path)
	{
		if (File.Exists(path + "/" + clip.name + ".bytes"))
			File.Delete(path + "/" + clip.name + ".bytes");
		
		// Starts from an empty cache; it is filled below only after all sprites are written.
		ResourceHandler.SpriteCash= new Dictionary<string, Sprite>();
		List<Sprite> sprList = clip.GetSpriteList();

		FileStream fs = new FileStream(path + "/" + clip.name + ".bytes", FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fs);

		bw.Write((int)sprList.Count);

		foreach(Sprite spr in sprList)
			spr.SaveToFile(bw);
		
		// Add throws if two sprites in the list share a spriteName.
		foreach(Sprite spr in sprList)
			ResourceHandler.SpriteCash.Add(spr.spriteName, spr);
		
		clip.SaveToFile(bw);

		bw.Flush();
		bw.Close();
		fs.Close();
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!! SAVE !!!!!!!!!!!!!!!!!!!!!!!!");
	}

	/// <summary>
	/// Returns the name's position while enumerating the shared sprite cache, counting from 0. A
	/// name not in the cache also yields 0.
	/// </summary>
	public static int GetSpriteIndex( string sprName )
	{
		int result = 0;
		
		foreach(KeyValuePair<string, Sprite> spr in ResourceHandler.SpriteCash)
		{
			if (spr.Key == sprName)
				return result;
			result++;
		}
		return 0;
	}

/// <summary>
/// Loads one clip per name in list order; a name with no resource leaves a null entry at its index.
/// </summary>
public static SpriteAnimationClip[] LoadListClips( List<string> lst )
{
	SpriteAnimationClip[] clips = new SpriteAnimationClip[lst.Count];
	
	for(int i = 0; i < lst.Count; i++)
	{
		clips[i] = SpriteAnimationUtility.LoadClipFromFile((string) lst[i]);
	}
	return clips;
}

	public static SpriteAnimationClip LoadClipFromFile( string clipName )
	{
		return LoadClipFromFile(clipName, true);
	}

	/// <summary>
	/// Builds a clip from the binary resource under screendefault/AnimationData/Clips. Sprites are
	/// read in sequence, and each is initialised and added to the clip's SpriteCache unless a
	/// sprite of that name is already there, in which case the first one is kept. The clip body
	/// follows, after which curves are calculated and event times scaled. Returns null when the
	/// resource is missing.
	/// </summary>
	public static SpriteAnimationClip LoadClipFromFile( string clipName, bool whitTextures)
	{
		SpriteAnimationClip clip = ScriptableObject.CreateInstance<SpriteAnimationClip>();

		TextAsset file = (TextAsset)Resources.Load("screendefault/AnimationData/Clips/" + clipName);
		if (file != null)
		{
			MemoryStream ms = new MemoryStream(file.bytes);
			ms.Position = 0;
			BinaryReader br = new BinaryReader(ms);
			// wc is handed to every sprite load and carries the sprite count and the clip; its
			// evnt is OnCounter, which marks that clip loaded.
			WrapCounter wc = new WrapCounter();
			wc.evnt = OnCounter;
			wc.Tag = clip;
			int sprListCounter = br.ReadInt32();
			wc.counter = sprListCounter; 
			for (int i = 0; i < sprListCounter; i++)
			{
				Sprite spr = ScriptableObject.CreateInstance<Sprite>();
				spr.LoadFromFile(br, whitTextures, wc);
				spr.Init();
				if (!clip.SpriteCache.ContainsKey(spr.spriteName))
				    clip.SpriteCache.Add(spr.spriteName, spr);
			}
			// The clip body must be read after all sprites, since it follows them in the stream.
			clip.LoadFromFile(br);
			clip.CalcCurve();	 
			clip.ScaleEventTimes();
			br.Close();
			ms.Close();
			ms.Dispose();
			ms = null;
			br = null;
		}
			else
			{
				if (World.UseDebugLog) Debug.LogWarning("NULL CLIP !!!!!!!!!!!!!! ");
				return null;
			}
		// Set here as well, so the clip counts as loaded on return whether or not OnCounter has
		// run.
		clip.isLoaded = true;

		return clip;
		
	}

/// <summary>
/// Marks the clip held in the counter's Tag as loaded; a sender of another type throws at the cast.
/// </summary>
static void OnCounter( object sender, System.EventArgs e )
{
	WrapCounter wc = (WrapCounter)sender;
	if (wc!=null && wc.Tag!=null)
	{
		var clip = (SpriteAnimationClip)wc.Tag;
		clip.isLoaded = true;
	}
}
	
	/// <summary>
	/// Writes a value whose runtime type is exactly one of the listed types. Compound types become
	/// their float components in order (Color r,g,b,a; Rect x,y,width,height), and a Texture2D
	/// becomes its name. Any other type writes nothing, and a null obj throws at GetType().
	/// </summary>
	public static void WriteValue( object obj, BinaryWriter bw )
	{
		if (obj.GetType() == typeof(string))
			bw.Write((string) obj);
		else if (obj.GetType() == typeof(int))
			bw.Write((int) obj);
		else if (obj.GetType() == typeof(float))
			bw.Write((float) obj);
		else if (obj.GetType() == typeof(bool))
			bw.Write((bool) obj);
		else if (obj.GetType() == typeof(Color))
		{
			Color _value = (Color) obj;
			bw.Write(_value.r);
			bw.Write(_value.g);
			bw.Write(_value.b);
			bw.Write(_value.a);
		}
		else if (obj.GetType() == typeof(Vector2))
		{
			Vector2 _value = (Vector2) obj;
			bw.Write(_value.x);
			bw.Write(_value.y);
		}
		else if (obj.GetType() == typeof(Vector3))
		{
			Vector3 _value = (Vector3) obj;
			bw.Write(_value.x);
			bw.Write(_value.y);
			bw.Write(_value.z);
		}
		else if (obj.GetType() == typeof(Rect))
		{
			Rect _value = (Rect) obj;
			bw.Write(_value.x);
			bw.Write(_value.y);
			bw.Write(_value.width);
			bw.Write(_value.height);
		}
		else if (obj.GetType() == typeof(Texture2D))
		{
			Texture2D _value = (Texture2D) obj;
			if (_value == null)
				bw.Write(string.Empty);
			else
				bw.Write(_value.name);
		}
	}

	
	/// <summary>
	/// Reads back what WriteValue wrote for the given type. There is no Texture2D case, so a
	/// texture must be read as its string name. Any unlisted type returns null without consuming
	/// bytes.
	/// </summary>
	public static object ReadValue( Type obj, BinaryReader br )
	{
		if (obj == typeof(string))
		{
			return br.ReadString();
		}
		if (obj == typeof(int))
		{
			return br.ReadInt32();
		}
		if (obj == typeof(float))
		{
			return br.ReadSingle();
		}
		if (obj == typeof(bool))
		{
			return br.ReadBoolean();
		}
		if (obj == typeof(Color))
		{
			UnityEngine.Color _value = new Color();
			_value.r = br.ReadSingle();
			_value.g = br.ReadSingle();
			_value.b = br.ReadSingle();
			_value.a = br.ReadSingle();
			return _value;
		}
		if (obj == typeof(Vector2))
		{
			UnityEngine.Vector2 _value = new Vector2();
			_value.x = br.ReadSingle();
			_value.y = br.ReadSingle();
			return _value;
		}
		if (obj == typeof(Vector3))
		{
			UnityEngine.Vector3 _value = new Vector3();
			_value.x = br.ReadSingle();
			_value.y = br.ReadSingle();
			_value.z = br.ReadSingle();
			return _value;
		}
		if (obj == typeof(Rect))
		{
			UnityEngine.Rect _value = new Rect();
			_value.x = br.ReadSingle();
			_value.y = br.ReadSingle();
			_value.width = br.ReadSingle();
			_value.height = br.ReadSingle();
			return _value;
		}
		return null;
	}
	
	// The screens call the sprite cache's reset under these names when they have deleted their animations.
	internal static void Clear() { ResetSpriteState(); }
	internal static void ClearAtlasHash() { ResetSpriteState(); }
	internal static void ClearCache() { ResetSpriteState(); }
	internal static void ClearDontDestroyOnLoad() { ResetSpriteState(); }
	internal static void ClearSpriteAnimationCache() { ResetSpriteState(); }
	internal static void DeleteAllClips() { ResetSpriteState(); }
	internal static void DeleteAnimation() { ResetSpriteState(); }
	internal static void DeleteCacheObjects() { ResetSpriteState(); }
	internal static void FreeStrip() { ResetSpriteState(); }
	internal static void Reset() { ResetSpriteState(); }
	internal static void ResetCache() { ResetSpriteState(); }
	internal static void ResetSprites() { ResetSpriteState(); }
	internal static void Unload() { ResetSpriteState(); }
	internal static void UnloadAllAssets() { ResetSpriteState(); }
	internal static void UnloadAllSpriteAnimationClips() { ResetSpriteState(); }
	internal static void UnloadUnusedAtlases() { ResetSpriteState(); }
	internal static void UnloadUnusedClips() { ResetSpriteState(); }

	/// <summary>
	/// Every alias above ends here, clearing ResourceHandler's sprite cache through
	/// ClearSpriteCashWithImages.
	/// </summary>
	internal static void ResetSpriteState()
	{
		NoOperation();
		ResourceHandler.ClearSpriteCashWithImages();
	}

	/// <summary>
	/// Destroys every active object tagged "Particle". Unity finds only active objects by tag and
	/// carries out Destroy at the end of the frame, so the objects remain until then.
	/// </summary>
	internal static void DestroyParticleObjects()
	{
		GameObject[] destroyObjects = GameObject.FindGameObjectsWithTag("Particle");
		foreach(GameObject go in destroyObjects)
		{
			GameObject.Destroy(go);
		}
	}
	
	internal static void NoOperation()
	{
	}
	
	/// <summary>
	///  Appends the added clip's events and key frames after the end of the target clip.
	/// </summary>
	/// <param name="target">Target clip.</param>
	/// <param name="addedClip">Added clip.</param>
	/// <param name="createSegment">If set to <c>true</c> a segment for the added clip is recorded in the target.</param>
	public static void SplitClips(SpriteAnimationClip target, SpriteAnimationClip addedClip, bool createSegment)
	{
		// The target's length in frames, truncated, plus a three-frame gap: a 2 s target at 30 fps
		// gives 60, so appended frames start at 63.
		int FrameLength = (int)(target.length * target.frameRate);

		FrameLength += 3;

		// The segment spans the added clip in target frames: starting at 63, a 1.5 s added clip at
		// 30 fps ends at 63 + 45 + 1 = 109.
		if (createSegment)
		{
			if (target.animationSegments == null)
				target.animationSegments = new List<SpriteAnimationSegment>();
			SpriteAnimationSegment seg = new SpriteAnimationSegment();

			seg.name = addedClip.name;
			seg.startKeyFrame = FrameLength;
			seg.endKeyFrame = FrameLength + (int)(addedClip.length * addedClip.frameRate) + 1;

			target.animationSegments.Add(seg);
		}
		
		if (World.UseDebugLog) Debug.LogWarning("FrameLength = " + FrameLength);

		// Events are appended one at a time, growing the array by one each time, and each appended
		// event's frameIndex is shifted by the same offset.
		if (addedClip.events != null && addedClip.events.Length > 0)
		{
			if (target.events == null)
				target.events = new SpriteAnimationEvent[0];
			foreach(SpriteAnimationEvent item in addedClip.events)
			{
				Array.Resize(ref target.events, target.events.Length + 1);
				target.events.SetValue(item, target.events.Length - 1);
				target.events[target.events.Length - 1].frameIndex += FrameLength;
			}
		}
		// Only the root's descendants are merged, not the root's own key frames.
		FillComponentByChilds(target.root, addedClip, FrameLength);
	}

	/// <summary>
	/// For every descendant of comp, finds the added clip's component with the same name and
	/// appends full clones of its key frames with frameIndex shifted by delta, so the added clip's
	/// own frames stay unchanged. Children without a same-named component, or whose match has no
	/// frames, keep their frames, but their own children are still visited. The target tree's shape
	/// decides what is merged.
	/// </summary>
	public static void FillComponentByChilds(SpriteAnimationComponent comp, SpriteAnimationClip addedClip, int delta)
	{
		for(int i = 0; i < comp.childs.Length; i++)
		{
			SpriteAnimationComponent newcomp = addedClip.FindComponentByName(comp.childs[i].name);
			if (newcomp != null && newcomp.keyFrames.Length > 0)
			{
				if (comp.childs[i].keyFrames == null)
					comp.childs[i].keyFrames = new SpriteAnimationKeyFrame[0];
				foreach(SpriteAnimationKeyFrame item in newcomp.keyFrames)
				{
					Array.Resize(ref comp.childs[i].keyFrames, comp.childs[i].keyFrames.Length + 1);
					SpriteAnimationKeyFrame fr = new SpriteAnimationKeyFrame();
					fr.FullClone(item);
					comp.childs[i].keyFrames.SetValue(fr, comp.childs[i].keyFrames.Length - 1);
					comp.childs[i].keyFrames[comp.childs[i].keyFrames.Length - 1].frameIndex += delta;
				}
			}
			if (comp.childs[i].childs != null && comp.childs[i].childs.Length > 0)
				FillComponentByChilds(comp.childs[i], addedClip, delta);
		}
	}
}
