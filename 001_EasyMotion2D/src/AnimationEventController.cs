using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows a fight while the two fighters' clips play it; it sits on the main camera (World adds it at start) and the
/// battle screens hand it the fighters, their life bars and the log. The fight is the clips' scenarios (built by
/// AttackResultParser): when an attacker's step reaches its hit (the clip event the step's FightEvent names, or the
/// end of the step when the step has none), the defender jumps to its reaction step and its life bar loses the hit's
/// damage; when a fighter has played a step that ends the fight (PlayAndStopEvent) to its end, EndBattleEvent is
/// raised, once.
/// </summary>
public class AnimationEventController : MonoBehaviour
{
	public GUIJalrizo.AnimationsGUI hero;
	public GUIJalrizo.AnimationsGUI opponent;
	public BattleLog battleLog;
	public List<BattleLogElement> Log;
	public GUIJalrizo.ElementBase.ClickEventDelegate EndBattleEvent;
	public UIProgressBarColored barHero;
	public UIProgressBarColored barOpponent;

	/// <summary>
	/// What is known of one fighter's clip: the step it plays, when that step began and ends, and the hit still to come.
	/// </summary>
	private class Fighter
	{
		public SpriteAnimationScenarioStep step;
		public float endTime;
		public SpriteAnimationScenarioEvent hit;
		public float hitTime;
	}

	private Fighter m_Hero = new Fighter();
	private Fighter m_Opponent = new Fighter();

	private void Update()
	{
		if (hero == null || opponent == null)
		{
			return;
		}
		Follow(hero, m_Hero, barOpponent);
		if (opponent != null)
		{
			Follow(opponent, m_Opponent, barHero);
		}
	}

	private void Follow(GUIJalrizo.AnimationsGUI fighter, Fighter state, UIProgressBarColored targetBar)
	{
		SpriteAnimationClip clip = fighter.SpriteClip;
		SpriteAnimation anim = fighter.SpriteAnimation;
		if (clip == null || clip.scenario == null || anim == null)
		{
			return;
		}
		SpriteAnimationScenarioStep step = clip.scenario.CurrentStep;
		if (step != state.step)
		{
			// A hit that was due at the end of the step just left lands now.
			if (state.hit != null)
			{
				Hit(state.hit, targetBar);
			}
			state.step = step;
			state.hit = null;
			state.endTime = Time.time + StepLength(clip, step);
			if (step != null && step.FightEvent != null && step.FightEvent.isEnable)
			{
				state.hit = step.FightEvent;
				state.hitTime = Time.time + HitDelay(clip, step);
			}
		}
		if (state.hit != null && Time.time >= state.hitTime)
		{
			Hit(state.hit, targetBar);
			state.hit = null;
		}
		if (step != null && step.action == ESpriteAnimationScenarioAction.PlayAndStopEvent && !anim.isPlaying && Time.time >= state.endTime && EndBattleEvent != null)
		{
			GUIJalrizo.ElementBase.ClickEventDelegate end = EndBattleEvent;
			StopAll();
			end(this, null);
		}
	}

	private void Hit(SpriteAnimationScenarioEvent hit, UIProgressBarColored targetBar)
	{
		hit.DoEvent();
		if (targetBar != null)
		{
			targetBar.Value = Mathf.Max(0, targetBar.Value - hit.damage);
		}
	}

	/// <summary>
	/// Seconds a step's segment plays (both end frames included).
	/// </summary>
	private static float StepLength(SpriteAnimationClip clip, SpriteAnimationScenarioStep step)
	{
		if (step == null || step.segment == null || clip.frameRate <= 0)
		{
			return 0f;
		}
		return (step.GetSegmentLength() + 1) / (float)clip.frameRate;
	}

	/// <summary>
	/// Seconds from the start of an attacking step to its hit: the frame of the clip event named as the step's fight
	/// event, or the whole step when there is none.
	/// </summary>
	private static float HitDelay(SpriteAnimationClip clip, SpriteAnimationScenarioStep step)
	{
		if (step.EventsList != null && step.segment != null && clip.frameRate > 0)
		{
			foreach (KeyValuePair<int, int> e in step.EventsList)
			{
				if (e.Value >= 0 && e.Value < clip.events.Length && clip.events[e.Value].functionName == step.FightEvent.eventName)
				{
					return (e.Key - step.segment.startKeyFrame) / (float)clip.frameRate;
				}
			}
		}
		return StepLength(clip, step);
	}

	/// <summary>
	/// Stops following the fight: no more hits are applied and the end of the fight is not reported.
	/// </summary>
	public void StopAll()
	{
		EndBattleEvent = null;
		hero = null;
		opponent = null;
		battleLog = null;
		Log = null;
		barHero = null;
		barOpponent = null;
		m_Hero = new Fighter();
		m_Opponent = new Fighter();
	}
}
