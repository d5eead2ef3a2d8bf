// Stands in for part of the NGUI interface library: UIBaseFont, the bitmap font (base of the game's UIFont). It keeps
// the glyph list read from the font's data (BMFont text) and measures and wraps text with it. The font's image is
// not drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class UIBaseFont : MonoBehaviour
{
	// The font's data: BMFont text ("common lineHeight=..", "char id=.. xadvance=..", "kerning first=.. second=..
	// amount=.."), or the name of a text resource that holds it.
	[HideInInspector][SerializeField] string mFontData = string.Empty;

	// Line height in pixels; the data's lineHeight replaces it.
	[HideInInspector][SerializeField] int mSize = 16;
	[HideInInspector][SerializeField] int mSpacingX = 0;
	[HideInInspector][SerializeField] int mSpacingY = 0;

	// Advance of each glyph in pixels, by character code, and kerning by (previous << 16 | current).
	Dictionary<int, int> mAdvance;
	Dictionary<int, int> mKerning;

	/// <summary>
	/// Extra pixels between two characters.
	/// </summary>
	public int horizontalSpacing
	{
		get { return mSpacingX; }
		set { mSpacingX = value; }
	}

	/// <summary>
	/// Line height in pixels.
	/// </summary>
	internal int size
	{
		get
		{
			ReadData();
			return mSize;
		}
	}

	/// <summary>
	/// Size in pixels of the text as printed: the widest line by the number of lines. Colour tags are not printed.
	/// </summary>
	internal Vector2 CalculatePrintedSize(string text)
	{
		ReadData();
		if (string.IsNullOrEmpty(text)) return Vector2.zero;

		string[] lines = StripTags(text).Split('\n');
		float maxWidth = 0f;
		for (int i = 0; i < lines.Length; ++i)
		{
			maxWidth = Mathf.Max(maxWidth, LineWidth(lines[i]));
		}
		float height = lines.Length * mSize + (lines.Length - 1) * mSpacingY;
		return new Vector2(maxWidth, height);
	}

	/// <summary>
	/// Breaks the text into lines no wider than maxWidth pixels, at spaces where it can; a width of zero or less
	/// leaves the text as it is.
	/// </summary>
	internal string WrapText(string text, float maxWidth)
	{
		ReadData();
		if (string.IsNullOrEmpty(text) || maxWidth <= 0f) return text;

		StringBuilder result = new StringBuilder();
		string[] lines = text.Split('\n');
		for (int l = 0; l < lines.Length; ++l)
		{
			if (l > 0) result.Append('\n');
			string[] words = lines[l].Split(' ');
			StringBuilder line = new StringBuilder();
			for (int w = 0; w < words.Length; ++w)
			{
				string candidate = (line.Length == 0) ? words[w] : line.ToString() + " " + words[w];
				if (line.Length > 0 && LineWidth(StripTags(candidate)) > maxWidth)
				{
					result.Append(line.ToString()).Append('\n');
					line.Length = 0;
					line.Append(words[w]);
				}
				else
				{
					line.Length = 0;
					line.Append(candidate);
				}
			}
			result.Append(line.ToString());
		}
		return result.ToString();
	}

	float LineWidth(string line)
	{
		float width = 0f;
		int prev = 0;
		for (int i = 0; i < line.Length; ++i)
		{
			int c = line[i];
			if (c == '\r') continue;
			int kern;
			if (prev != 0 && mKerning.TryGetValue((prev << 16) | c, out kern)) width += kern;
			width += Advance(c);
			if (i + 1 < line.Length) width += mSpacingX;
			prev = c;
		}
		return width;
	}

	/// <summary>
	/// A character the data does not describe prints as a blank glyph half a line wide.
	/// </summary>
	int Advance(int c)
	{
		int adv;
		if (mAdvance.TryGetValue(c, out adv)) return adv;
		return mSize / 2;
	}

	/// <summary>
	/// Removes the colour tags [rrggbb] and [-] and the icon tags [i:name] that labels do not print as text.
	/// </summary>
	static string StripTags(string text)
	{
		if (text.IndexOf('[') < 0) return text;

		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i);
				if (end > i)
				{
					string tag = text.Substring(i + 1, end - i - 1);
					if (tag == "-" || tag.StartsWith("i:") || IsColor(tag))
					{
						i = end;
						continue;
					}
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsColor(string tag)
	{
		if (tag.Length != 6) return false;
		for (int i = 0; i < 6; ++i)
		{
			if (!Uri.IsHexDigit(tag[i])) return false;
		}
		return true;
	}

	void ReadData()
	{
		if (mAdvance != null) return;
		mAdvance = new Dictionary<int, int>();
		mKerning = new Dictionary<int, int>();
		if (string.IsNullOrEmpty(mFontData)) return;

		string text = mFontData;
		if (text.IndexOf('\n') < 0 && text.IndexOf('=') < 0)
		{
			TextAsset asset = Resources.Load(text) as TextAsset;
			if (asset == null)
			{
				Debug.LogWarning("Font " + name + ": no font data named " + text);
				return;
			}
			text = asset.text;
		}

		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			if (line.StartsWith("common "))
			{
				int lineHeight = Field(line, "lineHeight", 0);
				if (lineHeight > 0) mSize = lineHeight;
			}
			else if (line.StartsWith("char "))
			{
				mAdvance[Field(line, "id", 0)] = Field(line, "xadvance", 0);
			}
			else if (line.StartsWith("kerning "))
			{
				mKerning[(Field(line, "first", 0) << 16) | Field(line, "second", 0)] = Field(line, "amount", 0);
			}
		}
	}

	static int Field(string line, string key, int defaultValue)
	{
		string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < parts.Length; ++i)
		{
			if (parts[i].StartsWith(key + "="))
			{
				int v;
				if (int.TryParse(parts[i].Substring(key.Length + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
			}
		}
		return defaultValue;
	}
}
