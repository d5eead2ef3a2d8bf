/*
 * Builds a palette of sixteen clickable color swatches under a child UIGrid when the object
 * starts. Each swatch is named "Color_" plus its index and tinted with GetColorById for that
 * index. A click goes through UIButtonMessage to OnColorSelect, which sends the swatch name to
 * parentObject, retints spriteButton with the same color and then hides the whole selector. The
 * index inside the object name is the only link between a swatch and its color.
 */
using UnityEngine;

public class ColorSelector : MonoBehaviour
{
    /// <summary>
    /// Atlas the swatch sprites are drawn from; it has to contain the sprite name assigned in
    /// CreatePic.
    /// </summary>
    public UIBaseAtlas mAtlas;
    public GameObject parentObject;
    public string functionName;    // Пример: OnClickSelectMaterial
	/// <summary>
	/// Optional sprite that takes on the chosen color after a selection.
	/// </summary>
	public UISlicedSprite spriteButton;

	// Use this for initialization
	void Start ()
    {
        // Needs a UIGrid somewhere among this object's children, because every swatch is parented
        // to it.
        UIGrid grid = this.transform.GetComponentInChildren<UIGrid>();
        // Runs for indices 0 to 15 inclusive, sixteen swatches in all, which matches the id cases
        // in GetColorById.
        for (int i = 0; i <= 15; i++)
        {
            string colorName = i.ToString();
            CreatePic( grid.transform, i, grid.cellHeight );
        }
        // Sets the grid's reposition flag so the newly added swatches get laid out in cells.
        grid.repositionNow = true;
	}

    private void CreatePic( Transform parent, int idx, float deltaY )
    {
        GameObject gui = new GameObject( "Color_" + idx );
        gui.transform.parent = parent;
        gui.transform.localPosition = new Vector3( 0, 0, -3f );
        gui.AddComponent<UIDragPanelContents>();
        gui.transform.localScale = new Vector3( 1, 1, 1 );

        UISprite sprInfo = NGUITools.AddWidget<UISprite>( gui );
        sprInfo.atlas = mAtlas;
        // The 130 by 60 local scale gives every swatch the same size before the grid arranges
        // them.
        sprInfo.transform.localScale = new Vector3( 130, 60, 1 );
        sprInfo.transform.localPosition = new Vector3( 0, 0, 0 );
        sprInfo.spriteName = "fled_istyle_5";
        sprInfo.color = GetColorById( idx );


        // The collider is added so clicks on the swatch reach its UIButtonMessage.
        NGUITools.AddWidgetCollider( gui );
        gui.collider.isTrigger = false;

        UIButtonMessage mb = gui.AddComponent<UIButtonMessage>();
        mb.target = this.gameObject;
        // The swatch's own GameObject comes into OnColorSelect as sender, which is why the handler
        // casts it.
        mb.functionName = "OnColorSelect"; 
    }

    void OnColorSelect( object  sender )
    {
        if (parentObject != null)
        {
            // Sends the swatch name, for example "Color_7", not a color, so the receiver has to
            // get the index from the name itself.
            parentObject.SendMessage(functionName, ((GameObject)sender).name);
        }

		if (spriteButton != null) 
		{
			// Turns the swatch name back into its index so the button gets the same color as the
			// swatch.
			spriteButton.color = GetColorById(NGUITools.ParseIndex(((GameObject)sender).name));
		}

        TransformTools.SetActiveRecursively( this.gameObject, false );
    }


    /// <summary>
    /// Ids from 0 to 15 have their own colors; any other id returns the same white as id 0.
    /// </summary>
    static public Color32 GetColorById( int id )
    {
        switch( id )
        {
            case 0: return new Color32( 0xff, 0xff, 0xff, 0xff );

            case 1: return new Color32( 0x80, 0x80, 0x80, 0xff );
            case 2: return new Color32( 0x00, 0x00, 0x00, 0xff );
            case 3: return new Color32( 0x80, 0x00, 0x00, 0xff );
            case 4: return new Color32( 0xd1, 0x00, 0x00, 0xff );
            case 5: return new Color32( 0xe0, 0x7e, 0x00, 0xff );
            case 6: return new Color32( 0xff, 0xe4, 0x00, 0xff );
            case 7: return new Color32( 0x77, 0x3b, 0x13, 0xff );
            case 8: return new Color32( 0x21, 0xde, 0x21, 0xff );
            case 9: return new Color32( 0x0f, 0x70, 0x0f, 0xff );
            case 10: return new Color32( 0x00, 0x80, 0x80, 0xff );
            case 11: return new Color32( 0x2b, 0x9b, 0xd3, 0xff );
            case 12: return new Color32( 0x1b, 0x22, 0xab, 0xff );
            case 13: return new Color32( 0x6c, 0x00, 0xff, 0xff );
            case 14: return new Color32( 0x91, 0x18, 0x82, 0xff );
            case 15: return new Color32( 0xd9, 0x36, 0x9e, 0xff );
        }

        return new Color32( 0xff, 0xff, 0xff, 0xff );
    }

    /// <summary>
    /// Hides the selector the same way a selection does, but without notifying parentObject.
    /// </summary>
    private void CloseSelector()
    {
        TransformTools.SetActiveRecursively( this.gameObject, false );
    }
}
