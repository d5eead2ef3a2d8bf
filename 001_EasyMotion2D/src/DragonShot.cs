/*
 * Moves a shot toward its start target in local space at 500 units per second and shrinks its
 * particles with depth. Nothing moves until m_IsUpdate is set. On arrival it detaches the smoke
 * trail and stops it, sends OnHit with the smoke to the target, and destroys itself. OnDestroy
 * raises Finished.
 */
using UnityEngine;

public class DragonShot : MonoBehaviour
{
	[SerializeField] Transform m_SmokeTrail;
	Transform start;
	ParticleEmitter part;
	internal System.EventHandler Finished;
	internal DragonHitData owner;
	float falloffMin;
	float falloffMax;
	Transform shotespos;
	public bool m_IsUpdate = false;

	void OnDestroy() { if (Finished != null) Finished(this, null); }

	internal void Launch(Transform position, Transform parent)
	{
		shotespos = parent;
		start = position;
		falloffMin = 0.001f;
		falloffMax = 0.5f;
	}

	void Start()
	{		
		part = GetComponent<ParticleEmitter>();
		part.emit = true;
	}

	void Update()
	{		
		if (!m_IsUpdate) return;
		// z = 0 gives size 0.5 and z = 1000 gives 0.001; Lerp clamps beyond that.
		float minmaxsize = Mathf.Lerp(falloffMax, falloffMin, transform.localPosition.z / 1000f);
		part.maxSize = minmaxsize;
		part.minSize = minmaxsize;
		if (transform == null || start == null)
		{
			DestroyImmediate(gameObject);
			return;			
		}
		
		Vector3 vect = Vector3.MoveTowards(transform.localPosition, start.localPosition, Time.deltaTime * 500);
		// MoveTowards returns the same position only when already at the target, so this means
		// arrival.
		if (vect == transform.localPosition)
		{			
			ParticleEmitter smoke = m_SmokeTrail.GetComponent<ParticleEmitter>();
			if (shotespos == null) shotespos = transform.parent;
			// The smoke is moved to another parent so its trail outlives the shot.
			smoke.transform.parent = shotespos;			
			smoke.emit = false;
			start.SendMessage("OnHit", smoke);
			Destroy(gameObject);
		}
		transform.localPosition = vect;
	}	
}
