/*
 * Posts the pack id to shrooms_cave/start/ with models current_user;user, showing a spinner.
 */
using UnityEngine;

class ShroomCaveStartPacket : Packet
{
	internal ShroomCaveStartPacket (int id_pack) 
	{
		m_form.AddIntField ("id", id_pack);
	}

	internal override string GetAddUrl() 
	{
		return "shrooms_cave/start/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}

	internal override bool IsSendSpinner ()
	{
		return true;
	}
}
