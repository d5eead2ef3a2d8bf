/*
 * Serializable timed event naming a function and its string parameter; Clone returns a new object
 * with every field copied.
 */
using System;

[Serializable]
public class MyAnimationEvent
{
    public string name = string.Empty;
    public float time;
    public string functionName = string.Empty;
    public string parametr = string.Empty;
    public MyAnimationEvent Clone()
    {
        return new MyAnimationEvent
        {
            name = name,
            time = time,
            functionName = functionName,
            parametr = parametr
        };
    }
}
