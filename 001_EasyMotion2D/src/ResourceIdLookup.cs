/*
 * Maps a resource key string to an integer id in two steps. A dictionary built on first use turns
 * the key into a case index, and a switch turns the index into the id. Null and unknown keys give
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ResourceIdLookup
{
	public ResourceIdLookup() {}

    /// <summary>
    /// For example, "r_003" gives index 2 and then 1104, "m_001" gives 9 and then 1111, "b_017"
    /// gives 36 and then 2088, and any unlisted key gives 0.
    /// </summary>
    internal static int ResolveResourceId(string m_Key)
    {
        string text = m_Key;
        // A null key returns 0 at once, before the dictionary is built.
        if (text != null)
        {
            // Built on the first call with a non-null key and reused by every later call.
            if (ResourceIdLookup.s_KeyIndex == null)
            {
                // Capacity 37 matches the 37 keys added below, indexes 0 to 36.
                s_KeyIndex = new Dictionary<string, int>(37);
                // Indexes follow insertion order, not key order: m_004 comes after p_007 and gets
                // 19. Lookups use the default comparer, so keys are case-sensitive and "R_001"
                // gives 0.
                s_KeyIndex.Add("r_001", 0);
                s_KeyIndex.Add("r_002", 1);
                s_KeyIndex.Add("r_003", 2);
                s_KeyIndex.Add("r_004", 3);
                s_KeyIndex.Add("r_005", 4);
                s_KeyIndex.Add("r_006", 5);
                s_KeyIndex.Add("r_007", 6);
                s_KeyIndex.Add("r_008", 7);
                s_KeyIndex.Add("r_009", 8);
                s_KeyIndex.Add("m_001", 9);
                s_KeyIndex.Add("m_002", 10);
                s_KeyIndex.Add("m_003", 11);
                s_KeyIndex.Add("p_001", 12);
                s_KeyIndex.Add("p_002", 13);
                s_KeyIndex.Add("p_003", 14);
                s_KeyIndex.Add("p_004", 15);
                s_KeyIndex.Add("p_005", 16);
                s_KeyIndex.Add("p_006", 17);
                s_KeyIndex.Add("p_007", 18);
                s_KeyIndex.Add("m_004", 19);
                s_KeyIndex.Add("m_005", 20);
                s_KeyIndex.Add("m_006", 21);
                s_KeyIndex.Add("m_007", 22);
                s_KeyIndex.Add("m_008", 23);
                s_KeyIndex.Add("m_009", 24);
                s_KeyIndex.Add("m_010", 25);
                s_KeyIndex.Add("m_011", 26);
                s_KeyIndex.Add("m_012", 27);
                s_KeyIndex.Add("m_013", 28);
                s_KeyIndex.Add("m_014", 29);
                s_KeyIndex.Add("m_015", 30);
                s_KeyIndex.Add("m_016", 31);
                s_KeyIndex.Add("m_017", 32);
                s_KeyIndex.Add("m_018", 33);
                s_KeyIndex.Add("m_019", 34);
                s_KeyIndex.Add("b_016", 35);
                s_KeyIndex.Add("b_017", 36);
            }
            int result;
            if (ResourceIdLookup.s_KeyIndex.TryGetValue(text, out result))
            {
                // Indexes 0 to 34 map to 1102 plus the index; for example 19 gives 1121 and 34
                // gives 1136. A new key in that run needs both a dictionary entry and a matching
                // case.
                switch (result)
                {
                    case 0:
                    {
                        return 1102;
                    }
                    case 1:
                    {
                        return 1103;
                    }
                    case 2:
                    {
                        return 1104;
                    }
                    case 3:
                    {
                        return 1105;
                    }
                    case 4:
                    {
                        return 1106;
                    }
                    case 5:
                    {
                        return 1107;
                    }
                    case 6:
                    {
                        return 1108;
                    }
                    case 7:
                    {
                        return 1109;
                    }
                    case 8:
                    {
                        return 1110;
                    }
                    case 9:
                    {
                        return 1111;
                    }
                    case 10:
                    {
                        return 1112;
                    }
                    case 11:
                    {
                        return 1113;
                    }
                    case 12:
                    {
                        return 1114;
                    }
                    case 13:
                    {
                        return 1115;
                    }
                    case 14:
                    {
                        return 1116;
                    }
                    case 15:
                    {
                        return 1117;
                    }
                    case 16:
                    {
                        return 1118;
                    }
                    case 17:
                    {
                        return 1119;
                    }
                    case 18:
                    {
                        return 1120;
                    }
                    case 19:
                    {
                        return 1121;
                    }
                    case 20:
                    {
                        return 1122;
                    }
                    case 21:
                    {
                        return 1123;
                    }
                    case 22:
                    {
                        return 1124;
                    }
                    case 23:
                    {
                        return 1125;
                    }
                    case 24:
                    {
                        return 1126;
                    }
                    case 25:
                    {
                        return 1127;
                    }
                    case 26:
                    {
                        return 1128;
                    }
                    case 27:
                    {
                        return 1129;
                    }
                    case 28:
                    {
                        return 1130;
                    }
                    case 29:
                    {
                        return 1131;
                    }
                    case 30:
                    {
                        return 1132;
                    }
                    case 31:
                    {
                        return 1133;
                    }
                    case 32:
                    {
                        return 1134;
                    }
                    case 33:
                    {
                        return 1135;
                    }
                    case 34:
                    {
                        return 1136;
                    }
                    // The two b_ keys leave that run: index 35 gives 2087 and 36 gives 2088.
                    case 35:
                    {
                        return 2087;
                    }
                    case 36:
                    {
                        return 2088;
                    }
                }
            }
        }
        // Reached for a null key, a key missing from the table, or an index without a case.
        // Callers cannot tell these apart from the result.
        return 0;
	}

	/// <summary>
	/// Shared across all calls; null until the first lookup with a non-null key.
	/// </summary>
	private static Dictionary<string, int> s_KeyIndex;
}
