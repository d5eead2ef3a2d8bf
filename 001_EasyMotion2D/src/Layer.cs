/*
 * Holds one serializable layer record and writes it either as binary or as a single ';'-separated
 * text line. LoadBinary reads the binary form back in the same order SaveBinary writes it: name,
 * texture count, each texture, sub-scene info, then the two flags. m_LocaleID and Order are part
 * of neither saved form.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

[Serializable]
internal class Layer
{
	[SerializeField]
	internal string m_NameBuild;

	[SerializeField]
	internal int m_LocaleID;

	[SerializeField]
	internal TextureData[] m_TextureData;

	[SerializeField]
	internal GotoSubSceneEx m_SubInfo;

	[SerializeField]
	internal bool HotObjt;

	[SerializeField]
	internal bool m_RightBtn;

	[SerializeField]
	internal int Order;

	/// <summary>
	/// The name starts empty rather than null, and Order starts at -1.
	/// </summary>
	public Layer()
	{
		this.m_NameBuild = string.Empty;
		this.Order = -1;
	}

	internal void SaveBinary(BinaryWriter writer)
	{
		writer.Write(this.m_NameBuild);
		// The count is written before the items so LoadBinary can size the array before reading
		// each texture.
		writer.Write(this.m_TextureData.Length);
		foreach (TextureData textureData in this.m_TextureData)
		{
			textureData.WriteBinary(writer);
		}
		this.m_SubInfo.WriteBinary(writer);
		writer.Write(this.HotObjt);
		writer.Write(this.m_RightBtn);
	}

	internal void SaveText(StreamWriter writer)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(this.m_NameBuild + ";");
		builder.Append(this.m_TextureData.Length.ToString() + ";");
		foreach (TextureData textureData in this.m_TextureData)
		{
			textureData.AppendText(builder);
		}
		this.m_SubInfo.AppendSerialized(builder);
		builder.Append(this.HotObjt.ToString() + ";");
		builder.Append(this.m_RightBtn.ToString() + ";");
		// The whole record ends up on one line, with every value followed by ';'.
		writer.WriteLine(builder.ToString());
	}

	internal void LoadBinary(BinaryReader reader)
	{
		this.m_NameBuild = reader.ReadString();
		int count = reader.ReadInt32();
		this.m_TextureData = new TextureData[count];
		for (int i = 0; i < count; i++)
		{
			this.m_TextureData[i] = new TextureData();
			this.m_TextureData[i].ReadBinary(reader);
		}
		// A new sub-info object is built before reading, so any earlier value is replaced.
		this.m_SubInfo = new GotoSubSceneEx();
		this.m_SubInfo.ReadBinary(reader);
		this.HotObjt = reader.ReadBoolean();
		this.m_RightBtn = reader.ReadBoolean();
	}
}
