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
