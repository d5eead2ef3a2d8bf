/*
 * Fills a social sign-in button from SocialData or explicit values and starts a sign-in when the
 * button reports its parameter back: 1 and 2 each start a flow, other values do nothing.
 */
using UnityEngine;

internal class SocialBase : MonoBehaviour {
	
	[SerializeField]
	private ESocialType m_SocialTP = ESocialType.facebook;
	[SerializeField]
	private UILabel m_NameLbl;
	[SerializeField]
	private UIButtonMessageParam m_MsgBtnPrm;
	[SerializeField]
	private UITexture m_Img;
	
	void Awake () {}

	internal void Init(SocialData data)
	{
		Init(data.localeID, data.parametr, data.m_SocialType);
	}
	
	internal void Init(int localeID, int prm, ESocialType _SocialTP)
	{
		m_SocialTP = _SocialTP;
		m_NameLbl.LocaleID = localeID;
		m_MsgBtnPrm.m_Parametr = prm;
		// The texture name is "btn_" plus the enum name, for example btn_facebook.
		m_Img.TextureName = "btn_" + m_SocialTP.ToString();
	}
	
	void OnSelectSocial(int prm)
	{
		if (prm == 1)
			LoginHandler.CheckFacebookToken();
		
		if (prm == 2)
			LoginHandler.StartTango();
	}
}

[System.Serializable]
internal class SocialData
{
	[SerializeField]
	internal int localeID;
	[SerializeField]
	internal ESocialType m_SocialType = ESocialType.email;
	[SerializeField]
	internal int parametr;
}
