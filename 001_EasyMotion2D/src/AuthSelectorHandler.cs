/*
 * Shows one button per login provider and enables only those the given AuthState offers. A click
 * runs the first matching provider event and closes the panel. Init registers the panel with
 * World's close requests and OnDestroy unregisters it, so World can close it at any time.
 */
using UnityEngine;
using System.Collections.Generic;

public class AuthSelectorHandler : MonoBehaviour 
{
	[SerializeField]
	private AuthVisSys[] m_AuthVisSys;
	private AuthSysInfo[] m_AuthInfo;
	
	[SerializeField]
	private Transform m_BtnSkip;
	
	private Dictionary<AuthProvider, AuthVisSys> dic = new Dictionary<AuthProvider, AuthVisSys>();
	
	[SerializeField]
	private UILabel m_Header;
	
	[SerializeField]
	private UILabel m_Text;
	
	/// <summary>
	/// Returns false after destroying the panel, as World's close-request callback.
	/// </summary>
	private bool DestroyThis()
	{
		Destroy (gameObject);
		
		return false;
	}
	
	void OnDestroy()
	{
		World.RemoveCloseRequested(DestroyThis);
	}
	
	internal void Init( AuthState selector )
	{
		World.AddCloseRequested(DestroyThis);
		
		this.m_AuthInfo = selector.AuthInfos;
		
		
		// If several buttons share a provider, the first one is mapped; every button starts
		// disabled.
		dic.Clear();
		for(int i=0;i<m_AuthVisSys.Length;i++)
		{
			if(!dic.ContainsKey(m_AuthVisSys[i].m_AuthType))
			{
				dic.Add(m_AuthVisSys[i].m_AuthType, m_AuthVisSys[i]);
			}

			m_AuthVisSys[i].SetEnabled(false);
		}
		
		if(m_AuthInfo != null)
			for(int i=0;i<m_AuthInfo.Length;i++)
			{
				if(dic.ContainsKey(m_AuthInfo[i].m_AuthType))
				{
					dic[m_AuthInfo[i].m_AuthType].SetEnabled(true);
				}
			}
	}
	
	void Start () 
	{
	}
	
	void OnBtnClick( int prm )
	{
		// Parameter 2 closes the panel without running any provider event.
		if(2 == prm)
		{
			Destroy(gameObject);
			return;
		}

		foreach(AuthVisSys avs in m_AuthVisSys)
			avs.SetEnabled(false);
		
		
		// prm indexes m_AuthVisSys. Only the first info with the same provider and a non-null
		// event is invoked, and the panel closes either way.
		if(m_AuthVisSys!=null && m_AuthVisSys.Length>prm && 
		   m_AuthVisSys[prm]!=null && m_AuthInfo!=null)
		{
			for(int i=0;i<m_AuthInfo.Length;i++)
				if(m_AuthInfo[i].m_AuthType==m_AuthVisSys[prm].m_AuthType && m_AuthInfo[i].m_Event != null)
				{
					m_AuthInfo[i].m_Event.Invoke(null, null);
					break;
				}
		}
		
		Destroy(gameObject);
	}
}
