using System;
using System.Collections.Generic;

/// <summary>
/// One language the server offers (GameSettings.Languages): the name shown in the settings menu
/// and the place of its entry in the language list.
/// </summary>
class ServerLocale
{
    public String locale;
    public Int32 positionInList;

    /// <summary>
    /// Reads {"locale": name, "position_in_list": n} from the config answer.
    /// </summary>
    public ServerLocale(Dictionary<String, object> tbl)
    {
        locale = (String)tbl["locale"];
        positionInList = (Int32)tbl["position_in_list"];
    }
}
