/// <summary>
/// Dialog window ids of the quest dialogs. The values are free of the numeric ids the code uses
/// elsewhere.
/// </summary>
internal static class DialogWindowType
{
	internal const int DialogTwoButtons = 50501;
	internal const int NotEnoughShrooms = 50502;
}
