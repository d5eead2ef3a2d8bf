/*
 * A request with no fields to gambling/slot_machine_mini_game/, without a spinner, reading
 * slot_machine_mini_game;user.
 */
using UnityEngine;

class SlotMachineMiniGamePacket : Packet
{
	internal SlotMachineMiniGamePacket () 
	{
	}

	internal override string GetAddUrl() 
	{
		return "gambling/slot_machine_mini_game/";
	}

	internal override bool IsSendSpinner ()
	{
		return false;
	}

	internal override string GetModelName ()
	{
		return "slot_machine_mini_game;user";
	}
}
