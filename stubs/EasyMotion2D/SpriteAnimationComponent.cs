// Stand-in for part of the EasyMotion2D sprite-animation library: SpriteAnimationComponent, one node of a
// clip's tree (a bone) with its key frames, its children and the curves built from the key frames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpriteAnimationComponent
{
    public string name;
    public SpriteAnimationKeyFrame[] keyFrames = new SpriteAnimationKeyFrame[0];
    public SpriteAnimationComponent[] childs = new SpriteAnimationComponent[0];

    [NonSerialized]
    public SpriteAnimationClip clip;

    /// <summary>
    /// Names from the root down, joined by '/'.
    /// </summary>
    internal string _fullPath = string.Empty;

    [NonSerialized]
    private SpriteAnimationComponent parent;

    // Frames covered by this component, raised to cover its children (increaseKeyframeCount).
    private int keyframesCount;

    /// <summary>
    /// One curve per SpriteAnimationCurveType, in the enum's order; the time axis is the frame index.
    /// </summary>
    internal SpriteAnimationCurve[] curves = new SpriteAnimationCurve[0];

    public SpriteAnimationComponent(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// Copies the tree below other: key frames (through the key frame's own Clone), curves and children.
    /// </summary>
    public SpriteAnimationComponent(SpriteAnimationComponent other)
    {
        this.name = other.name;
        this.clip = other.clip;
        this._fullPath = other._fullPath;
        this.keyframesCount = other.keyframesCount;
        this.keyFrames = new SpriteAnimationKeyFrame[other.keyFrames.Length];
        for (int i = 0; i < other.keyFrames.Length; i++)
        {
            this.keyFrames[i] = new SpriteAnimationKeyFrame(other.keyFrames[i]);
        }
        this.curves = new SpriteAnimationCurve[other.curves.Length];
        for (int i = 0; i < other.curves.Length; i++)
        {
            this.curves[i] = new SpriteAnimationCurve(other.curves[i]);
            this.curves[i].interpolation = other.curves[i].interpolation;
            this.curves[i].defaultValue = other.curves[i].defaultValue;
            this.curves[i].length = other.curves[i].length;
        }
        this.childs = new SpriteAnimationComponent[other.childs.Length];
        for (int i = 0; i < other.childs.Length; i++)
        {
            this.childs[i] = new SpriteAnimationComponent(other.childs[i]);
            this.childs[i].parent = this;
        }
    }

    public SpriteAnimationComponent get_parent()
    {
        return this.parent;
    }

    public void set_parent(SpriteAnimationComponent value)
    {
        this.parent = value;
    }

    public string makeFullPath()
    {
        if (this.parent == null)
        {
            return this.name;
        }
        return this.parent.makeFullPath() + "/" + this.name;
    }

    /// <summary>
    /// Frames this component spans: its last key frame's index plus one, or more when a child spans more.
    /// </summary>
    public int getKeyframesCount()
    {
        int count = this.keyframesCount;
        foreach (SpriteAnimationKeyFrame kf in this.keyFrames)
        {
            if (kf.frameIndex + 1 > count)
            {
                count = kf.frameIndex + 1;
            }
        }
        return count;
    }

    public void increaseKeyframeCount(SpriteAnimationComponent child)
    {
        int count = child.getKeyframesCount();
        if (count > this.keyframesCount)
        {
            this.keyframesCount = count;
        }
    }

    /// <summary>
    /// Builds one curve per property from the key frames, keyed by frame index. The key frame index curve
    /// steps, the others interpolate linearly.
    /// </summary>
    public void CalcCurve()
    {
        // Ordered by frame index (stable), so key frames given out of order still make a forward curve.
        int[] order = Enumerable.Range(0, this.keyFrames.Length).OrderBy(i => this.keyFrames[i].frameIndex).ToArray();
        int n = order.Length;

        Array types = Enum.GetValues(typeof(SpriteAnimationCurveType));
        this.curves = new SpriteAnimationCurve[types.Length];
        foreach (SpriteAnimationCurveType type in types)
        {
            Keyframe[] keys = new Keyframe[n];
            for (int i = 0; i < n; i++)
            {
                SpriteAnimationKeyFrame kf = this.keyFrames[order[i]];
                keys[i] = new Keyframe(kf.frameIndex, type == SpriteAnimationCurveType.KeyframeIndex ? order[i] : GetValue(kf, type));
            }
            SpriteAnimationCurve curve = new SpriteAnimationCurve();
            curve.name = type.ToString();
            curve.type = type;
            curve.curve = new AnimationCurve(keys);
            curve.interpolation = type != SpriteAnimationCurveType.KeyframeIndex;
            curve.length = n;
            curve.defaultValue = GetDefault(type);
            this.curves[(int)type] = curve;
        }
    }

    private static float GetValue(SpriteAnimationKeyFrame kf, SpriteAnimationCurveType type)
    {
        switch (type)
        {
            case SpriteAnimationCurveType.PositionX: return kf.position.x;
            case SpriteAnimationCurveType.PositionY: return kf.position.y;
            case SpriteAnimationCurveType.Rotate: return kf.rotation;
            case SpriteAnimationCurveType.ScaleX: return kf.scale.x;
            case SpriteAnimationCurveType.ScaleY: return kf.scale.y;
            case SpriteAnimationCurveType.ColorR: return kf.color.r;
            case SpriteAnimationCurveType.ColorG: return kf.color.g;
            case SpriteAnimationCurveType.ColorB: return kf.color.b;
            case SpriteAnimationCurveType.ColorA: return kf.color.a;
            case SpriteAnimationCurveType.ShearX: return kf.shear.x;
            case SpriteAnimationCurveType.ShearY: return kf.shear.y;
        }
        return 0f;
    }

    private static float GetDefault(SpriteAnimationCurveType type)
    {
        switch (type)
        {
            case SpriteAnimationCurveType.ScaleX:
            case SpriteAnimationCurveType.ScaleY:
            case SpriteAnimationCurveType.ColorR:
            case SpriteAnimationCurveType.ColorG:
            case SpriteAnimationCurveType.ColorB:
            case SpriteAnimationCurveType.ColorA:
                return 1f;
        }
        return 0f;
    }

    /// <summary>
    /// Value of a curve at a frame: held before the first and after the last key, stepped or linear between.
    /// </summary>
    private static float Evaluate(SpriteAnimationCurve c, float frame)
    {
        Keyframe[] keys = c.curve == null ? null : c.curve.keys;
        if (keys == null || keys.Length == 0)
        {
            return c.defaultValue;
        }
        if (frame <= keys[0].time)
        {
            return keys[0].value;
        }
        int last = keys.Length - 1;
        if (frame >= keys[last].time)
        {
            return keys[last].value;
        }
        int i = 0;
        while (i < last && keys[i + 1].time <= frame)
        {
            i++;
        }
        if (!c.interpolation || keys[i + 1].time <= keys[i].time)
        {
            return keys[i].value;
        }
        float k = (frame - keys[i].time) / (keys[i + 1].time - keys[i].time);
        return keys[i].value + (keys[i + 1].value - keys[i].value) * k;
    }

    /// <summary>
    /// Writes this component's own (local) state at a frame into result and returns the key frame in
    /// force then, or null when it has no key frames.
    /// </summary>
    internal SpriteAnimationKeyFrame Sample(float frame, SpriteTransform result)
    {
        if (this.keyFrames.Length == 0)
        {
            return null;
        }
        if (this.curves.Length == 0)
        {
            this.CalcCurve();
        }
        if (this.curves.Length == 0 || this.curves[0].length == 0)
        {
            return null;
        }
        result.position = new Vector2(Evaluate(this.curves[(int)SpriteAnimationCurveType.PositionX], frame), Evaluate(this.curves[(int)SpriteAnimationCurveType.PositionY], frame));
        result.rotation = Evaluate(this.curves[(int)SpriteAnimationCurveType.Rotate], frame);
        result.scale = new Vector2(Evaluate(this.curves[(int)SpriteAnimationCurveType.ScaleX], frame), Evaluate(this.curves[(int)SpriteAnimationCurveType.ScaleY], frame));
        result.color = new Color(Evaluate(this.curves[(int)SpriteAnimationCurveType.ColorR], frame), Evaluate(this.curves[(int)SpriteAnimationCurveType.ColorG], frame), Evaluate(this.curves[(int)SpriteAnimationCurveType.ColorB], frame), Evaluate(this.curves[(int)SpriteAnimationCurveType.ColorA], frame));
        int index = (int)Evaluate(this.curves[(int)SpriteAnimationCurveType.KeyframeIndex], frame);
        if (index < 0 || index >= this.keyFrames.Length)
        {
            return null;
        }
        return this.keyFrames[index];
    }

    /// <summary>
    /// Record: name, key frame count, key frames, child count, children (each a full record).
    /// LoadFromFile reads the same order.
    /// </summary>
    public void SaveToFile(BinaryWriter bw)
    {
        bw.Write(this.name ?? string.Empty);
        bw.Write(this.keyFrames.Length);
        foreach (SpriteAnimationKeyFrame kf in this.keyFrames)
        {
            kf.SaveToFile(bw);
        }
        bw.Write(this.childs.Length);
        foreach (SpriteAnimationComponent child in this.childs)
        {
            child.SaveToFile(bw);
        }
    }

    public void LoadFromFile(BinaryReader br, SpriteAnimationClip clip)
    {
        this.clip = clip;
        this.name = br.ReadString();
        int n = br.ReadInt32();
        this.keyFrames = new SpriteAnimationKeyFrame[n];
        for (int i = 0; i < n; i++)
        {
            SpriteAnimationKeyFrame kf = new SpriteAnimationKeyFrame();
            kf.LoadFromFile(br, clip);
            this.keyFrames[i] = kf;
        }
        int c = br.ReadInt32();
        this.childs = new SpriteAnimationComponent[c];
        for (int i = 0; i < c; i++)
        {
            SpriteAnimationComponent child = new SpriteAnimationComponent(string.Empty);
            child.parent = this;
            child.LoadFromFile(br, clip);
            this.childs[i] = child;
        }
        this.curves = new SpriteAnimationCurve[0];
    }
}
