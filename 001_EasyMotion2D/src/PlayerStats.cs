using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Session data user in fight.
/// </summary>
class PlayerStats
{
	/// <summary>
	///  Fired when clicked "Shield" button cancel/select.
	/// </summary>
	public event BoolHandler m_UseShield;

	/// <summary>
	///  Fired when clicked "Trajectory" button cancel/select.
	/// </summary>
	public event BoolHandler m_Usetrajectory;

	/// <summary>
	///  Обработчик изменения взрывчатки 1 - перед изменением.
	/// </summary>
	public event IntRefPredicate m_Bomb1Correction;

	/// <summary>
	///  Обработчик изменения взрывчатки 2 - перед изменением.
	/// </summary>
	public event IntRefPredicate m_Bomb2Correction;

	/// <summary>
	///  Обработчик изменения количества траекторий - перед изменением.
	/// </summary>
	public event IntRefPredicate m_UserCountTrajectoryCorrection;

	/// <summary>
	///  Обработчик изменения количества щитов - перед изменением.
	/// </summary>
	public event IntRefPredicate m_UserCountShellCorrection;

	/// <summary>
	///  Обработчик изменения количества здоровья - перед изменением.
	/// </summary>
	public event IntRefPredicate m_UserHealthCorrection;

	/// <summary>
	///  Обработчик изменения взрывчатки 1.
	/// </summary>
	public event ProgressHandler m_UserBomb1Changed;

	/// <summary>
	///  Обработчик изменения взрывчатки 2.
	/// </summary>
	public event ProgressHandler m_UserBomb2Changed;

	/// <summary>
	///  Обработчик изменения количества траекторий.
	/// </summary>
	public event ProgressHandler m_UserCountTrajectoryChanged;

	/// <summary>
	///  Обработчик изменения количества щитов.
	/// </summary>
	public event ProgressHandler m_UserCountShellChanged;

	/// <summary>
	///  Обработчик изменения количества здоровья.
	/// </summary>
	public event ProgressHandler m_UserHealthChanged;

	/// <summary>
	///  Обработчик изменения урона.
	/// </summary>
	public event ProgressHandler m_UserDamageChanged;

	/// <summary>
	///  Fired when server sends information about bonuses you earned for killed monsters.
	/// </summary>
	public event EventHandler m_BonusEvent;

	/// <summary>
	///  Fired when experience changed.
	/// </summary>
	public event IntArrayIndexHandler m_UserRewardExperienceChanged;

	/// <summary>
	///  Fired when first money changed.
	/// </summary>
	public event IntArrayIndexHandler m_UserRewardMoney1Changed;

	/// <summary>
	///  Fired when second money changed.
	/// </summary>
	public event IntArrayIndexHandler m_UserRewardMoney2Changed;

	#region Property

	/// <summary>
	///  Damage that dealt user for last misses.
	/// </summary>
	public Int32 Damage
	{
		get { return m_damage; }
		set
		{
			// Listeners run before the field is written, so during the callback the getter still
			// returns the old value, which is also passed as the first argument.
			if (m_damage != value)
			{
				if(m_UserDamageChanged != null)
					m_UserDamageChanged(m_damage, value);
				m_damage = value;
			}
		}
	}

	/// <summary>
	/// Count bomb 1 consumed in fight.
	/// </summary>
	public Int32 Bomb1
	{
		get { return m_Bomb1; }
		set
		{
			// Negative input is dropped and the old count stays; a correction handler can still
			// lower the result, but it is clamped back to zero.
			if (value < 0)
			    return;

			if (m_Bomb1Correction != null)
			{
				Int32 corrected = value;
				// A correction handler may rewrite the value by reference before it is stored;
				// with several subscribers each sees the value left by the one before.
				m_Bomb1Correction(ref corrected);
			    value = corrected;
			    if (value < 0)
			        value = 0;
			}

			if (m_Bomb1 != value)
			{
				if(m_UserBomb1Changed != null)
					m_UserBomb1Changed(m_Bomb1, value);
				m_Bomb1 = value;
			}
		}
	}

