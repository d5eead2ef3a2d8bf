/*
 * Fills a panorama with drifting clouds. Awake creates cloudsCount sprites at random positions and
 * tweens each one to the right edge. OnEndPanoramaCloud then moves each cloud back past the left
 * edge and repeats the pass with no end. Each cloud's speed, width and height are kept on a
 * GUICloudHandler component so every new pass can be rebuilt. When the atlas isn't cached yet,
 * sprites start transparent, and a repeating one-second timer fades each one in once its atlas has
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUICloudsHandler : MonoBehaviour
{
	public int cloudsCount;
	public float maxSpeedTime;
	public float minSpeedTime;
	public float minHeight;
	public float maxHeight;
	public float panoramaWidth;

	public string m_AtlasName = "clouds_atlas";

	private List<Transform> cloudTransforms = new List<Transform>();

	/// <summary>
	/// Sprites still waiting for their atlas; OnDone removes each one once it starts fading in.
	/// </summary>
	private List<UIBaseSprite> loadingSprites = new List<UIBaseSprite>();

	private TweenValue tweenScale;

	private void Awake()
	{
        for (int i = 0; i < this.cloudsCount; i++)
        {
            this.createCloud();
        }

		this.runTween();
	}

	private void runTween()
	{
		// A one-second value tween used only as a timer that calls OnDone.
		this.tweenScale = TweenValue.Begin(this.gameObject, 1f, 1f); 
		tweenScale.from = 0f;
		tweenScale.eventReceiver = this.gameObject;
		tweenScale.callWhenFinished = "OnDone";
	}

	private void OnDone()
	{
		// Walks backwards so RemoveAt doesn't skip entries; sprites whose atlas is still null wait
		// for the next timer.
		for (int i = this.loadingSprites.Count-1; i >= 0; i--)
        {
            if (this.loadingSprites[i].atlas != null)
            {
                this.loadingSprites[i].MakePixelPerfect();
               TweenColor.Begin(this.loadingSprites[i].gameObject, 2f, Color.white);
               this.loadingSprites.RemoveAt(i);
            }
        }

		// Keeps polling until every sprite has loaded.
		if ( this.loadingSprites.Count > 0)
			this.runTween();
	}

	private void createCloud()
	{
		// The int range excludes 7. More than five clouds gives types 1 to 6, otherwise 3 to 6, so
		// types 1 and 2, which are pinned to minHeight, only appear in larger skies.
		int tp = Random.Range((this.cloudsCount > 5) ? 1 : 3, 7);
		float yPos = 0f;
		if (tp <= 2)
		{
			yPos = this.minHeight;
		}
		else
		{
			yPos = Random.Range(this.minHeight, this.maxHeight);
		}
		float xPos = Random.Range(-this.panoramaWidth, this.panoramaWidth);
		// Seconds for one full pass, not a velocity.
		float speed = Random.Range(this.minSpeedTime, this.maxSpeedTime);
		// Scales the first pass by remaining distance so all clouds move at the same rate:
		// starting at x = 0 takes half of speed seconds, at -panoramaWidth the full speed seconds.
		float targetTime = (this.panoramaWidth - xPos) * speed / (this.panoramaWidth * 2f);
		

		GameObject cloud = new GameObject("cloud" + tp);
		cloud.transform.parent = this.transform;
		cloud.transform.localScale = Vector3.one;
        UISprite sprite = NGUITools.AddWidget<UISprite>(cloud);
        sprite.AutoPixelPerfect = true;

        UIBaseAtlas atl = UIBaseAtlas.GetAtlasFromCache(this.m_AtlasName);
        if (atl == null)
        {
        	// Without a cached atlas, only the atlas name is stored and the sprite is made fully
        	// transparent until OnDone fades it in.
        	sprite.mAtlasName = this.m_AtlasName;
        	sprite.color = new Color(1, 1, 1, 0);
        }
        else
        {
        	sprite.atlas = atl;
        }
        sprite.spriteName = "cloud" + tp;
        sprite.pivot = UIWidget.Pivot.BottomLeft;
        sprite.MakePixelPerfect();

        cloud.transform.localPosition = new Vector3(xPos, yPos, 2f);
        
        GUICloudHandler ch = cloud.AddComponent<GUICloudHandler>();
        ch.speed = speed;
        ch.cloudWidth = sprite.transform.localScale.x;
        ch.height = yPos;

        Vector3 startPosition = cloud.transform.localPosition;
        startPosition.x = this.panoramaWidth;
        // The first leg ends at the right edge; every later leg is started by OnEndPanoramaCloud.
        TweenPosition tahi = TweenPosition.Begin(cloud, targetTime, startPosition);
        tahi.eventReceiver = this.gameObject;
        tahi.callWhenFinished = "OnEndPanoramaCloud";


        this.cloudTransforms.Add(cloud.transform);
        this.loadingSprites.Add(sprite);
	}
	
	private void OnEndPanoramaCloud(TweenPosition sender)
	{
		GUICloudHandler g = sender.transform.GetComponent<GUICloudHandler>();
		Vector3 startPosition = sender.transform.localPosition;
        // Restarts one cloud width beyond the left edge, at the saved height, then crosses to the
        // right edge in the cloud's full speed seconds.
        startPosition.x = -this.panoramaWidth - g.cloudWidth;
        startPosition.y = g.height;
        sender.transform.localPosition = startPosition;
        
        Vector3 endPosition = startPosition;
        endPosition.x = this.panoramaWidth;
        TweenPosition tahi = TweenPosition.Begin(sender.gameObject, g.speed, endPosition);
		tahi.eventReceiver = this.gameObject;
		tahi.callWhenFinished = "OnEndPanoramaCloud";
		
	}
}
