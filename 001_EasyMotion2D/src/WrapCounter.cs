/*
 * Holds an event handler, an integer counter and an untyped tag.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WrapCounter
{
    public EventHandler evnt;

    public int counter;

    public object Tag;
}
