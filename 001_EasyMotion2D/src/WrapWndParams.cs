/*
 * Gathers the settings for one dialog window: ids, caption and text, a button list with optional
 * custom labels, sound, layout values and free-form extras. Both constructors fill the same
 * defaults, a single Ok button, the ib_notice id, the pop-up sound, window id 147, 1.2 line
 * spacing and centred text, and the second then replaces the window id. ParseButtons and AddExtra
 * extend those values after construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class WrapWndParams
{
    internal WrapWndParams()
    {
        this.NoticeId = "ib_notice";
        this.Caption = string.Empty;
        this.text = string.Empty;
        this.Buttons = new ArrayList();
        // ParseButtons only appends, so Ok stays in the list even when the parsed entries name
        // other buttons.
        this.Buttons.Add(EButton.Ok);
        this.ButtonTexts = new Dictionary<EButton, string>();
        this.sound = EDialogSound.ui_pop_up;
        this.WindowId = 147;
        this.LineSpacing = 1.2f;
        this.TextPivot = ETextPivot.center;
        this.ExtraText = string.Empty;
    }

    internal WrapWndParams(int _wnd_custom_id)
    {
        this.NoticeId = "ib_notice";
        this.Caption = string.Empty;
        this.text = string.Empty;
        this.Buttons = new ArrayList();
        this.Buttons.Add(EButton.Ok);
        this.ButtonTexts = new Dictionary<EButton, string>();
        this.sound = EDialogSound.ui_pop_up;
        this.WindowId = 147;
        this.LineSpacing = 1.2f;
        this.TextPivot = ETextPivot.center;
        this.ExtraText = string.Empty;
        this.WindowId = _wnd_custom_id;
    }

    internal void ParseButtons(ArrayList lst)
    {
        if (lst == null)
        {
            return;
        }

        // Each entry has the form name or name:label, and every element must be a string because
        // the cast happens outside the try. For example, "Ok:Accept" adds nothing to Buttons,
        // since Ok is already present, and sets Ok's label to World.ValidateMethodName("Accept").
        foreach (string text in lst)
        {
            EButton eButton = EButton.Ok;
            string[] array = text.Split(new char[]
            {
                ':'
            });
            try
            {
                // A name that is not an EButton member makes Enum.Parse throw. The empty catch
                // skips that entry and keeps the entries already applied.
                eButton = (EButton) Enum.Parse(typeof(EButton), array[0]);
                if (!this.Buttons.Contains(eButton))
                {
                    this.Buttons.Add(eButton);
                }

                // Only the segment after the first colon is used, so "Ok:a:b" gives the label "a".
                if (array.Length > 1)
                {
                    this.ButtonTexts[eButton] = World.ValidateMethodName(array[1]);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    internal void AddExtra(string name, object val)
    {
        // Extras is created on first use. Dictionary.Add throws ArgumentException when the same
        // name is added twice.
        if (this.Extras == null)
        {
            this.Extras = new Dictionary<string, object>();
        }

        this.Extras.Add(name, val);
    }

    internal int WindowId;

    internal string NoticeId;

    internal string Caption;

    internal string text;

    internal ArrayList Buttons;

    internal Dictionary<EButton, string> ButtonTexts;

    internal Dictionary<string, object> Extras = null;

    internal ButtonResultHandler Style;

    internal WindowProperties Properties = null;

    internal object Context = null;

    internal bool FlagOne = false;

    internal bool FlagTwo = false;

    internal bool FlagThree = false;

    internal float LineSpacing = 0f;

    internal bool FlagFour = false;

    internal ETextPivot TextPivot;

    internal string ExtraText = null;

    internal EDialogSound sound;

    internal object Payload = null;
}
