/*
 * Pairs a particle emitter with a time that starts at 20.
 */
using UnityEngine;

internal class ParticleTimer
{
	public float time;
	public ParticleEmitter m_pi;

	public ParticleTimer()
	{
		time = 20f;
	}
}
