/// <summary>
/// Receives hyperlink enter, activation and leave notifications, each given the hyperlink string.
/// </summary>
public interface IHyperlinkCallback
{
    void onHyperlinkEnter(string hyperlink);
    void onHyperLinkActivated(string hyperlink);
    void onHyperlinkLeave(string hyperlink);
}
