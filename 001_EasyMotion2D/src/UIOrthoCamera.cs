using UnityEngine;

/// <summary>
/// Attaching this script to your UI camera will make it orthographic and will ensure that its size always matches the screen.
/// Use this script instead of UICamera when you want your UI to either stretch or resize in order to always cover the whole
/// screen it is being displayed on.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
[RequireComponent(typeof(Camera))]
public class UIOrthoCamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	void Start ()
	{
		mCam = camera;
		mTrans = transform;
		mCam.orthographic = true;
	}

	void Update ()
	{
		// Half the viewport height in pixels, times the lossy y scale. A full-screen rect on a 720
		// px screen at scale 1 gives 360, one unit per pixel.
		float scale = (mCam.rect.yMax * Screen.height - mCam.rect.yMin * Screen.height) * 0.5f * mTrans.lossyScale.y;
		
		// Writes only on a real change.
		if (!Mathf.Approximately(mCam.orthographicSize, scale))
			mCam.orthographicSize = scale;
	}
}
