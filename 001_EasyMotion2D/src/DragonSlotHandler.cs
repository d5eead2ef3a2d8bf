/*
 * Passes a purchase to the slot at its buyIndex, which plays its scale effect; indexes out of
 * range are ignored.
 */
using UnityEngine;

public class DragonSlotHandler : MonoBehaviour
{
	[SerializeField] SlotScaleHandler[] m_Slots;

	private void StartSlotTween(BuyRequest action)
	{
		if (this == null) return;
		if (action.buyIndex > -1 && action.buyIndex < m_Slots.Length)
		{
			m_Slots[action.buyIndex].DoScale(action);
		}
	}
}
