/*
 * A request with no fields to gambling/slot_machine_finish/, with models current_user;user.
 */
using UnityEngine;

class SlotMachineFinishPacket : Packet
{
	internal SlotMachineFinishPacket () 
	{
	}

	internal override string GetAddUrl() 
	{
		return "gambling/slot_machine_finish/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}
}
