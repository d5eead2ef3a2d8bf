using UnityEngine;

/// <summary>
/// Every frame, calls Render on each non-null camera in renderQueue, in array order.
/// </summary>
public class CameraRenderQueue : MonoBehaviour
{
	public Camera[]			renderQueue;

	public CameraRenderQueue()
	{
		renderQueue = new Camera[0];
	}
	
	private void Update()
	{
		foreach (Camera c in renderQueue)
		{
			if(c != null && c!=null)
				c.Render();
		}
	}
}
