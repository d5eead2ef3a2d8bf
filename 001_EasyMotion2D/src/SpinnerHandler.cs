/*
 * Shows a spinner object while at least one named lock is held and hides it when the last is
 * released. Each lock remembers the Time.time at which it was taken, and Update frees locks held
 * longer than spinner_waittime, five seconds. The object starts hidden in Awake, and every alias
 * method below only forwards to SetLock.
 */
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

internal class SpinnerHandler : MonoBehaviour {
	
	// Threshold of spinner wait time. Just in case
	private const float spinner_waittime = 5.0f;

	/// <summary>
	/// Lock name to the Time.time it was taken; a non-empty map is what makes the spinner visible.
	/// </summary>
	private Dictionary<string, float> mapTimelocker;

	public SpinnerHandler(){
		mapTimelocker = new Dictionary<string, float>();
	}

	void Awake ()
	{
		// Hidden until the first lock is taken.
		TransformTools.SetActiveRecursively(gameObject, false);
	}

	/// <summary>
	/// Runs while the spinner shows: a lock held longer than spinner_waittime is released, so a
	/// lock that no answer releases doesn't keep the spinner up.
	/// </summary>
	void Update ()
	{
		// Expired names are gathered first because removing entries while enumerating the
		// dictionary would throw.
		List<string> expired = new List<string>();
		foreach (KeyValuePair<string, float> locker in mapTimelocker) {
			// A lock taken at 10.0 s is released on the first frame after 15.0 s.
			if (Time.time - locker.Value > spinner_waittime) {
				expired.Add(locker.Key);
			}
		}
		foreach (string name_lock in expired) {
			SetLock(name_lock, false);
		}
	}

	internal bool IsVisible() {
		return mapTimelocker.Count > 0;
	}
	
	internal bool IsLocked (string name) {
		return mapTimelocker.ContainsKey(name);
	}
	
	internal void SetLock (string name_lock, bool visible) {
		
		if (visible)
		{
			// Taking a held lock again changes nothing: its start time is kept, so the five-second
			// limit is not extended.
			if (mapTimelocker.ContainsKey(name_lock)) { 
				return; 
			}else { 
				mapTimelocker.Add(name_lock, Time.time); 
			}
		}else
		{
			// Releasing a name that is not held is a no-op, but visibility is still reapplied
			// below.
			mapTimelocker.Remove(name_lock);
		}

		TransformTools.SetActiveRecursively(gameObject, mapTimelocker.Count > 0);
	}

	// SetLock under the names its callers use: true takes the named lock, false releases it.
	internal void RemoveLock (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void AddOrRemoveBlocker (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void OnSpinner (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void Pause (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void Set (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetActive (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetPlayerState (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetSpinner (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetSpinnerPanel (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetSpinnerVisible (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetState (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void SetVisible (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void Show (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void ShowOrHideSpinner (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void ShowSpinner (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void ShowSpinningWheel (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void StopSpinner (string name_lock, bool visible) { SetLock(name_lock, visible); }
	internal void set_active_spinner (string name_lock, bool visible) { SetLock(name_lock, visible); }
}
