using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
///  Global variables.
/// </summary>
class GameSettings
{
    #region Static field

    /// <summary>
    /// Доступные языки.
    /// </summary>
    public static Dictionary<Int32, ServerLocale> Languages = new Dictionary<int, ServerLocale>();

    #endregion
    #region Field

    /// <summary>
    ///  Условия отображения закрывашки.
    /// </summary>
    public static Boolean UseCloseTutor = false;

    // Список недоступных экранов, при сохранении игры : { EScreenID, reserv }.
    public static Dictionary<EScreenID, Int32> m_WrongScreens = new Dictionary<EScreenID, Int32>();

    /// <summary>
    /// Активация режима отладки.
    /// </summary>
    public static Boolean IsDebugMode = false;

    /// <summary>
    /// Рабочая среда.
    /// </summary>
    public static String Game_Environment = String.Empty;

    /// <summary>
    /// Язык по умолчанию.
    /// </summary>
    public static SystemLanguageShort default_language = SystemLanguageShort.ru;

    /// <summary>
    /// Минимальный уровень для торговки.
    /// </summary>
    public static Int32 market_min_level = 1;

    /// <summary>
    /// Ид сервера для подключения по вебсокету.
    /// </summary>
    public static string server_uid = String.Empty;

    /// <summary>
    /// Минимальный уровень для драгонбоя.
    /// </summary>
    internal static Int32 dragon_min_level = 1;

    /// <summary>
    /// Минимальный уровень для лучника.
    /// </summary>
    internal static Int32 archer_min_level = 1;

    /// <summary>
    /// Списоки платформ поддерживающи tango.
    /// </summary>
    public static List<string> tangoPlatforms = new List<string>();

    #endregion
    /// <summary>
    /// Reads the config answer (config/ → vars.config). Every key is optional and a missing one
    /// keeps the current value: languages {"<locale id>":{"locale":name,"position_in_list":n}},
    /// default_language (short name, e.g. "en"), market_min_level, dragon_min_level,
    /// archer_min_level, server_uid, game_environment, use_close_tutor, tango_platforms (array of
    /// strings) and blocked_screens (array of screen ids).
    /// </summary>
    public static void Init(Dictionary<string, object> tbl)
    {
        if (tbl == null)
            return;

        if (tbl.ContainsKey("languages"))
        {
            Languages.Clear();
            foreach (KeyValuePair<string, object> item in (Dictionary<string, object>)tbl["languages"])
            {
                Languages.Add(Int32.Parse(item.Key), new ServerLocale((Dictionary<string, object>)item.Value));
            }
        }
        if (tbl.ContainsKey("default_language"))
            default_language = (SystemLanguageShort)Enum.Parse(typeof(SystemLanguageShort), (String)tbl["default_language"]);
        if (tbl.ContainsKey("market_min_level"))
            market_min_level = (Int32)tbl["market_min_level"];
        if (tbl.ContainsKey("dragon_min_level"))
            dragon_min_level = (Int32)tbl["dragon_min_level"];
        if (tbl.ContainsKey("archer_min_level"))
            archer_min_level = (Int32)tbl["archer_min_level"];
        if (tbl.ContainsKey("server_uid"))
            server_uid = (String)tbl["server_uid"];
        if (tbl.ContainsKey("game_environment"))
        {
            Game_Environment = (String)tbl["game_environment"];
            if (World.Instance != null)
                World.Instance.ShowEnvironmentLabel(Game_Environment);
        }
        if (tbl.ContainsKey("use_close_tutor"))
            UseCloseTutor = (Boolean)tbl["use_close_tutor"];
        if (tbl.ContainsKey("tango_platforms"))
        {
            tangoPlatforms.Clear();
            foreach (object platform in (ArrayList)tbl["tango_platforms"])
                tangoPlatforms.Add((String)platform);
        }
        FillBlockedScreens(tbl);
    }

    /// <summary>
    /// Заполнение недоступных экранов для сохранения соц. игры.
    /// </summary>
    /// <param name="tbl">Локальная переменная для сохранения.</param>
    public static void FillBlockedScreens(Dictionary<string, object> tbl)
    {
        // A null table or one without the key leaves the previous list unchanged.
        if (tbl != null && tbl.ContainsKey("blocked_screens"))
        {
            // The list is replaced, not merged; a duplicate id in the array makes Add throw.
            m_WrongScreens.Clear();
            ArrayList blocked = (ArrayList)tbl["blocked_screens"];
            foreach (var id in blocked)
            {
                // Each entry is unboxed to Int32 before the enum cast, so entries must be boxed
                // ints.
                m_WrongScreens.Add((EScreenID)(Int32)id, 0);
            }
        }
    }
}
