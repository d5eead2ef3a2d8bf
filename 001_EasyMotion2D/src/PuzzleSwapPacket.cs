/*
 * Posts the puzzle size to gambling/puzzle15/ without the spinner. The casts truncate x and y to
 * whole numbers, so 3.9 is sent as 3. The reply model is puzzle_swap.
 */
using UnityEngine;

internal class PuzzleSwapPacket: Packet
{
	private string m_url;

	internal PuzzleSwapPacket(Vector2 size)
	{
		m_url = string.Empty;
		m_form.AddIntField("x", (int)size.x);
		m_form.AddIntField("y", (int)size.y);
		m_url = "gambling/puzzle15/";
	}

	internal override string GetAddUrl()
	{
		return m_url;
	}

	internal override string GetModelName()
	{
		return "puzzle_swap";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
