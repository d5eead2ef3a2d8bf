/// <summary>
/// Bounds of the hero's characteristics. ChLimit caps the shared ceiling of the skill bars in the
/// hero editor.
/// </summary>
public enum ETypeHumanCharacteristic
{
	ChLimit = 100,
}
