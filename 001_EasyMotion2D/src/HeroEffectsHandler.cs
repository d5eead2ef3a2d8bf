/*
 * Fills a UITable with one label for each of the character's info columns, then asks for
 * statistics and adds one more item that lists them. Each content change sets repositionNow so the
 * table lays out its rows again.
 */
using UnityEngine;
using  System.Collections.Generic;

public class HeroEffectsHandler : MonoBehaviour 
{	
	[SerializeField]
	private	Transform	m_Template= null;
	
	private	Transform	m_StatisticsItem	= null;
	
	private	void	Start()
	{
		List<ColumnInfo>	list	= World.GetCharacter().GetInfoColumns();
		
		GameObject	container	= null;
		// The first column is written into the template itself, and a clone is made after every
		// column but the last. Three columns give the template plus two clones, each filled on the
		// next pass.
		for( int	i = 0; i < list.Count; i++)
		{
			if( container == null)
				container	= m_Template.gameObject;
			
			
			UILabelBackground	background	= container.transform.GetComponentInChildren<UILabelBackground>();
			
			UILabel text			= background.GetComponentInChildren<UILabel>();
			UISprite bg			= background.GetComponentInChildren<UISprite>();
			
			text.text	=	list[i].ToLabelText();
			text.eventReciever	= transform;
			// The label calls this method by name after it recalculates its content, so the string
			// must match the method.
			text.functionNameOnRecalc	= "OnLebelSetContent";
			Vector3	tmp	= bg.transform.localScale;
			
			if( i < list.Count -1 )
			{
				container	= (GameObject)GameObject.Instantiate( m_Template.gameObject );
				container.transform.parent	= m_Template.parent;
				container.transform.localScale	= m_Template.transform.localScale;
				
				container.transform.localPosition	= m_Template.transform.localPosition;
			}
		}
		m_Template.parent.GetComponent<UITable>().repositionNow	= true;
		
		RequestStatistics();
	}
	
	public void	OnLebelSetContent()
	{
		m_Template.parent.GetComponent<UITable>().repositionNow	= true;
	}
	
	private	void	Reposition()
	{
		m_Template.parent.GetComponent<UITable>().repositionNow	= true;
	}

	private	void	RequestStatistics()
	{
		World.GetCharacter().UpdateStatictics( OnStatisticsReceived);
		
	}
	
	private	void	OnStatisticsReceived(
		object 		sender,
		System.EventArgs	eventData)
	{
		// Unity's equality is true here once the component is destroyed, so a late callback does
		// nothing.
		if( this == null) return;
		
		// The item is created only once; later callbacks only rewrite its text.
		if( m_StatisticsItem == null)
		{
			m_StatisticsItem	= ((GameObject)GameObject.Instantiate( m_Template.gameObject )).transform;
			
			m_StatisticsItem.parent	= m_Template.parent;
			m_StatisticsItem.localScale	= m_Template.transform.localScale;
			m_StatisticsItem.localPosition	= m_Template.transform.localPosition;
			
			BoxCollider	col	= m_StatisticsItem.GetComponentInChildren<BoxCollider>();
			Vector3	tmp	= col.extents;
			tmp.y	= 300.0f;
			col.extents	= tmp;
		}
		
		UILabel	text	= m_StatisticsItem.GetComponentInChildren<UILabel>();
		if( text == null) return;
		
		string	fullText	= "[feb7b5]" + Locale.GetText( 1693);
		
		// Each EStatistics value's int is used as a locale key, and &value is replaced by the
		// character's stat inside color tags.
		foreach( EStatistics	stat in System.Enum.GetValues( typeof( EStatistics)))
		{
			fullText	+= "\n" + Locale.GetText( (int)stat).Replace("&value", "[ffffff]"
				+ World.GetCharacter().statistics[ stat].ToString()) + "[-]";
		}
		
		text.text	= fullText + "[-]";
		
		m_Template.parent.GetComponent<UITable>().repositionNow	= true;
		
	}
}
