/*
 * Adds a ParticleSystem at runtime and gives it a transparent material with a texture from
 * Resources. It is set up as a single non-looping one-second burst, and Stop halts it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Particles")]
public class UIParticles : MonoBehaviour
{
	public ParticleSystem ps;

	ParticleSystemRenderer psr;

	ParticleEmitter pe;

	// Use this for initialization
	void Start () {
		ps = gameObject.AddComponent<ParticleSystem>();

		psr = (ParticleSystemRenderer)renderer;

		psr.material = ResourceHandler.CreateTransparentMaterial();
		psr.material.mainTexture = (Texture)Resources.Load("screendefault/Textures/ib_notice"); 
		
		ps.loop          = false;
		ps.startSpeed    = 20f;
		ps.startLifetime = 1f;
		ps.emissionRate  = 50f;
		// Moves playback to one second, matching startLifetime.
		ps.time          = 1f;
	}

	internal void Stop()
	{
		ps.Stop();
	}
}
