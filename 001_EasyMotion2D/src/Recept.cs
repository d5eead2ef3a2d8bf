/// <summary>
/// Recipe record holding up to four ingredient sprite names, an output sprite name and a flag for
/// whether the recipe is shown as unlocked. Both constructors start every string at string.Empty.
/// </summary>
public class Recept
{
	public string ingredient1;

	public string ingredient2;

	public string ingredient3;

	public string ingredient4;

	public string ingredientOut;

	public bool isEnable;

	internal Recept()
	{
		ingredient1 = string.Empty;
		ingredient2 = string.Empty;
		ingredient3 = string.Empty;
		ingredient4 = string.Empty;
		ingredientOut = string.Empty;
	}

	/// <summary>
	/// The fields are reset to empty and then overwritten, so a null argument still leaves that
	/// field null.
	/// </summary>
	internal Recept(string _ingredient1, string _ingredient2, string _ingredient3, string _ingredient4, string _ingridientOut, bool _isEnable)
	{
		ingredient1 = string.Empty;
		ingredient2 = string.Empty;
		ingredient3 = string.Empty;
		ingredient4 = string.Empty;
		ingredientOut = string.Empty;
		ingredient1 = _ingredient1;
		ingredient2 = _ingredient2;
		ingredient3 = _ingredient3;
		ingredient4 = _ingredient4;
		ingredientOut = _ingridientOut;
		isEnable = _isEnable;
	}
}
