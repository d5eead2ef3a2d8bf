/*
 * Sets the compass rings on the selector screen. Each game slot gets its icon, one slot of the
 * current mini-game type is picked at random, and two rings are eased to that slot's angle over
 * rotationTime. TweenValue calls the ring methods by name, so they must keep their names and float
 * parameter.
 */
using UnityEngine;
using System.Collections.Generic;
public class GUIQuestGameCompas : MonoBehaviour {

	public Transform ring1;
	public Transform ring2;
	public Transform ring3;

	public Transform[] games;

	private int neededId	= 4;
	private float rotationTime = 2;
	/// <summary>
	/// Slot keys are grouped by game type. The current miniGameType must appear in gameList, or the
	/// dictionary lookup throws.
	/// </summary>
	public void Init (QuestMiniGame game, float timeRotation)
	{
		int id = 0;
		rotationTime = timeRotation;
		Dictionary<EQuestGame, List<int>> gamesList	= new Dictionary<EQuestGame, List<int>>();
		foreach (KeyValuePair<int, QuestMiniGame.QuestMiniGameSelector> pair in game.gameList)
		{
			if (gamesList.ContainsKey(pair.Value.gameType))
			{
				List<int> gamesArray	= gamesList[pair.Value.gameType];
				gamesArray.Add(pair.Key);
			}
			else
			{
				List<int> gamesArray	= new List<int>();
				gamesArray.Add(pair.Key);
				gamesList.Add(pair.Value.gameType, gamesArray);
			}
			
			// The key indexes games directly, so every key must be a valid slot.
			UISprite spr = games[pair.Key].GetComponentInChildren<UISprite>();
			spr.spriteName = pair.Value.iconName; 
			spr.MakePixelPerfect();
			spr.AutoPixelPerfect = true;
			games[pair.Key].GetComponentInChildren<UISprite>().MakePixelPerfect();
		}
		
		int rnd	= Random.Range(0, gamesList[game.miniGameType].Count);
		// Slot keys start at 0 and ring ids at 1.
		id		= gamesList[game.miniGameType][rnd] + 1;
		
		NextMiniGame(id);
	}
	
	private void NextMiniGame(int idx)
	{
		neededId = idx;
		// Each id step adds 45 degrees, so id 3 gives 742+90=832.
		float valueRotation = 742 + 45 * (neededId-1);
		RotateRing2(valueRotation);
		
		TweenValue tv1 = TweenValue.Begin(ring3.gameObject, rotationTime, valueRotation);
		tv1.target = transform;
		tv1.customFunction = "RotateRing3";
		tv1.style = UITweener.Style.Once;
		tv1.method = UITweener.Method.EaseOut;
	}
	
	
	
	void RotateRing3 (float angle)
	{
		ring3.transform.localEulerAngles = new Vector3(0, 0, angle);
	}

	/// <summary>
	/// Tweens ring1, not ring2, towards the same angle as ring3, and RotateRing1 applies it
	/// negated.
	/// </summary>
	void RotateRing2 (float targetA)
	{
		TweenValue tv1 = TweenValue.Begin(ring1.gameObject, rotationTime, targetA);
		tv1.target = transform;
		tv1.customFunction = "RotateRing1";
		tv1.style = UITweener.Style.Once;
		tv1.method = UITweener.Method.EaseOut;
	}
	
	void RotateRing1 (float angle)
	{
		ring1.transform.localEulerAngles = new Vector3(0, 0, -angle);
	}
}
