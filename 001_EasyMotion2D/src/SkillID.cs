/// <summary>
/// Skill identifiers 1 to 6; count 7 is one past level.
/// </summary>
public enum SkillID
{
	invalid = 0,
	attack = 1,
	defence = 2,
	agility = 3,
	health = 4,
	luck = 5,
	level = 6,

	count = 7,
}
