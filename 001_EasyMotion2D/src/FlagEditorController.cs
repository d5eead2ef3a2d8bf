/*
 * Edits a guild flag through UI clicks, covering its form, colour style, emblem and four colour
 * indices, all stored on gflag. Grid items carry their index in their GameObject name, and
 * RefreshView finds them again by the two-digit padded index, so names and indices must stay in
 * step. Each colour button reuses one shared ColorSelector. It points the selector at this object,
 * gives it the name of the OnSelect… handler for that slot, and gives it the swatch sprite. An
 * opener may set startFlagName, messageTarget and messageCallback before Start. OnOkClick stores
 * the flag name statically, reports it to the target and leaves the screen.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FlagEditorController : MonoBehaviour
{
    public UIBaseAtlas mAtlas;
    public GuildFlag gflag;

    private GameObject selectedForm;
    private GameObject selectedStyle;
    private GameObject selectedEmblem;
    public GameObject FlagForm;
    public GameObject FlagStyle;
    public GameObject FlagEmblem;
    public UIGrid gridForm;
    public UIGrid gridStyle;
    public UIGrid gridEmblem;
    public ColorSelector mColorSelector;
    public UISlicedSprite ColorEmbSprite;
    public UISlicedSprite ColorLayer1;
    public UISlicedSprite ColorLayer2;
    public UISlicedSprite ColorLayer3;
    /// <summary>
    /// If the opener leaves this empty, Start does not load a flag and gflag keeps its current
    /// settings.
    /// </summary>
    internal string startFlagName;
    /// <summary>
    /// Static, so the value is shared by all editors and survives the screen closing; only
    /// OnOkClick writes it.
    /// </summary>
    internal static string lastFlagName;
    /// <summary>
    /// Both this and messageCallback must be set for OnOkClick to send the flag name anywhere.
    /// </summary>
    internal Transform messageTarget;
    internal string messageCallback;
    /// <summary>
    /// Set by LoadFlag so that LateUpdate rebuilds the view once more at the end of the frame.
    /// </summary>
    private bool needRefresh;
    
    public FlagEditorController()
    {
        this.startFlagName = string.Empty;
    }

    static FlagEditorController()
    {
        lastFlagName = string.Empty;
    }

    private void Start()
    {
        // The selector stays hidden until one of the colour buttons opens it.
        TransformTools.SetActiveRecursively(this.mColorSelector.gameObject, false);
        if (!string.IsNullOrEmpty(this.startFlagName))
        {
            this.LoadFlag(this.startFlagName);
        }
    }

    private void OnClickForm(object sender)
    {
        // The clicked item's name is parsed as the form index. For example, an item named "03"
        // should yield 3, which RefreshView looks up again as "03".
        this.gflag.Form = NGUITools.ParseIndex(((GameObject) sender).name);
        // A null root only changes the highlight and does not scroll the grid.
        this.SetSelected(ref this.selectedForm, (GameObject)sender, null);
    }

    private void OnClickStyle(object sender)
    {
        this.gflag.ColorStyle = NGUITools.ParseIndex(((GameObject)sender).name.ToString());
        this.SetSelected(ref this.selectedStyle, (GameObject)sender, null);
        // Changing the style changes which colour layers are editable.
        this.UpdateColorLayers(this.gflag.ColorStyle);
    }

    private void OnClickEmblem(object sender)
    {
        this.gflag.Emblem = NGUITools.ParseIndex(((GameObject)sender).name);
        this.SetSelected(ref this.selectedEmblem, (GameObject)sender, null);
    }

    private void OnColorEmblemClick()
    {
        TransformTools.SetActiveRecursively(this.mColorSelector.gameObject, true);
        // Because the selector is shared, each button overwrites all three of its settings, so
        // only the most recently opened slot receives the choice.
        this.mColorSelector.parentObject = base.gameObject;
        this.mColorSelector.functionName = "OnSelectColorEmblem";
        this.mColorSelector.spriteButton = this.ColorEmbSprite;
    }

    private void OnSelectColorEmblem(object sender)
    {
        // The chosen colour arrives as a string and is parsed into an index; the swatch sprite is
        // not recoloured here.
        this.gflag.ColorEmblem = NGUITools.ParseIndex((string)sender);
    }

    private void OnColorLayer1Click()
    {
        TransformTools.SetActiveRecursively(this.mColorSelector.gameObject, true);
        this.mColorSelector.parentObject = base.gameObject;
        this.mColorSelector.functionName = "OnSelectColorLayer1";
        this.mColorSelector.spriteButton = this.ColorLayer1;
    }

    private void OnSelectColorLayer1(object sender)
    {
        this.gflag.ColorLayer1 = NGUITools.ParseIndex((string)sender);
    }

    private void OnColorLayer2Click()
    {
        TransformTools.SetActiveRecursively(this.mColorSelector.gameObject, true);
        this.mColorSelector.parentObject = base.gameObject;
        this.mColorSelector.functionName = "OnSelectColorLayer2";
        this.mColorSelector.spriteButton = this.ColorLayer2;
    }

    private void OnSelectColorLayer2(object sender)
    {
        this.gflag.ColorLayer2 = NGUITools.ParseIndex((string)sender);
    }

    private void OnColorLayer3Click()
    {
        TransformTools.SetActiveRecursively(this.mColorSelector.gameObject, true);
        this.mColorSelector.parentObject = base.gameObject;
        this.mColorSelector.functionName = "OnSelectColorLayer3";
        this.mColorSelector.spriteButton = this.ColorLayer3;
    }

    private void OnSelectColorLayer3(object sender)
    {
        this.gflag.ColorLayer3 = NGUITools.ParseIndex((string)sender);
    }

    /// <summary>
    /// The previous item is dimmed to alpha 100 of 255 and the new one gets full alpha. The ref
    /// parameter updates the caller's selection field. With a root, the panel springs to x = 314
    /// minus the item's x; for example, an item at x = 100 moves the root to x = 214.
    /// </summary>
    private void SetSelected(ref GameObject oldGo, GameObject newGo, GameObject root)
    {
        if (oldGo != null)
        {
            oldGo.GetComponentInChildren<UISprite>().color = new Color32((byte)255, (byte)255, (byte)255, (byte)100);
        }
        newGo.GetComponentInChildren<UISprite>().color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
        oldGo = newGo;
        if (root != null)
        {
            Vector3 localPosition = root.transform.localPosition;
            localPosition.x = (244f - newGo.transform.localPosition.x) + 70f;
            SpringPanel.Begin(root, localPosition, 10f);
        }
    }

    private void UpdateColorLayers(int colorStyle)
    {
        // Styles below 3 hide layer 1 and show layers 2 and 3. Style 5 shows only layer 1. Every
        // other value, including 3 and 4, shows all three layers.
        if (colorStyle < 3)
        {
            this.SetColorLayerEnabled(this.ColorLayer1, false);
            this.SetColorLayerEnabled(this.ColorLayer2, true);
            this.SetColorLayerEnabled(this.ColorLayer3, true);
        }
        else if (colorStyle == 5)
        {
            this.SetColorLayerEnabled(this.ColorLayer1, true);
            this.SetColorLayerEnabled(this.ColorLayer2, false);
            this.SetColorLayerEnabled(this.ColorLayer3, false);
        }
        else
        {
            this.SetColorLayerEnabled(this.ColorLayer1, true);
            this.SetColorLayerEnabled(this.ColorLayer2, true);
            this.SetColorLayerEnabled(this.ColorLayer3, true);
        }
    }

    private void SetColorLayerEnabled(UISlicedSprite spr, bool _enable)
    {
        // The swatch's objects and its parent's collider flag are switched together. The parent
        // must have a BoxCollider or this line throws.
        TransformTools.SetActiveRecursively(spr.gameObject, _enable);
        spr.transform.parent.GetComponent<BoxCollider>().isTrigger = !_enable;
    }

    private void OnRandomClick()
    {
        // Randomising can change every property, so both the layer visibility and the full view
        // are rebuilt.
        this.gflag.SetRandom();
        this.UpdateColorLayers(this.gflag.ColorStyle);
        this.RefreshView();
    }

    /// <summary>
    /// Recolours all swatches from their ids, then highlights and scrolls each grid to the flag's
    /// current item. FindChild returns null when no child has the padded name, so a missing item
    /// throws on .gameObject. PadLeft only pads, so index 7 looks up "07" and index 12 looks up
    /// "12".
    /// </summary>
    private void RefreshView()
    {
        this.ColorLayer1.color = ColorSelector.GetColorById(this.gflag.ColorLayer1);
        this.ColorLayer2.color = ColorSelector.GetColorById(this.gflag.ColorLayer2);
        this.ColorLayer3.color = ColorSelector.GetColorById(this.gflag.ColorLayer3);
        this.ColorEmbSprite.color = ColorSelector.GetColorById(this.gflag.ColorEmblem);
        Transform form = this.gridForm.transform.FindChild(this.gflag.Form.ToString().PadLeft(2, '0'));
        this.SetSelected(ref this.selectedForm, form.gameObject, this.FlagForm);
        Transform styleGo = this.gridStyle.transform.FindChild(this.gflag.ColorStyle.ToString().PadLeft(2, '0'));
        this.SetSelected(ref this.selectedStyle, styleGo.gameObject, this.FlagStyle);
        Transform emblemGo = this.gridEmblem.transform.FindChild(this.gflag.Emblem.ToString().PadLeft(2, '0'));
        this.SetSelected(ref this.selectedEmblem, emblemGo.gameObject, this.FlagEmblem);
    }

    private void LateUpdate()
    {
        // LoadFlag refreshes immediately, and this repeats the refresh once after the frame's
        // updates have run.
        if (this.needRefresh)
        {
            this.RefreshView();
            this.needRefresh = false;
        }
    }

    private void LoadFlag(string flagName)
    {
        this.gflag.ApplyFlag(flagName);
        this.needRefresh = true;
        this.RefreshView();
    }

    private void OnOkClick()
    {
        // The static name is saved even when there is no message target, and the message is sent
        // before the screen is left.
        lastFlagName = this.gflag.FlagName;
        if ((this.messageTarget != null) && !string.IsNullOrEmpty(this.messageCallback))
        {
            this.messageTarget.SendMessage(this.messageCallback, this.gflag.FlagName);
        }
        World.GoBackScreen();
    }
}