	/// <summary>
	///  Is shield is used in the fight.
	/// </summary>
	public bool UseShield
	{
		get { return m_UseShield_; }
		set
		{
			// Without a subscriber the assignment is ignored, so the flag keeps its old value
			// (true at start) until a listener is attached.
			if (m_UseShield != null)
			{
				m_UseShield_ = value;
				m_UseShield(value);
			}
		}
	}

	/// <summary>
	///  Is trajectory used in the fight.
	/// </summary>
	public bool UseTrajectory
	{
		get { return m_UseTrajectory_; }
		set
		{
			// Without a subscriber the assignment is ignored, so the flag keeps its old value
			// (true at start) until a listener is attached.
			if (m_Usetrajectory != null)
			{
				m_UseTrajectory_ = value;
				m_Usetrajectory(value);
			}
		}
	}

	/// <summary>
	///  Count bomb 2 consumed in fight.
	/// </summary>
	public Int32 Bomb2
	{
		get { return m_Bomb2; }
		set
		{
			// Negative input is dropped and the old count stays; a correction handler can still
			// lower the result, but it is clamped back to zero.
			if (value < 0)
			    return;

			if (m_Bomb2Correction != null)
			{
				Int32 corrected = value;
				m_Bomb2Correction(ref corrected);
			    value = corrected;
                if (value < 0)
                    value = 0;
			}

			if (m_Bomb2 != value)
			{
				if(m_UserBomb2Changed != null)
					m_UserBomb2Changed(m_Bomb2, value);
				m_Bomb2 = value;
			}
		}
	}

	/// <summary>
	///  Count trajectories.
	/// </summary>
	public Int32 CountTrajectory
	{
		get { return m_CountTrajectory; }
		set
		{
			// Negative input is dropped; a corrected value below zero is clamped to zero.
			if (value < 0)
			    return;

			if (m_UserCountTrajectoryCorrection != null)
			{
				Int32 corrected = value;
				m_UserCountTrajectoryCorrection(ref corrected);
			    value = corrected;
			    if (value < 0)
			        value = 0;
			}

			if (m_CountTrajectory != value)
			{
				if(m_UserCountTrajectoryChanged != null)
					m_UserCountTrajectoryChanged(m_CountTrajectory, value);
				m_CountTrajectory = value;
			}
		}
	}

	/// <summary>
	///  Count shield.
	/// </summary>
	public Int32 CountShell
	{
		get { return m_CountShell; }
		set
		{
			// Negative input is dropped; a corrected value below zero is clamped to zero.
			if (value < 0)
			    return;

			if (m_UserCountShellCorrection != null)
			{
				Int32 corrected = value;
				m_UserCountShellCorrection(ref corrected);
			    value = corrected;
			    if (value < 0)
			        value = 0;
			}

			// Unlike the other counters, this fires the change event even when the value is the
			// same.
			if (m_UserCountShellChanged != null)
				m_UserCountShellChanged(m_CountShell, value);
			m_CountShell = value;
		}
	}

	/// <summary>
	///  Count health.
	/// </summary>
	public Int32 CountHealth
	{
		get { return m_CountHealth; }
		set
		{
			// Negative input is dropped; a corrected value below zero is clamped to zero.
			if (value < 0)
			    return;

			if (m_UserHealthCorrection != null)
			{
				Int32 corrected = value;
				m_UserHealthCorrection(ref corrected);
			    value = corrected;
			    if (value < 0)
			        value = 0;
			}

			if (m_CountHealth != value)
			{
				if(m_UserHealthChanged != null)
					m_UserHealthChanged(m_CountHealth, value);
				m_CountHealth = value;
			}
		}
	}

