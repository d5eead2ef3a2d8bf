/*
 * Chooses which loading panel to show for a given load source. Awake hides both panels and, when a
 * splash name is set, starts the splash coroutines. Start always applies the current source, and
 * Init applies it again when called after Start, so Init may come before or after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoaderHandler : MonoBehaviour
{
	[SerializeField]
	private string name_ipad_splash;

	[SerializeField]
	private UITexture m_Splash;

	[SerializeField]
	private Transform m_LoadResTrans;

	[SerializeField]
	private Transform m_LoadGameTrans;

	[SerializeField]
	public UILabel m_LabelLoadRes;

	[SerializeField]
	public UILabel m_LabelLoadGame;

	[SerializeField]
	public UIProgressBarColored m_Progress;

	private LoadSource _eLoad;

	private bool _start;

	public LoaderHandler()
	{
		this.name_ipad_splash = string.Empty;
	}

	internal void Init(LoadSource load)
	{
		this._eLoad = load;
		// Before Start, the source is only stored; Start applies it.
		if (this._start)
		{
			this._start_Init();
		}
	}

	/// <summary>
	/// Resource and web loads show the resource panel and init shows the game panel; in each case
	/// the other panel is hidden.
	/// </summary>
	private void _start_Init()
	{
		switch (this._eLoad)
		{
		case LoadSource.load:
			TransformTools.SetActiveRecursively(this.m_LoadResTrans.gameObject, true);
			TransformTools.SetActiveRecursively(this.m_LoadGameTrans.gameObject, false);
			break;
		case LoadSource.init:
			TransformTools.SetActiveRecursively(this.m_LoadResTrans.gameObject, false);
			TransformTools.SetActiveRecursively(this.m_LoadGameTrans.gameObject, true);
			break;
		case LoadSource.web:
			TransformTools.SetActiveRecursively(this.m_LoadResTrans.gameObject, true);
			TransformTools.SetActiveRecursively(this.m_LoadGameTrans.gameObject, false);
			break;
		}
	}

	private IEnumerator LoadIpadSplash()
	{
		yield return 0;
		yield break;
	}

	private IEnumerator LoadIphone5Splash()
	{
		yield return 0;
		yield break;
	}

	private void Awake()
	{
		if (this.name_ipad_splash != string.Empty)
		{
			if (ScreenScaler.ActivateTexture())
			{
				// The coroutine is started by name, so the string must match the method name; each
				// splash coroutine yields one frame and ends.
				base.StartCoroutine("LoadIpadSplash");
			}
			if (ScreenScaler.ActivateTextureIPhone5())
			{
				base.StartCoroutine("LoadIphone5Splash");
			}
		}
		// Both panels start hidden until _start_Init picks one.
		TransformTools.SetActiveRecursively(this.m_LoadResTrans.gameObject, false);
		TransformTools.SetActiveRecursively(this.m_LoadGameTrans.gameObject, false);
	}

	private void Start()
	{
		this._start = true;
		this._start_Init();
	}
}
