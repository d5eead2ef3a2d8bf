/*
 * Fades a UISprite from opaque to transparent over Duration seconds, then disables the collider.
 * OnStart(true) holds the sprite fully opaque, and OnStart(false) restarts the fade only if it was
 * held or had finished.
 */
using UnityEngine;

public class TransitionHandler : MonoBehaviour {

	UISprite m_Sprite;
	[SerializeField] private float Duration = 1f;
	private float m_TimeOut;
	private bool m_Stop;

	// Use this for initialization
	void Start () {
		m_Sprite = gameObject.GetComponent<UISprite>();
	}

	void OnEnable() {
		m_Sprite = gameObject.GetComponent<UISprite>();
		m_TimeOut = Duration;
	}

	void OnStart(bool _start) {
		if (_start == false && m_Stop == false) {			
			return;
		}

		m_Stop = _start;
		m_TimeOut = Duration; 
		m_Sprite.alpha = 1f;
	}

	void Update () {
		if (m_Stop) {
			return;
		}

		if (m_TimeOut > 0f) {
			// Alpha falls in proportion to the elapsed time; for example, with a Duration of 1 and
			// frames of 0.02 s, it drops by 0.02 each frame.
			float value = Time.deltaTime * 1f / Duration;
			m_TimeOut -= Time.deltaTime;

			m_Sprite.alpha -= value;
		} else {
			m_Stop = true;
			collider.enabled = false;
			m_Sprite.alpha = 0f;
		}
	}
}
