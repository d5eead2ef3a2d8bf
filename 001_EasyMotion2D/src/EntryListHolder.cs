/// <summary>
/// Holds a private list of DragonAnimState entries, which is empty at construction.
/// </summary>
internal class EntryListHolder
{
	public EntryListHolder()
	{
		this.entries = new global::System.Collections.Generic.List<global::DragonAnimState>();
	}

	private global::System.Collections.Generic.List<global::DragonAnimState> entries;
}
