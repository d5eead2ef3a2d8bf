/// <summary>
/// Shortcut key states; undefined is -1, so default(EShortKeyState) is deleted.
/// </summary>
public enum EShortKeyState
{
	undefined = -1,
	deleted = 0,
}
