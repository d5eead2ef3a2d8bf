/*
 * Arranges the parents of the sprites on a circle and lets the user spin it. Each item is scaled
 * and layered by how close its angle is to the front. Init must run first, because it builds the
 * items array that every other method reads. Init also sets each item's starting angle. SetValue
 * and OnDrag shift every angle by a delta and recompute positions. On release, OnPress tweens
 * toward the nearest slot, and OnFinish reports the item shown at near-full scale.
 */
using System.Linq;
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/RoundAboutBox")]
public class UIRoundAboutBox : MonoBehaviour
{
    public UITexture[] sprites;
    public bool recalculateNow = false;
    public float Radius = 100f;

    public string callWhenSelected = string.Empty;
    public Transform eventReciever;
    public int selected;

    int _count = 0;
    class RoundItem
    {
        public int Id;
        public float Angle;
        public Transform item;
    }

    RoundItem[] items;

    float _curAngle = 0;

    void Start()
    {
    }

    public void Init()
    {

        if (sprites == null)
        {
            return;
        }
        if (sprites.Length == 0)
        {
            return;
        }

        _count = sprites.Length;
        items = new RoundItem[sprites.Length];

        // Angular spacing between items: for example, 4 sprites give 90, so the angles are 360,
        // 270, 180 and 90.
        float pD = 360f / _count;

        for (int i = 0; i < sprites.Length; i++)
        {
            RoundItem newItem = new RoundItem();
            // The sprite's parent, not the sprite, is what gets moved and scaled.
            newItem.item = sprites[i].transform.parent;
            newItem.Id = i;
            newItem.Angle = (360f - i * pD);

            items[i] = newItem;
        }

        TweenValue tween = TweenValue.Begin(this.gameObject, 0.5f, 360f);
        tween.from = _curAngle;
		tween.eventReceiver = this.gameObject;
		tween.target = this.transform;
		tween.callWhenFinished = "OnFinish";	
    }

    void CalculateContent()
    {
        for (int i = 0; i < items.Length; i++)
        {
            Vector3 currPos = items[i].item.transform.localPosition;

            // Horizontal offset is sin(angle) times Radius: an angle of 90 with Radius 100 puts
            // the item at x = 100.
            currPos.x = Mathf.Sin((items[i].Angle * Mathf.PI) / 180f) * Radius;

            // Equals 1 - cos(angle), which runs from 0 at the front (0 or 360) to 2 at the back
            // (180).
            float Sin = Mathf.Abs(Mathf.Cos((items[i].Angle * Mathf.PI) / 180f) - 1);

            // Scale falls from 1 at the front to 0.5 at the back, and is 0.75 at 90 degrees. Items
            // above 0.6 get z -2 instead of -1.
            float appliedScale = 1f - 1 * (Sin / 4);

            currPos.z = appliedScale > 0.6f ? -2 : -1;

            items[i].item.transform.localScale = new Vector3(appliedScale, appliedScale, appliedScale);

            items[i].item.transform.localPosition = currPos;

        }
    }

    private void LateUpdate()
    {
        if (recalculateNow)
        {
            recalculateNow = false;
            CalculateContent();
        }

    }

    void SetDeltaAngle(float delta)
    {
        _curAngle += delta;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Angle += delta;
        }
    }

    void SetSelected()
    {
        for (int i = 0; i < items.Length; i++)
        {
            Transform item = items[i].item;
            // Only an item whose angle is within about 23 degrees of the front reaches a scale
            // above 0.98.
            if (item.localScale.x > 0.98f)
            {
                // activate callback
                selected = items[i].Id;

                if (eventReciever != null && !string.IsNullOrEmpty(callWhenSelected))
                    eventReciever.gameObject.SendMessage(callWhenSelected, selected);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            float angleWillBe = _curAngle;

            // Snaps to the nearest slot: with 4 items and _curAngle 100, 100 / 90 rounds to 1,
            // giving 90.
            int degree = Mathf.RoundToInt(angleWillBe / (360f / _count));

            angleWillBe = degree * (360f / _count);

            // inertia
            TweenValue tween = TweenValue.Begin(this.gameObject, 0.2f, angleWillBe);
            tween.from = _curAngle;
    		tween.eventReceiver = this.gameObject;
    		tween.target = this.transform;
    		tween.callWhenFinished = "OnFinish";
            return;
        }
    }

    void OnFinish()
    {
        SetSelected();
    }

    void SetValue(float _value)
    {
        // SetValue takes an absolute angle and turns it into a delta, so the items keep their
        // spacing relative to _curAngle.
        float delta = _value - _curAngle;
        SetDeltaAngle(delta);
        CalculateContent();
    }

    void OnDrag(Vector2 delta)
    {
        // Horizontal drag distance is applied directly as degrees of rotation.
        SetDeltaAngle(delta.x);
        CalculateContent();
    }
}
