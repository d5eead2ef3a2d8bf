/*
 * Turns particle emitters on or off after delays given as a semicolon-separated list of
 * index;emit;wait triples. For example, "0;1;2" switches emitter 0 on after 2 seconds. An emit
 * value of 1 means on and any other number means off. Start disables every emitter, and indices
 * outside the array are skipped.
 */
using UnityEngine;
using System.Collections;

public class DragonBattleSmokeHandler : MonoBehaviour 
{

	[SerializeField]
	private ParticleEmitter[] m_Smoks;

	void Start () 
	{
		if(m_Smoks != null)
		{
			for (int i =0; i < m_Smoks.Length; i++ )
				m_Smoks[i].emit = false;
		}
	}
	
	internal void SetActiveSmoke(string prm)
	{
		
		if(this == null)
			return;
		if(m_Smoks == null)
			return;
		if(string.IsNullOrEmpty(prm))
			return;
		string[] l_Array;
		l_Array = prm.Split(';');

		for (int i = 0 ; i < l_Array.Length; i+=3)
		{
			int l_Index;
			int l_Emit;
			int l_Wait;
			l_Index = int.Parse(l_Array[i]);
			l_Emit = int.Parse(l_Array[i+1]) == 1 ? 1 : 0;
			l_Wait = int.Parse(l_Array[i+2]);
			if(m_Smoks.Length > l_Index && l_Index > -1 )
			{
				WaitState l_EmitData = new WaitState();
				l_EmitData.index = l_Index;

				l_EmitData.Wait = l_Wait;
				l_EmitData.emmit = l_Emit == 1 ? true : false;
				StartCoroutine("SetEmmit",l_EmitData);
			}
		}
	}
	/// <summary>
	/// Each triple runs its own coroutine, so several delayed changes can overlap.
	/// </summary>
	IEnumerator SetEmmit(WaitState ed)
	{
		yield return new WaitForSeconds(ed.Wait);
		m_Smoks[ed.index].emit = ed.emmit;
		yield return 0;
	}

}
