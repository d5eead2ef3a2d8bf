/*
 * Posts dragon_id to dragon/result/ and names dragon_battle_result as the model to read.
 */
using UnityEngine;

class DragonBattleResultPacket : Packet
{
	internal DragonBattleResultPacket (int id) 
	{
		m_form.AddIntField ("dragon_id", id);
	}

	internal override string GetAddUrl() 
	{
		return "dragon/result/";
	}

	internal override string GetModelName ()
	{
		return "dragon_battle_result";
	}
}
