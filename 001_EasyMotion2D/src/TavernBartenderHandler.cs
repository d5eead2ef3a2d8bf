/*
 * Runs the tavern bartender screen, where the player buys a drink to restore energy. At start the
 * drink button is disabled and a BartenderPacket is queued. Its reply fills drinkOffers, resets
 * the selection to index 0, sets up the round selector and re-enables the button. Picking a slot
 * stores the index and cost, and a drink click checks energy and shroomies before queuing a
 * BuyBeerPacket with that index. A separate sprite animation plays the bartender's scripted
 * idle/ale/finger sequence, and a tap on it jumps to "ale".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TavernBartenderHandler : BaseScreenHandler
{
	public	UIRoundAboutBox 	roundBox;
	
	public	UILabel				LabelCost;

	public	Transform			buttonDrink;
	
	int					_selectedDrink = 0;
	
	int					_costDrink = 0;
	
	GUIJalrizo.AnimationsGUI animsGUI;
	
	SpriteAnimationClip		_clipNPC;
	
	internal List<DrinkOffer>	drinkOffers = new List<DrinkOffer>();
	
	public UIAnimationCollider AnimationsGUI_collider;
	
	//---------------------------------
	protected override void Start () 
	{
		// Start
		base.Start();
		
		// disable buttons
		SetButtonStatus(false);

		// start procedure
		onRequestTop();
		
		setBartenderAnimation();
		
		// animsGUI only exists once setBartenderAnimation has run, and it stays null if the clip
		// failed to load.
		AnimationsGUI_collider.AnimationTarget = animsGUI;
	}

	/// <summary>
	/// choose drink start
	/// </summary>
	void onRequestTop()
	{
		Packet	packet = new BartenderPacket();
		ServerHandler.QueuePacket( packet, new EventHandler(OnRecieveTop) );
	}
	
	/// <summary>
	/// On recieve top.
	/// </summary>
	void OnRecieveTop(object sender, EventArgs e)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// reply that arrives after the screen closed is ignored.
		if ( this == null ) return;
		
		
		// The reply must be an ArrayList of Dictionary<string, object> with "name", "energy" and
		// "money2" keys; otherwise the cast or lookup throws.
		ArrayList dictionaries = (ArrayList)sender;
		
		drinkOffers = new List<DrinkOffer>();
	
		foreach(object item in dictionaries)
		{
			Dictionary<string, object> itemDict = (Dictionary<string, object>)item;
			
			DrinkOffer	drinkInfo = new DrinkOffer();
			
			drinkInfo.Name 		= Convert.ToString(itemDict["name"]);
			drinkInfo.Energy 	= Convert.ToInt32(itemDict["energy"]);
			drinkInfo.Cost		= Convert.ToInt32(itemDict["money2"]);
			
			drinkOffers.Add( drinkInfo );
		}
		
		// сброс сохраненного значения
		_selectedDrink = 0;
		
		// создать picker
		createDrinkSelector();
		
		// Enable buttons
		SetButtonStatus(true);
	}
	
	/// <summary>
	/// On round selected.
	/// </summary>
	/// <param name="_selected">_selected.</param>
	void OnRoundSelected(int _selected)
	{
		_selectedDrink = _selected;
		
		SetCostDrink();
	}
	
	/// <summary>
	/// Sets the cost drink.
	/// </summary>
	void SetCostDrink()
	{
		// Requires _selectedDrink to index into drinkOffers; the cost is wrapped in an NGUI color
		// tag.
		LabelCost.text 		= Locale.GetText(610) + " [dc66c2]" + drinkOffers[_selectedDrink].Cost + "[-] [i:i_shroo]";
		
		_costDrink			= drinkOffers[_selectedDrink].Cost; 
	}
	
	/// <summary>
	/// creates round container
	/// </summary>
	void createDrinkSelector()
	{
		// Any name other than shot, cocktail or beer keeps the ale texture and shows "0%". For
		// example, an "ale" entry with energy 20 still displays "0%".
		UnityEngine.GUIContent[] contents = new UnityEngine.GUIContent[drinkOffers.Count];
		
		for(int i = 0; i < drinkOffers.Count; i++)
		{
			string texture	= TextureManager.GetTexture(EDrinkType.ale);
			string value	= "0%";
			
			switch(drinkOffers[i].Name)
			{
			case "shot":
			{
				texture = TextureManager.GetTexture(EDrinkType.shot);
				value	= drinkOffers[i].Energy + "%";
				break;
			}
				
			case "cocktail":
			{
				texture = TextureManager.GetTexture(EDrinkType.cocktail);
				value	= drinkOffers[i].Energy + "%";
				break;
			}
				
			case "beer":
			{
				texture = TextureManager.GetTexture(EDrinkType.beer);
				value	= drinkOffers[i].Energy + "%";
				break;
			}
			}
			
			// Offers beyond the selector's sprite count get no slot; the value label is looked up
			// under the sprite's parent.
			if (i < roundBox.sprites.Length)
			{
				roundBox.sprites[i].TextureName = texture;
				roundBox.sprites[i].transform.parent.GetComponentInChildren<UILabel>().text = value;
			}
		}

		// The selector reports a choice by calling the method named here on this transform.
		roundBox.eventReciever 			= transform;
		roundBox.callWhenSelected 		= "OnRoundSelected";
		roundBox.Init();
	}

	/// <summary>
	/// Sets the button status.
	/// </summary>
	void SetButtonStatus(bool isEnable)
	{
		buttonDrink.GetComponent<UIButtonColored>().IsEnable = isEnable;
	}
	
	
	
	//---------------------------
	// DRINK проставить выпитость
	void OnDrinkClick()
	{
		// At full energy a dialog is shown and the method returns before the button is disabled.
		if ( World.GetCharacter().GetEnergy() == World.GetCharacter().maxEnergy)
		{
			DialogManager.ShowDialogWindowNGUI(162);
			return;
		}
		
		// disable buttons
		SetButtonStatus(false);
		
		if ( World.UseDebugLog )
			Debug.LogWarning(World.GetCharacter().Shroomies + "  " + _costDrink + "  " + _selectedDrink);
		
		// _costDrink is only set by a selection, so it is 0 until the player picks a slot. When
		// shroomies fall short, the dialog callback re-enables the button and can open the shrooms
		// screen.
		if ( World.GetCharacter().Shroomies < _costDrink)
		{
			DialogManager.ShowDialogWindowNGUI(37, delegate(object sender, EButton but) 
                {
				    if (but == EButton.Add_shrooms)
					    World.ShowScreenWithData(EScreenID.shrooms, new ScreenSaveData());
				        
					// Enable buttons
					SetButtonStatus(true);
				    return true;
                }
            );
			return;
		}

		// запрос на выпить
		Packet packet = new BuyBeerPacket(_selectedDrink);
		// The server receives the slot index, not the drink name.
		ServerHandler.QueuePacket(packet, new EventHandler(OnDrink));
	}
	
	/// <summary>
	/// Called when [drink].
	/// </summary>
	void OnDrink(object sender, EventArgs e)
	{
		// Same destroyed-screen guard as for the offer list; on success the sound plays, the
		// button is re-enabled and the cost is reported to analytics.
		if(this == null) return;
		
		// play SFX
		World.PlayFx("ui_drink");
		
		if ( World.UseDebugLog )
			Debug.LogWarning("OnDrink");

		// Enable buttons
		SetButtonStatus(true);

		// Statistic System
		GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "DrinkBartender", _costDrink);
	}

	/// <summary>
	/// Called when [destroy].
	/// </summary>
	void OnDestroy()
	{
		Camera.mainCamera.SendMessage("ResetCamera2D");
		
		if (animsGUI != null)
			animsGUI.Delete();
		
		SpriteAnimationUtility.UnloadUnusedClips();
	}
	
	
	#region animation
	/// <summary>
	/// Sets the bartender animation.
	/// </summary>
	void setBartenderAnimation()
	{
		string nameClip = "tavern_bartender_clip";
		
		// An active holiday whose name is "newyear" in any case switches to the New Year clip.
		if ( World.Instance.activeHoliday != null )
		{
			if ( World.Instance.activeHoliday.name.ToLower() == "newyear" )
			{
				nameClip = "tavern_bartender_ny_clip";
			}
		}
		
		_clipNPC = SpriteAnimationUtility.LoadClipFromFile(nameClip);
		
		if (_clipNPC == null)
			return;
		
		animsGUI 					= new GUIJalrizo.AnimationsGUI(transform);
		animsGUI.Rect 				= new Rect(0, 0, 100, 100);
		
		// While the atlas is still loading, the scenario setup waits for the Loaded callback.
		if (_clipNPC.atlas == null)
		    _clipNPC.Loaded 		= OnNPCInit;
		else 
			OnNPCInit(null, null);
	}
	
	/// <summary>
	/// Raises the bartender init event.
	/// </summary>
	void OnNPCInit(object sender, EventArgs e)
	{
		SpriteAnimationScenario 	scenario		= new SpriteAnimationScenario(_clipNPC);
		// The integer overload excludes the upper bound, so this gives 3 or 4 repeats. With 3, the
		// steps are idle, ale, finger, ale, finger, ale, finger.
		int 						playFingerCount	= UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep stepIdle, stepFinger = null;
		
		// Idle Animation
		stepIdle = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		
		scenario.CurrentStep = stepIdle;
		
		// Animations
		for(int i=0; i<playFingerCount; ++i)
		{
			scenario.AddStep("ale", "ale", ESpriteAnimationScenarioAction.Play);
			
			stepFinger = scenario.AddStep("finger", "finger", ESpriteAnimationScenarioAction.Play);
		}
		
		// stepFinger is the last finger step, and it is never null because the loop runs at least
		// three times. It jumps back to idle, so the sequence repeats.
		stepFinger.action 			= ESpriteAnimationScenarioAction.PlayAndJamp;
		stepFinger.nextStepName		= "idle";
		
		_clipNPC.scenario 			= scenario;
		
		// events 
		animsGUI.clickEventDown		= OnNPCClickDown;
		
		animsGUI.Visible 			= true;
		animsGUI.SpriteClip 		= _clipNPC;
		animsGUI.Init( transform, new EventHandler(OnBartenderInit) );
	}
	
	
	/// <summary>
	/// Raises the NPC click down event.
	/// </summary>
	void OnNPCClickDown(object sender, EventArgs e)
	{
		// A tap restarts the "ale" step unless it is already playing.
		if ( animsGUI.SpriteClip.scenario._currentStep.name != "ale" )
		{
			animsGUI.SpriteClip.scenario.JampToStep("ale");
		}
	}
	
	/// <summary>
	/// Raises the bartender init event.
	/// </summary>
	void OnBartenderInit(object sender, EventArgs e)
	{
		animsGUI.Start(0);
	}
	#endregion
	
	
	
	/// <summary>
	/// One drink as sent by the server: its name picks the icon, Energy is shown as a percentage,
	/// and Cost comes from the "money2" field.
	/// </summary>
	internal class DrinkOffer
	{
		internal	string 	Name = string.Empty;
		
		internal	int		Cost;
		
		internal	int		Energy;
	}
}
