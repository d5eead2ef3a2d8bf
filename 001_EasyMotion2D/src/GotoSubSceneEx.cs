/*
 * Holds screen-switch settings that can be written and read as binary or as semicolon-terminated
 * text. Both formats carry the screen id as an int followed by the use, destroy-previous and
 * save-previous flags, in a fixed order that each reader must match.
 */
using System;
using System.IO;
using System.Text;

[Serializable]
internal class GotoSubSceneEx
{
	[UnityEngine.SerializeField]
	public EScreenID m_Screen;

	[UnityEngine.SerializeField]
	public bool m_Use;

	[UnityEngine.SerializeField]
	public bool m_DestroyPrev;

	[UnityEngine.SerializeField]
	public bool m_SavePrev;

	[UnityEngine.SerializeField]
	public bool m_Dialog;

	public GotoSubSceneEx()
	{
		m_Use = true;
		m_DestroyPrev = true;
		m_SavePrev = true;
	}

	internal void WriteBinary(BinaryWriter bw)
	{
		bw.Write((int)m_Screen);
		bw.Write(m_Use);
		bw.Write(m_DestroyPrev);
		bw.Write(m_SavePrev);
	}

	internal void AppendSerialized(StringBuilder bw)
	{
		// Each value ends with ";", so screen 5 with all three flags on gives "5;True;True;True;".
		bw.Append(((int)m_Screen).ToString() + ";");
		bw.Append(m_Use.ToString() + ";");
		bw.Append(m_DestroyPrev.ToString() + ";");
		bw.Append(m_SavePrev.ToString() + ";");
	}

	/// <summary>
	/// Consumes four tokens starting at begin and leaves begin just past them, so several records
	/// can be read from one array. bool.Parse accepts the "True"/"False" text written above, and a
	/// malformed or missing token throws.
	/// </summary>
	internal void ReadFromArray(string[] arr, ref int begin)
	{
		m_Screen = (EScreenID)int.Parse(arr[begin++]);
		m_Use = bool.Parse(arr[begin++]);
		m_DestroyPrev = bool.Parse(arr[begin++]);
		m_SavePrev = bool.Parse(arr[begin++]);
	}

	internal void ReadBinary(BinaryReader bw)
	{
		// Reads in the order WriteBinary writes: a 4-byte int, then three one-byte booleans.
		m_Screen = (EScreenID)bw.ReadInt32();
		m_Use = bw.ReadBoolean();
		m_DestroyPrev = bw.ReadBoolean();
		m_SavePrev = bw.ReadBoolean();
	}
}
