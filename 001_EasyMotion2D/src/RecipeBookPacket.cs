/// <summary>
/// Buys the recipe book of the given level through kettle/buy_book/, expecting a recipes answer.
/// </summary>
internal class RecipeBookPacket : Packet
{
	internal RecipeBookPacket(int lvl) : base()
	{
		this.m_form.AddIntField("level", lvl);
	}

	internal override string GetAddUrl()
	{
		return "kettle/buy_book/";
	}

	internal override string GetModelName()
	{
		return "recipes";
	}
}
