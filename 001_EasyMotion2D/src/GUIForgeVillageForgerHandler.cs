/*
 * Runs the forger screen, where the player picks an item to upgrade and watches its craft
 * progress. On wake the window is parked off-screen and all panels are hidden, then the player's
 * extendable items are requested from the server. The reply either lists items, which fill a
 * draggable grid with an upgrade button, or holds one item already being crafted, which opens the
 * craft progress window and loops the smith animation. Clicking upgrade sends a start request for
 * the selected item, and a successful reply switches to the craft view. The progress window's
 * skip, cancel and hide results lead back into the same reply handling, so the screen returns to
 * the item list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GUIJalrizo;

public class GUIForgeVillageForgerHandler : BaseScreenHandler
{
	/// <summary>
	/// Destroyed in Start whenever it is assigned, so this screen never shows a tutorial.
	/// </summary>
	[SerializeField]
    private TutorPaneMinigame m_TutorPanelHandler;

    private SpriteAnimationClip _Clip;
    private AnimationsGUI ag;

    public UIAnimationCollider AnimationsGUI_forger_collider;
    /// <summary>
    /// The looping "craft" step of the forger clip's scenario; it is set only in
    /// OnSpriteAnimationLoaded, so it stays null until the clip is ready.
    /// </summary>
    private SpriteAnimationScenarioStep items_animation;
    public ParticleSystem forgerParticle;
    public GUIForgeCraftProgressWindow craftProgressWindow;
    public UIButtonColored buttonUpgrade;
    public Transform itemsPanel;
    public UIDraggablePanel itemsDragPanel;
    public UIGrid itemsGrid;
    public ForgerItemHandler itemBlank;
    public Transform window;
    
    private bool windowState = false;
    private List<Item> items = new List<Item>();
	/// <summary>
	/// Index into items of the item the drag panel currently shows, recomputed from the panel's
	/// screen in OnEndDragStep.
	/// </summary>
	private int curSelectedItemStep = 0;
    private Item cItem = null;
    
    private bool startCraftStatus = false;
    private bool finishCraftStatus = false;
	public UILabel labelNoItems;
	public BoxCollider lockCollider;

    void Awake()
    {
        windowState = false;
        // Parks the window at x = 600; SwitchWindow later tweens it in to x = 200.
        window.LocalPositionX(600);
    }

	protected override void Start()
	{
        base.Start();
		// Moves the template out of the grid, so the clean-up in FillGridWithItems, which destroys
		// every ForgerItemHandler under the grid including inactive ones, does not destroy it.
		itemBlank.transform.parent = transform;
		TransformTools.SetActiveRecursively(itemBlank.gameObject, false);
		// Hides the button, the items panel and the progress window until the server replies.
		StartLoad(ForgerState.none);

		//sending request to GET CURRENT USER ITEMS (AUTOMATICALLY OPENS ITEMS)

		Packet packetItems = new ExtendableItemsPacket();
		// The fail handler does nothing, so after a failed request the window stays off-screen
		// with everything hidden.
		ServerHandler.QueuePacket(packetItems, OnActionReturnItemsInDone, OnActionReturnItemsInFail);
		CreateAnimationsGUI();
        craftProgressWindow.onSkipResult += OnSkipCraftWindow;
        craftProgressWindow.onCancelResult += OnCancelCraftWindow;

        if(m_TutorPanelHandler!=null)
        {
            Destroy(m_TutorPanelHandler.gameObject);
        }
	}

    private void OnActionReturnItemsInDone(object sender, System.EventArgs e) {

		// With Unity's overloaded equality, this is null once the screen has been destroyed, which
		// a late server reply can find.
		if(this == null || sender == null){
			return;
		}
		// The reply is either a list of entries, each a dictionary holding "user_item", or one
		// dictionary holding the "user_item" being crafted; a dictionary without that key changes
		// nothing but the button lock.
		if(sender is ArrayList){
			ArrayList list = (ArrayList)sender;
			if(list.Count == 0){
				StartLoad(ForgerState.noItems);
				SwitchWindow();
	        }else{
                StartLoad(ForgerState.items);

                FillGridWithItems(list);

				SwitchWindow();
	        }
		}else if (sender is Dictionary<string, object>){
			var data = (Dictionary<string, object>)sender;
			if(data.ContainsKey("user_item")){
				cItem = Item.FromJson((Dictionary<string, object>)data["user_item"]);
				StartCraft();
				StartLoad(ForgerState.craftItem);
				SwitchWindow();
			}
		}
		// Unlocks the upgrade button after any non-null reply, even in the no-items state where
		// the button is inactive.
		LockInfopanel(false);
	}

    private void OnActionReturnItemsInFail(object sender, System.EventArgs e) {
    }

	void OnCancelCraftWindow (object sender)
	{
		// The window's result goes through the same handler as a server reply, then the craft step
		// is set to play once instead of looping.
		OnActionReturnItemsInDone (sender, null);
		items_animation.action = ESpriteAnimationScenarioAction.Play;
	}
	
	void OnSkipCraftWindow (object sender)
	{		
		OnActionReturnItemsInDone (sender, null);
		items_animation.action = ESpriteAnimationScenarioAction.Play;
	}
	
	/// <summary>
	/// Each state leaves either the upgrade button with the items panel, or the progress window, or
	/// nothing active; the label text is cleared first, so only the no-items state shows localized
	/// text.
	/// </summary>
	void StartLoad (ForgerState state)
	{
		labelNoItems.text = string.Empty;
		switch (state) {
		case ForgerState.none:
			TransformTools.SetActiveRecursively(buttonUpgrade.gameObject, false);
			TransformTools.SetActiveRecursively(itemsPanel.gameObject, false);
			TransformTools.SetActiveRecursively(craftProgressWindow.gameObject, false);
			break;
		case ForgerState.noItems:
			TransformTools.SetActiveRecursively(buttonUpgrade.gameObject, false);
			TransformTools.SetActiveRecursively(itemsPanel.gameObject, false);
			TransformTools.SetActiveRecursively(craftProgressWindow.gameObject, false);
			labelNoItems.text = Locale.GetText(2036);
			break;
		case ForgerState.items:
			TransformTools.SetActiveRecursively(buttonUpgrade.gameObject, true);
			TransformTools.SetActiveRecursively(itemsPanel.gameObject, true);
			TransformTools.SetActiveRecursively(craftProgressWindow.gameObject, false);
			break;
		case ForgerState.craftItem:
			TransformTools.SetActiveRecursively(buttonUpgrade.gameObject, false);
			TransformTools.SetActiveRecursively(itemsPanel.gameObject, false);
			TransformTools.SetActiveRecursively(craftProgressWindow.gameObject, true);
			break;
		}
	}
	
	void SwitchWindow ()
	{
		Vector3 startPos = window.localPosition;
		startPos.x = 200;
		// Slides the window from its current x to 200 over 0.5 s, keeping y and z.
		TweenPosition.Begin (window.gameObject, 0.5f, startPos);		
		windowState = true;
	}

    private void OnHideDialog(object sender, System.EventArgs e)
    {
        // Passed to the progress window as its hide callback in StartCraft; it asks the server for
        // the item list again.
        Packet packetItems = new ExtendableItemsPacket();
        ServerHandler.QueuePacket(packetItems, OnActionReturnItemsInDone, OnActionReturnItemsInFail);
        items_animation.action = ESpriteAnimationScenarioAction.Play;
    }

	/// <summary>
	/// "start" only disables the button while the panel moves; any other action reads the landed
	/// screen. The screen is minus the item index, so if maxStep is 0 and the panel is on screen
	/// -2, the item at index 2 is selected.
	/// </summary>
	void OnEndDragStep (string action)
	{
		if(action == "start"){
			buttonUpgrade.SetEnable(false);
			return;
		}
		if(items == null){
			return;
		}
		curSelectedItemStep = Mathf.Abs(itemsDragPanel.CurrentScreen);
		curSelectedItemStep = Mathf.Abs(itemsDragPanel.maxStep - curSelectedItemStep);
		// Clears the lock-disable flag first so SetEnable(true) takes effect.
		buttonUpgrade.IsLockDisable = false;
		buttonUpgrade.SetEnable(true);
	}
	
	void OnPrevItemClick ()
	{
		// Screen +1 moves toward the previous item; the button is disabled only when the panel can
		// move, so a click at the first item leaves it enabled.
		if(itemsDragPanel.CanSetScreen(itemsDragPanel.CurrentScreen + 1)){
			OnEndDragStep("start");
		}
        itemsDragPanel.SetCurrentScreen(itemsDragPanel.CurrentScreen + 1);
	}
	
	void OnNextItemClick ()
	{
		if(itemsDragPanel.CanSetScreen(itemsDragPanel.CurrentScreen - 1)){
			OnEndDragStep("start");
		}
        itemsDragPanel.SetCurrentScreen(itemsDragPanel.CurrentScreen - 1);
	}

	/// <summary>
	/// Resets both craft flags and locks the button until the server answers; curSelectedItemStep
	/// must be a valid index into items.
	/// </summary>
	void OnUpgradeClick ()
	{
        startCraftStatus = false;
        finishCraftStatus = false;
		LockInfopanel(true);
        Debug.LogWarning("OnUpgradeClick " + items[curSelectedItemStep].id);
		Packet packet = new StartExtendPacket(items[curSelectedItemStep].id);
        ServerHandler.QueuePacket(packet, OnActionForgeUpgradeDone, OnActionForgeUpgradeFail);
    }

    private void OnActionForgeUpgradeDone(object sender, System.EventArgs e)
    {
		if(this == null || sender == null){
			return;
		}
		var data = (Dictionary<string, object>)sender;
		if(data.ContainsKey("user_item")){
			startCraftStatus = true;
			cItem = Item.FromJson((Dictionary<string, object>)data["user_item"]);
            // The inventory is told about the started craft before the view switches to it.
            World.GetCharacter().GetInventory().UseForceCraftOnStartCraft(cItem);
            StartCraft();
            StartLoad(ForgerState.craftItem);
			SwitchWindow();
		}
    }

    private void OnActionForgeUpgradeFail(object sender, System.EventArgs e)
    {
        if (this == null)
        {
            return;
        }
        // Unlocks the button after a failed start so the player can try again.
        LockInfopanel(false);
    }

    private void LockInfopanel(bool _lock)
    {
        buttonUpgrade.SetEnable(!_lock);
    }

    private void StartCraft()
    {
		// Without a current item nothing starts, and the progress window is not initialised.
		if(cItem == null){
			return;
		}
		if(items_animation != null){
			// Makes the craft step loop and jumps the scenario to "start"; this is skipped while
			// the clip has not loaded.
			items_animation.action = ESpriteAnimationScenarioAction.Loop;
			_Clip.scenario.JampToStep("start");
		}
        craftProgressWindow.Init(cItem, OnHideDialog);
    }

    /// <summary>
    /// Rebuilds items and the grid from a server list; entries without "user_item" are skipped.
    /// </summary>
    private void FillGridWithItems(ArrayList list)
    {
        items.Clear();

		//clean grid
		var itms = itemsGrid.GetComponentsInChildren<ForgerItemHandler>(true);
		for(int i = 0; i < itms.Length; i++)
		{
			// DestroyImmediate removes the old rows at once, so they are gone before new rows are
			// added and the grid repositions.
			DestroyImmediate(itms[i].gameObject);
		}

		foreach (Dictionary<string, object> item in list) 
		{
			if(item.ContainsKey("user_item"))
			{
                items.Add(Item.FromJson((Dictionary<string, object>)item["user_item"]));
			}
		}

        items.ForEach(CreateItem);
        itemsGrid.repositionNow = true;
        // One screen per item, from 0 down: 3 items give minStep -2, screens 0, -1 and -2.
        itemsDragPanel.minStep = 1 - items.Count;
        
        // Clamps the selection when the list shrank: with index 4 selected and 3 items it becomes
        // 2 and the panel moves to screen -2.
        if (curSelectedItemStep > items.Count - 1)
        {
            curSelectedItemStep = items.Count - 1;
            itemsDragPanel.SetCurrentScreen(-curSelectedItemStep);
        }
    }
    
    #region UTILITY METHODS

    private void CreateItem(Item item)
    {
        // Each row is an active copy of the template, named by the item id and parented to the
        // grid at scale 1.
        GameObject itemCopy = Instantiate(itemBlank.gameObject) as GameObject;
        TransformTools.SetActiveRecursively(itemCopy, true);
        itemCopy.name = item.id;
		itemCopy.transform.parent = itemsGrid.transform;
		itemCopy.transform.localScale = Vector3.one;
        ForgerItemHandler handler = itemCopy.GetComponent<ForgerItemHandler>();
		handler.InitItem(item);
    }


	#endregion
	/// <summary>
	/// If the clip file does not load, no animation is built and items_animation stays null; if its
	/// atlas is not ready yet, setup waits for the Loaded callback.
	/// </summary>
	private void CreateAnimationsGUI ()
	{
		ag = new AnimationsGUI (transform);
		ag.Rect = new Rect (0, 0, 100, 100);
		_Clip = SpriteAnimationUtility.LoadClipFromFile("forger_clip");

		if(_Clip == null){
			return;
		}
		if(_Clip.atlas == null){
			_Clip.Loaded = OnSpriteAnimationLoaded;
		}else{
			OnSpriteAnimationLoaded(null, null);
		}
	}

	private void OnSpriteAnimationLoaded (object sender, System.EventArgs e)
	{
		// Scenario steps: idle loops, start plays once, craft loops, and finish plays and then
		// jumps back to idle. Clicking the smith opens the rent screen.
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(_Clip);

		SpriteAnimationScenarioStep idle_step;
		SpriteAnimationScenarioStep finish_step = null;
		idle_step = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
		scenario.CurrentStep = idle_step;
		scenario.AddStep("start", "start", ESpriteAnimationScenarioAction.Play);
		items_animation = scenario.AddStep("craft", "craft", ESpriteAnimationScenarioAction.Loop);
		finish_step = scenario.AddStep("finish", "finish", ESpriteAnimationScenarioAction.Play);
		finish_step.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		finish_step.nextStepName = "idle";
		_Clip.scenario = scenario;
		_Clip.eventReciever = transform;
		
		ag.HiLight = true;
		ag.clickEventUp = ClickEvent;
		ag.Visible = true;
		ag.SpriteClip = _Clip;
		ag.Init(transform, PlayAnimationOnComplete);
	}
	
	private void ForgerTuk (SpriteAnimationEvent evnt)
	{
		// Emits 70 particles only when a particle system is assigned; the hammer sound plays
		// either way.
		if(forgerParticle != null)
		forgerParticle.Emit(70);
        World.PlayFx("sfx_blacksmith_craft");
	}	
	
	void OnFinishCraft(SpriteAnimationEvent evnt){
        finishCraftStatus = true;
    }

	private void PlayAnimationOnComplete (object sender, System.EventArgs e)
	{
		// Restarts the animation from frame 0 each time it completes.
		ag.Start (0);
	}
	
	private void ClickEvent (object sender, System.EventArgs e)
	{
		World.ShowScreenWithData (EScreenID.forge_village_rent, new ScreenSaveData());
	}

	void OnDestroy()
    {
        // Unsubscribes from the progress window, deletes the animation GUI, resets the 2D camera
        // and unloads all sprite animation assets.
        craftProgressWindow.onSkipResult -= OnSkipCraftWindow;
        craftProgressWindow.onCancelResult -= OnCancelCraftWindow;

        if (ag != null)
        {
            ag.Delete();
        }
        Camera.mainCamera.SendMessage("ResetCamera2D");
        SpriteAnimationUtility.UnloadAllAssets();
	}
	/// <summary>
	/// States handled by StartLoad.
	/// </summary>
	private enum ForgerState {none, noItems, items, craftItem}
}
