/*
 * Posts the shroom count as the "shrooms" field to dealer/buy_jettons/, with models
 * current_user;user.
 */
using UnityEngine;

class BuyJettonsPacket : Packet
{
	internal BuyJettonsPacket (int count) 
	{
		m_form.AddIntField ("shrooms", count);
	}

	internal override string GetAddUrl() 
	{
		return "dealer/buy_jettons/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}
}
