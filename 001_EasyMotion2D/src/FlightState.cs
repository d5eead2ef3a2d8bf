/*
 * Start position, velocity and angle of a flight, with a dragon flag.
 */
using UnityEngine;

internal class FlightState
{
	public FlightState() { }

	public bool dragon;

	public float Velocity;

	public float StartX;

	public float StartY;

	public float angle;
}
