/*
 * Serializable description of one animated property: a Unity AnimationCurve with a name and type.
 * The copy constructor takes name and type, and builds a new curve from the other curve's keys so
 * the copy does not share the curve object.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAnimationCurve
{
	
	public AnimationCurve curve;
	[SerializeField]
	internal float defaultValue;
	public bool interpolation;
	[SerializeField]
	internal int length;
	public string name;
	public SpriteAnimationCurveType type;

	public SpriteAnimationCurve()
	{
		this.interpolation = true;
		this.interpolation = true;
	}

	public SpriteAnimationCurve(SpriteAnimationCurve other)
	{
		this.interpolation = true;
		this.interpolation = true;
		this.name = other.name;
		this.type = other.type;
		this.curve = new AnimationCurve(other.curve.keys);
	}
}
