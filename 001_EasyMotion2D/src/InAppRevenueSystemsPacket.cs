/*
 * A request with no fields to dealer/in_app_revenue_systems/ that reads revenue_systems.
 */
using UnityEngine;

class InAppRevenueSystemsPacket : Packet
{
	internal InAppRevenueSystemsPacket () 
	{
	}

	internal override string GetAddUrl() 
	{
		return "dealer/in_app_revenue_systems/";
	}

	internal override string GetModelName ()
	{
		return "revenue_systems";
	}
}
