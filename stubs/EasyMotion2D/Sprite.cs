// Stand-in for part of the EasyMotion2D sprite-animation library: Sprite, one image region of a texture
// with its pivot, rotation and bone type, as the clip, font and atlas files of the game use it.
using System;
using System.IO;
using UnityEngine;

public class Sprite : ScriptableObject
{
    public Texture2D image;
    public Rect imageRect;
    /// <summary>
    /// Offset of the rotation centre from the middle of imageRect, in pixels.
    /// </summary>
    public Vector2 pivot;
    /// <summary>
    /// Degrees around the pivot.
    /// </summary>
    public float rotation;
    public EBoneType BoneType;

    // Worked out by Init: the four corners (left-top, right-top, right-bottom, left-bottom) around the
    // pivot, and the texture coordinates of imageRect.
    internal Vector2[] vertices = new Vector2[4];
    internal Rect uv;

    /// <summary>
    /// The sprite's name is the asset's name: key frames look a sprite up by either.
    /// </summary>
    public string spriteName
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public void Init()
    {
        float w = this.imageRect.width;
        float h = this.imageRect.height;
        if (this.image != null && this.image.width > 0 && this.image.height > 0)
        {
            this.uv = new Rect(this.imageRect.x / this.image.width, this.imageRect.y / this.image.height, w / this.image.width, h / this.image.height);
        }
        else
        {
            this.uv = new Rect(0f, 0f, 1f, 1f);
        }

        double rad = this.rotation * Math.PI / 180.0;
        float cos = (float)Math.Cos(rad);
        float sin = (float)Math.Sin(rad);
        float[] xs = { -w * 0.5f, w * 0.5f, w * 0.5f, -w * 0.5f };
        float[] ys = { h * 0.5f, h * 0.5f, -h * 0.5f, -h * 0.5f };
        for (int i = 0; i < 4; i++)
        {
            float x = xs[i] - this.pivot.x;
            float y = ys[i] - this.pivot.y;
            this.vertices[i] = new Vector2(x * cos - y * sin, x * sin + y * cos);
        }
    }

    /// <summary>
    /// Drops the image and the worked-out corners; the sprite's own data stays for a later SetTexture.
    /// </summary>
    public void Release()
    {
        this.image = null;
        this.vertices = new Vector2[4];
        this.uv = new Rect();
    }

    public void Clone(Sprite other)
    {
        this.name = other.name;
        this.image = other.image;
        this.imageRect = other.imageRect;
        this.pivot = other.pivot;
        this.rotation = other.rotation;
        this.BoneType = other.BoneType;
        this.Init();
    }

    /// <summary>
    /// Takes the whole texture of that name; a missing texture leaves a 1x1 rect.
    /// </summary>
    public void SetTexture(string textureName)
    {
        WrapAssignDelegate wd = new WrapAssignDelegate(this.OnTextureLoaded, null);
        ResourceHandler.Load(textureName, wd);
    }

    private void OnTextureLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        this.image = assign as Texture2D;
        if (this.image != null)
        {
            this.imageRect = new Rect(0f, 0f, this.image.width, this.image.height);
        }
        else
        {
            this.imageRect = new Rect(0f, 0f, 1f, 1f);
        }
        this.Init();
    }

    /// <summary>
    /// Record: name, bone type, image name (empty without an image), imageRect, pivot, rotation.
    /// LoadFromFile reads the same order.
    /// </summary>
    public void SaveToFile(BinaryWriter bw)
    {
        bw.Write(this.spriteName ?? string.Empty);
        bw.Write((int)this.BoneType);
        bw.Write(this.image == null ? string.Empty : (this.image.name ?? string.Empty));
        SpriteAnimationUtility.WriteValue(this.imageRect, bw);
        SpriteAnimationUtility.WriteValue(this.pivot, bw);
        bw.Write(this.rotation);
    }

    public void LoadFromFile(BinaryReader br, WrapCounter wc)
    {
        this.LoadFromFile(br, true, wc);
    }

    /// <summary>
    /// With textures, the image is loaded by name and the counter goes down when it arrives; without,
    /// at once. When the counter reaches zero its event is raised with the counter as sender.
    /// </summary>
    public void LoadFromFile(BinaryReader br, bool withTextures, WrapCounter wc)
    {
        this.spriteName = br.ReadString();
        this.BoneType = (EBoneType)br.ReadInt32();
        string imageName = br.ReadString();
        this.imageRect = (Rect)SpriteAnimationUtility.ReadValue(typeof(Rect), br);
        this.pivot = (Vector2)SpriteAnimationUtility.ReadValue(typeof(Vector2), br);
        this.rotation = br.ReadSingle();

        if (withTextures && !string.IsNullOrEmpty(imageName))
        {
            bool counted = false;
            WrapAssignDelegate wd = new WrapAssignDelegate(delegate(UnityEngine.Object assign, WrapAssignDelegate w)
            {
                this.image = assign as Texture2D;
                this.Init();
                if (!counted)
                {
                    counted = true;
                    CountDown(wc);
                }
            }, imageName);
            ResourceHandler.Load(imageName, wd);
        }
        else
        {
            CountDown(wc);
        }
    }

    private static void CountDown(WrapCounter wc)
    {
        if (wc == null)
        {
            return;
        }
        wc.counter--;
        if (wc.counter == 0 && wc.evnt != null)
        {
            wc.evnt(wc, EventArgs.Empty);
        }
    }
}
