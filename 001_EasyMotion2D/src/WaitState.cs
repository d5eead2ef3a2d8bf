/*
 * Holds a wait time, an index and an emit flag. The index starts at -1.
 */
using UnityEngine;



internal class WaitState
{
    public float Wait;
    public int index;
    public bool emmit;

    public WaitState()
    {
        index = -1;
    }
}
