// Stand-in for the game's server: the state of the dragon raid (the one dragon over every village, and each hero's
// stock and damage in the raid).
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// The dragon: it stays over the villages from ArrivedAt until WillFlyAt (Unix seconds), or until its life is gone.
	/// </summary>
	internal class Dragon
	{
		internal int Id;
		internal string Name;
		internal int MaxLife;
		internal int Life;
		internal int ArrivedAt;
		internal int WillFlyAt;
		// Set once its end (killed or flown away) has been told to the heroes who fought it.
		internal bool Settled;
	}

	internal partial class Character
	{
		// Stock bought or won in the raid: fire bombs, shots, shield and trajectory charges.
		internal int DragonFire;
		internal int DragonShots;
		internal int DragonShield;
		internal int DragonTrajectory;
		internal bool DragonUseShield = true;
		internal bool DragonUseTrajectory = true;
		// The damage dealt to the current dragon (DragonId) and the reward it has earned so far.
		internal int DragonId;
		internal int DragonDamage;
		internal int DragonRewardMoney1;
		internal int DragonRewardExperience;
	}

	internal partial class GameState
	{
		private Dragon m_Dragon;
		private bool m_DragonChecked;

		/// <summary>
		/// The dragon while it is over the villages, else null. It comes when the server starts if the environment
		/// variable GAMESERVER_DRAGON_SECONDS names how many seconds it stays (a tester's setting: the server
		/// stand-in has no schedule of its own); it leaves when the time is up or its life is gone.
		/// </summary>
		internal Dragon Dragon
		{
			get
			{
				if (!m_DragonChecked)
				{
					m_DragonChecked = true;
					int seconds;
					if (int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_DRAGON_SECONDS"), out seconds) && seconds > 0)
					{
						int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
						m_Dragon = new Dragon { Id = 1, Name = "Ignarok", MaxLife = 5000, Life = 5000, ArrivedAt = now, WillFlyAt = now + seconds };
					}
				}
				if (m_Dragon != null && (m_Dragon.Life <= 0 || m_Dragon.WillFlyAt <= (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()))
				{
					SettleDragon(m_Dragon);
					return null;
				}
				return m_Dragon;
			}
		}

		/// <summary>
		/// The dragon's end, told once to each hero who joined its raid as an event: killed, DRAGON_WIN (44) with the
		/// first place and the hero's reward (the gold earned by the hits, the shrooms prize of the hero's place,
		/// paid now, and the experience); flown away, DRAGON_LOSE (45) with the gold all fighters earned and their
		/// number.
		/// </summary>
		private void SettleDragon(Dragon dragon)
		{
			if (dragon.Settled)
			{
				return;
			}
			dragon.Settled = true;
			List<Account> joined = m_Accounts.FindAll(a => a.Hero.DragonId == dragon.Id);
			List<Account> fighters = DragonFighters(dragon.Id);
			int totalMoney = 0;
			foreach (Account account in fighters)
			{
				totalMoney += account.Hero.DragonRewardMoney1;
			}
			foreach (Account account in joined)
			{
				Character hero = account.Hero;
				Dictionary<string, object> item = new Dictionary<string, object> { { "dragon_id", dragon.Id } };
				if (dragon.Life <= 0)
				{
					int place = fighters.IndexOf(account);
					int prize = place >= 0 && place < DragonPrizes.Length ? DragonPrizes[place] : 0;
					hero.Money2 += prize;
					item.Add("kind", 44);
					item.Add("first_place_id", fighters.Count > 0 ? fighters[0].Id : 0);
					item.Add("first_place_name", fighters.Count > 0 ? fighters[0].Hero.Name : string.Empty);
					item.Add("first_place_damage", fighters.Count > 0 ? fighters[0].Hero.DragonDamage : 0);
					item.Add("money", hero.DragonRewardMoney1);
					item.Add("money2", prize);
					item.Add("experience", hero.DragonRewardExperience);
				}
				else
				{
					item.Add("kind", 45);
					item.Add("total_money", totalMoney);
					item.Add("total_users", fighters.Count);
				}
				account.Events.Add(item);
			}
		}

		/// <summary>
		/// The shrooms (money2) the places of the rating win when the dragon is killed, from the first place down.
		/// </summary>
		internal static readonly int[] DragonPrizes = { 50, 30, 20, 10, 5 };

		/// <summary>
		/// The heroes who have fought the dragon of that id, by damage dealt (most first).
		/// </summary>
		internal List<Account> DragonFighters(int dragonId)
		{
			List<Account> fighters = m_Accounts.FindAll(a => a.Hero.DragonId == dragonId && a.Hero.DragonDamage > 0);
			fighters.Sort((a, b) => b.Hero.DragonDamage.CompareTo(a.Hero.DragonDamage));
			return fighters;
		}
	}
}
