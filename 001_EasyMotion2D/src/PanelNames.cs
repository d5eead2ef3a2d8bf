internal partial class PanelNames
{
	internal const string ShortPanel = "short_panel";
	internal const string AuthSelect = "auth_select";
	public PanelNames() {}
}
