/// <summary>
/// Explicit ids 904 to 906, so the default value 0 matches none of them.
/// </summary>
public enum EWinner
{
	user = 904, //Вы победили %N% %N%
	opponent = 905, //Вы проиграли %N% %N%
	draw = 906, //Ничья
}
