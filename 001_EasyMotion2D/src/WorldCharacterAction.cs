/*
 * Finds the world object, gives its character the buildings list, and then calls the callback with
 * null arguments.
 */
using System.Collections;
using UnityEngine;

internal class WorldCharacterAction : Action
{
	internal WorldCharacterAction(ArrayList tbl, System.EventHandler m_evnt)
	{
		CharacterInfo character = GameObject.Find("world").GetComponent<World>().Character;
		character.SetBuildingsList(tbl);
		if(m_evnt != null)
		{
			m_evnt(null, null);
		}
	}
}
