using UnityEngine;

/// <summary>
/// The main camera's 2D settings: the size of the design screen that the 2D sprite animations are laid out in. The
/// screens that show animations send it ResetCamera2D when they are done with them.
/// </summary>
public class Camera2D : MonoBehaviour
{
	public const int DefaultScreenWidth = 800;
	public const int DefaultScreenHeight = 480;

	public int screenWidth = DefaultScreenWidth;
	public int screenHeight = DefaultScreenHeight;

	/// <summary>
	/// Puts the design screen back to its default size.
	/// </summary>
	private void ResetCamera2D()
	{
		screenWidth = DefaultScreenWidth;
		screenHeight = DefaultScreenHeight;
	}
}