	/// <summary>
	///  Money1 rewarded user for fight.
	/// </summary>
	public Int32 Money1
	{
		get { return m_Money[0]; }
		set
		{
			// The event passes the whole money array together with experience, so a listener can
			// redraw all rewards from one call.
			m_Money[0] = value;
			if (m_UserRewardMoney1Changed != null)
				m_UserRewardMoney1Changed(m_Money, m_Experience);
		}
	}

	/// <summary>
	///  Money2 rewarded user for fight.
	/// </summary>
	public Int32 Money2
	{
		get { return m_Money[1]; }
		set
		{
			m_Money[1] = value;
			if (m_UserRewardMoney2Changed != null)
				m_UserRewardMoney2Changed(m_Money, m_Experience);
		}
	}

	/// <summary>
	///  Experience rewarded user for fight.
	/// </summary>
	public Int32 Experience
	{
		get { return m_Experience; }
		set
		{
			m_Experience = value;
			if (m_UserRewardExperienceChanged != null)
				m_UserRewardExperienceChanged(m_Money, m_Experience);
		}
	}
	#endregion

	#region Field

	/// <summary>
	/// Revenue from swag bonus in the fight.
	/// </summary>
	Dictionary<BuyPacketData.BuyType, Int32> m_bonus = new Dictionary<BuyPacketData.BuyType, Int32>();

	/// <summary>
	/// Percent of damage, which is obtained as a player Money.
	/// </summary>
	internal Single damage_percent_to_user = 20f;

	/// <summary>
	///  Base damage of fire.
	/// </summary>
	internal Single fire_base_damage = 5;
	/// <summary>
	///  Max damage of fire.
	/// </summary>
	internal Single fire_max_damage = 2.26f;
	/// <summary>
	///  Min damage of fire.
	/// </summary>
	internal Single fire_min_damage = 1.75f;

	/// <summary>
	///  Base damage of rock.
	/// </summary>
	internal Single rock_base_damage = 5;
	/// <summary>
	///  Max damage of rock.
	/// </summary>
	internal Single rock_max_damage = 1.26f;
	/// <summary>
	///  Min damage of rock.
	/// </summary>
	internal Single rock_min_damage = 0.75f;

	/// <summary>
	///  Base damage of shot.
	/// </summary>
	internal Single shot_base_damage = 2;
	/// <summary>
	///  Max damage of shot.
	/// </summary>
	internal Single shot_max_damage = 6.25f;
	/// <summary>
	///  Min damage of shot.
	/// </summary>
	internal Single shot_min_damage = 0.75f;

	/// <summary>
	///  Prizes of money 2.
	/// </summary>
	internal Int32[] money2_prizes = new Int32[] {};

	/// <summary>
	///  Monster count dead per kill with which bonus is falls.
	/// </summary>
	internal Int32 stage_1_hits = 10;
	/// <summary>
	///  Monster count dead per kill with which bonus is falls.
	/// </summary>
	internal Int32 stage_2_hits = 3;
	/// <summary>
	///  Monster count dead per kill with which bonus is falls.
	/// </summary>
	internal Int32 stage_3_hits = 1;

	/// <summary>
	/// Price of one fire.
	/// </summary>
	internal Int32 firePrice;
	/// <summary>
	/// Price of one health.
	/// </summary>
	internal Int32 healthPrice;
	/// <summary>
	/// Price of one trajectory.
	/// </summary>
	internal Int32 trajectoryPrice;
	/// <summary>
	/// Price of one shield.
	/// </summary>
	internal Int32 shieldPrice;
	/// <summary>
	/// Price of one shot.
	/// </summary>
	internal Int32 shotPrice;

	/// <summary>
	///  Count bomb 1 consumed in fight.
	/// </summary>
	Int32 m_Bomb1;

	/// <summary>
	///  Count bomb 2 consumed in fight.
	/// </summary>
	Int32 m_Bomb2;

	/// <summary>
	///  Count trajectories.
	/// </summary>
	Int32 m_CountTrajectory;

	/// <summary>
	///  Count shield.
	/// </summary>
	Int32 m_CountShell;

	/// <summary>
	///  Count health.
	/// </summary>
	Int32 m_CountHealth;

