/*
 * Holds a target screen and switch flags; use, destroy-previous and save-previous default to true.
 */
using UnityEngine;

internal class GotoSubScene : MonoBehaviour
{
	public EScreenID m_Screen;

	public bool m_Use;

	public bool m_DestroyPrev;

	public bool m_SavePrev;

	public bool m_Dialog;

	public GotoSubScene()
	{
		m_Use = true;
		m_DestroyPrev = true;
		m_SavePrev = true;
	}
}
