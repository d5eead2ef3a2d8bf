/*
 * Draws the shot preview as a row of trace sprites. SetTrajectory stores the launch velocity, and
 * each Update places the sprites on up to 10 points from BombHandler.CalcTrajectory, starting at
 * this object's local origin. All sprites turn red when a straight ray along the velocity hits an
 * object tagged dragon_body, dragon_head or dragon_tail.
 */
using System.Collections.Generic;
using UnityEngine;
	
public class TrajectoryHandler : MonoBehaviour
{
	[SerializeField]
	private Transform m_GunDummy;
	
	Vector3 m_V = Vector3.zero;
	
	[SerializeField]
	UITexture[] m_Sprites; // Trajectory trace sprites
	
	Vector3 m_startPos = Vector3.zero;
	Vector3 m_dirPos = Vector3.zero;
	float m_stepTime;

	void Start () 
	{
		transform.localScale = Vector3.one;
		
		for(int i = 0; i < m_Sprites.Length; i++)
		{
			m_Sprites[i].transform.parent = transform;
			// Sprites shrink along the arc: 20, 10, 6.7 and 5 for the first four.
			m_Sprites[i].transform.localScale = Vector3.one * (20.0f / (i +1));
		}
	}

	void Update ()
	{
		UpdatePos();
	}
	
	internal void SetTrajectory(Vector3 pos0, Vector3 _V, Transform tr)
	{
		m_V = _V;
		// Points start at this object's own origin, which TowerGunHandler keeps at the muzzle.
		m_dirPos = Vector3.zero;
		m_GunDummy = tr;
	}

	void UpdatePos()
	{
		List<Vector3> arr = BombHandler.CalcTrajectory(10, m_dirPos, m_V);
		Color col = Color.white;

		RaycastHit[] rh = Physics.RaycastAll (new Ray(transform.position, m_V.normalized), 10000);
		for (int i=0; i < rh.Length; ++i) {
			if (rh[i].transform.gameObject.tag == "dragon_body" ||rh[i].transform.gameObject.tag == "dragon_head" ||rh[i].transform.gameObject.tag == "dragon_tail") {
				col = Color.red;	   
			}
		}
		
		// Only as many sprites as there are points are moved; any extras keep their last place.
		for(int i = 0; i < m_Sprites.Length && i < arr.Count; i++)
		{
			if (m_Sprites[i] != null) {
				m_Sprites[i].transform.localPosition = arr[i];
				m_Sprites[i].color = col;
			}
		}
	}
	
	void OnDestroy()
	{
		for(int i = 0; i < m_Sprites.Length; i++)
		{
			if (m_Sprites[i] != null)
			Destroy(m_Sprites[i].gameObject);
		}
	}
}
