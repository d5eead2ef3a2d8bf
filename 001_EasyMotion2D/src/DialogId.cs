/// <summary>
/// Dialog window ids of the tutorial dialogs. The values are free of the numeric ids the code uses
/// elsewhere.
/// </summary>
internal static class DialogId
{
	internal const int TutorialCancel = 50401;
	internal const int TutorialHint = 50402;
}
