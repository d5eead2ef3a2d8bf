// Stand-in for part of the EasyMotion2D sprite-animation library: BitmapFont, a bitmap font asset that
// answers glyphs and kerning from its EasyMotion2D.FontCommon / FontChar / FontKerning data.
using System.Collections.Generic;
using UnityEngine;

public class BitmapFont : ScriptableObject
{
    public EasyMotion2D.FontCommon common = new EasyMotion2D.FontCommon();
    public EasyMotion2D.FontChar[] chars = new EasyMotion2D.FontChar[0];
    public EasyMotion2D.FontKerning[] kernings = new EasyMotion2D.FontKerning[0];

    // Look-ups built from the arrays on first use, and again when an array is replaced.
    private EasyMotion2D.FontChar[] m_IndexedChars;
    private Dictionary<int, EasyMotion2D.FontChar> m_CharById;
    private EasyMotion2D.FontKerning[] m_IndexedKernings;
    private Dictionary<long, int> m_KerningByPair;

    /// <summary>
    /// The glyph whose id is the character's code, or null when the font has none.
    /// </summary>
    public EasyMotion2D.FontChar GetChar(char ch)
    {
        if (this.m_CharById == null || this.m_IndexedChars != this.chars)
        {
            this.m_IndexedChars = this.chars;
            this.m_CharById = new Dictionary<int, EasyMotion2D.FontChar>();
            if (this.chars != null)
            {
                foreach (EasyMotion2D.FontChar fc in this.chars)
                {
                    if (fc != null && !this.m_CharById.ContainsKey(fc.id))
                    {
                        this.m_CharById.Add(fc.id, fc);
                    }
                }
            }
        }
        EasyMotion2D.FontChar result;
        this.m_CharById.TryGetValue(ch, out result);
        return result;
    }

    /// <summary>
    /// Extra advance in pixels between first and second; 0 for a pair the font does not list.
    /// </summary>
    public int GetKerning(char first, char second)
    {
        if (this.m_KerningByPair == null || this.m_IndexedKernings != this.kernings)
        {
            this.m_IndexedKernings = this.kernings;
            this.m_KerningByPair = new Dictionary<long, int>();
            if (this.kernings != null)
            {
                foreach (EasyMotion2D.FontKerning k in this.kernings)
                {
                    if (k == null)
                    {
                        continue;
                    }
                    long key = ((long)k.first << 32) | (uint)k.second;
                    if (!this.m_KerningByPair.ContainsKey(key))
                    {
                        this.m_KerningByPair.Add(key, k.amount);
                    }
                }
            }
        }
        int amount;
        this.m_KerningByPair.TryGetValue(((long)first << 32) | second, out amount);
        return amount;
    }
}
