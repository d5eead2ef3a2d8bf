/*
 * Requests dragon/index with the spinner shown. The reply model is dragon.
 */
using UnityEngine;


internal class DragonIndexPacket: Packet
{
	internal override bool IsSendSpinner()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "dragon/index";
	}

	internal override string GetModelName()
	{
		return "dragon";
	}
}
