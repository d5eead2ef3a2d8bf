/// <summary>
/// Dialog window ids of the quest dialogs: the Yes/No confirmation and the shroom shortage dialog
/// of DialogManager.GetWndParams.
/// </summary>
internal static class DialogWindowType
{
	internal const int DialogTwoButtons = 152;
	internal const int NotEnoughShrooms = 22;
}
