/*
 * Defines a sprite animation clip asset: a tree of SpriteAnimationComponent nodes holding
 * keyframes, plus events, named segments, an atlas and cached sounds. LoadFromFile reads the
 * binary layout that SaveToFile writes, in the same order, then calls OnEnable to link parents and
 * derive length, Curve and event times. The atlas loads through ResourceHandler into
 * OnAtlasIsLoaded, which can retry, then ApplayAtlas binds atlas texture regions to every sprite
 * and raises Loaded. Delete and ResetTextures release what these load, and SetAtlas calls Delete
 * when it switches to a different atlas.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using GUIJalrizo;
using System.Linq;

/// <summary>
/// Sprite animation clip.
/// </summary>
public partial class SpriteAnimationClip : ScriptableObject
{
    /// <summary>
    /// Clip length in seconds, derived as the longest keyframe count in the component tree divided
    /// by frameRate.
    /// </summary>
    [SerializeField]
    private float _length;
    /// <summary>
    /// Starts as an empty array, so loops over events need no null check after construction.
    /// </summary>
    public SpriteAnimationEvent[] events = new SpriteAnimationEvent[0];
    public int frameRate = 20;
    /// <summary>
    /// Canvas size of the clip and the centre's offset in it.
    /// </summary>
    public Vector2 size;
    public Vector2 editorCenterOffset;

    /// <summary>
    /// Built in OnEnable from length and frameRate.
    /// </summary>
    internal AnimationLinearCurve Curve;

    public SpriteAnimationComponent root = new SpriteAnimationComponent("root");

    public WrapMode wrapMode = WrapMode.Once;
    public bool isHero = false;
    public bool invert = false;

    public ElementBase.ClickEventDelegate ClickDelegate;
    public AnimationClickEvent _clickEvent;

    public bool isLoaded;

    public List<SpriteAnimationSegment> animationSegments = null;

    public UIBaseAtlas atlas = null;
    public string atlasName = null;

    public bool isBlankClip = false;

    public SpriteAnimationScenario scenario;

    /// <summary>
    /// Both caches are emptied by Delete; AudioCache is filled by OnLoadAudioClip, keyed by the
    /// requested clip name.
    /// </summary>
    public Dictionary<string, Sprite> SpriteCache = new Dictionary<string, Sprite>();
    public Dictionary<string, AudioClip> AudioCache = new Dictionary<string, AudioClip>();
    public EventHandler Loaded;

    public bool SoundEnable = true;
    public Transform eventReciever;
    /// <summary>
    /// Counts atlas reloads for the current atlas; SetAtlas resets it to zero and OnAtlasIsLoaded
    /// increments it on each retry.
    /// </summary>
    private int _atlasAssignInc;

    public SpriteAnimationClip()
    {
        // A new clip defaults to an 800 by 480 canvas with no centre offset.
        size = new Vector2(800, 480);
        editorCenterOffset = Vector2.zero;
    }
    /// <summary>
    /// Points every sprite used by the clip at its region of the loaded atlas and calls Init on it,
    /// then raises Loaded with null sender and arguments. Does nothing while atlas is null.
    /// </summary>
    public void ApplayAtlas()
    {
        if (atlas != null)
        {
            #region Backup sprites metadata
            Dictionary<string,SpriteMetadata> backup = null;
            SpriteAnimationComponent[] comps = null;
            List<SpriteAnimationKeyFrame> keyframes = null;
            // For blank clips, sprite rotation and pivot metadata is read first, keyed by sprite
            // name, so it can be applied after the sprite is rebound.
            if (isBlankClip)
            {
                backup = SpriteAnimationUtility.ReadByteSpritesMetadataInDict();
                comps = root.childs;
                keyframes = new List<SpriteAnimationKeyFrame>();
                SpriteAnimationUtility.GetKeyFrameList(comps, keyframes);
            }
            #endregion
            List<Sprite> usedSprites = GetSpriteList();
            foreach (Sprite sprite in usedSprites)
            {
                string name = sprite.spriteName;

                if (string.IsNullOrEmpty(name))
                    continue;

                // In a blank clip, the lookup name comes from the bone type, not the sprite's own
                // name. The comparisons rely on the declaration order of EBoneType. With an atlas
                // named "atlas_knight", a centerwheel sprite is looked up as "knight_centerwheel".
                if (isBlankClip)
                {
                    if (sprite.BoneType <= EBoneType.centerwheel)
                    {
                        string atlasBaseName = atlas.name.Replace("atlas_", string.Empty);
                        name = atlasBaseName + "_" + sprite.BoneType.ToString().ToLower();
                    }
                    else
                    {
                        // Bone types past centerwheel are not looked up in the atlas. Those past
                        // trigger that have no image get an empty rect before Init.
                        if (sprite.BoneType > EBoneType.trigger && sprite.image == null)
                        {
                            sprite.imageRect = new Rect();
                        }
                        sprite.Init();
                        continue;
                    }
                }
                UIBaseAtlas.Sprite spr = atlas.GetSprite(name);
                if (spr != null)
                {
                    sprite.image = (Texture2D)atlas.texture;

                    sprite.imageRect = spr.inner;
                    #region Restore sprites metadata
                    if (isBlankClip)
                    {
                        // Metadata is keyed by the rewritten atlas name, so it is only restored
                        // when that name appears in the backup.
                        if (backup.ContainsKey(name))
                        {
                            SpriteMetadata md = backup[name];
                            sprite.rotation = md.Rotation;
                            sprite.pivot = md.Pivot;
                        }
                    }
                    #endregion
                    sprite.Init();
                }
                else
                {
                    if (World.UseDebugLog){
                        Debug.Log("--------------------2222 = " + name);
                    }
                }
            }
            if (Loaded != null)
                Loaded(null, null);
        }
    }
    /// <summary>
    /// Writes, in this exact order: blank flag, length, event count and events, segment count and
    /// each segment's name, start and end, frame rate, clip name, atlas name (empty when there is
    /// no atlas), the root tree, canvas width and height, wrap mode name, and a trailing zero int.
    /// LoadFromFile must read the same sequence.
    /// </summary>
    public void SaveToFile(BinaryWriter bw)
    {
        bw.Write(this.isBlankClip);
        bw.Write(this._length);
        if (this.events == null)
        {
            // A null events array is written as count zero, so it loads back as an empty array.
            bw.Write(0);
        }
        else
        {
            bw.Write(this.events.Length);
            foreach (SpriteAnimationEvent item in this.events)
            {
                item.SaveToFile(bw);
            }
        }

        if (animationSegments == null)
        {
            bw.Write(0);
        }
        else
        {
            bw.Write(animationSegments.Count);
            foreach (SpriteAnimationSegment item in animationSegments)
            {
                bw.Write(item.name);
                bw.Write(item.startKeyFrame);
                bw.Write(item.endKeyFrame);
            }
        }
        bw.Write(frameRate);
        bw.Write(name);
        if (atlas == null)
        {
            bw.Write(string.Empty);
        }
        else
        {
            bw.Write(atlas.name);
        }
        this.root.SaveToFile(bw);
        bw.Write(size.x);
        bw.Write(size.y);
        bw.Write(wrapMode.ToString());
        bw.Write(0);
    }
    /// <summary>
    /// Unloads and clears the image of every sprite whose bone type is swfsprite or later in the
    /// enum, except shadow and starhit, re-initialises each one, then releases the atlas and caches
    /// through Delete.
    /// </summary>
    public void ResetTextures()
    {
        List<Sprite> sprites = GetSpriteList();
        foreach (Sprite sprite in sprites)
        {
            if ((sprite.BoneType == EBoneType.shadow) || (sprite.BoneType == EBoneType.starhit)) 
                continue;
            if (sprite.BoneType < EBoneType.swfsprite) 
                continue;
            // Resources.UnloadAsset is only called for images that have a non-empty name.
            if (sprite.image != null && !string.IsNullOrEmpty(sprite.image.name))
            {
                Resources.UnloadAsset(sprite.image);
            }
            sprite.image = null;
            sprite.Init();
                
        }
        Delete();
    }
    /// <summary>
    /// Exact, case-sensitive match on the segment name; returns null when there are no segments or
    /// none matches.
    /// </summary>
    public SpriteAnimationSegment GetSegment(string sement_name)
    {
        if (this.animationSegments == null)
        {
            return null;
        }
        foreach (SpriteAnimationSegment segement in this.animationSegments)
        {
            if (segement.name == sement_name)
            {
                return segement;
            }
        }

        return null;
    }
    /// <summary>
    /// Reads the layout written by SaveToFile. OnEnable runs before the trailing int is consumed,
    /// then the atlas and sound loads start.
    /// </summary>
    public void LoadFromFile(BinaryReader bw)
    {
        isBlankClip = bw.ReadBoolean();
        this._length = bw.ReadSingle();
        int num = bw.ReadInt32();
        this.events = new SpriteAnimationEvent[num];
        for (int i = 0; i < num; i++)
        {
            SpriteAnimationEvent e = new SpriteAnimationEvent();
            e.LoadFromFile(bw);
            this.events[i] = e;
        }
        int anim_cnt = bw.ReadInt32();
        // With a count of zero, animationSegments keeps whatever it held before.
        if (anim_cnt > 0)
        {
            this.animationSegments = new List<SpriteAnimationSegment>();
            for (int i = 0; i < anim_cnt; i++)
            {
                SpriteAnimationSegment segement = new SpriteAnimationSegment();
                segement.name = bw.ReadString();
                segement.startKeyFrame = bw.ReadInt32();
                segement.endKeyFrame = bw.ReadInt32();
                this.animationSegments.Add(segement);
            }
        }
        this.frameRate = bw.ReadInt32();
        this.name = bw.ReadString();
        this.atlasName = bw.ReadString();
        this.root = new SpriteAnimationComponent("root");
        this.root.LoadFromFile(bw, this);
        // Parents must be linked before OnEnable computes length, because getLength walks the
        // childs arrays of the loaded tree.
        this.ParentAssignAll(this.root.childs, this.root);
        Vector2 v;
        v.x = bw.ReadSingle();
        v.y = bw.ReadSingle();
        this.size = v;
        // The wrap mode name is parsed case-insensitively; an unknown name makes Enum.Parse throw.
        this.wrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), bw.ReadString(), true);

        OnEnable();
        bw.ReadInt32();

        // The atlas is requested only when a name was stored; the result arrives in
        // OnAtlasIsLoaded.
        if (this.atlasName != string.Empty)
        {
            WrapAssignDelegate wd = new WrapAssignDelegate(new AssignDelegate(this.OnAtlasIsLoaded), new Placeholder());
             ResourceHandler.Load(this.atlasName, wd, false);
        }

        #region Load sounds 
        // No sounds are loaded while the effects volume is zero or SFX is off, so PlayFx later
        // finds nothing in AudioCache for those clips.
        if (World.GetFxVolume() == 0 || !World.isEnableSFX) return;
        foreach (SpriteAnimationEvent e in events)
        {
            if (e.stringParameter == "sound" && !AudioCache.ContainsKey(e.functionName))
            {
                string clipName = e.functionName;
                // Events flagged eventWithSex load two clips, with "_m" and "_f" appended to the
                // function name; a "step" event requests "step_m" and "step_f".
                if (e.FxFlag == EFXflag.eventWithSex)
                {
                    #region Male
                    if (!AudioCache.ContainsKey(clipName + "_m"))
                    {
                        WrapAssignDelegate wd = new WrapAssignDelegate(OnLoadAudioClip, clipName + "_m");
                        UnityEngine.Object assign = ResourceHandler.Load(clipName + "_m", wd, false);
                        if (!World.UseResources)
                        {
                            // When World.UseResources is false, the object returned by Load is
                            // passed to the callback here. OnLoadAudioClip ignores keys it already
                            // has, so a second call for the same name adds nothing.
                            OnLoadAudioClip(assign, wd);
                        }
                    }
                    #endregion 
                    #region  Female
                    if (!AudioCache.ContainsKey(clipName + "_f"))
                    {
                        WrapAssignDelegate wd = new WrapAssignDelegate(OnLoadAudioClip, clipName + "_f");
                        UnityEngine.Object assign = ResourceHandler.Load(clipName + "_f", wd, false);
                        if (!World.UseResources)
                        {
                            OnLoadAudioClip(assign, wd);
                        }
                    }
                    #endregion
                }
                else
                {
                    WrapAssignDelegate wd = new WrapAssignDelegate(OnLoadAudioClip, clipName);
                    UnityEngine.Object assign = ResourceHandler.Load(clipName, wd, false);
                    if (!World.UseResources)
                    {
                        OnLoadAudioClip(assign, wd);
                    } 
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Returns early if the same atlas is already loaded. A different, non-empty previous atlas is
    /// released through Delete first. The retry counter then restarts at zero before the new load
    /// is requested.
    /// </summary>
    public void SetAtlas(string _atlasName)
    {
        if (this.atlas != null && this.atlasName == _atlasName) return;
        
        if (!string.IsNullOrEmpty(this.atlasName) && this.atlasName != _atlasName)
        {
            this.Delete();
        }
        this.atlasName = _atlasName;
        _atlasAssignInc = 0;
        WrapAssignDelegate wd = new WrapAssignDelegate(new AssignDelegate(this.OnAtlasIsLoaded), new Placeholder());
        ResourceHandler.Load(this.atlasName, wd, false);
    }
    /// <summary>
    /// Swaps the texture of each sprite whose bone type is a key in textures, first copying
    /// rotation and pivot from stored metadata found under the new texture name.
    /// </summary>
    public void SetTextures(Dictionary<EBoneType, string> textures)
    {
        Dictionary<string, SpriteMetadata> backup = SpriteAnimationUtility.ReadByteSpritesMetadataInDict();
        List<Sprite> usedSprites = GetSpriteList();

        foreach (Sprite sprite in usedSprites)
        {
            if (textures.ContainsKey(sprite.BoneType))
            {
                if (backup.ContainsKey(textures[sprite.BoneType]))
                {
                    SpriteMetadata md = backup[textures[sprite.BoneType]];
                    sprite.rotation = md.Rotation;
                    sprite.pivot = md.Pivot;
                }
                sprite.SetTexture(textures[sprite.BoneType]);
            }
        }
    }
    /// <summary>
    /// Accepts only the first GameObject result while no atlas is set. If its texture or material
    /// is missing, the atlas is dropped and reloaded while the counter is at most 3. That allows
    /// four reloads (counter 0 to 3); on the fifth incomplete result ApplayAtlas runs anyway.
    /// </summary>
    public void OnAtlasIsLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        if (this.atlas == null && assign != null && assign is GameObject)
        {
            this.atlas = (assign as GameObject).GetComponent<UIBaseAtlas>();
            if (atlas.texture == null || atlas.spriteMaterial == null)
            {
                if (_atlasAssignInc <= 3)
                {
                    this.atlas = null;
                    Reload();
                    _atlasAssignInc++;
                    return;

                }
            }
            this.ApplayAtlas();
        }
        wd = null;
    }
    private void Reload()
    {
        if (World.UseDebugLog)
            Debug.LogWarning("### Reload Atlas " + this.atlasName + " inc = "+_atlasAssignInc);
        WrapAssignDelegate wd = new WrapAssignDelegate(new AssignDelegate(this.OnAtlasIsLoaded), new Placeholder());
        ResourceHandler.Load(this.atlasName, wd, false);
    }
    /// <summary>
    /// Clears both caches, releases the atlas and unloads its material and main texture, then
    /// clears atlas and atlasName, so a later SetAtlas with any name loads again.
    /// </summary>
    internal void Delete()
    {
        this.SpriteCache.Clear();
        this.AudioCache.Clear();
        if (this.atlas != null)
        {
            // Texture and material are captured before ReleaseAtlas and Release, so they can still
            // be unloaded afterwards.
            Texture texture = this.atlas.spriteMaterial != null ? this.atlas.spriteMaterial.mainTexture : null;
            Material material = this.atlas.spriteMaterial;
            this.atlas.ReleaseAtlas();
            this.atlas.Release();

            if (texture != null)
                Resources.UnloadAsset(texture);
            if (material != null)
                Resources.UnloadAsset(material); 
        }
        this.atlas = null;
        this.atlasName = string.Empty;
    }
    private void OnLoadAudioClip(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        // The clip name travels in wd.m_Params; the loaded object is cast to AudioClip and stored
        // under that name.
        if (!AudioCache.ContainsKey((string)wd.m_Params))
            AudioCache.Add((string)wd.m_Params, (AudioClip)assign);
    }
    public void PlayFx(string clip_name, EFXflag fxFlag)
    {
        if (World.GetFxVolume() == 0 || !World.isEnableSFX) return;
        // With skipIfPlaing, a scene object named "Audio: " plus the clip name counts as the clip
        // still playing, and nothing is played.
        if (fxFlag == EFXflag.skipIfPlaing && GameObject.Find("Audio: " + clip_name) != null)
        {
            return;
        }
        else
        {
            PlayFx(clip_name);
        }
    }
    public void PlayFx(string clip_name)
    {
        if (World.GetFxVolume() == 0 || !World.isEnableSFX) return;
        // Plays only a non-empty name already in AudioCache, and only while SoundEnable is set.
        if ((clip_name != null) && (clip_name != string.Empty) && AudioCache.ContainsKey(clip_name) && SoundEnable)
        {
            World.PlayShortFx(AudioCache[clip_name]);
        }
    }
    /// <summary>
    /// Depth-first: each component computes its own curve before its children.
    /// </summary>
    private void CalcCurve(SpriteAnimationComponent component)
    {
        component.CalcCurve();
        foreach (SpriteAnimationComponent c in component.childs)
            this.CalcCurve(c);
    }
    public void CalcCurve()
    {
        CalcCurve(root); 
        // Length is recomputed after the curves. With 40 keyframes at 20 fps it becomes 40 * 0.05
        // = 2 seconds.
        this._length = getLength(root) * (1f / frameRate);
    }
    internal void ScaleEventTimes()
    {
        // Converts each event's frame index to seconds; frame 10 at 20 fps gives 0.5 s. A
        // frameRate of zero makes frameTime infinite under float division.
        float frameTime = 1f / frameRate;
        foreach (SpriteAnimationEvent item in this.events)
        {
            item.time = item.frameIndex * frameTime;
        }
    }
    internal SpriteAnimationComponent FindComponentByHash(int id)
    {
        return FindComponentByHash(this.root, id);
    }
    /// <summary>
    /// Pre-order depth-first search that returns the first component whose GetHashCode equals id,
    /// or null.
    /// </summary>
    private SpriteAnimationComponent FindComponentByHash(SpriteAnimationComponent comp, int id)
    {
        if (comp.GetHashCode() == id)
            return comp;
        foreach (SpriteAnimationComponent c in comp.childs)
        {
            SpriteAnimationComponent found = FindComponentByHash(c, id);
            if (found != null)
                return found;
        }
        return null;
    }
    internal SpriteAnimationComponent FindComponentByName(string name)
    {
        return FindComponentByName(this.root, name);
    }
    /// <summary>
    /// Same pre-order search as by hash, comparing names exactly; returns the first match or null.
    /// </summary>
    private SpriteAnimationComponent FindComponentByName(SpriteAnimationComponent comp, string name)
    {
        if (comp.name == name)
            return comp;
        foreach (SpriteAnimationComponent c in comp.childs)
        {
            SpriteAnimationComponent found = FindComponentByName(c, name);
            if (found != null)
                return found;
        }
        return null;
    }
	
	/// <summary>
	/// Returns the largest keyframe count of this component and all its descendants, not their sum.
	/// </summary>
	private int getLength(SpriteAnimationComponent component)
	{
		int num = component.getKeyframesCount();
		foreach (SpriteAnimationComponent c in component.childs)
		{
			int childKeyframesCount = getLength(c);
			if (num < childKeyframesCount)
				num = childKeyframesCount;
		}
		return num;
	}
	
    /// <summary>
    /// Clears root's parent, attaches every component to this clip, derives length, then builds
    /// Curve and event times.
    /// </summary>
    private void OnEnable()
    {
        this.root.set_parent(null);
        this.root.clip = this;
        ParentAssignAll(root.childs, root); 
        this._length = getLength(root) * (1f / this.frameRate);
       
        //calculate clip curve
        float length = this.length;
        float interval = 1f / this.frameRate;
        float frameCount = length / interval;
        frameCount += 1;
        // With length 1 s at 20 fps, interval is 0.05 and frameCount about 21, so the curve runs
        // from (0, 0) to (1.05, floor of frameCount).
        this.Curve = new AnimationLinearCurve(0, 0, length + interval, Mathf.Floor(frameCount));
        ScaleEventTimes();
    }
    /// <summary>
    /// Recursively gives each child its parent and this clip. The parent's full path is set before
    /// its children; each child's path is built after set_parent, and increaseKeyframeCount runs on
    /// the parent once per child.
    /// </summary>
    private void ParentAssignAll(SpriteAnimationComponent[] childs, SpriteAnimationComponent parent)
    {
        parent._fullPath = parent.makeFullPath();
        foreach (SpriteAnimationComponent c in childs)
        {
			parent.increaseKeyframeCount(c);
            c.set_parent(parent);
            c.clip = this;
			c._fullPath = c.makeFullPath();
            ParentAssignAll(c.childs, c);
        }

    }
    /// <summary>
    /// length in seconds
    /// </summary>
    public float length
    {
        get
        {
            return this._length;
        }
    }
    /// <summary>
    ///  Clone a clip. (only data not instance)
    /// </summary>
    public SpriteAnimationClip Clone()
    {
        SpriteAnimationClip instance = ScriptableObject.CreateInstance<SpriteAnimationClip>();
        instance._length = this._length;
        instance.editorCenterOffset = this.editorCenterOffset;
        instance.events = this.events;
        instance.frameRate = this.frameRate;
        instance.hideFlags = this.hideFlags;
        instance.name = this.name;
        instance.Curve = this.Curve;
        instance.root = new SpriteAnimationComponent(this.root);
        instance.size = this.size;
        instance.wrapMode = this.wrapMode;
        return instance;
    }

    public List<Sprite> GetSpriteList()
    {
        List<Sprite> list = new List<Sprite>();
        GetSpriteList(root, list);
        return list;
    }
    /// <summary>
    /// Collects each distinct non-null keyframe sprite in pre-order, this component's keyframes
    /// before its children's.
    /// </summary>
    private void GetSpriteList(SpriteAnimationComponent comp, List<Sprite> list)
    {
        foreach (SpriteAnimationKeyFrame frame in comp.keyFrames)
        {
            if (frame.sprite != null && !list.Contains(frame.sprite))
                list.Add(frame.sprite);
        }
        foreach (SpriteAnimationComponent child in comp.childs)
        {
            GetSpriteList(child, list);
        }
    }
    //calculate transform distance between head and body
    public Vector3 GetHeadPosition()
    {
        Vector2 v = new Vector2();
        gethead(root, ref v);
        return new Vector3(v.x, v.y, 0);
    }
    /// <summary>
    /// For every component named "head" (case-insensitive), adds its first keyframe position, then
    /// each ancestor's first keyframe position up to and including the one named "body". If there
    /// is no such ancestor, the walk continues to root. Head (0,10), neck (0,5), body (0,20) give
    /// (0,35). All heads in the tree add to the same sum.
    /// </summary>
    private void gethead(SpriteAnimationComponent comp, ref Vector2 v)
    {
        if (comp.name.ToLower() == "head")
        {
            SpriteAnimationComponent body = comp;
            if (body.keyFrames.Length > 0)
                v += body.keyFrames[0].position;
            while (body.name.ToLower() != "body")
            {
                body = body.get_parent();
                if (body == null) break;
                if (body.keyFrames.Length > 0)
                    v += body.keyFrames[0].position;
            }
        }
        foreach (SpriteAnimationComponent child in comp.childs)
        {
            gethead(child, ref v);
        }
    }
    /// <summary>
    /// Shifts segment bounds at or after currKeyFrameIndex by delta. Segment 5–10 with 2 frames
    /// inserted at 8 becomes 5–12; a negative delta moves them back.
    /// </summary>
    public void ResizeSegments(int delta, int currKeyFrameIndex)
    {
        if (this.animationSegments == null)
            return;
        if (this.animationSegments.Count == 0)
            return;
        foreach (SpriteAnimationSegment seg in this.animationSegments)
        {
            if (seg.startKeyFrame >= currKeyFrameIndex)
            {
                seg.startKeyFrame += delta;
            }
            if (seg.endKeyFrame >= currKeyFrameIndex)
            {
                seg.endKeyFrame += delta;
            }
        }
    }
    /// <summary>
    /// Same shift for event frame indexes; event times are only updated when ScaleEventTimes runs.
    /// </summary>
    public void ResizeEvents(int delta, int currKeyFrameIndex)
    {
        if (this.events == null)
            return;
        if (this.events.Length == 0)
            return;

        foreach (SpriteAnimationEvent e in this.events)
        {
            if (e.frameIndex >= currKeyFrameIndex)
            {
                e.frameIndex += delta;
            }
        }
    }

    /// <summary>
    /// Trimmed, case-insensitive match, unlike GetSegment. segmentName must not be null.
    /// </summary>
    public bool ContainsSegment(string segmentName)
    {
        if (this.animationSegments == null)
            return false;
        if (this.animationSegments.Count == 0)
            return false;
        foreach (SpriteAnimationSegment segment in this.animationSegments)
        {
            if (segment.name.Trim().ToLower() == segmentName.Trim().ToLower())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only blank clips: each keyframe that GetKeyFrameList collects under the root's children
    /// saves its state, which ReStoreKeyFrames later brings back.
    /// </summary>
    public void StoreKeyFrames()
    {
        if (!isBlankClip) return;
        SpriteAnimationComponent[] comps = null;
        List<SpriteAnimationKeyFrame> keyframes = null;
        if (isBlankClip)
        {
            comps = root.childs;
            keyframes = new List<SpriteAnimationKeyFrame>();
            SpriteAnimationUtility.GetKeyFrameList(comps, keyframes);
        }

        foreach (SpriteAnimationKeyFrame key in keyframes)
            key.Store();
    }
    public void ReStoreKeyFrames()
    {
        if (!isBlankClip) return;
        SpriteAnimationComponent[] comps = null;
        List<SpriteAnimationKeyFrame> keyframes = null;
        if (isBlankClip)
        {
            comps = root.childs;
            keyframes = new List<SpriteAnimationKeyFrame>();
            SpriteAnimationUtility.GetKeyFrameList(comps, keyframes);
        }

        foreach (SpriteAnimationKeyFrame key in keyframes)
            key.Restore();
    }
}
