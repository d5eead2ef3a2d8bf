/// <summary>
/// Item action that keeps the base ActionDo, which always returns success.
/// </summary>
internal class DefaultItemAction : ItemActionBase {
    public DefaultItemAction() {
    }
}
