/*
 * Shows the stored opponent's level, name, avatar and skills, and sells a predication about that
 * opponent for shrooms. Start records the live instance, loads the looping idle animation and
 * fills the panel. OnPredicationClick runs a chain of checks that each show a dialog and stop, and
 * queues a ForecastPacket only when all of them pass. OnPredicationResponse then either maps an
 * error to a dialog or shows the returned number in the balloon and sets isFree, which keeps the
 * buy button hidden on later refreshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OraculHandler : BaseScreenHandler
{
	private SpriteAnimationClip clip;

	private GUIJalrizo.AnimationsGUI anim;

	public Transform[] Windows;

	internal static int StartTab;

	private CharacterInfo myInfo;

	private static OraculHandler instance;

	public UILabel labelName;

	public UILabel labelLevel;

	public SkillHandlerDebriefing skills;

	public UISprite heroAvaBg;

	public UITexture heroAvaTexture;

	/// <summary>
	/// Set after a successful predication; UpdatePredication then only hides the button and leaves
	/// the balloon as it is.
	/// </summary>
	private bool isFree;

	public UIButtonColored buttonPredication;

	public Transform predicationButton;

	public Transform predicationBaloon;

	public UILabel labelPredicationCost;

	public UILabel labelPredication;

	/// <summary>
	/// Stays 0 until UpdatePredication reaches a non-null opponent, so before that the shroom check
	/// compares against 0.
	/// </summary>
	private int costShroomPredication;

	/// <summary>
	/// Static, so it must be assigned before this screen starts for the panel to be filled.
	/// </summary>
	public static CharacterInfo opponent = null;

	protected override void Start()
	{
		OraculHandler.StartTab = 0;
		OraculHandler.instance = this;
		this.myInfo = World.GetCharacter();
		base.Start();
		this.LoadAnimation();
		this.UpdatePredication();
	}

	private void UpdatePredication()
	{
		if (this.isFree)
		{
			TransformTools.SetActiveRecursively(this.predicationButton.gameObject, false);
			return;
		}
		TransformTools.SetActiveRecursively(this.predicationBaloon.gameObject, false);
		if (OraculHandler.opponent == null)
		{
			return;
		}
		// The shroom price is the second entry of the cost array.
		PredicationPriceInfo priceInfo = (PredicationPriceInfo)PriceRegistry.GetPrice(GameConfigKey.predication_price);
		this.labelPredicationCost.text = string.Concat(new string[]
		{
			Locale.GetText(610),
			" ",
			ColorManager.GetColorNGUI(EColor.shrooms),
			priceInfo.cost[1].ToString(),
			"[-] [i:i_shroo]"
		});
		this.costShroomPredication = priceInfo.cost[1];
		this.skills.SetHeroInfo(OraculHandler.opponent);
		this.heroAvaBg.color = ColorManager.GetRaceColor(OraculHandler.opponent.CurrRace);
		this.heroAvaTexture.TextureName = OraculHandler.opponent.GetAppearanceName();
		this.labelName.text = OraculHandler.opponent.GetLocale();
		this.labelLevel.text = "[i:i_level] " + OraculHandler.opponent.GetLevel().ToString();
	}

	private void OnPredicationClick()
	{
		if (this.myInfo.GetShrooms() < this.costShroomPredication)
		{
			WrapWndParams wrapWndParams = new WrapWndParams(1742);
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.NoticeId = "ib_oracle";
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(1742);
			ArrayList buttons = new ArrayList();
			buttons.Add(EButton.Back);
			wrapWndParams.Buttons = buttons;
			DialogManager.ShowDialogWindowNGUI(wrapWndParams);
			return;
		}
		// These checks apply only when the character is not active. Life divided by GetItemChance,
		// as a percent, under 3 blocks the request; for example 2 / 100 * 100 = 2. A zero divisor
		// gives infinity or NaN, and neither is under 3.
		if (!this.myInfo.IsActive() && (float)this.myInfo.GetLife() / (float)this.myInfo.GetItemChance() * 100f < 3f)
		{
			DialogManager.ShowDialogWindowNGUI(89, new ButtonResultHandler(this.OnNoBooksDialog));
			return;
		}
		if (!this.myInfo.IsActive() && (float)OraculHandler.opponent.GetLife() / (float)OraculHandler.opponent.GetItemChance() * 100f < 3f)
		{
			DialogManager.ShowDialogWindowNGUI(92);
			return;
		}
		// The opponent's itemKey values too_weak and too_strong each get their own dialog, with
		// the opponent's level filled into the template.
		if (!this.myInfo.IsActive() && OraculHandler.opponent.itemKey == "too_weak")
		{
			Dictionary<string, string> template = new Dictionary<string, string>();
			template.Add("level", OraculHandler.opponent.GetLevel().ToString());
			DialogManager.ShowDialogWindowNGUI(119, template, null);
			return;
		}
		if (!this.myInfo.IsActive() && OraculHandler.opponent.itemKey == "too_strong")
		{
			Dictionary<string, string> template = new Dictionary<string, string>();
			template.Add("level", OraculHandler.opponent.GetLevel().ToString());
			DialogManager.ShowDialogWindowNGUI(120, template, null);
			return;
		}
		// With no fights left, the dialog depends on whether max_fights exceeds 2.
		if (this.myInfo.fights <= 0)
		{
			if (this.myInfo.max_fights > 2)
			{
				DialogManager.ShowDialogWindowNGUI(238, new ButtonResultHandler(this.OnNoBooksDialog));
			}
			else
			{
				DialogManager.ShowDialogWindowNGUI(237, new ButtonResultHandler(this.OnNoBooksDialog));
			}
			return;
		}
		// Reached only when every check has passed; the opponent must be non-null here.
		Packet packet = new ForecastPacket(OraculHandler.opponent.m_UserID_int);
		ServerHandler.QueuePacket(packet, new EventHandler(this.OnPredicationResponse));
	}

	private void OnPredicationResponse(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		// An error arrives as a ServerResponse; codes other than 13010 and 13008 end without a
		// dialog.
		if (sender is ServerResponse)
		{
			if (((ServerResponse)sender).error == 13010)
			{
				if (this.myInfo.max_fights > 2)
				{
					DialogManager.ShowDialogWindowNGUI(238);
				}
				else
				{
					DialogManager.ShowDialogWindowNGUI(237, new ButtonResultHandler(this.OnNoBooksDialog));
				}
				return;
			}
			if (((ServerResponse)sender).error == 13008)
			{
				DialogManager.ShowDialogWindowNGUI(128);
			}
			return;
		}
		GoogleAnalytics.Instance.TrackEvent("Shrooms", "Pay", "OraclePredication", this.costShroomPredication);
		// On success the sender is the boxed int predication value, which replaces &value in the
		// balloon text.
		int value = (int)sender;
		this.isFree = true;
		TransformTools.SetActiveRecursively(this.predicationButton.gameObject, false);
		TransformTools.SetActiveRecursively(this.predicationBaloon.gameObject, true);
		this.labelPredication.text = Locale.GetText(1741).Replace("&value", value.ToString());
	}

	private bool OnNoBooksDialog(object sender, EButton bt)
	{
		// Maps the dialog buttons to the hero inventory, the merchant screen or a fight restore;
		// other buttons do nothing.
		switch (bt)
		{
			case EButton.Use_Potion:
				World.ShowScreenWithTag(EScreenID.hero, new ScreenSaveData(), InfoPanelTab.heroinventory);
				break;
			case EButton.Merchant:
				World.ShowScreenWithData(EScreenID.merchant, new ScreenSaveData());
				break;
			case EButton.EatShroom:
				ArenaHandler.BuyFightRestore();
				break;
		}
		return true;
	}

	private void LoadAnimation()
	{
		this.clip = SpriteAnimationUtility.LoadClipFromFile("oracul_clip");
		if (this.clip == null)
		{
			return;
		}
		this.anim = new GUIJalrizo.AnimationsGUI(base.transform);
		this.anim.Rect = new Rect(0f, 0f, 100f, 100f);
		// When the atlas isn't loaded yet, InitAnimation is deferred to the clip's Loaded
		// callback.
		if (this.clip.atlas == null)
		{
			this.clip.Loaded = new EventHandler(this.InitAnimation);
			return;
		}
		this.InitAnimation(null, null);
	}

	private void InitAnimation(object sender, EventArgs e)
	{
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(this.clip);
		int length = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep currentStep = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
		scenario.CurrentStep = currentStep;
		this.clip.scenario = scenario;
		this.anim.Visible = true;
		this.anim.SpriteClip = this.clip;
		// On_Loaded, passed as the callback here, starts the animation.
		this.anim.Init(base.transform, new EventHandler(this.On_Loaded));
	}

	private void On_Loaded(object sender, EventArgs e)
	{
		this.anim.Start(0);
	}

	private void OnDestroy()
	{
		OraculHandler.instance = null;
		// Clears the static instance and resets the main camera's 2D state before deleting the
		// animation and unloading clips.
		UnityEngine.Camera.mainCamera.SendMessage("ResetCamera2D");
        if (this.anim != null)
		{
			this.anim.Delete();
		}
        SpriteAnimationUtility.Unload();
	}
}
