/*
 * Asks gambling/puzzle/ for a puzzle of the given size, with no spinner. The casts truncate x and
 * y, so a size of (3.7, 5.2) is sent as 3 and 5.
 */
using UnityEngine;

internal class PuzzlePacket : Packet
{
	private string url;

	internal PuzzlePacket(Vector2 size) : base()
	{
		this.url = string.Empty;
		this.m_form.AddIntField("x", (int)size.x);
		this.m_form.AddIntField("y", (int)size.y);
		this.url = "gambling/puzzle/";
	}

	internal override string GetAddUrl()
	{
		return this.url;
	}

	internal override string GetModelName()
	{
		return "puzzle";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
