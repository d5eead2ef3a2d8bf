/// <summary>
/// A single method that switches a shot on or off by flag.
/// </summary>
public interface IShot
{
    void EnableShot(bool en);
}
