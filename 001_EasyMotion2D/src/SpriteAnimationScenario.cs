/*
 * Drives playback through an ordered list of named steps, each tied to a segment of the clip's key
 * frames. Steps are appended with AddStep and moved through with GetNextStep, JampToStep or
 * JampToNextNotLoopStep. Each of these sets CurrentStep, whose setter rebuilds that step's map of
 * the clip events that fall inside its segment. The jump methods also record their target in
 * StepToJamp, and every successful move resets LoopIncrement to 0. A scenario event makes a
 * one-time jump of its clip's scenario to a chosen step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimationScenario
{
	private List<SpriteAnimationScenarioStep> stepList;
	public SpriteAnimationScenarioStep _currentStep;
	public SpriteAnimationScenarioStep StepToJamp;
	private SpriteAnimationClip _clip;
	/// <summary>
	/// Next id handed out by GetID, so ids run 0, 1, 2 in the order steps are added.
	/// </summary>
	private int segmentId;

	public int LoopIncrement;//сколько зациклиный степов было в пути

	public SpriteAnimationScenario( SpriteAnimationClip clip)
	{
		this.stepList = new List<SpriteAnimationScenarioStep>();
		_clip = clip;
	}



	public SpriteAnimationScenarioStep CurrentStep
	{
		get
		{
			return _currentStep;
		}
		set 
		{
			_currentStep = value;
			// Maps each event's frameIndex to its index in _clip.events for frames inside the
			// segment, with both ends included. With start 4 and end 10, an event at frame 10 is
			// kept and one at frame 11 is not. Two events on the same frame in range make
			// Dictionary.Add throw. No match sets the map to null, and a clip without events
			// leaves any earlier map in place.
			if(_clip!=null && _clip.events.Length > 0)
			{
				_currentStep.EventsList = new Dictionary<int, int>();
				for(int i = 0; i < _clip.events.Length; i++)
				{
					int key = _clip.events[i].frameIndex;
					if(key >= _currentStep.segment.startKeyFrame && key <= _currentStep.segment.endKeyFrame)
					{
						_currentStep.EventsList.Add(key, i);
					}
				}
				if(_currentStep.EventsList.Count == 0)
				{
					_currentStep.EventsList = null;
				}
			}
		}
	}

	private int GetID()
	{
		return segmentId++;
	}

	/// <summary>
	/// Base overload that the other overloads chain through. The segment is looked up on the clip
	/// by name, and the step's name starts out equal to the segment name.
	/// </summary>
	public SpriteAnimationScenarioStep AddStep(string segmentName)
	{
		SpriteAnimationScenarioStep _step = new SpriteAnimationScenarioStep();
		_step.name = segmentName;
		_step.segment = _clip.GetSegment(segmentName);
		_step.id = GetID();
		this.stepList.Add(_step);
		return _step;
	}

	public SpriteAnimationScenarioStep AddStep(string segmentName,string stepName)
	{
		var _step =AddStep(segmentName);
		_step.name = stepName;
		return _step;
	}

	public SpriteAnimationScenarioStep AddStep(string segmentName,string stepName, ESpriteAnimationScenarioAction action)
	{
		SpriteAnimationScenarioStep _step = AddStep(segmentName,stepName);
		_step.action = action;
		return _step;
	}

	public SpriteAnimationScenarioStep AddStep(string segmentName, string stepName, ESpriteAnimationScenarioAction action,int loopCount)
	{
		SpriteAnimationScenarioStep _step = AddStep(segmentName,stepName, action);
		_step.loopCount = loopCount;
		return _step;
	}

	public SpriteAnimationScenarioStep AddStep(string segmentName, string stepName, ESpriteAnimationScenarioAction action,int loopCount, string jampStepName)
	{
	
		SpriteAnimationScenarioStep _step = AddStep(segmentName,stepName, action);
		_step.loopCount = loopCount;
		_step.nextStepName = jampStepName;
		return _step;
	}

	public SpriteAnimationScenarioStep AddStep(string segmentName, string stepName, ESpriteAnimationScenarioAction action, string jampStepName)
	{
		SpriteAnimationScenarioStep _step = AddStep(segmentName,stepName, action);
		_step.nextStepName = jampStepName;
		return _step;
	}

	//===========================================================

	public SpriteAnimationScenarioStep GetNextStep()
	{
		// A current step that is not in the list makes IndexOf return -1, so the first step is
		// chosen. From the last step, for example index 2 of 3, there is no next step: null is
		// returned and CurrentStep is left unchanged.
		int _idx = this.stepList.IndexOf(CurrentStep);
		if(_idx + 1 > this.stepList.Count - 1)
		{
			if (World.UseDebugLog)
			{
				Debug.LogWarning (">>>>>>> NEXT STEP >>> = NULLL");
			}
			return null;
		}


		LoopIncrement = 0;
		CurrentStep = this.stepList[_idx + 1];
		return CurrentStep;
	}

	/// <summary>
	/// The first step with a matching name wins. With no match, nothing changes and null is
	/// returned.
	/// </summary>
	public SpriteAnimationScenarioStep JampToStep(string stepname)
	{
		foreach (SpriteAnimationScenarioStep step in stepList) 
		{
			if(step.name == stepname)
			{ 
				LoopIncrement = 0;
				CurrentStep = step;
				StepToJamp = step;
				return CurrentStep;
			}
		}
		return null;
	}

	/// <summary>
	/// Skips forward past Loop steps to the first later step that has another action. If no such
	/// step follows, the current step is kept.
	/// </summary>
	public void JampToNextNotLoopStep()
	{
		int _idx = this.stepList.IndexOf(CurrentStep);
		_idx++;
		if (_idx <= this.stepList.Count - 1) 
		{
			for(int i= _idx; i < this.stepList.Count; i++)
			{
				var _step = this.stepList[i];

				if(_step.action != ESpriteAnimationScenarioAction.Loop)
				{
					LoopIncrement = 0;
					CurrentStep = _step;
					StepToJamp = _step;
					if (World.UseDebugLog)
					{
						Debug.LogWarning (">>>>>>> JampToNextNotLoopStep >>> = " + CurrentStep.name + "   idx = " + _idx);
					}
					return;
				}
			}

		}
	}

	//===========================================================
	public List<SpriteAnimationScenarioStep> GetStepList()
	{
		return this.stepList;
	}

	public SpriteAnimationScenarioStep GetStepByName(string name)
	{
		foreach(SpriteAnimationScenarioStep saSegment in this.stepList)
		{
			if(saSegment.name == name)
			{
				return saSegment;
			}
		}
		return null;
	}

	//===========================================================



	public bool Contains(string stepName)
	{
		// A null step list counts as containing no steps.
		bool _result = false;
		if (this.stepList != null) 
		{
			foreach(SpriteAnimationScenarioStep saSegment in this.stepList)
			{
				if(saSegment.name == stepName)
				{
					return true;
				}
			}
		}
		return _result;
	}
}

public class SpriteAnimationScenarioEvent
{
	public SpriteAnimationScenarioStep stepToJamp;
	public SpriteAnimationClip clip;
	public bool isEnable = true;
	public int damage;
	public string eventName = "hit";
	public EActionType actionType;

	public SpriteAnimationScenarioEvent(SpriteAnimationScenarioStep _stepToJamp, SpriteAnimationClip _clip, int dmg)
	{
		stepToJamp = _stepToJamp;
		clip = _clip;
		damage = dmg;
	}

	public SpriteAnimationScenarioEvent(SpriteAnimationScenarioStep _stepToJamp, SpriteAnimationClip _clip, int dmg, EActionType _actionType)
	{
		stepToJamp = _stepToJamp;
		clip = _clip;
		damage = dmg;
		actionType = _actionType;
	}

	/// <summary>
	/// Fires only once, because isEnable is set to false after the jump. It does nothing when the
	/// clip or step is missing or the event is disabled. Setting CurrentStep also rebuilds the
	/// target step's events map.
	/// </summary>
	public void DoEvent()
	{
		if(clip != null && stepToJamp != null && isEnable)
		{
			clip.scenario.CurrentStep = stepToJamp;
			clip.scenario.StepToJamp = stepToJamp;
			isEnable = false;
		}
	}
}

public class SpriteAnimationScenarioStep
{
	public int id;
	public string name;
	public SpriteAnimationSegment segment;

	public int loopCount;
	public ESpriteAnimationScenarioAction action;
	public string nextStepName;
	public SpriteAnimationScenarioEvent FightEvent;


	public Dictionary<int, int> EventsList;

	public SpriteAnimationScenarioStep()
	{
		this.name = string.Empty;
		this.nextStepName = string.Empty;
	}

	/// <summary>
	/// Gives the end frame minus the start frame, so a segment from 4 to 10 gives 6; without a
	/// segment it gives 0.
	/// </summary>
	public int GetSegmentLength()
	{
		if(this.segment == null)
		{
			return 0;
		}
		return this.segment.endKeyFrame - this.segment.startKeyFrame;
	}
}

[System.Serializable]
public class SpriteAnimationSegment
{
	public string name;
	public int startKeyFrame;
	public int endKeyFrame;

	public SpriteAnimationSegment()
	{
		this.name = string.Empty;
	}
}
