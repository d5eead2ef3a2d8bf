using UnityEngine;

/// <summary>
/// The bubbles of the alchemy cauldron (GUIAlchemyCauldHandler): the particle emitter on this object sends up
/// CountPerSecond bubbles a second; the cauldron raises the rate while it boils.
/// </summary>
public class BubbleHandler : MonoBehaviour
{
	public float CountPerSecond = 4f;
	public ParticleEmitter emitter;

	// Bubbles owed for the time passed, less those sent.
	private float m_Pending;

	private void Awake()
	{
		if (emitter == null)
		{
			emitter = GetComponent<ParticleEmitter>();
		}
	}

	private void Update()
	{
		if (emitter == null)
		{
			return;
		}
		m_Pending += CountPerSecond * Time.deltaTime;
		while (m_Pending >= 1f)
		{
			m_Pending -= 1f;
			emitter.Emit();
		}
	}
}
