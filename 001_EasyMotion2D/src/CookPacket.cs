/// <summary>
/// Posts the chosen ids to kettle/cook/ as owner, expecting a cook_result answer model.
/// </summary>
internal class CookPacket : Packet
{
	internal CookPacket(string ids) : base()
	{
		this.m_form.AddField("ids", ids);
	}

	internal override bool IsOwner()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "kettle/cook/";
	}

	internal override string GetModelName()
	{
		return "cook_result";
	}
}
