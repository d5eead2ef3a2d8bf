/*
 * Per-cloud data that GUICloudsHandler writes and reads while looping clouds.
 */
using UnityEngine;

public class GUICloudHandler : MonoBehaviour
{
	public float speed;		
	public float cloudWidth;	
	public float height;
}
