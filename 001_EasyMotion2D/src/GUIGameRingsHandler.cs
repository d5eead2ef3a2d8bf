/*
 * Lets the player drag a ring and then throw it with physics. Awake enables the "Camera3D" camera,
 * flips three layers in the main camera's culling mask, and records the ring's start pose.
 * OnDestroy writes back the saved mask. OnDrag moves the ring away from that pose, and releasing
 * the press applies an impulse from the ring's offset. Input is then ignored until the public
 * reset flag is set, which Update handles by restoring the ring and freezing its body.
 */
using UnityEngine;

public class GUIGameRingsHandler : MonoBehaviour {

    private Camera mCamera;
    public Transform ring;
    public Rigidbody ringRigitbody;
    private bool mDraging = false;
    private bool mVCalculate = false;
    private Vector3 mDragStartPoint=Vector3.zero;
    private Vector3 mDragEndPoint=Vector3.zero;
    private Vector2 mTotalDrag;
    private Vector3 startRingPosition=Vector3.zero;
    private Vector3 startRingRotation = Vector3.zero;
    /// <summary>
    /// Holds the main camera's mask from before Awake changed it; OnDestroy writes it back.
    /// </summary>
    private int prevCameraMask=-1;

    public bool reset;

	void Update () {
        if (reset)
        {
            reset = false;
            // Making the body kinematic stops physics moving the restored ring; clearing
            // mVCalculate reopens drag input.
            ringRigitbody.isKinematic = true;
            ring.localPosition = startRingPosition;
            ring.localEulerAngles=startRingRotation;
            mVCalculate = false;
        }
	}


    private void Awake()
    {
        GameObject go3dCam=GameObject.Find("Camera3D");
        if (go3dCam != null)
        {
               mCamera = go3dCam.GetComponent<Camera>();
                if (mCamera != null)
                {
                    mCamera.enabled = true;
                }

            prevCameraMask = Camera.mainCamera.cullingMask;
            // XOR flips each layer bit, so a visible layer becomes hidden and a hidden one
            // visible.
            Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("Village"));
            Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("Mansion"));
            Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("3d"));
        }
        startRingPosition = ring.localPosition;
        startRingRotation = ring.localEulerAngles;
    }

    private void OnDestroy()
    {
        Camera.mainCamera.cullingMask = prevCameraMask;
        if (mCamera != null)
        {
            mCamera.enabled = false;            
        }
    }


    void OnPress(bool pressed)
    {
        Debug.LogWarning("########## Press "+pressed);
        if (mVCalculate)
        {
            return;
        }
        if (pressed == true && mDraging == false)
        {
            mDragStartPoint = UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos)/0.0041666f;
            mDraging = true;
            mTotalDrag = Vector3.zero;
        }
        if (mDraging == true && pressed==false)
        {
            mDragEndPoint = UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos)/0.0041666f;
            mDraging = false;
          CalculateVectorAndPushRingIntoThematrix();
        }

    }

    private void CalculateVectorAndPushRingIntoThematrix()
    {
        mVCalculate = true;
        ringRigitbody.isKinematic = false;
         // The impulse follows the drag offset: (0, 4.66, 10) gives (0, 3.73, 8).
         Vector3 v=((ring.localPosition - startRingPosition));
         Debug.LogWarning("################### V = " + v+ "   ring.localPosition = " + ring.localPosition+ "   startRingPosition = "+ startRingPosition);
         ringRigitbody.AddForce(v*0.8f, ForceMode.Impulse);
                
    }

    void OnDrag(Vector2 delta)
    {
        if (mVCalculate)
        {
            return;
        }
        // The ring is placed from the total drag since the press, not the frame delta. Screen y
        // drives z, and height rises with it at 25°: a total of (0, 100) gives z + 10 and y +
        // 10·tan 25° ≈ 4.66.
        mTotalDrag += delta;
        float y = mTotalDrag.y*0.1f;
        float x = mTotalDrag.x*0.1f;

        Vector3 newRingPos = startRingPosition;
        newRingPos.x += x;
        newRingPos.z += y;

        float yy = y * Mathf.Tan(Mathf.Deg2Rad * 25.0f);      
        newRingPos.y += yy;

        ring.localPosition = newRingPos;
    }

}
