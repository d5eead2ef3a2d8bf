/// <summary>
/// Keeps the base ActionDo, so every call reports success.
/// </summary>
internal class NoOpItemAction : ItemActionBase
{
	public NoOpItemAction() {
	}
}
