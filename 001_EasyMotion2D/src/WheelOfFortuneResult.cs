/// <summary>
/// Holds one wheel prize for display: a texture or sprite name, a display name and a count. The
/// constructor stores its arguments as given, replacing the empty-string defaults, so null
/// arguments stay null.
/// </summary>
public class WheelOfFortuneResult
{
    public string textureName;
    public string spriteName;
    public string name;
    public int count;

    public WheelOfFortuneResult(string _textureName, string _spriteName, string _name, int _count)
    {
        this.textureName = string.Empty;
        this.spriteName = string.Empty;
        this.name = string.Empty;
        this.textureName = _textureName;
        this.spriteName = _spriteName;
        this.name = _name;
        this.count = _count;
    }
}
