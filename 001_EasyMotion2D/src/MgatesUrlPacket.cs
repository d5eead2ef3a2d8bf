/*
 * A request with no fields to dealer/mgates_url/ that reads url.
 */
using UnityEngine;

class MgatesUrlPacket : Packet
{
	internal MgatesUrlPacket () 
	{
	}

	internal override string GetAddUrl() 
	{
		return "dealer/mgates_url/";
	}

	internal override string GetModelName ()
	{
		return "url";
	}
}
