/// <summary>
/// Raises m_OnLoaded with null arguments on every Update call while there is a subscriber; nothing
/// unsubscribes it here.
/// </summary>
internal class LoadedNotifier
{
	public event global::System.EventHandler m_OnLoaded;

	public void Update()
	{
		if (this.m_OnLoaded != null)
		{
			this.m_OnLoaded((object)null, (global::System.EventArgs)null);
		}
	}
}
