/*
 * Loads a window's properties by numeric id from the binary resource "Windowsb" and resolves
 * localisation tags in its text. The resource begins with an index of id/offset pairs.
 * GetWindowHTMLContentFromBinary scans that index, seeks to the matching record and fills a
 * WindowProperties in a fixed field order. It then passes the result to ParseLocale, which
 * rewrites "[loc:N]" tags in the content and caption with Locale.GetText(N).
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;




/// <summary>
/// btn_list stays null unless the record lists at least one button.
/// </summary>
public class WindowProperties
{
    public string        name;
    public string        content;
    public string        caption;
    public string        fxsound;
    public int           id;
    public float         wndx;
    public float         wndy;
    public float         width;
    public float         heigth;
    public float         top;
    public float         left;
    public bool         isModal;
    public ArrayList  btn_list;
    public EWindowStyle style;

    public WindowProperties()
    {
        this.name = string.Empty;
        this.content = string.Empty;
        this.caption = string.Empty;
        this.fxsound = string.Empty;

        // These defaults also reach callers that ask for an unknown id, because the result is
        // created before the index scan.
        this.top = 5;
        this.left = 4;
        this.isModal = true;
    }
}


public static class WindowsManager
{
	public static WindowProperties GetWindowHTMLContentFromBinary(int id)
    {
        TextAsset t = (TextAsset)Resources.Load("Windowsb");

        WindowProperties result = null;
        
        using (MemoryStream stream = new MemoryStream(t.bytes))
        using (BinaryReader reader = new BinaryReader(stream))
        {
			result = new WindowProperties();
            stream.Position = 0;
            // The header holds an entry count, then for each entry an Int32 id and an Int64 byte
            // offset of that window's record.
            int len = reader.ReadInt32();

            for (int i = 0; i < len; i++)
            {
                int _id = reader.ReadInt32();
                long pos = reader.ReadInt64();
                // The first matching id wins. If none matches, a default-filled result comes back
                // with id 0, and ParseLocale does not run.
                if (_id == id)
                {
                    stream.Position = pos;

                    int len2 = reader.ReadInt32();
                    result.id = id;

                    if (len2 > 0)
                    {
                        result.btn_list = new ArrayList();

                        for (int j = 0; j < len2; j++)
                        {
                            int btn = reader.ReadInt32();

                            result.btn_list.Add((EButton)btn);
                        }
                    }

                    // Fields must be read in exactly this order and with these types to match the
                    // resource layout; strings use BinaryReader's length-prefixed format.
                    result.caption = reader.ReadString();
                    result.content = reader.ReadString();
                    result.heigth = reader.ReadSingle();
                    result.isModal = reader.ReadBoolean();
                    result.left = reader.ReadSingle();
                    result.name = reader.ReadString();
                    result.style = (EWindowStyle)reader.ReadInt32();
                    result.top = reader.ReadSingle();
                    result.width = reader.ReadSingle();
                    result.wndx = reader.ReadSingle();
                    result.wndy = reader.ReadSingle();
                    result.fxsound = reader.ReadString();

                    reader.Close();
                    stream.Close();

                    ParseLocale(result);

                    // The scan stops here, because the stream now sits inside the record rather
                    // than in the index.
                    break;
                }
            }
        }

        return result;
    }
    private static void ParseLocale(WindowProperties wndpr)
    {
        string wndContent = wndpr.content;

        while (wndContent.Contains("[loc"))
        {
            int startLocTag = 0;
            int endLocTag = 0;
            string swap = string.Empty;

            // Each pass takes the first "[loc" up to the next "]". The text must close every
            // "[loc" with a later "]", or IndexOf returns -1 and Substring throws.
            startLocTag = wndContent.IndexOf("[loc");
            endLocTag = wndContent.IndexOf("]", startLocTag);

            swap = wndContent.Substring(startLocTag, (endLocTag - startLocTag) + 1);

            string extracttag = swap.Replace("[", string.Empty).Replace("]", string.Empty);

            string[] cuttoken = extracttag.Split(':');
            
            string result = string.Empty;

            // "[loc:12]" is stripped to "loc:12" and split into "loc" and "12", then replaced with
            // Locale.GetText(12). A tag without exactly one colon, or with a non-numeric id,
            // becomes an empty string, which still removes it and lets the loop end.
            if (cuttoken.Length == 2)
            {
                int parse = 0;

                if (int.TryParse(cuttoken[1].ToString(), out parse))
                {
                    result = Locale.GetText(parse);
                }
            }

            // Replace swaps every identical copy of the tag at once, so a repeated tag costs one
            // lookup.
            wndContent = wndContent.Replace(swap, result);
        }

        wndpr.content = wndContent;

        string wndTitle = wndpr.caption;

        // The caption goes through the same tag replacement as the content.
        while (wndTitle.Contains("[loc"))
        {
            int startLocTag = 0;
            int endLocTag = 0;
            string swap = string.Empty;

            startLocTag = wndTitle.IndexOf("[loc");
            endLocTag = wndTitle.IndexOf("]", startLocTag);

            swap = wndTitle.Substring(startLocTag, (endLocTag - startLocTag) + 1);

            string extracttag = swap.Replace("[", string.Empty).Replace("]", string.Empty);

            string[] cuttoken = extracttag.Split(':');
            
            string result = string.Empty;

            if (cuttoken.Length == 2)
            {
                int parse = 0;

                if (int.TryParse(cuttoken[1].ToString(), out parse))
                {
                    result = Locale.GetText(parse);
                }
            }

            wndTitle = wndTitle.Replace(swap, result);
        }

        wndpr.caption = wndTitle;
    }
}
