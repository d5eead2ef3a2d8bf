internal partial class ClickBlockerTutorial : global::TBaseAction
{
	/// <summary>
	/// Makes a 1x1 semi-transparent black texture used as the shadow.
	/// </summary>
	protected override void Init(global::ElementTutorial et)
	{
		this.m_et = et;
		this.shadowTexture = new global::UnityEngine.Texture2D(1, 1, global::UnityEngine.TextureFormat.ARGB32, false);
		this.shadowTexture.name = "TGUIClickEx";
		this.shadowTexture.SetPixel(0, 0, new global::UnityEngine.Color(0f, 0f, 0f, global::TBaseAction.ALPHA_SHADOW));
		this.shadowTexture.Apply();
		// With WaitScreen set, activation waits for the back request; otherwise the blocker
		// activates and reports start at once.
		if (et.WaitScreen)
		{
			global::World.AddBackRequested(new global::System.EventHandler(this.OnBackRequested));
		}
		else
		{
			this.Activate();
			this.StartDone();
		}
	}

	/// <summary>
	/// Notifies before removing the back handler; the removal uses a new delegate for the same
	/// method, which still matches.
	/// </summary>
	protected override void Stop()
	{
		this.Notify(null, null);
		global::World.RemoveBackRequested(new global::System.EventHandler(this.OnBackRequested));
	}

	/// <summary>
	/// Only sets the stop flag; the texture and the back handler stay until Stop.
	/// </summary>
	internal override void ResetLocks()
	{
		this.m_Stop = true;
	}

	/// <summary>
	/// A screen has been shown: the blocker activates on it and the step reports its start, once.
	/// </summary>
	private void OnBackRequested(object sender, global::System.EventArgs e)
	{
		if (this.isActive)
		{
			return;
		}
		this.Activate();
		this.StartDone();
	}

	/// <summary>
	/// Everything but the step's element is blocked from here on: the element is looked up among
	/// the current screen's dialog buttons and kept shown, with the step's arrows on their targets.
	/// </summary>
	private void Activate()
	{
		this.isActive = true;
		this.element = global::World.GetCurrentScreenBase().GetDlgBtn(this.m_et.GUITargetElementName, this.m_et.m_DlgID);
		this.isShown = (this.element != null);
		if (this.isShown)
		{
			this.element.IsVisible = true;
		}
		this.TutorialArrowsInit();
	}

	private global::System.Boolean isActive;

	private global::UnityEngine.Texture2D shadowTexture;

	private global::GUIJalrizo.ElementBase element;

	private global::System.Boolean isShown;
}
