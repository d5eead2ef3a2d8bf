/*
 * Fades and grows a hit star: alpha follows the time left, scale grows each frame, and the object
 * is destroyed when time runs out. Templates stay still.
 */
using UnityEngine;

public class DragonStarHitHandler : MonoBehaviour
{
	[SerializeField] UITexture m_StarHitTxt;	
	public float time = 0.02f;
	[SerializeField] public bool isTemplate = false;

	void Start()
	{
	}

	void Update()
	{
		if (isTemplate) return;
		time -= Time.deltaTime;
		if (time < 0) DestroyImmediate(gameObject);
		else
		{
			m_StarHitTxt.alpha = time;
			m_StarHitTxt.transform.localScale += Vector3.one * Time.deltaTime;
		}
	}
}