	/// <summary>
	/// Value of damage by which in this fight required. Each damage - this panel unit.
	/// </summary>
	Int32 m_damage;

	/// <summary>
	///  m_Money[0] - money 1 rewarded user for fight.
	///  m_Money[1] - money 2 rewarded user for fight.
	/// </summary>
	Int32[] m_Money = new Int32[3];
	/// <summary>
	/// Experience rewarded user for fight.
	/// </summary>
	Int32 m_Experience;

	/// <summary>
	///  Is shield is used in the fight.
	/// </summary>
	Boolean m_UseShield_ = true;

	/// <summary>
	///  Is trajectory used in the fight.
	/// </summary>
	Boolean m_UseTrajectory_ = true;

	/// <summary>
	/// Fire bonus gained by kills in the fight.
	/// </summary>
	Int32 m_fire;

	/// <summary>
	/// Shot bonus gained by kills in the fight.
	/// </summary>
	Int32 m_shot;

	/// <summary>
	/// Shield bonus gained by kills in the fight.
	/// </summary>
	Int32 m_shield;

	/// <summary>
	/// Trajectory bonus gained by kills in the fight.
	/// </summary>
	Int32 m_trajectory;

	/// <summary>
	/// Fired after Update has applied a fight table from the server.
	/// </summary>
	static EventHandler m_StatsLoaded;

	#endregion

	#region Method

	internal void Init()
	{
	}

	internal static void AddStatsLoaded(EventHandler value)
	{
		m_StatsLoaded += value;
	}

	internal static void RemoveStatsLoaded(EventHandler value)
	{
		m_StatsLoaded -= value;
	}

	/// <summary>
	///  Fight settings (dragon_config): the damage formula, the prizes and the kill stages. The keys are the field
	///  names; a missing key keeps the current value.
	/// </summary>
	internal void AddUserData(Dictionary<string, object> tbl)
	{
		damage_percent_to_user = ReadSingle(tbl, "damage_percent_to_user", damage_percent_to_user);
		fire_base_damage = ReadSingle(tbl, "fire_base_damage", fire_base_damage);
		fire_max_damage = ReadSingle(tbl, "fire_max_damage", fire_max_damage);
		fire_min_damage = ReadSingle(tbl, "fire_min_damage", fire_min_damage);
		rock_base_damage = ReadSingle(tbl, "rock_base_damage", rock_base_damage);
		rock_max_damage = ReadSingle(tbl, "rock_max_damage", rock_max_damage);
		rock_min_damage = ReadSingle(tbl, "rock_min_damage", rock_min_damage);
		shot_base_damage = ReadSingle(tbl, "shot_base_damage", shot_base_damage);
		shot_max_damage = ReadSingle(tbl, "shot_max_damage", shot_max_damage);
		shot_min_damage = ReadSingle(tbl, "shot_min_damage", shot_min_damage);
		stage_1_hits = (Int32)ReadSingle(tbl, "stage_1_hits", stage_1_hits);
		stage_2_hits = (Int32)ReadSingle(tbl, "stage_2_hits", stage_2_hits);
		stage_3_hits = (Int32)ReadSingle(tbl, "stage_3_hits", stage_3_hits);
		if (tbl.ContainsKey("money2_prizes") && tbl["money2_prizes"] is System.Collections.ArrayList)
		{
			System.Collections.ArrayList prizes = (System.Collections.ArrayList)tbl["money2_prizes"];
			money2_prizes = new Int32[prizes.Count];
			for (int i = 0; i < prizes.Count; i++)
				money2_prizes[i] = Convert.ToInt32(prizes[i]);
		}
	}

