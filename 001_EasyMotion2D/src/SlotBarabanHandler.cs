/*
 * Animates a vertical slot reel made of the child UISprites. While spinning, each sprite moves
 * down every frame and wraps back up with a new random symbol. StopOnSlot arms a countdown of
 * recycled sprites; the sprite that brings it to zero shows the target symbol. Once that sprite
 * scrolls down to y 96, the reel snaps into line, stops, calls the stop delegate and plays a short
 * bounce from the curve built in the constructor. Play clears the countdown and spins again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GUIJalrizo;

public class SlotBarabanHandler : MonoBehaviour 
{
	internal static List<string> SlotNames = new List<string>()
	{
		"slot_artifact",
		"slot_shroom",
		"slot_coin",
		"slot_clover",
		"slot_horseshoe",
		"slot_eye",
		"slot_minion",
		"slot_shovel",
	};
	
	ElementBase.ClickEventDelegate screenDelegate;
	
	internal bool isSpinning = false;
	bool istop = false;
	int cntSlotsAfterTop = -5;
	int targetSlotNumber;
	
	UISprite topObj = null;
	
	int sp = 1200;	
	
	float startTime = 0;
	
	Vector3[] baseV3;
	AnimationCurve curve;
	
	UISprite[] sprites2;
	
	public SlotBarabanHandler()
	{
		// Y offset of the bounce over time: 0 at the start, down 16 at 0.08 s, and back to 0 at
		// 0.3 s.
		Keyframe[] dKeyframes = new Keyframe[3];
		dKeyframes[0] = new Keyframe( ( 0.0f ), ( 0.0f ) );
		dKeyframes[1] = new Keyframe( ( 0.08f ), ( -16.0f ) );
		dKeyframes[2] = new Keyframe( ( 0.3f ), ( 0.0f ) );
		curve = new AnimationCurve( dKeyframes );
	}
	
	private void Start()
	{
		topObj = null;
		cntSlotsAfterTop = -5;

        sprites2 = gameObject.GetComponentsInChildren<UISprite>();

        if (sprites2 != null)
        {
            Init();
        }
	}
	
	void Init()
	{
        for (int i = 0; i < sprites2.Length; ++i)
        {
            UpdateSprite(ref sprites2[i]);
		}
		
        baseV3 = new Vector3[sprites2.Length];
	}
	
	void UpdateSprite(ref UISprite sprite)
	{
        // -5 means no countdown. After StopOnSlot, each recycled sprite lowers the counter, and
        // the one that makes it 0 becomes topObj. The counter keeps falling to -5, so only one
        // sprite is chosen per stop.
        if (cntSlotsAfterTop > -5)
            cntSlotsAfterTop--;

        if (cntSlotsAfterTop == 0 && topObj == null)
        {
            sprite.spriteName = SlotNames[targetSlotNumber];

            topObj = sprite;
        }
        else
        {
            sprite.spriteName = SlotNames[UnityEngine.Random.Range(0, SlotNames.Count)];
        }
	}
	
	internal void Play()
	{
        topObj = null;
        cntSlotsAfterTop = -5;
        isSpinning = true;
	}
	
	void Update()
	{
		// Bounce phase: offsets every sprite from its resting Y in baseV3, and ends once 0.5 s
		// have passed.
		if(startTime != 0)
		{
            for (int i = 0; i < sprites2.Length; ++i)
            {
                Vector3 v3 = sprites2[i].transform.localPosition;
                v3.y = baseV3[i].y + curve.Evaluate(Time.time - startTime);

                sprites2[i].transform.localPosition = v3;

                if (Time.time - startTime > 0.5f)
                {
                    startTime = 0;
                }
			}
		}
		
		if(!isSpinning)
			return;
		
        if (sprites2 == null)
            return;
		
		bool flagFinish = false;
		float delta = 0;
		
        for (int i = 0; i < sprites2.Length; ++i)
        {
			
            Vector3 v3 = sprites2[i].transform.localPosition;
            // Step in pixels, at most 80 per frame; at 60 fps it is 0.0167 * 1200, about 20.
            int countdelta = (int)(Time.deltaTime * sp);
            v3.y -= (Mathf.Clamp(countdelta, 0, 80));
            if (v3.y < -90)
            {
                v3.y = 384 + v3.y;

                // This recycling is what advances the stop countdown in UpdateSprite.
                UpdateSprite(ref sprites2[i]);
            }
            sprites2[i].transform.localPosition = v3;
			
            if (topObj != null && topObj == sprites2[i])
            {
                if (topObj.transform.localPosition.y <= 96)
                {
                    // The target can pass 96 by up to one step. delta is that overshoot, added
                    // back to every sprite below so the target rests exactly at 96.
                    delta = 96 - topObj.transform.localPosition.y;

                    flagFinish = true;
                    isSpinning = false;

                    screenDelegate(null, null);
                }
            }
        }
		
		if(flagFinish)
		{
            for (int i = 0; i < sprites2.Length; ++i)
            {
                Vector3 v3 = sprites2[i].transform.localPosition;
				v3.y += delta;
				
				sprites2[i].transform.localPosition = v3;
				
                baseV3[i] = v3;
			}
			
			startTime = Time.time;
		}
		
	}
	
    public void StopOnSlot(int idx, int afterCntSlots, ElementBase.ClickEventDelegate stop_delegat)
    {
        istop = true;

        if (istop)
            istop = true;

        screenDelegate = stop_delegat;


        cntSlotsAfterTop = afterCntSlots;
        // idx is one-based: StopOnSlot(3, 4, cb) puts SlotNames[2] on the fourth sprite recycled
        // afterwards. afterCntSlots must be at least 1, because the counter is lowered before it
        // is compared with 0.
        targetSlotNumber = idx - 1;

	}
}
