/*
 * Wraps a sprite animation object, instantiated from the SpriteAnimations2D resource, as a GUI
 * element. Init creates and parents the object, turns the element's Rect into a local position,
 * fills animationsNames from SpriteClip and adds an AnimationGUIClick when a click handler is set.
 * The play, position and rotate methods need spriteAnimation, which Init or the SpriteAnimation
 * property supplies. Visibility, enabling and highlighting go through a SpriteRenderer that is
 * fetched lazily from the animation and cached. Delete frees the clip's audio and sprite caches
 * before destroying the clip, component and object.
 */
using GUIJalrizo;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GUIJalrizo
{
    public class AnimationsGUI : ElementBase
    {
        private string elementName;
        internal SpriteRenderer spriteRenderer;
        internal SpriteAnimation spriteAnimation;
        private SpriteAnimationClip spriteClip;
        public string[] animationsNames;
        internal GameObject spriteAnimationObject;
        private int currentClipIndex;
        public EventHandler clickEventDown;
        public EventHandler clickEventUp;
        private bool hiLight;
        public Transform _parent;
        private EventHandler initedCallback;

        /// <summary>
        /// Every constructor sets the same name and zero offset and turns off base click handling;
        /// clicks go through the AnimationGUIClick component that Init may add.
        /// </summary>
        public AnimationsGUI(Transform parent)
        {
            elementName = "AnimationsGUI";
            offset = new Vector2(0f, 0f);
            _parent = parent;
            DisableClickHandling();
        }

        public AnimationsGUI()
        {
            elementName = "AnimationsGUI";
            offset = new Vector2(0f, 0f);
            DisableClickHandling();
        }

        /// <summary>
        /// Only the base receives the original; this class's own fields start empty in the copy, so
        /// Init has to run on it again.
        /// </summary>
        public AnimationsGUI(AnimationsGUI original) : base(original)
        {
            elementName = "AnimationsGUI";
            offset = new Vector2(0f, 0f);
            DisableClickHandling();
        }

        public override string ElementName
        {
            get
            {
                return elementName;
            }
            set
            {
                elementName = value;
            }
        }

        public override string ElementType
        {
            get
            {
                return "AnimationsGUI";
            }
        }

        public SpriteRenderer SpriteRenderer
        {
            get
            {
                return spriteRenderer;
            }
            set
            {
                spriteRenderer = value;
            }
        }

        /// <summary>
        /// Assigning the animation also caches its renderer, so later color, visibility and
        /// highlight changes reach that object's renderer.
        /// </summary>
        public SpriteAnimation SpriteAnimation
        {
            get
            {
                return spriteAnimation;
            }
            set
            {
                spriteAnimation = value;
                spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
            }
        }

        public SpriteAnimationClip SpriteClip
        {
            get
            {
                return spriteClip;
            }
            set
            {
                spriteClip = value;
            }
        }

        /// <summary>
        /// Clears the renderer, fetching it from the animation first if none is cached; with
        /// neither set it does nothing.
        /// </summary>
        public void Reset()
        {
            if (spriteRenderer == null)
            {
                if (spriteAnimation != null)
                {
                    spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
                    spriteRenderer.Clear();
                }
            }
            else
            {
                spriteRenderer.Clear();
            }
        }

        /// <summary>
        /// Visible and Enable hide the base members with new, so only calls through an
        /// AnimationsGUI reference reach them. Their getters fetch the renderer lazily and need
        /// spriteAnimation set; their setters do nothing when neither renderer nor animation is
        /// available.
        /// </summary>
        public new bool Visible
        {
            get
            {
                if (spriteRenderer == null)
                {
                    spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
                }
                return spriteRenderer.visible;
            }
            set
            {
                if (spriteRenderer == null)
                {
                    if (spriteAnimation != null)
                    {
                        spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
                        spriteRenderer.visible = value;
                    }
                }
                else
                {
                    spriteRenderer.visible = value;
                }
            }
        }

        public new bool Enable
        {
            get
            {
                if (spriteRenderer == null)
                {
                    spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
                }
                return spriteRenderer.enabled;
            }
            set
            {
                if (spriteRenderer == null)
                {
                    if (spriteAnimation != null)
                    {
                        spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
                        spriteRenderer.enabled = value;
                    }
                }
                else
                {
                    spriteRenderer.enabled = value;
                }
            }
        }

        /// <summary>
        /// Highlighting tints the renderer yellow and back to white; the flag is also handed to the
        /// click component in Init, so it must be set before Init to reach it.
        /// </summary>
        public bool HiLight
        {
            get
            {
                return hiLight;
            }
            set
            {
                hiLight = value;
                if (spriteRenderer != null)
                {
                    spriteRenderer.color = ((value) ? Color.yellow : Color.white);
                }
            }
        }

        private void DisableClickHandling()
        {
            HandleClick = false;
        }

        /// <summary>
        /// Both position setters move the animation's transform and need spriteAnimation set.
        /// </summary>
        public void SetPosition(Vector3 v)
        {
            spriteAnimation.transform.position = v;
        }

        public void SetLocalPosition(Vector3 v)
        {
            spriteAnimation.transform.localPosition = v;
        }

        public void Init(Transform parent, EventHandler callback_inited)
        {
            initedCallback = callback_inited;
            _parent = parent;
            // Any object from an earlier Init is destroyed at once before the prefab is
            // instantiated again.
            UnityEngine.Object.DestroyImmediate(spriteAnimationObject);
            spriteAnimationObject = UnityEngine.Object.Instantiate(Resources.Load("SpriteAnimations2D")) as GameObject;
            // A missing prefab is reported and Init stops here, before the callback.
            if (spriteAnimationObject == null)
            {
                ErrorReportException.SentFormattedMSG("ERROR : AnimationGUI:  _spriteAnimationObj == null", UnityEngine.StackTraceUtility.ExtractStackTrace());
                return;
            }
            spriteAnimation = spriteAnimationObject.GetComponent<SpriteAnimation>();
            // Without a parent the object goes under the world's UI anchor.
            if (_parent != null)
            {
                spriteAnimationObject.transform.parent = _parent;
            }
            else
            {
                spriteAnimation.transform.parent = World.Instance.m_UIAnchor.transform;
            }
            if (spriteRenderer == null)
            {
                spriteRenderer = spriteAnimation.GetComponent<SpriteRenderer>();
            }
            spriteRenderer.color = Color;
            spriteAnimationObject.tag = "AnimClip";
            List<string> a = new List<string>();
            // With a clip, it is added when the animation has none yet, otherwise it replaces the
            // current one. animationsNames gets at most that one name, so Start(int) can play only
            // index 0.
            if (SpriteClip != null && spriteAnimation != null)
            {
                if (spriteAnimation.clip == null)
                {
                    spriteAnimation.AddClip(SpriteClip);
                }
                else
                {
                    spriteAnimation.clip = SpriteClip;
                }
            }
            if (SpriteClip != null)
            {
                a.Add(SpriteClip.name);
            }

            animationsNames = a.ToArray();
            // Scale copies the UI root's, and Rect maps to local position as x·8 − 400 and 240 −
            // yMax·4.8, e.g. x of 0, 50 and 100 give −400, 0 and 400, and yMax 50 gives 0.
            spriteAnimation.transform.localScale = World.Instance.m_UIRoot.transform.localScale;
            spriteAnimation.transform.localPosition = new Vector3((Rect.x * 8) - 400, 480 - (Rect.yMax * 4.8f) - 240, 0f);
            // A click component is added only when an up or down handler exists; the handlers and
            // highlight are copied now, so changes after Init do not reach it.
            if (clickEventUp != null || clickEventDown != null)
            {
                AnimationGUIClick clickHandler = spriteAnimationObject.AddComponent<AnimationGUIClick>();
                clickHandler._spriteRenderer = spriteRenderer;
                clickHandler.clickEventUp = clickEventUp;
                clickHandler.clickEventDown = clickEventDown;
                clickHandler._HiLight = hiLight;
            }
            // The callback runs once and is then dropped; the object's name gets the clip name
            // appended.
            if (initedCallback != null)
            {
                initedCallback(null, null);
            }

            if (spriteAnimationObject != null && SpriteClip != null)
            {
                spriteAnimationObject.name += SpriteClip.name;
            }

            initedCallback = null;
            // With no parent, Delete runs right after the callback.
            if (_parent == null)
            {
                Delete();
            }
        }

        /// <summary>
        /// Stores the index even when out of range; plays only when it lies within animationsNames,
        /// stopping everything first and forcing normal speed.
        /// </summary>
        public void Start(int _clipIndex)
        {
            currentClipIndex = _clipIndex;
            if (spriteAnimation != null && animationsNames != null && animationsNames.Length > _clipIndex)
            {
                spriteAnimation.StopAll();
                spriteAnimation.Play(animationsNames[_clipIndex]);
                SpriteAnimationState a = spriteAnimation[animationsNames[_clipIndex]];
                a.speed = 1f;
            }
        }

        /// <summary>
        /// A clip already playing under the same name is not stopped before Play. When the object
        /// is mirrored (negative x scale, as after Rotate), the clip is marked inverted.
        /// </summary>
        public void Start(string _clipName)
        {
            if (spriteAnimation.isPlaying && spriteAnimation.clip.name != _clipName)
            {
                spriteAnimation.StopAll();
            }
            spriteAnimation.Play(_clipName);
            SpriteAnimationState a = spriteAnimation[_clipName];
            a.speed = 1f;
            if (spriteAnimation.transform.localScale.x < 0f)
            {
                a._clip.invert = true;
            }
        }

        /// <summary>
        /// Stops the current clip and disables the component; any exception is reported and
        /// swallowed, and also logged when debug logging is on.
        /// </summary>
        public new void Stop()
        {
            try
            {
                if (spriteAnimation == null)
                {
                    return;
                }

                if (spriteAnimation.isPlaying)
                {
                    spriteAnimation.Stop(spriteAnimation.clip.name);
                    spriteAnimation.enabled = false;
                }
            }
            catch (Exception ex)
            {
                ErrorReportException.SentFormattedMSG("ERROR : " + ex.Message, ex.StackTrace);
                if (World.UseDebugLog)
                {
                    Debug.LogError("ERROR : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Negates the x scale and the world x position, mirroring the object around the world
        /// origin.
        /// </summary>
        public void RotateOld()
        {
            if (spriteAnimation == null)
            {
                spriteAnimation = spriteAnimationObject.GetComponent<SpriteAnimation>();
            }
            Vector3 a = spriteAnimation.transform.localScale;
            a.x *= -1f;
            spriteAnimation.transform.localScale = a;
            Vector3 b = spriteAnimation.transform.position;
            if (a.x > 0f)
            {
                b.x *= -1f;
            }
            else
            {
                b.x *= -1f;
            }
            spriteAnimation.transform.position = b;
        }

        /// <summary>
        /// Mirrors around the parent's origin by negating both the x scale and local x, e.g. local
        /// x 120 becomes −120; a second call restores both.
        /// </summary>
        public void Rotate()
        {
            if (spriteAnimation == null)
            {
                spriteAnimation = spriteAnimationObject.GetComponent<SpriteAnimation>();
            }
            Vector3 a = spriteAnimation.transform.localScale;
            a.x *= -1f;
            spriteAnimation.transform.localScale = a;
            Vector3 b = spriteAnimation.transform.localPosition;
            b.x *= -1f;
            spriteAnimation.transform.localPosition = b;
        }

        /// <summary>
        /// Frees the clip's caches first, unloading each cached audio clip and releasing then
        /// destroying each sprite, then deletes and destroys the clip, and finally destroys the
        /// animation component and its object.
        /// </summary>
        public override void Delete()
        {
            if (spriteClip != null)
            {
                foreach (KeyValuePair<string, AudioClip> a in spriteClip.AudioCache)
                {
                    Resources.UnloadAsset(a.Value);
                }
                spriteClip.AudioCache.Clear();
                foreach (KeyValuePair<string, Sprite> c in spriteClip.SpriteCache)
                {
                    c.Value.Release();
                    UnityEngine.Object.DestroyImmediate(c.Value);
                }
                spriteClip.SpriteCache.Clear();
                spriteClip.Delete();
                UnityEngine.Object.DestroyImmediate(spriteClip);
            }
            UnityEngine.Object.Destroy(spriteAnimation);
            UnityEngine.Object.Destroy(spriteAnimationObject);
        }

        /// <summary>
        /// GetNewInstance returns a blank element, while Copy goes through the copy constructor.
        /// </summary>
        public override ElementBase GetNewInstance()
        {
            return new AnimationsGUI();
        }

        public override ElementBase Copy()
        {
            return new AnimationsGUI(this);
        }
    }
}
