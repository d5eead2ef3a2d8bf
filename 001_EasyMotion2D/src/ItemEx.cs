/// <summary>
/// Plain data holder that pairs an integer titleID with a string key, which starts out empty.
/// </summary>
public class ItemEx
{
	public int titleID;
	
	public string key = string.Empty;
}
