/*
 * Shows a split fill where the top and bottom sprites always add up to one.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FilledSlotHandler : MonoBehaviour
{
	[SerializeField]
	private UIFilledSprite m_TopSprite;
	[SerializeField]
	private UIFilledSprite m_ButtomSprite;
	[SerializeField]
	private float m_Amount = 0.5f;

	internal float Amount
	{
		get
		{
			return this.m_Amount;
		}
		set
		{
			// Values are clamped to 0–1; for example, 1.4 gives a top fill of 1 and a bottom fill
			// of 0. The serialized default is only pushed to the sprites when this setter runs.
			this.m_Amount = Mathf.Clamp(value, 0f, 1f);
			this.m_TopSprite.fillAmount = this.m_Amount;
			this.m_ButtomSprite.fillAmount = 1f - this.m_Amount;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
