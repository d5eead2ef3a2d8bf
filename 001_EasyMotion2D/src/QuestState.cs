/// <summary>
/// Flags of a quest state. Kind starts as invalid and IsEnabled starts as true.
/// </summary>
internal class QuestState
{
	internal bool IsRead;
	internal UiLayer Kind;
	internal bool IsFirst;
	internal bool IsEnabled;
	internal bool IsFinished;

	public QuestState()
	{
		Kind = UiLayer.invalid;
		IsEnabled = true;
	}
}
