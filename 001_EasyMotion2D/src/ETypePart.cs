/// <summary>
/// Character part kinds: Invalid 0, Body 1, Head 2.
/// </summary>
public enum ETypePart
{
	Invalid = 0,
	Body = 1,
	Head = 2,
}
