/// <summary>
/// Serializes one hit as JSON with damage, target and weapon. group_id and group_count (default 5)
/// are not written; the weapon starts as invalid.
/// </summary>
internal class HitData : PacketDataBase
{
	internal override string GetData(bool comma) {
		return "{ \"hit\": { \"damage\":" + m_Damage + " , \"hit_target\":\"" + m_Hit + "\" , \"weapon\":\"" + m_weapon + "\"} }" + (comma ? "," : string.Empty);
	}

	public EHitTarget m_Hit;

	public int m_Damage;

	public ProjectileKind m_weapon;

	public int group_id;

	public int group_count;

    public HitData()
	{
		group_count = 5;
		m_weapon = ProjectileKind.invalid;
	}
}
