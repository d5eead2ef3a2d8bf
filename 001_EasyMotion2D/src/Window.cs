/*
 * Builds seven Unity AnimationCurves, for X and Y scale, X and Y position offset, X and Y shear,
 * and rotation, from a list of window transition effects. The constructor first gives every curve
 * a neutral value. Each listed effect then replaces one curve with a linear ramp lasting 0.3 time
 * units, so effects on different channels combine. A later effect on the same channel overwrites
 * an earlier one.
 */
using System.Collections.Generic;

using UnityEngine;


public enum EWindowEffect
{
    /// <summary>
    /// Numbering starts at 1, so an EWindowEffect holding the default 0 matches no member and no
    /// case of the switch below.
    /// </summary>
    ZoomYIn = 1,
    ZoomXIn,
    ZoomYOut,
    ZoomXOut,
    TopToBottom,
    BottomToTop,
    BottomToTop2,
    TopToBottom2,
    RightToLeft,
    LeftToRight,
    RightToLeft2,
    LeftToRight2,
	
    ShearXIn,
    ShearXOut,
    ShearYIn,
    ShearYOut,
    ShearXInOut,
    ShearXOutIn,
    ShearYInOut,
    ShearYOutIn,
    
    SpinClockWise360,
    SpinCounter360,
    SpinClockWise180,
    SpinCounter180,
    SpinOut360,
    SpinIn360,
    SpinOut180,
    SpinIn180,
}

public class WindowEffect
{
    /// <summary>
    /// Scale curves hold factors where 1 means unchanged; position curves hold offsets sized from
    /// World.BaseWindowRect; shear and rotation curves hold amounts where 0 means unchanged.
    /// </summary>
    public AnimationCurve _scaleX;
    public AnimationCurve _scaleY;
    public AnimationCurve _posX;
    public AnimationCurve _posY;
    public AnimationCurve _shearX;
    public AnimationCurve _shearY;
    public AnimationCurve _rotation;
    
    public WindowEffect(List<EWindowEffect> effects)
    {
        // Scale defaults to a flat 1 from time 0 to 1, while the other channels get a curve built
        // from time 0 to time 0 at value 0.
        this._scaleX = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);
        this._scaleY = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);
        this._posX = AnimationCurve.Linear(0.0f, 0.0f, 0.0f, 0.0f);
        this._posY = AnimationCurve.Linear(0.0f, 0.0f, 0.0f, 0.0f);
        this._shearX = AnimationCurve.Linear(0.0f, 0.0f, 0.0f, 0.0f);
        this._shearY = AnimationCurve.Linear(0.0f, 0.0f, 0.0f, 0.0f);
        this._rotation = AnimationCurve.Linear(0.0f, 0.0f, 0.0f, 0.0f);
        // A null list throws here; an empty list keeps all defaults. For [ZoomYIn, ZoomYOut] only
        // the ZoomYOut scaleY curve survives.
        foreach(EWindowEffect effect in effects)
        {
	        switch(effect)
			{
			case EWindowEffect.ZoomYIn:
				// For ZoomYIn, evaluating at time 0.15 gives 0.01 + (1 - 0.01) / 2 = 0.505.
				this._scaleY = AnimationCurve.Linear(0.0f, 0.01f, 0.3f, 1.0f);
				break;
			case EWindowEffect.ZoomXIn:
				this._scaleX = AnimationCurve.Linear(0.0f, 0.01f, 0.3f, 1.0f);
				break;
			case EWindowEffect.ZoomYOut:
				this._scaleY = AnimationCurve.Linear(0.0f, 1.0f, 0.3f, 0.01f);
				break;
			case EWindowEffect.ZoomXOut:
				this._scaleX = AnimationCurve.Linear(0.0f, 1.0f, 0.3f, 0.01f);
				break;
			case EWindowEffect.TopToBottom:
				// Size is read from World.BaseWindowRect when the effect is built; with a height
				// of 300, TopToBottom runs from -300 at time 0 to 0 at time 0.3, while the
				// variants ending in 2 use +300.
				this._posY = AnimationCurve.Linear(0.0f, -World.BaseWindowRect.height, 0.3f, 0.0f);
				break;
			case EWindowEffect.BottomToTop:
				this._posY = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, -World.BaseWindowRect.height);
				break;
			case EWindowEffect.BottomToTop2:
				this._posY = AnimationCurve.Linear(0.0f, World.BaseWindowRect.height, 0.3f, 0.0f);
				break;
			case EWindowEffect.TopToBottom2:
				this._posY = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, World.BaseWindowRect.height);
				break;
			case EWindowEffect.RightToLeft:
				this._posX = AnimationCurve.Linear(0.0f, -World.BaseWindowRect.width, 0.3f, 0.0f);
				break;
			case EWindowEffect.LeftToRight:
				this._posX = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, -World.BaseWindowRect.width);
				break;
			case EWindowEffect.RightToLeft2:
				this._posX = AnimationCurve.Linear(0.0f, World.BaseWindowRect.width, 0.3f, 0.0f);
				break;
			case EWindowEffect.LeftToRight2:
				this._posX = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, World.BaseWindowRect.width);
				break;
			case EWindowEffect.ShearXIn:
				// Shear ramps run between 0 and 2, or between 0 and -2 for the InOut and OutIn
				// variants; each is a single one-way ramp.
				this._shearX = AnimationCurve.Linear(0.0f, 2.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.ShearXOut:
				this._shearX = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, 2.0f);
				break;
			case EWindowEffect.ShearYIn:
				this._shearY = AnimationCurve.Linear(0.0f, 2.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.ShearYOut:
				this._shearY = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, 2.0f);
				break;
			case EWindowEffect.ShearXInOut:
				this._shearX = AnimationCurve.Linear(0.0f, -2.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.ShearXOutIn:
				this._shearX = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, -2.0f);
				break;
			case EWindowEffect.ShearYInOut:
				this._shearY = AnimationCurve.Linear(0.0f, -2.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.ShearYOutIn:
				this._shearY = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, -2.0f);
				break;
			case EWindowEffect.SpinClockWise360:
				// The ClockWise and Counter variants start at ±360 or ±180 and end at 0; the Out
				// and In variants start at 0 and end there.
				this._rotation = AnimationCurve.Linear(0.0f, 360.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.SpinCounter360:
				this._rotation = AnimationCurve.Linear(0.0f, -360.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.SpinClockWise180:
				this._rotation = AnimationCurve.Linear(0.0f, 180.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.SpinCounter180:
				this._rotation = AnimationCurve.Linear(0.0f, -180.0f, 0.3f, 0.0f);
				break;
			case EWindowEffect.SpinOut360:
				this._rotation = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, 360.0f);
				break;
			case EWindowEffect.SpinIn360:
				this._rotation = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, -360.0f);
				break;
			case EWindowEffect.SpinOut180:
				this._rotation = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, 180.0f);
				break;
			case EWindowEffect.SpinIn180:
				this._rotation = AnimationCurve.Linear(0.0f, 0.0f, 0.3f, -180.0f);
				break;
    		}
    	}
    } 
}