	/// <summary>
	///  Prices of one unit (dragon_prices), keyed by the BuyType name: fire, shot, shield, trajectory, health.
	/// </summary>
	internal void RemoveUserData(Dictionary<string, object> tbl)
	{
		firePrice = (Int32)ReadSingle(tbl, BuyPacketData.BuyType.fire.ToString(), firePrice);
		shotPrice = (Int32)ReadSingle(tbl, BuyPacketData.BuyType.shot.ToString(), shotPrice);
		shieldPrice = (Int32)ReadSingle(tbl, BuyPacketData.BuyType.shield.ToString(), shieldPrice);
		trajectoryPrice = (Int32)ReadSingle(tbl, BuyPacketData.BuyType.trajectory.ToString(), trajectoryPrice);
		healthPrice = (Int32)ReadSingle(tbl, BuyPacketData.BuyType.health.ToString(), healthPrice);
	}

	static Single ReadSingle(Dictionary<string, object> tbl, string key, Single current)
	{
		if (tbl == null || !tbl.ContainsKey(key) || tbl[key] == null)
			return current;
		return Convert.ToSingle(tbl[key]);
	}

	/// <summary>
	///  A bonus won in the fight has reached its button: the counts held back by Update are handed over.
	/// </summary>
	internal void ReleaseHeldBonuses()
	{
		Int32 fire = m_fire, shot = m_shot, shield = m_shield, trajectory = m_trajectory;
		m_fire = m_shot = m_shield = m_trajectory = 0;
		if (fire > 0)
			Bomb1 = Bomb1 + fire;
		if (shot > 0)
			Bomb2 = Bomb2 + shot;
		if (shield > 0)
			CountShell = CountShell + shield;
		if (trajectory > 0)
			CountTrajectory = CountTrajectory + trajectory;
	}

	/// <summary>
	///  Damage of one hit: the weapon's base damage times a random factor between its min and max, rounded up.
	///  A miss or an unknown weapon deals nothing.
	/// </summary>
	internal Int32 GetHitDamage(EHitTarget target, ProjectileKind weapon)
	{
		if (target == EHitTarget.miss)
			return 0;
		switch (weapon)
		{
			case ProjectileKind.rock:
				return Mathf.CeilToInt(UnityEngine.Random.Range(rock_min_damage, rock_max_damage) * rock_base_damage);
			case ProjectileKind.fire:
				return Mathf.CeilToInt(UnityEngine.Random.Range(fire_min_damage, fire_max_damage) * fire_base_damage);
			case ProjectileKind.shot:
				return Mathf.CeilToInt(UnityEngine.Random.Range(shot_min_damage, shot_max_damage) * shot_base_damage);
		}
		return 0;
	}

	/// <summary>
	///  Leaving the fight drops the bonuses still held back; the next server table counts them in.
	/// </summary>
	internal void DropHeldBonuses()
	{
		m_fire = m_shot = m_shield = m_trajectory = 0;
		m_bonus.Clear();
	}

	/// <summary>
	///  Takes one shield from a shield bonus that has not reached its button yet.
	/// </summary>
	internal bool TakeHeldShield()
	{
		if (m_shield <= 0)
			return false;
		m_shield--;
		return true;
	}

	/// <summary>
	///  Bomb 0 (rock) is unlimited; bomb 1 (fire) and bomb 2 (shot) need stock.
	/// </summary>
	internal bool IsBombReady(int bomb)
	{
		switch ((ProjectileKind)bomb)
		{
			case ProjectileKind.rock:
				return true;
			case ProjectileKind.fire:
				return Bomb1 > 0;
			case ProjectileKind.shot:
				return Bomb2 > 0;
		}
		return false;
	}

	/// <summary>
	///  Function currency formula.
	/// </summary>
	/// <param name="type">Item type.</param>
	/// <param name="count">Item count.</param>
	/// <returns>Price of the items.</returns>
	internal Int32 CalculatePrice(BuyPacketData.BuyType type, Int32 count)
	{
		// Unknown types such as health-less entries outside the switch give 0; count is not
		// checked, so a negative count gives a negative price.
		Int32 res = 0;
		switch (type)
		{
			case BuyPacketData.BuyType.fire:
				res = firePrice * count;
				break;
			case BuyPacketData.BuyType.health:
				res = healthPrice * count;
				break;
			case BuyPacketData.BuyType.shield:
				res = shieldPrice * count;
				break;
			case BuyPacketData.BuyType.shot:
				res = shotPrice * count;
				break;
			case BuyPacketData.BuyType.trajectory:
				res = trajectoryPrice * count;
				break;
		}
		return res;
	}

