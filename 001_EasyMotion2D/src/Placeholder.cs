/// <summary>
/// Class with only a public empty constructor and no members.
/// </summary>
internal class Placeholder
{
	public Placeholder() {
	}
}
