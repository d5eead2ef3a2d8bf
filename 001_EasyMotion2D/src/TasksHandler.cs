/*
 * Builds the tasks screen from a localized text and shows an animated character on it. At start
 * the template row is hidden, and the text is split into "name=value" entries. For each
 * well-formed entry the template is cloned into the grid and its two labels are filled, and then
 * the grid is repositioned. A sprite clip is loaded with a single looping idle step and played
 * through an AnimationsGUI. The buttons open the shrooms or chat screen, and destroying the screen
 * frees the animation and resets the 2D camera.
 */
using UnityEngine;
using System;



public class TasksHandler : BaseScreenHandler
{

	SpriteAnimationClip	_clipPerson;
	GUIJalrizo.AnimationsGUI animsGUI;

	public Transform	itemBlank;
	public UIGrid		tasksGrid;
	
	
	
	protected override void Start () 
	{
		// normal start.
		base.Start();
		
		// set anim.
		setPersonAnimation();
		
		// del from list blank
		itemBlank.parent = base.transform;
		// The template stays inactive, so only its clones are visible; each clone is switched back
		// on after it is instantiated.
		TransformTools.SetActiveRecursively(itemBlank.gameObject, false);
		
		// add tasks to grid
		string 		TasksText 	= Locale.GetText(1830);
		// Example: "Run=20;;Jump=40;Swim" yields rows "Run 20%" and "Jump 40%". The empty entry is
		// skipped, and "Swim" is skipped because it has no '=', as is any entry with more than one
		// '='.
		string[]	tasks 		= TasksText.Split(';');
		
		foreach(string task in tasks)
		{
			if ( string.IsNullOrEmpty(task.Trim()) )	continue;
			
			string[] 	taskEl 	= task.Split('=');
			if ( taskEl.Length != 2 )	continue;
			
			// create new grid item
			GameObject item = (GameObject)GameObject.Instantiate(itemBlank.gameObject);
			TransformTools.SetActiveRecursively(item, true);
			item.transform.parent = tasksGrid.transform;
			// Reparenting keeps the world scale, so the local scale is reset to match the grid.
			item.transform.localScale = Vector3.one;
			
			// change text in item
			UILabel[] labels = item.GetComponentsInChildren<UILabel>();
			
			// A clone whose hierarchy does not hold exactly two labels is discarded instead of
			// shown.
			if ( labels.Length != 2 )
			{
				GameObject.Destroy(item);
			}
			else
			{
				// The child order of the labels is not relied on: the one named "1labeltask"
				// always gets the task name, and the other gets the value with a "%" appended.
				if ( labels[0].name.ToLower() == "1labeltask" )
				{
					labels[0].text = taskEl[0].ToString();
					labels[1].text = taskEl[1].ToString() + "%";
				}
				else
				{
					labels[1].text = taskEl[0].ToString();
					labels[0].text = taskEl[1].ToString() + "%";
				}
			}
		}

		// reposition grid
		tasksGrid.repositionNow = true;
	}
	
	


	/// <summary>
	/// Called when [assist click].
	/// </summary>
	void OnAssistClick()
	{
		World.ShowScreenWithData(EScreenID.shrooms, new ScreenSaveData());
	}
	
	/// <summary>
	/// Called when [feedback click].
	/// </summary>
	void OnFeedbackClick()
	{
		ChatHandler.currWndID = 2;
		World.ShowScreenWithData(EScreenID.chat, new ScreenSaveData());
	}

	#region animation
	/// <summary>
	/// Sets the person animation.
	/// </summary>
	void setPersonAnimation()
	{
		animsGUI = new GUIJalrizo.AnimationsGUI(transform);
		animsGUI.Rect = new Rect(0, 0, 100, 100);
		
		// If the clip fails to load, no animation is created, and OnDestroy skips deleting it.
		_clipPerson = SpriteAnimationUtility.LoadClipFromFile("tasks_clip");
		
		if (_clipPerson == null)
			return;
		
		// An atlas that is not loaded yet defers the scenario setup to the clip's Loaded callback.
		if (_clipPerson.atlas == null)
		    _clipPerson.Loaded = new EventHandler(OnInit);
		else 
			OnInit(null, null);
	}
	
	/// <summary>
	/// Called when [init].
	/// </summary>
	void OnInit(object sender, EventArgs e)
	{
		SpriteAnimationScenario 	scenario		= new SpriteAnimationScenario(_clipPerson);
		int 						playFingerCount	= UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep stepIdle;
		
		stepIdle = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
		
		scenario.CurrentStep = stepIdle;
		
		_clipPerson.scenario = scenario;
		
		animsGUI.Visible = true;
		animsGUI.SpriteClip = _clipPerson;
		animsGUI.Init( transform, new EventHandler(OnPersonInit) );
	}
	
	/// <summary>
	/// Called when [person init].
	/// </summary>
	void OnPersonInit(object sender, EventArgs e)
	{
		animsGUI.Start(0);
	}
	#endregion

	/// <summary>
	/// Called when [destroy].
	/// </summary>
	void OnDestroy()
	{
		if (animsGUI != null)
			animsGUI.Delete();
		
		Camera.mainCamera.SendMessage("ResetCamera2D");
		
		SpriteAnimationUtility.UnloadUnusedClips();
	}
}
