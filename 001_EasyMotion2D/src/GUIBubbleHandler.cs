/*
 * One bubble of the shooter game: a launched bubble moves each frame, bounces off the side and
 * bottom walls and stops at the top wall or next to another bubble, then snaps into
 * GUIBubbleShootHandler's grid, which runs matching and spawns the next shot. Removal shrinks the
 * bubble and dropping slides it down, and both end by destroying its object.
 */
using System;
using UnityEngine;

public class GUIBubbleHandler : MonoBehaviour
{
  public int id;
  public int x;
  public int y;
  public UISprite sprite;
  public bool moved;
  public bool deleted;
  private Vector3 direction = Vector3.zero;
  private float step_speed = 18f;

  /// <summary>
  /// Only the first call launches; the direction is normalized, so the speed is always 18 local
  /// units per frame however far away the click was.
  /// </summary>
  public void Go(Vector3 _direction)
  {
    if (this.moved)
      return;
    this.moved = true;
    this.direction = _direction.normalized;
  }

  public void DeleteBubble()
  {
    // The flag keeps a second call from restarting the shrink tween and lets the floating-bubble
    // check skip bubbles already being removed.
    if (this.deleted)
      return;
    this.deleted = true;
    TweenScale tweenScale = TweenScale.Begin(this.gameObject, 0.3f, Vector3.zero);
    tweenScale.method = UITweener.Method.EaseIn;
    tweenScale.eventReceiver = this.gameObject;
    tweenScale.callWhenFinished = "OnEndScale";
  }

  public void DropDownBubble()
  {
    Vector3 localPosition = this.transform.localPosition;
    localPosition.y -= 600f;
    TransformTools.LocalPositionZ(this.transform, this.transform.localPosition.z + 1f);
    TweenPosition tweenPosition = TweenPosition.Begin(this.gameObject, 1f, localPosition);
    tweenPosition.method = UITweener.Method.EaseIn;
    tweenPosition.eventReceiver = this.gameObject;
    tweenPosition.callWhenFinished = "OnEndScale";
  }

  private void Update()
  {
    if (!this.moved)
      return;
    this.transform.localPosition += this.direction * this.step_speed;
    // The cast radius and length come from GUIBubbleShootHandler and are in world units, which is
    // why they were scaled by the UI root.
    foreach (RaycastHit raycastHit in Physics.SphereCastAll(this.transform.position, GUIBubbleShootHandler.c_radius, this.direction, GUIBubbleShootHandler.c_distance))
    {
      if ((UnityEngine.Object) raycastHit.collider != (UnityEngine.Object) this.transform.collider)
      {
        if (World.UseDebugLog)
        {
          float magnitude = (raycastHit.collider.transform.localPosition - this.transform.localPosition).magnitude;
          Debug.LogWarning((object) magnitude);
        }
        if ((UnityEngine.Object) raycastHit.collider.gameObject.GetComponent<GUIBubbleHandler>() != (UnityEngine.Object) null)
        {
          Vector3 offset = raycastHit.collider.transform.localPosition - this.transform.localPosition;
          // With the default 60-unit bubbles, 66 local units is a little over one bubble width, so
          // the shot stops once it is about one bubble away from a grid bubble.
          if (offset.magnitude < 66f)
          {
            this.SnapToGrid();
            this.moved = false;
            break;
          }
        }
        string name = raycastHit.collider.gameObject.name;
        switch (name)
        {
          case "left":
            this.direction = Vector3.Reflect(this.direction, Vector3.right);
            break;
          case "right":
            this.direction = Vector3.Reflect(this.direction, Vector3.left);
            break;
          case "up":
            this.SnapToGrid();
            this.moved = false;
            break;
          case "down":
            this.direction = Vector3.Reflect(this.direction, Vector3.up);
            break;
        }
      }
    }
  }

  private void SnapToGrid()
  {
    // GetPosition also records this bubble in the grid, so the matching in OnEndPosition already
    // sees it.
    Vector3 position = GUIBubbleShootHandler.GetPosition(this);
    TweenPosition tweenPosition = TweenPosition.Begin(this.gameObject, 0.1f, position);
    tweenPosition.eventReceiver = this.gameObject;
    tweenPosition.callWhenFinished = "OnEndPosition";
  }

  private void OnEndPosition()
  {
    GUIBubbleShootHandler.CheckBubbles(this);
    GUIBubbleShootHandler.NewShootBall();
  }

  private void OnEndScale()
  {
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
  }
}
