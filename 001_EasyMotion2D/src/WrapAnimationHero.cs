/*
 * Shows an animated hero for a CharacterInfo inside a given rect under a parent transform.
 * CreateAnimation builds a GUI with the blank hero clip and no character atlas. ReloadAnimation
 * and ResetAnimation apply the character's atlas and bone textures to the clip and, when no atlas
 * is available yet, wait for the clip's Loaded event. They then initialise the GUI so that
 * OnAnimationInitialized makes it visible and calls Start(0). Delete releases the clip's textures
 * and the GUI.
 */
using System;
using UnityEngine;
using GUIJalrizo;

public class WrapAnimationHero
{
    private AnimationsGUI m_AnimGui = null;
    private SpriteAnimationClip m_Clip = null;
    private CharacterInfo m_Char = null;
    private Rect m_Rect;
    private Transform m_Parent;

    internal WrapAnimationHero(CharacterInfo _Char, Rect rc, Transform _parent)
    {
        this.m_Rect = default(Rect);
        this.m_Char = _Char;
        this.m_Rect = rc;
        this.m_Parent = _parent;
    }

    internal void CreateAnimation()
    {
        m_AnimGui = new AnimationsGUI(this.m_Parent);
        m_AnimGui.Rect = m_Rect;
        // Init receives no callback here, so this path neither shows nor starts the animation.
        m_Clip = SpriteAnimationUtility.LoadClipFromFile("hero_blank", false);
        m_AnimGui.SpriteClip = m_Clip;
        m_AnimGui.Init(this.m_Parent, null);
    }

    internal void ReloadAnimation()
    {
        m_AnimGui = new AnimationsGUI(this.m_Parent);
        m_AnimGui.Rect = m_Rect;
        m_Clip = SpriteAnimationUtility.LoadClipFromFile("hero_blank", false);
        m_Clip.SetAtlas(this.m_Char.GetAtlasName());
        m_Clip.SetTextures(this.m_Char.GetBoneItems());
        // With no atlas yet, setup is deferred to the clip's Loaded event; otherwise it runs at
        // once.
        if (m_Clip.atlas == null)
        {
            m_Clip.Loaded = new EventHandler(OnCreateClipLoaded);
        }
        else
        {
            OnCreateClipLoaded(null, null);
        }
    }

    private void OnCreateClipLoaded(object sender, EventArgs e)
    {
        if (m_AnimGui != null)
        {
            m_AnimGui.SpriteClip = m_Clip;
            m_AnimGui.Init(this.m_Parent, new EventHandler(OnAnimationInitialized));
        }
    }

    internal void ResetAnimation()
    {
        // Skipped entirely while the character has an active timer, which leaves the current
        // animation untouched.
        if (World.GetCharacter().HasActiveTimer())
        {
            return;
        }

        Camera.mainCamera.SendMessage("ResetCamera2D");
        SpriteAnimationUtility.ResetCache();
        // Without a prior Create or Reload there is no GUI to stop or hide.
        if (m_AnimGui != null)
        {
            m_AnimGui.Stop();
            m_AnimGui.Visible = false;
        }
        if (m_AnimGui != null && m_Clip != null)
        {
            // Unlike ReloadAnimation, this reuses the existing clip and GUI instead of building
            // new ones.
            m_Clip.SetAtlas(this.m_Char.GetAtlasName());
            m_Clip.SetTextures(this.m_Char.GetBoneItems());
            if (m_Clip.atlas == null)
            {
                m_Clip.Loaded = new EventHandler(OnResetClipLoaded);
            }
            else
            {
                OnResetClipLoaded(null, null);
            }
        }
    }

    private void OnResetClipLoaded(object sender, EventArgs e)
    {
        if (m_AnimGui != null)
        {
            m_AnimGui.Init(this.m_Parent, new EventHandler(OnAnimationInitialized));
        }
    }

    private void OnAnimationInitialized(object sender, EventArgs e)
    {
        m_AnimGui.Visible = true;
        m_AnimGui.Start(0);
    }

    internal bool IsVisible
    {
        get
        {
            if (m_AnimGui != null)
            {
                return m_AnimGui.Visible;
            }

            return false;
        }
        set
        {
            if (m_AnimGui != null)
            {
                m_AnimGui.Visible = value;
            }
        }
    }

    internal void Delete()
    {
        if (m_AnimGui != null)
        {
            if (m_AnimGui.SpriteClip != null)
            {
                m_AnimGui.SpriteClip.ResetTextures();
            }

            m_AnimGui.Delete();
        }

        // With both references cleared, IsVisible reports false and ResetAnimation only resets the
        // camera and cache until a GUI is built again.
        m_AnimGui = null;
        m_Clip = null;
    }
}
