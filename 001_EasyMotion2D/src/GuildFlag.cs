/*
 * Renders a guild flag from three filled layers and an emblem sprite, and keeps it encoded as an
 * 8-character hex name. ApplyFlag decodes a name into the properties. Each property setter updates
 * its sprites and calls UpdateFlag, which rebuilds _FlagName from all fields, so the name and the
 * visuals stay in step after any change. SetRandom fills every field through the same setters.
 */
using UnityEngine;

public class GuildFlag : MonoBehaviour
{
	private int form = 1;

	private int colorStyle = 1;

	private int layer1Color = 1;

	private int layer2Color = 1;

	private int layer3Color = 1;

	private int emblemIndex = 1;

	private int emblemClr = 1;

	private string _FlagName = string.Empty;

	public UIFilledSprite layer1;

	public UIFilledSprite layer2;

	public UIFilledSprite layer3;

	public UISprite emblem;

	/// <summary>
	/// Layout, all in hex: char 0 form, 1 colour style, 2–4 layer colours, 5–6 emblem, 7 emblem
	/// colour. Example: "31A2F0C5" gives form 3, style 1, layer colours 10, 2 and 15, emblem 0x0C =
	/// 12 and emblem colour 5. A name of any other length is ignored silently.
	/// </summary>
	public void ApplyFlag(string name)
	{
		if (name.Length != 8)
		{
			return;
		}
		string value = name[5].ToString() + name[6].ToString();
		Form = System.Convert.ToInt32(name[0].ToString(), 16);
		ColorStyle = System.Convert.ToInt32(name[1].ToString(), 16);
		ColorLayer1 = System.Convert.ToInt32(name[2].ToString(), 16);
		ColorLayer2 = System.Convert.ToInt32(name[3].ToString(), 16);
		ColorLayer3 = System.Convert.ToInt32(name[4].ToString(), 16);
		Emblem = System.Convert.ToInt32(value, 16);
		ColorEmblem = System.Convert.ToInt32(name[7].ToString(), 16);
	}

	private void Start()
	{
		if (!string.IsNullOrEmpty(_FlagName))
		{
			ApplyFlag(_FlagName);
		}
	}

	public string FlagName
	{
		get
		{
			return _FlagName;
		}
		// The name is stored first, then ApplyFlag's setters rebuild it in upper case, so
		// "31a2f0c5" reads back as "31A2F0C5". A name of another length is kept as given but
		// changes nothing.
		set
		{
			_FlagName = value;
			ApplyFlag(_FlagName);
		}
	}

	public int Form
	{
		get
		{
			return form;
		}
		set
		{
			// All three layers share one shape sprite, so they stay aligned.
			form = value;
			if (layer1 != null)
			{
				layer1.spriteName = "fled_fform_" + form;
			}
			if (layer2 != null)
			{
				layer2.spriteName = "fled_fform_" + form;
			}
			if (layer3 != null)
			{
				layer3.spriteName = "fled_fform_" + form;
			}
			UpdateFlag();
		}
	}

	public int Emblem
	{
		get
		{
			return emblemIndex;
		}
		set
		{
			emblemIndex = value;
			// The sprite name uses two decimal digits (7 gives fled_emb_07), while UpdateFlag
			// writes the emblem in hex.
			emblem.spriteName = "fled_emb_" + emblemIndex.ToString().PadLeft(2, '0');
			UpdateFlag();
		}
	}

	public int ColorStyle
	{
		get
		{
			return colorStyle;
		}
		set
		{
			colorStyle = value;
			// Styles 1 and 3 fill horizontally and all others vertically. Styles 1 and 2 fill the
			// upper layers to half, 3 and 4 to a third, and 5 to nothing so layer1 shows alone.
			// Any other value keeps the previous fill amounts.
			if (colorStyle == 1 || colorStyle == 3)
			{
				layer1.fillDirection = UIFilledSprite.FillDirection.Horizontal;
				layer2.fillDirection = UIFilledSprite.FillDirection.Horizontal;
				layer3.fillDirection = UIFilledSprite.FillDirection.Horizontal;
			}
			else
			{
				layer1.fillDirection = UIFilledSprite.FillDirection.Vertical;
				layer2.fillDirection = UIFilledSprite.FillDirection.Vertical;
				layer3.fillDirection = UIFilledSprite.FillDirection.Vertical;
			}
			switch (colorStyle)
			{
			case 1:
				layer1.fillAmount = 1f;
				layer2.fillAmount = 0.5f;
				layer3.fillAmount = 0.5f;
				break;
			case 2:
				layer1.fillAmount = 1f;
				layer2.fillAmount = 0.5f;
				layer3.fillAmount = 0.5f;
				break;
			case 3:
				layer1.fillAmount = 1f;
				layer2.fillAmount = 0.33f;
				layer3.fillAmount = 0.33f;
				break;
			case 4:
				layer1.fillAmount = 1f;
				layer2.fillAmount = 0.33f;
				layer3.fillAmount = 0.33f;
				break;
			case 5:
				layer1.fillAmount = 1f;
				layer2.fillAmount = 0f;
				layer3.fillAmount = 0f;
				break;
			}
			UpdateFlag();
		}
	}

	public int ColorEmblem
	{
		get
		{
			return emblemClr;
		}
		set
		{
			emblemClr = value;
			emblem.color = ColorSelector.GetColorById(emblemClr);
			UpdateFlag();
		}
	}

	public int ColorLayer1
	{
		get
		{
			return layer1Color;
		}
		set
		{
			layer1Color = value;
			layer1.color = ColorSelector.GetColorById(value);
			UpdateFlag();
		}
	}

	public int ColorLayer2
	{
		get
		{
			return layer2Color;
		}
		set
		{
			layer2Color = value;
			layer2.color = ColorSelector.GetColorById(value);
			UpdateFlag();
		}
	}

	public int ColorLayer3
	{
		get
		{
			return layer3Color;
		}
		set
		{
			layer3Color = value;
			layer3.color = ColorSelector.GetColorById(value);
			UpdateFlag();
		}
	}

	private void UpdateFlag()
	{
		// Each field is written as hex without padding, except the emblem, which is padded to two
		// digits. A single-digit field of 16 or more adds a character, and the name then fails
		// ApplyFlag's length check.
		_FlagName = form.ToString("X") + ColorStyle.ToString("X") + ColorLayer1.ToString("X") + ColorLayer2.ToString("X") + ColorLayer3.ToString("X") + Emblem.ToString("X").PadLeft(2, '0') + ColorEmblem.ToString("X");
	}

	public void SetRandom()
	{
		// Random.Range with ints excludes the upper bound: form 1–8, style 1–5, colours 0–15,
		// emblem 1–24. Styles 1 and 2 fix layer1 to colour 0, and style 5 fixes layers 2 and 3 to
		// 0.
		Form = Random.Range(1, 9);
		ColorStyle = Random.Range(1, 6);
		ColorLayer1 = ((ColorStyle < 3) ? 0 : Random.Range(0, 16));
		ColorLayer2 = ((ColorStyle != 5) ? Random.Range(0, 16) : 0);
		ColorLayer3 = ((ColorStyle != 5) ? Random.Range(0, 16) : 0);
		Emblem = Random.Range(1, 25);
		// The emblem colour is kept different from layer1's: if both would be 4, 15 − 4 gives 11.
		int num = Random.Range(0, 16);
		ColorEmblem = ((ColorLayer1 != num) ? num : Mathf.Clamp(15 - num, 0, 15));
	}
}
