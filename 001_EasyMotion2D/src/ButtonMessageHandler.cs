/// <summary>
/// A UIButtonMessage subclass that adds only a public parameterless constructor.
/// </summary>
internal class ButtonMessageHandler : UIButtonMessage
{
    public ButtonMessageHandler() { }
}
