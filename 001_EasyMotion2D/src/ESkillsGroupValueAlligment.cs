/// <summary>
/// Value alignment for a skills group: left 0, center 1, right 2.
/// </summary>
public enum ESkillsGroupValueAlligment
{
    left,
    center,
    right,
}
