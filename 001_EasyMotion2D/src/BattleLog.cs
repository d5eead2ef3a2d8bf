using System.Collections.Generic;
using UnityEngine;

public class BattleLog
{
	/// <summary>
	/// Logs of rounds.
	/// </summary>
	public List<BattleLogElement> Log = null;
	/// <summary>
	/// HeroClip from the round
	/// </summary>
	public SpriteAnimationClip HeroClip = null;
	/// <summary>
	/// OpponentClip from the round
	/// </summary>
	public SpriteAnimationClip OpponentClip = null;
	/// <summary>
	/// Hero info
	/// </summary>
	public CharacterInfo Hero_info;
	/// <summary>
	/// Opponent
	/// </summary>
	public CharacterInfo Opponent_info;
	/// <summary>
	/// Log results.
	/// </summary>
	public string[] strLog;

	public FightResult fResult;

	/// <summary>
	/// If the hero won.
	/// </summary>
	public bool youWin;
	/// <summary>
	/// Winner of the round
	/// </summary>
	public EWinner winner;

	/// <summary>
	/// Is the log loaded.
	/// </summary>
	public bool isLog;

	/// <summary>
	/// User hit.
	/// </summary>
	public bool userHit;
	/// <summary>
	/// HeroDamage result
	/// </summary>
	public int HeroDamage;
	/// <summary>
	/// Oppnent damage
	/// </summary>
	public int OppoDamage;

	public int FightLogID;

	public int save_money1;
	public int save_money2;
	public int save_money4;
	
	public int wall_defence;

	public List<Item> won_items;
	public List<Item> not_won_items;
	public List<Item> rare_items;

	/// <summary>
	/// The item lists start empty rather than null, so callers can add to them straight away.
	/// </summary>
	public BattleLog() {
		won_items = new List<Item>();
		not_won_items = new List<Item>();
		rare_items = new List<Item>();
	}

	/// <summary>
	/// For won item keys "a" and "b" this returns " [t:a] [t:b]". With no won items it returns an
	/// empty string.
	/// </summary>
	public string GetWonItems() {
		string s = string.Empty;
		foreach (Item i in won_items) {
			s += " [t:" + i.key + "]";
		}
		return s;
	}

	private SpriteAnimationClip[] LoadClipFiles(string clip) {
		// Always a one-element array holding the loaded clip.
		SpriteAnimationClip[] mypotion = new SpriteAnimationClip [1];
		mypotion [0] = SpriteAnimationUtility.LoadClipFromFile (clip, false);
		return mypotion;
	}
}
