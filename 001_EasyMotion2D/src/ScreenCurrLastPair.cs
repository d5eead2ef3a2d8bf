/*
 * Serializable pair of the current and the previous screen IDs.
 */
using System;

[Serializable]
public class ScreenCurrLastPair {
	public EScreenID m_ScreenCurr;
	public EScreenID m_ScreenLast;
}
