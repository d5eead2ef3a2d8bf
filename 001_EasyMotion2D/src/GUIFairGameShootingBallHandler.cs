/*
 * Lets the player fling a ball. OnPress and OnDrag record the touch, and either the release or a
 * drag that stops changing calls processRelease. processRelease aims an impulse from the ball
 * toward the release point, switches the rigidbody to physics, and asks the range handler, or a
 * parent through SendMessageUpwards, for a new ball. A ball that falls below y -400 destroys
 * itself.
 */
using System;
using UnityEngine;

public class GUIFairGameShootingBallHandler : MonoBehaviour
{

    public Rigidbody ringRigitbody;
    private bool _isPressed = false;
    private Vector2 _dragVector = Vector2.zero;
    private Vector2 _toucheBeginPos = Vector2.zero;
    private Vector3 _startPosition = Vector3.zero;
    private Vector3 _destPosition = Vector3.zero;
    public bool regenerate;
    public GUIFairGameShootingRangeHandler shootingHandler;
    private float _pressTime;
    private float _releaseTime;
    private Vector3 _releaseForce = Vector3.zero;
    private int _moveSensor = 0;
    private Vector2 _prevDragVector = Vector2.zero;

    void Awake()
    {
        _startPosition = transform.localPosition;
    }

    private void OnPress(bool isPressed)
    {

        if (isPressed)
        {
            _pressTime = Time.time;
            // The world point is divided by the UI root's x scale to match the UI's local units.
            _toucheBeginPos = UnityEngine.Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / World.Instance.m_UIRoot.transform.localScale.x;
            _dragVector = new Vector2(0, 0);
            _releaseTime = 0;
        }

        if (_isPressed && !isPressed)
        {
            // Runs only while a press is active and no release is recorded yet; the stall path in
            // Update clears _isPressed, so a later OnPress(false) does nothing.
            if (_releaseTime == 0)
            {
                _releaseTime = Time.time;
                _destPosition = UnityEngine.Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / World.Instance.m_UIRoot.transform.localScale.x;
                processRelease();
            }
        }

        _isPressed = isPressed;
    }

    private void processRelease()
    {
        //calculate force
        _releaseForce = new Vector3(_destPosition.x, _destPosition.y, 400);

        Vector3 ballPoisition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        float force = _releaseTime - _pressTime;

        // Shorter holds hit harder: a 0.25 s hold gives 300 - 100 = 200, and any hold of 0.625 s
        // or more is clamped to 50. The direction points from the ball at z 0 toward the release
        // point at z 400.
        Vector3 forceVector = ((_releaseForce - ballPoisition).normalized) * (300 - Mathf.Clamp((400 * force), 0, 250));


        ringRigitbody.isKinematic = false;
        ringRigitbody.AddForce(forceVector, ForceMode.Impulse);

        if (shootingHandler != null)
        {
            shootingHandler.RegenerateBall();
        }
        else
        {
            base.SendMessageUpwards("RegenerateNewBall", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!_isPressed)
            return;
        _dragVector += delta;
    }


    void Update()
    {

        if (transform.localPosition.y < -400)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }

        if (_isPressed)
        {
            if (_dragVector != Vector2.zero)
            {
                // Six consecutive frames with an unchanged, non-zero drag vector count as a
                // finished flick; the release then aims at the touch start plus the drag.
                if (_prevDragVector == _dragVector)
                {
                    _moveSensor++;
                    if (_moveSensor > 5)
                    {
                        _isPressed = false;
                        _releaseTime = Time.time;
                        _destPosition = _toucheBeginPos + _dragVector;
                        processRelease();
                    }
                    else
                    {
                        _prevDragVector = _dragVector;
                        return;
                    }
                }
                _moveSensor = 0;
                _prevDragVector = _dragVector;
            }
        }
    }
}
