/*
 * Runs the stithy screen, where the player crafts with an item placed in a craft slot. Clicking
 * craft plays the hammer animation and drives a 5-second progress tween that also fades the metal
 * slot. A short delay follows, then the props return to their saved rotations and the result
 * dialog opens for the item captured at the click. On start it also fills the inventory panel with
 * weapon, helmet, shield, armor and mineral items and marks slots past the hero's bag count as
 * locked.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIForgeVillageStithyHandler : BaseScreenHandler
{
	public UISlider progressCraft;
	public Transform userItems;
	public Animation craftAnimation;

	public UISlider craftProgressBar;
	public SlotHandler craftSlotsInv;
	public SlotHandler craftSlotsMet;

	public UILabel labelHammerCost;

    /// <summary>
    /// The cost only appears in the label; the craft time is the tween duration in seconds.
    /// </summary>
    private float _craftCost = 1f;
	private float _craftTime = 5f;
    /// <summary>
    /// Starting local rotations of animationElements, saved by PropSet and restored by PropResets.
    /// </summary>
    private Dictionary<Transform, Quaternion> _startPosAnim;

	public Transform[] animationElements;

	private Item currentCraftItem = null;
	public bool isMyForge = false;

	protected override void Start ()
    {
		base.Start();

        SetCraftPrice();
        GetItemsForProfile();
		PropSet();
	}
    
    private void SetCraftPrice()
    {
        // Replaces the "&value" placeholder; 1f.ToString() gives "1".
        labelHammerCost.text = Locale.GetText(2006).Replace("&value", _craftCost.ToString());
    }
	
	private void OnCraftClick ()
    {
        // Nothing happens without an item in the craft slot.
        if (craftSlotsInv.GetItem() == null)
        {
            return;
        }

        currentCraftItem = craftSlotsInv.GetItem().item;

		craftAnimation.Play ();
		
		// Tweens to 1 over _craftTime seconds; CraftSetValue and OnFinishCraft are called by name
		// from strings, so renaming them breaks the craft.
		TweenValue tween=	TweenValue.Begin (gameObject, _craftTime, 1);
		tween.target = transform;
		tween.customFunction = "CraftSetValue";
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnFinishCraft";
	}
	
	private void CraftSetValue(float val)
	{
        craftProgressBar.SetValue(val); 

        if (craftSlotsMet.GetItem()!=null)
        {
            var slotTexture = craftSlotsMet.GetItem().GetComponentInChildren<UITexture>();
            // The metal slot fades as progress rises: at val 0.25 its alpha is 0.75.
            slotTexture.alpha = (1-val);
        }
    }

	private void OnFinishCraft ()
	{
		craftAnimation.Stop();

		PropResets();

        // A 0.4 s tween with no target acts only as a delay before the result dialog.
        var tween=	TweenValue.Begin (gameObject, .4f, 10);
		tween.target = null;
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnFinishCraftAnimation";
	}
	
	private void OnFinishCraftAnimation ()
    {
        var go = World.LoadGuiObject("GUICraftResultDialog", PanelNames.GetDialogPanel(), true);
		go.GetComponent<GUICraftResultDialogHandler>().Init(currentCraftItem);
		// Cleared so the next craft must take a new item from the slot.
		currentCraftItem = null;
	}

    /// <summary>
    /// Save start position of improving elements (useful for animation)
    /// </summary>
	private void PropSet ()
    {
		if(animationElements == null){
			return;
		}
		_startPosAnim = new Dictionary<Transform, Quaternion>();
		for(int i = 0; i < animationElements.Length; i++)
        {
            // Dictionary.Add throws if the same Transform appears twice in animationElements.
            _startPosAnim.Add(animationElements[i], animationElements[i].localRotation);
		}
	}
	
	private void PropResets ()
    {
		if(animationElements == null || _startPosAnim == null){
			return;
		}
		foreach(var pair in _startPosAnim)
        {
            // Each element turns back to its saved rotation over 0.5 s.
            TweenRotation.Begin(pair.Key.gameObject, 0.5f, pair.Value);
		}
	}
    
    #region inventory items

    private void GetItemsForProfile()
    {
        ShowProfileUserItemsPanel(userItems, ItemHolders.bag);

        List<Item> items =
            World.GetCharacter().GetInventory()
                  .GetItemsByHolder(ItemContainer.main, 
                                          ItemHolders.all, 
                                          new List<EPlaceHolder>(new EPlaceHolder[5] { 
                                            EPlaceHolder.weapon, 
                                            EPlaceHolder.helmet, 
                                            EPlaceHolder.shield, 
                                            EPlaceHolder.armor,
                                            EPlaceHolder.minerals
                                          }));
        var itemsValue = new List<ValueItem>();
        foreach (var item in items)
        {
            var val = new ValueItem();
            val.m_item = item;
            // Primary holders become the current holder and secondary holders the start holder;
            // PopHero writes them back.
            val.m_CurrentHolder = item.PrimaryHolders();
            val.m_StartHolder = item.SecondaryHolders();
            itemsValue.Add(val);
        }
        
        Inventory.InitHeroItems(userItems, itemsValue);
    }

    /// <summary>
    /// Show equiped item on character (profile)
    /// </summary>
    private void ShowProfileUserItemsPanel(Transform trans, ItemHolders holder)
    {

        int heroItemsCount = World.GetCharacter().GetSlotCountByHolder(holder);
        // The panel is activated for the scan because GetComponentsInChildren skips inactive
        // objects by default, and its previous state is restored at the end.
        bool isActive = trans.gameObject.active;

        if (!isActive)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, true);
        }

        SlotHandler[] comps = trans.GetComponentsInChildren<SlotHandler>();
        UIBaseFont font = World.GetFontComponent();
        for (int i = 0; i < comps.Length; i++)
        {
            // Slots with index below the hero's slot count for the holder are unlocked; the rest
            // are locked.
            if (i < heroItemsCount)
            {
                UILabel lbl = comps[i].transform.GetComponentInChildren<UILabel>();

                if (lbl == null)
                {
                    // A slot without a label is skipped and keeps its look.
                    continue;
                }
                Destroy(lbl.gameObject);
                comps[i].isExpanded = true;
                comps[i].statusSprite.spriteName = "sl_white";
                comps[i].statusSprite.color = new Color(0, 0, 0, 0);
            }
            else
            {
                comps[i].isExpanded = false;
                if (comps[i].SlotSprite != null)
                {
                    comps[i].SlotSprite.color = Color.white;
                }
                comps[i].statusSprite.color = Color.gray;
                // Each locked slot gets a grey look and a new label with locale text 824.
                UILabel lbl = NGUITools.AddWidget<UILabel>(comps[i].gameObject);
                lbl.font = font;
                lbl.transform.localPosition = new Vector3(0, 0, -1);
                lbl.transform.localScale = new Vector3(14, 14, 1);
                lbl.LocaleID = 824;
                lbl.lineWidth = 55;
            }
        }
        if (isActive != trans.gameObject.active)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, isActive);
        }
    }
        
    /// <summary>
    /// Repopup selected item from desk
    /// </summary>
    internal void PopHero(ItemHandler it)
    {
        // Restores the item's holders from the handler before unequipping it.
        it.item.SecondaryHolders(it.StartHolder);
        it.item.PrimaryHolders(it.CurrHolder);
        if (World.UseDebugLog)
        {
            Debug.Log("-------------------   Forger PopHero  1 ");
        }
        World.GetCharacter().UnEquipItemSwitchingScreen(it.item);
    }
    #endregion
    
}
