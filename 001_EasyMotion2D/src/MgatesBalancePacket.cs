/*
 * A request with no fields to dealer/mgates_balance/ that reads arm.
 */
using UnityEngine;

class MgatesBalancePacket : Packet
{
	internal MgatesBalancePacket () 
	{
	}

	internal override string GetAddUrl() 
	{
		return "dealer/mgates_balance/";
	}

	internal override string GetModelName ()
	{
		return "arm";
	}
}
