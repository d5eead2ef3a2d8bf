/// <summary>
/// Icon size choices for a skills group, implicitly numbered 0 to 2.
/// </summary>
public enum ESkillsGroupIconSize
{ 
    small,
    middle,
    lagre,
}
