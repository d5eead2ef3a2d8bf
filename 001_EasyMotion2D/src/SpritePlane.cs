/// <summary>
/// Plane that sprites lie in: XY, XZ or ZY, numbered 0 to 2.
/// </summary>
public enum SpritePlane
{
    PlaneXY,
    PlaneXZ,
    PlaneZY,
}
