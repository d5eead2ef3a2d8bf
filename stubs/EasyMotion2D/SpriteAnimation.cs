// Stand-in for part of the EasyMotion2D sprite-animation library: SpriteAnimation, the component that holds
// clips and plays one of them over time (or along the clip's scenario), sending its events as messages and
// posing the clip's sprites on the SpriteRenderer of the same object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    public delegate void SpriteAnimatonDelegate(SpriteTransform transform);

    [SerializeField]
    private SpriteAnimationClip[] clips = new SpriteAnimationClip[0];

    [SerializeField]
    private SpriteAnimationClip m_Clip;

    [NonSerialized]
    private Dictionary<string, SpriteAnimationState> m_States;

    [NonSerialized]
    private SpriteAnimationState m_Current;

    // Goes up whenever Play or Stop changes playback, so that event dispatch notices a handler doing so.
    [NonSerialized]
    private int m_Version;

    [NonSerialized]
    private SpriteRenderer m_Renderer;

    /// <summary>
    /// The clip last played, or the default one; assigning a clip adds it when it is new.
    /// </summary>
    public SpriteAnimationClip clip
    {
        get
        {
            return this.m_Clip;
        }
        set
        {
            if (value != null && Array.IndexOf(this.clips, value) < 0)
            {
                this.AddClip(value);
            }
            this.m_Clip = value;
        }
    }

    public bool isPlaying
    {
        get
        {
            return this.m_Current != null && this.m_Current.enabled;
        }
    }

    /// <summary>
    /// The state of the clip of that name, or null.
    /// </summary>
    public SpriteAnimationState this[string name]
    {
        get
        {
            SpriteAnimationState state;
            this.States().TryGetValue(name ?? string.Empty, out state);
            return state;
        }
    }

    private Dictionary<string, SpriteAnimationState> States()
    {
        if (this.m_States == null)
        {
            this.m_States = new Dictionary<string, SpriteAnimationState>();
            foreach (SpriteAnimationClip c in this.clips)
            {
                if (c != null)
                {
                    this.m_States[c.name ?? string.Empty] = new SpriteAnimationState(c);
                }
            }
        }
        return this.m_States;
    }

    /// <summary>
    /// A clip with the name of one already held replaces it. The first clip becomes the default one.
    /// </summary>
    public void AddClip(SpriteAnimationClip clip)
    {
        string key = clip.name ?? string.Empty;
        int index = Array.FindIndex(this.clips, c => c != null && (c.name ?? string.Empty) == key);
        if (index >= 0)
        {
            if (this.m_Clip == this.clips[index])
            {
                this.m_Clip = clip;
            }
            this.clips[index] = clip;
        }
        else
        {
            Array.Resize(ref this.clips, this.clips.Length + 1);
            this.clips[this.clips.Length - 1] = clip;
        }
        Dictionary<string, SpriteAnimationState> states = this.States();
        SpriteAnimationState old;
        if (states.TryGetValue(key, out old) && old == this.m_Current)
        {
            this.m_Current = null;
            this.m_Version++;
        }
        states[key] = new SpriteAnimationState(clip);
        if (this.m_Clip == null)
        {
            this.m_Clip = clip;
        }
    }

    public SpriteAnimationClip[] GetClips()
    {
        return (SpriteAnimationClip[])this.clips.Clone();
    }

    /// <summary>
    /// Replaces the clips; playback stops.
    /// </summary>
    public void SetClips(SpriteAnimationClip[] clips)
    {
        this.StopAll();
        this.clips = clips == null ? new SpriteAnimationClip[0] : clips.Where(c => c != null).ToArray();
        this.m_States = null;
        this.m_Current = null;
        if (Array.IndexOf(this.clips, this.m_Clip) < 0)
        {
            this.m_Clip = this.clips.Length > 0 ? this.clips[0] : null;
        }
    }

    /// <summary>
    /// Plays the clip of that name and stops any other. A clip that is still playing goes on where it
    /// is; one that is stopped or has ended starts from the beginning. False when there is no such clip.
    /// </summary>
    public bool Play(string name)
    {
        SpriteAnimationState state = this[name];
        if (state == null)
        {
            return false;
        }
        bool changed = this.m_Current != state || !state.enabled;
        foreach (SpriteAnimationState other in this.States().Values)
        {
            if (other != state && other.enabled)
            {
                other.enabled = false;
                other.time = 0f;
            }
        }
        if (!state.enabled)
        {
            state.time = 0f;
            state.step = null;
            state.wrapMode = state._clip.wrapMode;
            state.enabled = true;
            SpriteAnimationScenario scenario = state._clip.scenario;
            if (scenario != null && scenario.CurrentStep != null && scenario.CurrentStep.segment != null)
            {
                state.step = scenario.CurrentStep;
                state.time = state.step.segment.startKeyFrame / (float)state._clip.frameRate;
            }
        }
        this.m_Current = state;
        this.m_Clip = state._clip;
        if (changed)
        {
            this.m_Version++;
            this.Pose(state);
        }
        return true;
    }

    public void Stop(string name)
    {
        SpriteAnimationState state = this[name];
        if (state != null)
        {
            state.enabled = false;
            state.time = 0f;
            this.m_Version++;
        }
    }

    public void StopAll()
    {
        foreach (SpriteAnimationState state in this.States().Values)
        {
            state.enabled = false;
            state.time = 0f;
        }
        this.m_Version++;
    }

    /// <summary>
    /// Moves the playing clip on by the frame's time times its speed, following the clip's scenario when
    /// it has one, and then poses the frame reached.
    /// </summary>
    private void Update()
    {
        SpriteAnimationState state = this.m_Current;
        if (state == null || !state.enabled)
        {
            return;
        }
        float delta = Math.Max(0f, Time.deltaTime * state.speed);
        SpriteAnimationScenario scenario = state._clip.scenario;
        bool go = scenario != null && scenario.CurrentStep != null && scenario.CurrentStep.segment != null
            ? this.PlayScenario(state, scenario, delta)
            : this.PlayClip(state, delta);
        if (go)
        {
            this.Pose(state);
        }
    }

    /// <summary>
    /// Events whose time is passed are sent in time order; at the end a looping clip starts over and any
    /// other clip stops. False when an event's handler changed playback.
    /// </summary>
    private bool PlayClip(SpriteAnimationState state, float delta)
    {
        float length = state._clip.length;
        float from = state.time;
        float to = from + delta;
        if (state.wrapMode == WrapMode.Loop)
        {
            if (length <= 0f)
            {
                return true;
            }
            while (to >= length)
            {
                state.time = length;
                if (!this.SendEvents(state, from, length, true))
                {
                    return false;
                }
                to -= length;
                from = 0f;
            }
        }
        else if (to >= length)
        {
            state.time = length;
            if (!this.SendEvents(state, from, length, true))
            {
                return false;
            }
            state.enabled = false;
            return true;
        }
        state.time = to;
        return this.SendEvents(state, from, to, false);
    }

    /// <summary>
    /// Plays the frames of the scenario's current step (its segment, both ends included) and, at the
    /// segment's end, does what the step's action says: Play goes on to the next step, PlayAndJamp to the
    /// step named nextStepName, PlayAndStop and PlayAndStopEvent stop on the last frame, Loop starts the
    /// segment over, LoopCount and LoopCountAndJamp do so until LoopIncrement reaches loopCount and then go
    /// on as Play and PlayAndJamp. With no step to go on to, playback stops on the last frame. A step set
    /// from outside (SpriteAnimationScenarioEvent.DoEvent) starts at its first frame.
    /// </summary>
    private bool PlayScenario(SpriteAnimationState state, SpriteAnimationScenario scenario, float delta)
    {
        float fps = state._clip.frameRate;
        for (int guard = 0; guard < 64; guard++)
        {
            SpriteAnimationScenarioStep step = scenario.CurrentStep;
            if (step == null || step.segment == null)
            {
                state.enabled = false;
                return true;
            }
            float start = step.segment.startKeyFrame / fps;
            float end = (step.segment.endKeyFrame + 1) / fps;
            if (state.step != step)
            {
                state.step = step;
                state.time = start;
            }
            float from = state.time;
            if (from + delta < end)
            {
                state.time = from + delta;
                return this.SendEvents(state, from, state.time, false);
            }
            delta -= end - from;
            state.time = end;
            if (!this.SendEvents(state, from, end, false))
            {
                return false;
            }
            if (scenario.CurrentStep != step)
            {
                continue;
            }
            SpriteAnimationScenarioStep next;
            switch (step.action)
            {
                case ESpriteAnimationScenarioAction.Loop:
                    scenario.LoopIncrement++;
                    state.time = start;
                    continue;
                case ESpriteAnimationScenarioAction.LoopCount:
                case ESpriteAnimationScenarioAction.LoopCountAndJamp:
                    scenario.LoopIncrement++;
                    if (scenario.LoopIncrement < step.loopCount)
                    {
                        state.time = start;
                        continue;
                    }
                    next = step.action == ESpriteAnimationScenarioAction.LoopCount ? scenario.GetNextStep() : scenario.JampToStep(step.nextStepName);
                    break;
                case ESpriteAnimationScenarioAction.PlayAndJamp:
                    next = scenario.JampToStep(step.nextStepName);
                    break;
                case ESpriteAnimationScenarioAction.PlayAndStop:
                case ESpriteAnimationScenarioAction.PlayAndStopEvent:
                    next = null;
                    break;
                default:
                    next = scenario.GetNextStep();
                    break;
            }
            if (next == null)
            {
                state.time = step.segment.endKeyFrame / fps;
                state.enabled = false;
                return true;
            }
            // A jump back to the same step starts it over too.
            state.step = null;
        }
        return true;
    }

    /// <summary>
    /// Sends the events from 'from' up to 'to' ('to' itself too when last is set). A sound event plays its
    /// sound through the clip; any other sends functionName, with the event as argument, to the clip's
    /// event receiver or else to this object. False when a handler changed playback.
    /// </summary>
    private bool SendEvents(SpriteAnimationState state, float from, float to, bool last)
    {
        SpriteAnimationClip c = state._clip;
        if (c.events == null || c.events.Length == 0)
        {
            return true;
        }
        SpriteAnimationEvent[] due = c.events.Where(e => e != null && e.time >= from && (e.time < to || (last && e.time <= to))).OrderBy(e => e.time).ToArray();
        int version = this.m_Version;
        foreach (SpriteAnimationEvent e in due)
        {
            if (e.stringParameter == "sound")
            {
                c.PlayFx(e.functionName, e.FxFlag);
            }
            else if (!string.IsNullOrEmpty(e.functionName))
            {
                GameObject receiver = c.eventReciever != null ? c.eventReciever.gameObject : this.gameObject;
                receiver.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
            }
            if (this == null || version != this.m_Version || !state.enabled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Puts the sprites of the clip's frame at the state's time on the renderer, each component placed
    /// relative to its parent.
    /// </summary>
    private void Pose(SpriteAnimationState state)
    {
        if (this.m_Renderer == null)
        {
            this.m_Renderer = this.GetComponent<SpriteRenderer>();
            if (this.m_Renderer == null)
            {
                return;
            }
        }
        SpriteAnimationClip c = state._clip;
        this.m_Renderer.Clear();
        if (c.root != null)
        {
            this.Pose(c.root, state.time * c.frameRate, new SpriteTransform());
        }
        this.m_Renderer.Apply();
    }

    private void Pose(SpriteAnimationComponent component, float frame, SpriteTransform parent)
    {
        SpriteTransform local = new SpriteTransform();
        SpriteAnimationKeyFrame keyFrame = component.Sample(frame, local);
        SpriteTransform placed = parent;
        if (keyFrame != null)
        {
            placed = new SpriteTransform();
            double rad = parent.rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            float x = local.position.x * parent.scale.x;
            float y = local.position.y * parent.scale.y;
            placed.position = new Vector2(parent.position.x + x * cos - y * sin, parent.position.y + x * sin + y * cos);
            placed.rotation = parent.rotation + local.rotation;
            placed.scale = new Vector2(parent.scale.x * local.scale.x, parent.scale.y * local.scale.y);
            placed.color = new Color(parent.color.r * local.color.r, parent.color.g * local.color.g, parent.color.b * local.color.b, parent.color.a * local.color.a);
            if (keyFrame.sprite != null)
            {
                SpriteTransform t = this.m_Renderer.GetSpriteTransform(this.m_Renderer.AttachSprite(keyFrame.sprite));
                t.position = placed.position;
                t.rotation = placed.rotation;
                t.scale = placed.scale;
                t.color = placed.color;
            }
        }
        foreach (SpriteAnimationComponent child in component.childs)
        {
            this.Pose(child, frame, placed);
        }
    }
}
