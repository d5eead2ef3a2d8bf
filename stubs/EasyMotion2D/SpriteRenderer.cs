// Stand-in for part of the EasyMotion2D sprite-animation library: SpriteRenderer, the component that keeps
// the sprites attached to it with their transforms, colours, visibility and modes. It draws nothing, but puts
// the sprites' quads on the sprite layers, where picking (EasyMotion2DUtility.PickupObject) finds them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteRenderer : MonoBehaviour, SpriteRenderable
{
    public Color color = Color.white;
    // Corner colours (left/right, bottom/top) of the attached sprites.
    public Color _colorLB = Color.white;
    public Color _colorLT = Color.white;
    public Color _colorRB = Color.white;
    public Color _colorRT = Color.white;
    public bool visible = true;
    public SpriteRenderMode renderMode = SpriteRenderMode.None;
    public RenderMode updateMode = RenderMode.SpriteRenderer;

    /// <summary>
    /// Text area size asked for and the size the laid-out text takes (BitmapFontTextRenderer).
    /// </summary>
    public Vector2 textAreaSize;
    public Vector2 realTextAreaSize;

    /// <summary>
    /// Press position from the screen's centre in units of 400 x 240 pixels, set with clickEvent.
    /// </summary>
    public Vector2 _mousePosition;
    /// <summary>
    /// Raised once on the next LateUpdate while the renderer is shown, then cleared. The press has
    /// already hit the object's collider, and nothing is drawn to test it against more closely.
    /// </summary>
    public GUIJalrizo.ElementBase.ClickEventDelegate clickEvent;

    private class Attached
    {
        public Sprite sprite;
        public SpriteTransform transform = new SpriteTransform();
        // The sprite's corners in renderer space, worked out by Apply.
        public Vector2[] quad = new Vector2[4];
    }

    private List<Attached> m_Sprites = new List<Attached>();
    // The quads put on the sprite layer by the last Apply.
    private List<SpritePrimitive> m_Primitives = new List<SpritePrimitive>();

    internal virtual void OnEnable()
    {
        this.Apply();
    }

    private void OnDisable()
    {
        this.RemovePrimitives();
    }

    private void OnDestroy()
    {
        this.RemovePrimitives();
    }

    public void SetVisible(bool visible)
    {
        this.visible = visible;
    }

    private void LateUpdate()
    {
        if (this.clickEvent != null && this.visible)
        {
            GUIJalrizo.ElementBase.ClickEventDelegate handler = this.clickEvent;
            this.clickEvent = null;
            handler(this, null);
        }
    }

    /// <summary>
    /// Makes room for that many sprites in advance.
    /// </summary>
    public void Resize(int count)
    {
        if (this.m_Sprites.Capacity < count)
        {
            this.m_Sprites.Capacity = count;
        }
    }

    public void Clear()
    {
        this.m_Sprites.Clear();
    }

    /// <summary>
    /// Adds a sprite at the renderer's origin and returns its index for GetSpriteTransform.
    /// </summary>
    public int AttachSprite(Sprite sprite)
    {
        Attached a = new Attached();
        a.sprite = sprite;
        this.m_Sprites.Add(a);
        return this.m_Sprites.Count - 1;
    }

    public SpriteTransform GetSpriteTransform(int index)
    {
        return this.m_Sprites[index].transform;
    }

    /// <summary>
    /// Works out each attached sprite's corners from its transform, as a drawing step would need them.
    /// </summary>
    public void Apply()
    {
        foreach (Attached a in this.m_Sprites)
        {
            if (a.sprite == null)
            {
                continue;
            }
            SpriteTransform t = a.transform;
            double rad = t.rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            for (int i = 0; i < 4; i++)
            {
                float x = a.sprite.vertices[i].x * t.scale.x;
                float y = a.sprite.vertices[i].y * t.scale.y;
                a.quad[i] = new Vector2(t.position.x + x * cos - y * sin, t.position.y + x * sin + y * cos);
            }
        }
        this.PlacePrimitives();
    }

    /// <summary>
    /// Puts each shown sprite's quad, in world space, on sprite layer 0 as a primitive owned by this renderer: from
    /// the object's place, by its own scale (AnimationsGUI gives it the UI root's, which takes the clip's design-screen
    /// pixels to the world's units), not its parents'.
    /// </summary>
    private void PlacePrimitives()
    {
        this.RemovePrimitives();
        if (!this.visible || !this.enabled || !this.gameObject.activeInHierarchy)
        {
            return;
        }
        SpriteLayer layer = SpriteLayerRegistry.GetLayer(0);
        foreach (Attached a in this.m_Sprites)
        {
            if (a.sprite == null)
            {
                continue;
            }
            SpritePrimitive p = new SpritePrimitive();
            p.ownerID = this.GetInstanceID();
            p.renderable = this;
            p.visible = true;
            for (int i = 0; i < 4; i++)
            {
                p.position[i] = this.transform.position + this.transform.rotation * Vector3.Scale(this.transform.localScale, new Vector3(a.quad[i].x, a.quad[i].y, 0f));
            }
            p.node = layer.AddPrimitive(new NodeHandle<SpritePrimitive>(p));
            this.m_Primitives.Add(p);
        }
    }

    private void RemovePrimitives()
    {
        foreach (SpritePrimitive p in this.m_Primitives)
        {
            SpriteLayerRegistry.GetLayer(p.id).Remove(p.node);
        }
        this.m_Primitives.Clear();
    }
}
