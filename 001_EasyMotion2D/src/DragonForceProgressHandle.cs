/*
 * Builds a row of 23 sprites in a UIGrid: the template plus 22 transparent copies. It shows
 * progress as how many of them, counted from the front of the list, are opaque. SetProgress keeps
 * filledCount and changes only the sprites between the old count and the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonForceProgressHandle : MonoBehaviour
{
    [SerializeField]
    private UISlicedSprite m_Template;
    [SerializeField]
    private UIGrid m_grid;
    private List<UISlicedSprite> items = new List<UISlicedSprite>();
    private int filledCount;

    private void Start()
    {
        items.Add( m_Template );
        // Counting down from 21 to 0 makes 22 copies, named "021_Item" to "000_Item". The
        // template, already in the list, keeps its own alpha.
        for ( int i = 21; i >= 0; i-- )
        {
            Transform transform = ( Transform )Object.Instantiate( m_Template.transform );
            transform.name = i.ToString().PadLeft( 3, '0' ) + "_Item";
            transform.parent = m_Template.transform.parent;
            transform.localScale = m_Template.transform.localScale;
            UISlicedSprite component = transform.GetComponent<UISlicedSprite>();
            component.color = new Color( component.color.r, component.color.g, component.color.b, 0f );
            items.Add( component );
        }
        m_grid.repositionNow = true;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Пересчитать проценты 
    /// </summary>
    /// <param name="curr"></param>
    /// <param name="max"></param>
    internal void SetProgress( float curr, float max )
    {
        if ( curr == 0f )
        {
            foreach ( UISlicedSprite current in items )
            {
                Color color = current.color;
                current.color = new Color( color.r, color.g, color.b, 0f );
            }
            filledCount = 0;
            return;
        }
        // The result is truncated. Example: curr 5, max 10 gives 23 × 0.5 = 11.5, so indices 0–10
        // are lit. curr equal to max lights all 23.
        int num = ( int )( items.Count * ( curr / max ) );
        if ( num > filledCount )
        {
            for ( int i = filledCount; i < num; i++ )
            {
                Color color2 = items[i].color;
                items[i].color = new Color( color2.r, color2.g, color2.b, 1f );
            }
        }
        else if ( num < filledCount )
        {
            // Runs from the old count down to the new count inclusive. The bounds check is needed
            // because filledCount can be 23, one past the last index.
            for ( int j = filledCount; j >= num; j-- )
            {
                if ( j < items.Count )
                {
                    Color color3 = items[j].color;
                    items[j].color = new Color( color3.r, color3.g, color3.b, 0f );
                }
            }
        }
        filledCount = num;
    }
}
