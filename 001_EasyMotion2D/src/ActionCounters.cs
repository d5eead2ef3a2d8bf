using System.Collections.Generic;

/// <summary>
/// Remaining action counts; each is clamped so it never goes below zero.
/// </summary>
internal class ActionCounters
{
	internal int hitCount;

	internal int missCount;

	internal int dodgeCount;

	internal int otherCount;

	internal int fireCount;

	internal int shotCount;

	internal int attackCount;

	public ActionCounters()
	{
	}

	// Local uses not yet reported to the server, under the names the two dragon games count
	// them by: trajectory aids (attackCount), bombs of type 1 (fireCount) and of type 2
	// (shotCount). UpdateCounters takes them off as the hits are sent.
	internal int FlightCorrectionTot { get { return attackCount; } set { attackCount = value; } }

	internal int TimesWithTrajectory { get { return attackCount; } set { attackCount = value; } }

	internal int ClickBomb1Tot { get { return fireCount; } set { fireCount = value; } }

	internal int UsedBomb1 { get { return fireCount; } set { fireCount = value; } }

	internal int ClickBomb2Tot { get { return shotCount; } set { shotCount = value; } }

	internal int UsedBomb2 { get { return shotCount; } set { shotCount = value; } }

	/// <summary>
	/// Starts a new batch once the pending hits have been sent: the hits and the damage counted for
	/// that batch go back to zero.
	/// </summary>
	internal void ResetBatchCounts()
	{
		hitCount = 0;
		dodgeCount = 0;
	}

	internal void ClearDragon()
	{
		ResetBatchCounts();
	}

	internal void UpdateCounters(Dictionary<int, PacketDataBase> m_ActionsProcess)
	{
		foreach (KeyValuePair<int, PacketDataBase> valuePair in m_ActionsProcess)
		{
			if (valuePair.Value is HitData)
			{
				HitData value = (HitData)valuePair.Value;
				// Shot and fire hits each take one from their own count and one from attackCount.
				if (value.m_weapon == ProjectileKind.shot)
				{
					this.shotCount--;
					this.attackCount--;
					if (this.shotCount < 0)
					{
						this.shotCount = 0;
					}
					if (this.attackCount < 0)
					{
						this.attackCount = 0;
					}
				}
				if (value.m_weapon == ProjectileKind.fire)
				{
					this.fireCount--;
					this.attackCount--;
					if (this.fireCount < 0)
					{
						this.fireCount = 0;
					}
					if (this.attackCount < 0)
					{
						this.attackCount = 0;
					}
				}
				// A base hit takes one from attackCount only.
				if (value.m_weapon == ProjectileKind.basehit)
				{
					this.attackCount--;
					if (this.attackCount < 0)
					{
						this.attackCount = 0;
					}
				}
			}
			else if (valuePair.Value is DragonHitData)
			{
				// Dragon hits take one from otherCount.
				this.otherCount--;
				if (this.otherCount < 0)
				{
					this.otherCount = 0;
				}
			}
		}
	}
}
