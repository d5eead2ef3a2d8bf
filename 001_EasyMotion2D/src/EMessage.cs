/// <summary>
/// Dialog window ids of the chat and craft messages; an id is also the locale id of its text. The
/// values are free of the numeric ids the code uses elsewhere.
/// </summary>
internal static class EMessage
{
	internal const int IgnorAddNotice = 50201;
	internal const int Warning = 50202;
	internal const int CraftResultWindow = 50203;
}
