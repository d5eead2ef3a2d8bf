/*
 * Holds one battle round: whether the hero hit, the clip names and actions of both sides, the
 * round number and the damage. Save writes these in a fixed binary order, and Load must read them
 * back in exactly that order. Each list is written as its count followed by its items, with enums
 * stored as ints.
 */
using System.Collections.Generic;
using System.IO;


public class BattleLogElement {
	/// <summary>
	/// User hit
	/// </summary>
	public  bool HeroHit;
	/// <summary>
	/// User clips 
	/// </summary>
	public   List<string> HeroClips;
	/// <summary>
	/// Opponent clips
	/// </summary>
	public List<string> OpponentClips ;
	/// <summary>
	/// Current round
	/// </summary>
	public int Round;
	/// <summary>
	/// Hero damage value
	/// </summary>
	public float Damage;
	/// <summary>
	/// User hero action
	/// </summary>
	public  List<EActionType> actionHero;
	/// <summary>
	/// Opponent hero action
	/// </summary>
	public List<EActionType> actionOpponent ;

	/// <summary>
	/// Lists start empty rather than null, so Save works on a fresh element.
	/// </summary>
	public BattleLogElement() {
		HeroHit = true;
		HeroClips = new List<string>();
		OpponentClips = new List<string>();
		actionHero = new List<EActionType>();
		actionOpponent = new List<EActionType>();
	}

	internal void Save(BinaryWriter bw) {
		bw.Write(HeroHit);
		int i, len = HeroClips.Count;
		bw.Write(len);
		for (i = 0; i < len; ++i) {
			bw.Write(HeroClips[i]);
		}
		len = OpponentClips.Count;
		bw.Write(len);
		for (i = 0; i < len; ++i) {
			bw.Write(OpponentClips[i]);
		}
		bw.Write(Round);
		bw.Write(Damage);
		len = actionHero.Count;
		bw.Write(len);
		for (i = 0; i < len; ++i) {
			bw.Write((int)actionHero[i]);
		}
		len = actionOpponent.Count;
		bw.Write(len);
		for (i = 0; i < len; ++i) {
			bw.Write((int)actionOpponent[i]);
		}
	}
	/// <summary>
	/// Replaces every list with a new one sized by the count just read.
	/// </summary>
	internal void Load(BinaryReader br) {
		HeroHit = br.ReadBoolean();
		int i, len = br.ReadInt32();
		HeroClips = new List<string>(len);
		for (i = 0; i < len; ++i) {
			HeroClips.Add(br.ReadString());
		}
		len = br.ReadInt32();
		OpponentClips = new List<string>(len);
		for (i = 0; i < len; ++i) {
			OpponentClips.Add(br.ReadString());
		}
		Round = br.ReadInt32();
		Damage = br.ReadSingle();
		len = br.ReadInt32();
		actionHero = new List<EActionType>(len);
		for (i = 0; i < len; ++i) {
			actionHero.Add((EActionType)br.ReadInt32());
		}
		len = br.ReadInt32();
		actionOpponent = new List<EActionType>(len);
		for (i = 0; i < len; ++i) {
			actionOpponent.Add((EActionType)br.ReadInt32());
		}
	}
}