	/// <summary>
	///  Fill information about user.
	/// </summary>
	internal void Update(Dictionary<string, object> tbl)
	{
	    // Reads the fight state from a server table; every missing key resets its value to zero or
	    // false, so a partial table clears the fields it omits.
	    if (tbl.ContainsKey("bonus"))
	    {
	        var strBonus = (string) tbl["bonus"];
	        // bonus swag fight new format database.
	        var bonus = strBonus.Split(new[] {':'});
	        if (bonus.Length > 1)
	        {
	            if (bonus[0].Contains("shots"))
	                bonus[0] = "shot";

	            // Enum.Parse throws if the name does not match a BuyType member.
	            BuyPacketData.BuyType bonus_type = (BuyPacketData.BuyType) Enum.Parse(typeof (BuyPacketData.BuyType), bonus[0]);
	            Int32 count;
	            if (Int32.TryParse(bonus[1], out count) && count > 0)
	            {
	                switch (bonus_type)
	                {
	                    case BuyPacketData.BuyType.fire:
	                        m_fire += count;
	                        break;
	                    case BuyPacketData.BuyType.shot:
	                        m_shot += count;
	                        break;
	                    case BuyPacketData.BuyType.shield:
	                        m_shield += count;
	                        break;
	                    case BuyPacketData.BuyType.trajectory:
	                        m_trajectory += count;
	                        break;
	                }
	                // The dictionary holds one entry only for the event and is cleared right
	                // after, so Add never meets a duplicate key.
	                m_bonus.Add(bonus_type, count);
	                if (m_BonusEvent != null)
	                    m_BonusEvent(m_bonus, null);
	                m_bonus.Clear();
	            }
	        }
	    }
	    else
	        m_bonus.Clear();

	    if (tbl.ContainsKey("use_trajectory"))
	        UseTrajectory = (Boolean) tbl["use_trajectory"];
	    else
	        UseTrajectory = false;

	    if (tbl.ContainsKey("use_shield"))
	        UseShield = (Boolean) tbl["use_shield"];
	    else
	        UseShield = false;

	    if (tbl.ContainsKey("shots"))
	        Bomb2 = (Int32) tbl["shots"] - m_shot;
	    else
	        Bomb2 = 0;
	    if (tbl.ContainsKey("fire"))
	        Bomb1 = (Int32) tbl["fire"] - m_fire;
	    else
	        Bomb1 = 0;
	    if (tbl.ContainsKey("damage"))
	        Damage = (Int32) tbl["damage"];
	    else
	        Damage = 0;
	    if (tbl.ContainsKey("shield"))
	        CountShell = (Int32) tbl["shield"] - m_shield;
	    else
	        CountShell = 0;
	    if (tbl.ContainsKey("trajectory"))
	        CountTrajectory = (Int32) tbl["trajectory"] - m_trajectory;
	    else
	        CountTrajectory = 0;
	    if (tbl.ContainsKey("money1"))
	        Money1 = (Int32) tbl["money1"];
	    else
	        Money1 = 0;
	    if (tbl.ContainsKey("money2"))
	        Money2 = (Int32) tbl["money2"];
	    else
	        Money2 = 0;
	    // money3 is added on top of money2 and fires the money2 event a second time.
	    if (tbl.ContainsKey("money3"))
	        Money2 = Money2 + (Int32) tbl["money3"];
	    if (tbl.ContainsKey("experience"))
	        Experience = (Int32) tbl["experience"];
	    else
	        Experience = 0;
	    if (m_StatsLoaded != null)
	        m_StatsLoaded(this, null);
	}

	#endregion
}
