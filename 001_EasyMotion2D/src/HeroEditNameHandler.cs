/*
 * Shows a name in a label and forwards button presses to the callback given to Init; presses
 * before Init, or after a null callback, are dropped.
 */
using UnityEngine;

public class HeroEditNameHandler : MonoBehaviour 
{
	private ButtonResultHandler m_OnClick = null;
	[SerializeField]
	private UILabel m_Text= null;
	internal string GetName()
	{

		if( m_Text != null)
		{
			return m_Text.text;
		}
		return "VASYAPUPKIN";
	}

	internal void Init (ButtonResultHandler _click, string name)
	{
		m_Text.text = name;
		m_OnClick = _click;
	}
	void Start () {
		
	}
	
	void Update () {
	
	}
	private	void	OnClick(
		EButton btn)
	{
		if( m_OnClick != null )
		{
			m_OnClick( this, btn );
		}
	}
	private	void	OnGlobalKeyClick(
		KeyCode	key)
	{
		// Only Return maps to Ok; every other global key counts as Back.
		EButton	btn = EButton.Back;
		if(	key == KeyCode.Return	)
			btn	= EButton.Ok;
		OnClick(	btn	);
	}
	private	void	OnGlobalBackClick()
	{
		OnClick(	EButton.Back	);
	}
}
