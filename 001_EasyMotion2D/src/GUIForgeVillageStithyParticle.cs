/*
 * Emits a one-off burst of 50 particles from the left or the right particle system, doing nothing
 * for a side left unassigned.
 */
using UnityEngine;

public class GUIForgeVillageStithyParticle : MonoBehaviour 
{
	public ParticleSystem leftParticle;
	public ParticleSystem rightParticle;
	
	public void ParticleTukLeft ()
	{
		if (leftParticle != null) 
		{
			leftParticle.Emit (50);
		}
	}

	public void ParticleTukRight ()
	{
		if (rightParticle != null)
		{
			rightParticle.Emit (50);
		}
	}
}
