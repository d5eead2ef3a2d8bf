/*
 * Builds a WheelOfFortuneData from keys w1 to w8 of the server table and passes it to the handler
 * as its sender.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;


/// <summary>
/// Действие - информация о колесе фортуны.
/// </summary>
class WheelOfFortuneAction : Action
{

    #region Constructor

    /// <summary>
    /// Перенос полей.
    /// </summary>
    /// <param name="dic">Словарь данных.</param>
    /// <param name="ev">Событие.</param>
    internal WheelOfFortuneAction(Dictionary<string, object> dic, EventHandler ev)
	{
        // With no table the handler is never called, not even with empty data.
        if (dic == null)
            return;

        WheelOfFortuneData data = new WheelOfFortuneData();

        // Each key is optional: a missing one leaves that reward unset, and a present one is
        // stored as the raw object, unconverted.
        if (dic.ContainsKey("w1"))
            data.Reward1 = dic["w1"];

        if (dic.ContainsKey("w2"))
            data.Reward2 = dic["w2"];

        if (dic.ContainsKey("w3"))
            data.Reward3 = dic["w3"];

        if (dic.ContainsKey("w4"))
            data.Reward4 = dic["w4"];

        if (dic.ContainsKey("w5"))
            data.Reward5 = dic["w5"];

        if (dic.ContainsKey("w6"))
            data.Reward6 = dic["w6"];

        if (dic.ContainsKey("w7"))
            data.Reward7 = dic["w7"];

        if (dic.ContainsKey("w8"))
            data.Reward8 = dic["w8"];

        if (ev != null)
            ev(data, null);
	}

	#endregion
}
