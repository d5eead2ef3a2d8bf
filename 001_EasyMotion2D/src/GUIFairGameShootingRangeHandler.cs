/*
 * Sets up the shooting range view and supplies balls. Awake enables the camera on the Camera3D
 * object and changes the main camera's culling mask and clear flags, and OnDestroy restores them.
 * Start hides the template ball, and each RegenerateBall call waits one second and then clones it
 * as a new active ball.
 */
using UnityEngine;

public class GUIFairGameShootingRangeHandler : MonoBehaviour
{

    public GUIFairGameShootingBallHandler ball;

    private int _previosCullingMask = -1;
    private Camera _3DCamera;


    void Awake()
    {

        GameObject camera3dgo = GameObject.Find("Camera3D");
        if (camera3dgo != null)
        {
            _3DCamera = camera3dgo.GetComponent<Camera>();
            if (_3DCamera != null)
            {
                _3DCamera.enabled = true;
            }

            _previosCullingMask = UnityEngine.Camera.mainCamera.cullingMask;
            // XOR flips each layer's bit, so layers that were visible become hidden.
            UnityEngine.Camera.mainCamera.cullingMask = UnityEngine.Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("Village"));
            UnityEngine.Camera.mainCamera.cullingMask = UnityEngine.Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("Mansion"));
            UnityEngine.Camera.mainCamera.cullingMask = UnityEngine.Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("3d"));

            // Clearing only depth lets the main camera draw over the 3D camera's image.
            UnityEngine.Camera.mainCamera.clearFlags = CameraClearFlags.Depth;
        }
        
    }

    void OnDestroy()
    {
        UnityEngine.Camera.mainCamera.clearFlags = CameraClearFlags.SolidColor;
        // If no Camera3D object was found, the saved mask is still -1, which selects every layer.
        UnityEngine.Camera.mainCamera.cullingMask = _previosCullingMask;

        if(_3DCamera != null)
        {
            _3DCamera.enabled = false;
        }
    }

    private void Start()
    {
        TransformTools.SetActiveRecursively(ball.gameObject, false);
        this.RegenerateBall();
    }

    internal void RegenerateBall()
    {
        // A one-second value tween used as a delay before OnRegenerate.
        TweenValue tahi = TweenValue.Begin(this.gameObject, 1f, 1f);
        tahi.from = 0f;
        tahi.eventReceiver = this.gameObject;
        tahi.callWhenFinished = "OnRegenerate";
    }

    private void OnRegenerate()
    {
        GameObject go = Instantiate(ball.gameObject) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localPosition = new Vector3(0, -40, -422);
        go.transform.localScale = new Vector3(24, 24, 24);
        TransformTools.SetActiveRecursively(go, true);
    }
}
