/*
 * Holds audio playback settings and controls a GameObject's AudioSource: it scales the volume from
 * the music setting, replays the clip, and fades out over 0.5 s before destroying the object.
 */
using UnityEngine;

public class AudioDataWrap
{
	internal bool Loop;
	internal bool PlayFromPosition;
	internal float position;
	internal float MinVolume;
	internal float MaxVolume;
	internal float time;
	internal AssignDelegate AssignCallback;
	
	public AudioDataWrap()
	{
		// A new wrap starts with volumes from -1 to 1.
		MinVolume = -1.0f;
		MaxVolume = 1.0f;
	}
}

class AudioOnGameObject : MonoBehaviour
{
	void OnDestroy()
	{
		// The clip is detached and the AudioSource destroyed along with the object.
		AudioSource au = gameObject.GetComponent<AudioSource>();
		if(au != null)
		{
			au.clip = null;
			Destroy(au);
		}
	}

	public float customPercentVolume = 1.0f;
	public void SetCustomVolume(float val) { customPercentVolume = val; }

	private bool forceMuted = false;

	/// <summary>
	/// Set once the fade-out that destroys this object has started.
	/// </summary>
	internal bool maybe_destroy = false;
	
	public void UpdateVolume()
	{
		if(forceMuted)
			return;
		
		AudioSource au = gameObject.GetComponent<AudioSource>();
		if(au != null)
		{
			// The music setting is scaled by 0.01 and by the custom factor; a setting of 80 with
			// factor 0.5 gives a volume of 0.4.
			au.volume = World.GetMusicVolume() * 0.01f * customPercentVolume;
		}
	}
	
	public AudioSource PlayAgain()
	{
		AudioSource au = gameObject.GetComponent<AudioSource>();
		if(au != null)
		{
			au.Play();
		}
		
		return au;
	}
	
	public void StartFadeOut()
	{
		maybe_destroy = true;
		// The tag is cleared while the fade runs.
		gameObject.tag = string.Empty;
		AudioSource audio_ = gameObject.GetComponent<AudioSource>();
		if(audio_ == null)
		{
			Destroy(gameObject);
		}
		else
		{
			// The tween runs from the current volume to 0 over 0.5 s, then calls OnEndFadeOut on
			// this object, which destroys it.
			var tween_ = TweenValue.Begin(gameObject, 0.5f, 0.0f);
			tween_.from = audio_.volume;
			tween_.target = transform;
			
			tween_.eventReceiver = gameObject;
			tween_.callWhenFinished = "OnEndFadeOut";
		}
	}

	private void SetValue( float val )
	{
		// Applies a volume value, or destroys the object if it has no AudioSource.
		AudioSource audio_ = gameObject.GetComponent<AudioSource>();
		if(audio_ == null)
		{
			Destroy(gameObject);
		}
		else
		{
			audio_.volume = val;
		}
	}
	
	void OnEndFadeOut()
	{
		Destroy(gameObject);
	}
}
