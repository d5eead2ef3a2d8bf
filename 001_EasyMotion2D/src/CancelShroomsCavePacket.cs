/*
 * Calls shrooms_cave/cancel/ with models current_user;user. The bool constructor adds confirm=1
 * only when confirm is true.
 */
using UnityEngine;

class CancelShroomsCavePacket : Packet
{
	internal CancelShroomsCavePacket () 
	{

	}

	internal CancelShroomsCavePacket (bool confirm) 
	{
		if(confirm)
			m_form.AddIntField ("confirm", 1);
	}
	internal override string GetAddUrl() 
	{
		return "shrooms_cave/cancel/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}
}
