/// <summary>
/// Settings for a corner balloon. The alignment starts centred and the text starts empty, and the
/// flags default to false.
/// </summary>
internal class BallonCornerInfo
{
	public BallonCorner.ECornerAlign m_Align;
	public string m_text;
	public bool m_ShowBuyBtn;
	public int id;
	public bool m_DisableBtn;

	public BallonCornerInfo()
	{
		m_Align = BallonCorner.ECornerAlign.centr;
		m_text = string.Empty;
	}
}
