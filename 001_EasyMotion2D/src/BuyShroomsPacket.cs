/*
 * Posts the count as the "dollars" field to dealer/buy_shrooms/, with models current_user;user.
 */
using UnityEngine;


class BuyShroomsPacket : Packet
{
	internal BuyShroomsPacket (int count) 
	{
		m_form.AddIntField ("dollars", count);
	}

	internal override string GetAddUrl() 
	{
		return "dealer/buy_shrooms/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}
}
