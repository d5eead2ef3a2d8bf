/*
 * Runs a horizontal carousel of group transforms and shows one of them at centerGroupPosition.
 * SlideLeft and SlideRight pick the neighbouring index, wrapping within MaxCountGroups, and place
 * that group deltaXPosition to one side. They then start a 0.4 s TweenValue that calls
 * SetNewPosition by name on each step and OnFinishProcess at the end. OnFinishProcess settles the
 * incoming group at the centre, hides the outgoing one, records the new index in old and syncs the
 * slider to it.
 */
using UnityEngine;

public class SlotGroupsHandler : MonoBehaviour
{
    private enum SlideDirection : int
    {
        left = 0,
        right
    };

    /// <summary>
    /// Index of the group on screen; newGroupNum holds the incoming one while a slide runs.
    /// </summary>
    int old;
    int _MaxCountGroups = 3;

    public int MaxCountGroups {
        get 
        { 
            return _MaxCountGroups; 
        }
	
        set 
        { 
            _MaxCountGroups = value; 
            // A zero count becomes 1; any other value, negatives included, is stored as given.
            if(_MaxCountGroups == 0) _MaxCountGroups = 1;
        }
    }
    public	Transform[] groups;
    public	Vector3 centerGroupPosition = Vector3.zero;
    public	float deltaXPosition;

    public	BoxCollider lockCollider;
    public	UISlider slider;

    private	Vector3 newGroupStartPosition = Vector3.zero;
    private	Vector3 newGroupEndPosition = Vector3.zero;

    private int newGroupNum;
    private SlideDirection shiftSide;

    void OnEnable()
    {
        UpdateVars();
    }

    public void SetSliderValues()
    {
        if (MaxCountGroups == 1)
        {
			TransformTools.SetActiveRecursively(slider.gameObject, false);
        }
        else
        {
			TransformTools.SetActiveRecursively(slider.gameObject, true);
			
			// Only Background1 to Background3 are looked up. Those past MaxCountGroups are dimmed,
			// so with 2 groups Background3 gets alpha 0.25.
			for (int i = 1; i <= 3; ++i)
            {
                Transform spr_trans = slider.transform.FindChild("Background" + i.ToString());

                if (spr_trans != null)
                {
                    spr_trans.GetComponent<UISlicedSprite>().alpha = (i <= MaxCountGroups) ? 1f : 0.25f;
                }
            }
        }
    }

    void UpdateVars()
    {
        if (slider != null)
        {
            slider.NumberOfSteps = groups.Length;
            slider.currentStep = old;
        }
    }

    internal void SlideLeft()
    {
        shiftSide = SlideDirection.left;

        // Wraps at MaxCountGroups, not at groups.Length: with a count of 3, old 2 moves to 0.
        if (old < (MaxCountGroups-1))
        {
            newGroupNum = old + 1;
        }
        else
        {
            newGroupNum = 0;
        }
       
        
        newGroupStartPosition = centerGroupPosition;
        newGroupEndPosition = centerGroupPosition;
        
        // The incoming group starts on the right, and both groups move left by the tweened amount.
        newGroupEndPosition.x += deltaXPosition;
        
        ShiftGroups();
    }

    internal void SlideRight()
    {
        shiftSide = SlideDirection.right;

        if (old > 0)
        {
            newGroupNum = old - 1;
        }
        else
        {
            // Going right from index 0 wraps to the last group: with a count of 3 it becomes 2.
            newGroupNum = (MaxCountGroups-1);
        }
        
        
        newGroupStartPosition = centerGroupPosition;
        newGroupEndPosition = centerGroupPosition;
        
        newGroupEndPosition.x -= deltaXPosition;
        
        ShiftGroups();
    }

    void ShiftGroups()
    {
        // MaxCountGroups can be larger than the number of assigned groups; in that case the slide
        // does nothing.
        if (newGroupNum >= groups.Length)
            return;

        // The collider stops being a trigger for the length of the slide, and OnFinishProcess
        // turns it back on.
        if (lockCollider != null)
            lockCollider.isTrigger = false;

        // NEW OBJ
        groups[newGroupNum].gameObject.SetActiveRecursively(true);
        groups[newGroupNum].localPosition = newGroupEndPosition;

        TweenValue tw = TweenValue.Begin(this.gameObject, 0.4f, deltaXPosition);
        tw.from = 0;
        tw.eventReceiver = gameObject;
        tw.target = transform;
        // The tween calls these methods by name on eventReceiver, so renaming either one stops the
        // slide from moving or finishing.
        tw.callWhenFinished = "OnFinishProcess";
        tw.customFunction = "SetNewPosition";
    }

    void SetNewPosition(float value)
    {
        switch (shiftSide)
        {
            case SlideDirection.left:
                {
                    // value runs from 0 to deltaXPosition: the old group leaves the centre while
                    // the new one moves from its end position to the centre.
                    TransformTools.LocalPositionX(groups[old], centerGroupPosition.x - value);
                    TransformTools.LocalPositionX(groups[newGroupNum], newGroupEndPosition.x - value);
                }
                break;
            case SlideDirection.right:
                {
                    TransformTools.LocalPositionX(groups[old], centerGroupPosition.x + value);
                    TransformTools.LocalPositionX(groups[newGroupNum], newGroupEndPosition.x + value);
                }
                break;
        }
    }

    void OnFinishProcess()
    {
        groups[newGroupNum].localPosition = centerGroupPosition;
        // old equals newGroupNum when only one group is counted, so that group stays visible.
        if (old != newGroupNum)
            groups[old].gameObject.SetActiveRecursively(false);

        old = newGroupNum;
        UpdateVars();

        if (lockCollider != null)
            lockCollider.isTrigger = true;
    }
}
