/*
 * Runs the market screen and its animated merchant. Init keeps an optional PositionedLocation and
 * requests the current items, holding a spinner blocker until the reply. Start builds the merchant
 * animation; if the clip's atlas isn't loaded yet, scenario setup waits for the clip's Loaded
 * callback. Clicking the merchant, or Start when the state asks for ingredients, opens the market
 * panel. The back button closes that panel or leaves the screen, and OnDestroy cleans up the
 * animation, camera, cache and panel.
 */
using UnityEngine;

public class MarketBaseHandler : BaseScreenHandler
{
	#region Declerations

	private GameObject market_go;
	private SpriteAnimationClip clip_alch_merchant;
	private GUIJalrizo.AnimationsGUI anim_alch_merchant;

	public UIAnimationCollider AnimationsGUI_alch_merchant_collider;
	PositionedLocation state;
	MarketHandler market_handler;
	[SerializeField]
	Transform m_Tooltip = null;

	#endregion

	/// <summary>
	/// Returns the open market panel's state, or null before the market is entered.
	/// </summary>
	internal PositionedLocation GetState()
	{
		if (market_handler != null)
		{
			return market_handler.GetState();
		}

		return null;
	}

	internal void Init(object state)
	{
		// A null or non-PositionedLocation argument leaves the previous state untouched.
		if (state != null && state is PositionedLocation)
		{
			this.state = (PositionedLocation)state;
		}

		// The blocker is removed in GetBaseStateCallBackIsComplite whatever the response.
		World.Instance.m_SpinnerHandler.AddOrRemoveBlocker("LOCK_WAIT_RESPONSE", true);
		ServerHandler.QueuePacket(new CurrentItemsPacket(), new System.EventHandler(GetBaseStateCallBackIsComplite));
	}

	void GetBaseStateCallBackIsComplite(object sender, System.EventArgs e)
	{
		World.Instance.m_SpinnerHandler.AddOrRemoveBlocker("LOCK_WAIT_RESPONSE", false);
	}

	protected override void Start()
	{
		base.Start();
		GUIJalrizoConstructor();

		// anim_alch_merchant is created before the clip load can return early, so the collider
		// always gets an object.
		AnimationsGUI_alch_merchant_collider.AnimationTarget = this.anim_alch_merchant;

		// Entering for ingredients opens the market immediately.
		if (state != null && state.location == IngredientRequirement.ingridients)
		{
			OnAlchMerchantClick(null, null);
		}
	}

	private void GUIJalrizoConstructor()
	{
		#region Alch_merchant_pidgeot

		this.anim_alch_merchant = new GUIJalrizo.AnimationsGUI();
		this.anim_alch_merchant.Rect = new Rect(0, 0, 100, 100);

		// If the clip can't be loaded, the animation is never initialised or started.
		clip_alch_merchant = SpriteAnimationUtility.LoadClipFromFile("market_alch_merchant_clip");

		if (clip_alch_merchant == null)
		{
			return;
		}

		// With no atlas yet, setup is deferred to the clip's Loaded callback; otherwise it runs
		// now with null arguments.
		if (clip_alch_merchant.atlas == null)
		{
			clip_alch_merchant.Loaded = OnClipLoaded;
		}
		else
		{
			OnClipLoaded(null, null);
		}
	}

	private void OnClipLoaded(object sender, System.EventArgs e)
	{
		#region animation_scenario

		SpriteAnimationScenario scen = new SpriteAnimationScenario(clip_alch_merchant);
		// Random.Range with ints excludes the maximum, so randNum is 3 or 4; with 4 the scenario
		// gets 1 + 4×4 = 17 steps.
		int randNum = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep step;

		// idle
		step = scen.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		scen.CurrentStep = step;

		for (int i = 0; i < randNum; i++)
		{
			// idle
			scen.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
			// tail
			scen.AddStep("tail", "tail", ESpriteAnimationScenarioAction.Play);
			// idle
			scen.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
			// sugar
			step = scen.AddStep("sugar", "sugar", ESpriteAnimationScenarioAction.Play);
		}

		// The last sugar step jumps back to a step named "idle", which loops the scenario.
		step.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		step.nextStepName = "idle";

		clip_alch_merchant.scenario = scen;

		#endregion

		this.anim_alch_merchant.HiLight = true;
		anim_alch_merchant.clickEventUp = new System.EventHandler(OnAlchMerchantClick);
		this.anim_alch_merchant.Visible = true;
		this.anim_alch_merchant.SpriteClip = clip_alch_merchant;

		// Start(0) waits until Init reports completion through InitComplite.
		this.anim_alch_merchant.Init(transform, new System.EventHandler(InitComplite));
	}

	private void InitComplite(object sander, System.EventArgs e)
	{
		this.anim_alch_merchant.Start(0);
	}

	#endregion

	private void OnAlchMerchantClick(object sender, System.EventArgs e)
	{
		OnMarketEnter();
	}
	
	void Update()
	{
	}

	private void OnMarketEnter()
	{
		if (m_Tooltip != null)
		{
			TransformTools.SetActiveRecursively(m_Tooltip.gameObject, false);
		}
		// The merchant's sound is muted while the market is open, and OnClickBackBtn restores it.
		clip_alch_merchant.SoundEnable = false;
		market_go = World.LoadGuiObjectWithSnap("GUIInterface/GUIMarket", PanelNames.GetMarketPath(), false, false);
		market_handler = market_go.GetComponent<MarketHandler>();
		// Passes the state kept by Init, which may be null.
		market_handler.Init(state);
	}

	private void OnClickBackBtn()
	{
		// An open market panel is closed first, and the screen is left only when no panel is open.
		if (market_go != null)
		{
			Destroy(market_go);
			clip_alch_merchant.SoundEnable = true;
			if (m_Tooltip != null)
			{
				TransformTools.SetActiveRecursively(m_Tooltip.gameObject, true);
			}
		}
		else
		{
			World.GoBackScreen();
		}
	}

	private void OnDestroy()
	{
		if (anim_alch_merchant != null)
		{
			anim_alch_merchant.Delete();
		}
		((Camera.main)).SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearSpriteAnimationCache();
		Destroy(market_go);
	}
}
