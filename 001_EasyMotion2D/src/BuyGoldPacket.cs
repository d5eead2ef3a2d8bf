/*
 * Posts the shroom count as the "shrooms" field to dealer/buy_gold/, with models
 * current_user;user.
 */
using UnityEngine;

class BuyGoldPacket : Packet
{
	internal BuyGoldPacket (int count) 
	{
		m_form.AddIntField ("shrooms", count);
	}

	internal override string GetAddUrl() 
	{
		return "dealer/buy_gold/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}
}
