/*
 * Builds text from a bitmap font by attaching one sprite per glyph, placed by its offsets, its
 * advance and the kerning with the previous glyph. Setting text clears the renderer and rebuilds
 * the layout. The four serialized corner colors are copied into the base colors on each rebuild
 * and by the color setters.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BitmapFontTextRenderer : SpriteRenderer
{
    [SerializeField]
    protected Color __colorLB = Color.white;

    [SerializeField]
    protected Color __colorLT = Color.white;

    [SerializeField]
    protected Color __colorRB = Color.white;

    [SerializeField]
    protected Color __colorRT = Color.white;

    [SerializeField]
    private string _text;

    public BitmapFont font;
    public bool textArea;

    /// <summary>
    /// The default wrap area is 50 wide and 10 high.
    /// </summary>
    public BitmapFontTextRenderer()
    {
        this.textAreaSize = new Vector2(50f, 10f);
        this.realTextAreaSize = Vector2.zero;
    }

    internal override void OnEnable()
    {
        base.OnEnable();
        // Reassigning text rebuilds the glyphs once the renderer is enabled.
        this.text = this.text;
    }

    private void updateText(string text)
    {
        // Nothing is rebuilt without a font, a render mode, or an enabled component on an active
        // object.
        if (this.font != null && base.enabled && (this.renderMode != null && base.gameObject.active))
        {
            float x = 0f;
            float y = 0f;
            char prev = '\x0000';
            this.Clear();
            this.realTextAreaSize = Vector2.zero;
            this.realTextAreaSize.y = this.font.common.lineHeight;
            if (text.Length != 0)
            {
                this._colorLT = this.__colorLT;
                this._colorRT = this.__colorRT;
                this._colorLB = this.__colorLB;
                this._colorRB = this.__colorRB;
                this.Resize(text.Length * 2);
                for (int index = 0; index < text.Length; index++)
                {
                    char ch = text[index];
                    EasyMotion2D.FontChar ch2 = this.font.GetChar(ch);
                    // Characters missing from the font are skipped and do not change prev, the
                    // character used for kerning.
                    if (ch2 != null)
                    {
                        int kerning = this.font.GetKerning(prev, ch);
                        // Wraps when the glyph's left edge reaches the width. With width 50, x 48,
                        // offset 2 and kerning 0, 50 ≥ 50 sends it to x 0 one line lower.
                        if (this.textArea && (x + ch2.xOffset + kerning) >= this.textAreaSize.x)
                        {
                            x = 0f;
                            y -= this.font.common.lineHeight;
                            this.realTextAreaSize.x = this.textAreaSize.x;
                            this.realTextAreaSize.y += this.font.common.lineHeight;
                        }
                        else
                        {
                            this.realTextAreaSize.x += ch2.xAdvance;
                        }
                        var spriteTransform = this.GetSpriteTransform(this.AttachSprite(ch2.sprite));
                        // The glyph's y offset is subtracted because lines grow downward.
                        spriteTransform.position = new Vector2(x + ch2.xOffset + kerning, y - ch2.yOffset);
                        x += ch2.xAdvance;
                        prev = ch;
                    }
                }
                // In other update modes, Apply is not called here.
                if (this.updateMode == RenderMode.SpriteRenderer)
                {
                    this.Apply();
                }
            }
        }
    }

    public Color colorLB
    {
        get
        {
            return this.__colorLB;
        }
        set
        {
            // Setting both fields shows the color at once and keeps it for the next rebuild.
            this._colorLB = this.__colorLB = value;
        }
    }

    public Color colorLT
    {
        get
        {
            return this.__colorLT;
        }
        set
        {
            this._colorLT = this.__colorLT = value;
        }
    }

    public Color colorRB
    {
        get
        {
            return this.__colorRB;
        }
        set
        {
            this._colorRB = this.__colorRB = value;
        }
    }

    public Color colorRT
    {
        get
        {
            return this.__colorRT;
        }
        set
        {
            this._colorRT = this.__colorRT = value;
        }
    }

    public string text
    {
        get
        {
            return this._text;
        }
        set
        {
            this._text = value;
            this.updateText(this._text);
        }
    }
}
