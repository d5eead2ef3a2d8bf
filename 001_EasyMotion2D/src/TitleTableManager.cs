/*
 * Turns a small set of title keys into localized text and returns the key itself for anything not
 * listed.
 */
using UnityEngine;

public class TitleTableManager
{
    #region REGION =[STATIC_METHODS]
    public static string GetTitleContent(string title)
    {
        // money1 and money2 resolve to the same locale entry, so both currency titles show the
        // same text.
        switch (title)
        {
            case "level":
                return Locale.GetText(624);
            case "money1":
                return Locale.GetText(610);
            case "money2":
                return Locale.GetText(610);
            case "potion_slots":
                return Locale.GetText(863);
            case "item_slots":
                return Locale.GetText(864);
 
        }
        return title;
    }
    #endregion
}
