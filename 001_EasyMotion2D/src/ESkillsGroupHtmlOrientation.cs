/// <summary>
/// Layout of an icon and its text within a skills group. Line is 0.
/// </summary>
public enum ESkillsGroupHtmlOrientation
{
	/// <summary>
	/// [icon text]  
	/// </summary>
    Line = 0,

	/// <summary>
	/// [icon  ]
	/// [  text]  
	/// </summary>
    TableLeft,

	/// <summary>
	/// [  icon]
	/// [text  ]
	/// </summary>
    TableRight,

	/// <summary>
	/// [icon  ]
	/// [text  ]  
	/// </summary>
    TableTop,

	/// <summary>
	/// [  text]
	/// [icon  ]  
	/// </summary>
    TableBottom,

}
