/// <summary>
/// Text record for one skill level: name, skills, description, next-level description and cost. All
/// are empty strings until set.
/// </summary>
internal class SkillLevelInfo
{
	public string name;

	public string skills;

	public string description;

	public string description_next_level;

	public string cost;

	public SkillLevelInfo()
	{
		name = string.Empty;
		skills = string.Empty;
		description = string.Empty;
		description_next_level = string.Empty;
		cost = string.Empty;
	}
}
