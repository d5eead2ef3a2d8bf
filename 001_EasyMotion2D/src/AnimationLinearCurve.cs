/// <summary>
/// A straight line from one point (time, value) to another: a clip's time in seconds to its frame number
/// (SpriteAnimationClip.Curve).
/// </summary>
public class AnimationLinearCurve
{
	public float timeStart;
	public float valueStart;
	public float timeEnd;
	public float valueEnd;

	public AnimationLinearCurve(float timeStart, float valueStart, float timeEnd, float valueEnd)
	{
		this.timeStart = timeStart;
		this.valueStart = valueStart;
		this.timeEnd = timeEnd;
		this.valueEnd = valueEnd;
	}
}
