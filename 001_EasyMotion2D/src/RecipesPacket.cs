/// <summary>
/// Requests kettle/recipes/. The reply models are recipes, current_user and user.
/// </summary>
internal class RecipesPacket: Packet
{
	internal RecipesPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "kettle/recipes/";
	}

	internal override string GetModelName()
	{
		return "recipes;current_user;user";
	}
}
