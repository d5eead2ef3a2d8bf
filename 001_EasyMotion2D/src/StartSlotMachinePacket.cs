/*
 * Starts the slot machine at gambling/start_slot_machine/ without a spinner, reading
 * slot_machine_result. money1 and money2 are sent only when they are not zero, and
 * EventCallAllways returns true.
 */
using UnityEngine;

class StartSlotMachinePacket : Packet
{
	internal StartSlotMachinePacket (int money1, int money2) 
	{
		if(money1 != 0)
			m_form.AddIntField ("money1", money1);
		if(money2 != 0)
			m_form.AddIntField ("money2", money2);
	}

	internal override bool EventCallAllways ()
	{
		return true;
	}


	internal override string GetAddUrl() 
	{
		return "gambling/start_slot_machine/";
	}

	internal override bool IsSendSpinner ()
	{
		return false;
	}

	internal override string GetModelName ()
	{
		return "slot_machine_result";
	}
}
