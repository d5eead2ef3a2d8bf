/// <summary>
/// Ignore-list request to chat/get_ignored_list/. The parameterless constructor asks for per_page
/// 1000; the other sends only a page number.
/// </summary>
internal class IgnoreListPacket : Packet
{

	internal IgnoreListPacket()
	{
		m_form.AddIntField("per_page", 1000);
	}

	internal IgnoreListPacket(int _page)
	{
		m_form.AddIntField("page", _page);
	}

	internal override string GetAddUrl()
	{
		return "chat/get_ignored_list/";
	}

	internal override string GetModelName()
	{
		return "ignore_list";
	}
}
