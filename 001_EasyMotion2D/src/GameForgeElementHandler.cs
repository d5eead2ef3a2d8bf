/*
 * Drives one cell of a board: pressing and dragging highlight a single empty cell, and releasing
 * hands the highlighted cell to GUIGameForgeHandler.MoveToElement. Two static lists are shared by
 * every cell. listHilightElements holds the highlighted cells, and listProcessElements holds the
 * cells with a running tween; input only highlights while that second list is empty. Create and
 * Delete start NGUI scale tweens whose callWhenFinished handlers take the cell back off the busy
 * list. The other OnEnd handlers finish moves and merges by reporting back to GUIGameForgeHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameForgeElementHandler : MonoBehaviour {

	public UISprite sprite;
	public UISlicedSprite hilightSprite;
	public BoxCollider boxCollider;

	public int x;
	public int y;
	/// <summary>
	/// Sprite name that OnEndUnionMain creates after deleting the current sprite; it is reset to
	/// empty once used.
	/// </summary>
	internal string pendingSpriteName = string.Empty;
	internal string unusedText = string.Empty;
	public bool isExtraSlot = false;

	public bool IsEnableClick = true;

	/// <summary>
	/// AddToProcess ignores duplicates, so a cell appears here once however many tweens it starts,
	/// and the first RemoveFromProcess takes it off.
	/// </summary>
	public static List<GameForgeElementHandler> listProcessElements = new List<GameForgeElementHandler>();
	public static List<GameForgeElementHandler> listHilightElements = new List<GameForgeElementHandler>();
	internal string pendingFxName = string.Empty;

	internal static event EventHandler Released;

	/// <summary>
	/// A press on an empty cell replaces any highlight with this cell. The release then moves to
	/// listHilightElements[0], which after a drag may be a different cell than the one pressed.
	/// Released fires on every release, even outside a game, but not when IsEnableClick is false.
	/// </summary>
	void OnPress (bool pressed) {
		if (!IsEnableClick) {
			return;
		}
		if (pressed && (sprite==null) && GUIGameForgeHandler.instance.isGame && listProcessElements.Count == 0 )
		{
			listHilightElements.ForEach (delegate(GameForgeElementHandler e) {
				e.SetHighlight(false);
			});
			listHilightElements.Clear();
			this.SetHighlight(true);
			hilightSprite.alpha = GUIGameForgeHandler.instance.hilightAlpha;
		}
		
		if (!pressed && (sprite==null) && GUIGameForgeHandler.instance.isGame && listProcessElements.Count == 0 && listHilightElements.Count > 0)
		{
			GUIGameForgeHandler.MoveToElement(listHilightElements[0]);
			listHilightElements.Clear();
		}
		
		if (Released != null && !pressed) {
			Released (this, (EventArgs)null);
		}
	}

	/// <summary>
	/// Each hit is handled in turn. A handler that is not yet highlighted becomes the only
	/// highlight. A hit without a handler, or any hit while the board is busy or not in a game,
	/// clears every highlight.
	/// </summary>
	void OnDrag (Vector2 delta) {
		Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll( ray, 100000);
		if (hits.Length == 0)
		{
			listHilightElements.ForEach (delegate(GameForgeElementHandler e) {
				e.SetHighlight(false);
			});
			listHilightElements.Clear();
		}
		for( int i = 0; i < hits.Length; i++ ) {
			GameForgeElementHandler handler = hits[i].transform.GetComponent<GameForgeElementHandler>();
			if (handler!=null && GUIGameForgeHandler.instance.isGame && listProcessElements.Count == 0)
			{
				if (!listHilightElements.Contains(handler))
				{
					listHilightElements.ForEach (delegate(GameForgeElementHandler e) {
						e.SetHighlight(false);
					});
					listHilightElements.Clear();
					handler.SetHighlight(true);
				}
			}
			else {
				listHilightElements.ForEach (delegate(GameForgeElementHandler e) {
					e.SetHighlight(false);
				});
				listHilightElements.Clear();
			}
		}
	}

	internal void TweenHighlightColor(Color color)
	{
		TweenColor tweenColor = TweenColor.Begin (hilightSprite.gameObject, 0.2f, color);
	}

	/// <summary>
	/// SetHighlight(false) does not remove the cell from listHilightElements, so callers clear the
	/// list right after turning each entry off.
	/// </summary>
	internal void SetHighlight(bool _hilight)
	{
		if (_hilight)
		{
			listHilightElements.Add (this);
			hilightSprite.alpha = GUIGameForgeHandler.instance.hilightAlpha;
		}
		else {
			TweenColor tweenColor = TweenColor.Begin (hilightSprite.gameObject, 0.2f, GUIGameForgeHandler.instance.hilightColor);
		}
	}

	internal void AddToProcess()
	{
		if (!listProcessElements.Contains(this))
		{
			listProcessElements.Add (this);
		}
	}

	internal void RemoveFromProcess()
	{
		if (listProcessElements.Contains(this))
		{
			listProcessElements.Remove (this);
		}
	}

	/// <summary>
	/// Runs when a sprite's move into this cell ends. The sender is the TweenPosition component, so
	/// only that component is destroyed, and its UISprite becomes this cell's sprite. Extra slots
	/// go to PutToExtraSlot, while board cells are checked and marked at x, y. The next element is
	/// generated before the cell leaves the busy list.
	/// </summary>
	void OnEndTweenPosition(TweenPosition sender)
	{
		TweenColor tweenColor = TweenColor.Begin (hilightSprite.gameObject, 0.2f, GUIGameForgeHandler.instance.hilightColor);

		sprite = sender.GetComponent<UISprite>();
		GameObject.Destroy(sender);
		GUIGameForgeHandler.instance.gameSlot = null;
		if (isExtraSlot) {
			GUIGameForgeHandler.instance.PutToExtraSlot ();
		} else {
			GUIGameForgeHandler.instance.CheckElement(this);
			GUIGameForgeHandler.instance.SetPut(x, y);
		}
		GUIGameForgeHandler.instance.GenerateNextElement();
		this.RemoveFromProcess();
	}

	void OnEndUnion()
	{ 
		this.RemoveFromProcess();
		GameObject.Destroy(sprite.gameObject);
		sprite = null;
	}

	/// <summary>
	/// Swaps the cell's sprite for pendingSpriteName; Delete and Create both mark the cell busy. An
	/// empty pendingFxName skips the effect.
	/// </summary>
	void OnEndUnionMain()
	{
		this.RemoveFromProcess();
		this.Delete();
		this.Create(this.pendingSpriteName);
		this.pendingSpriteName = string.Empty;
		if (this.pendingFxName != string.Empty) {
			World.PlayFx(this.pendingFxName);
		}
		this.pendingFxName = string.Empty;
		GUIGameForgeHandler.instance.SendMessage("ShootParticleOnCreateElement", this.transform.localPosition);
	}

	/// <summary>
	/// Clears sprite at once, so the cell reads as empty while the old sprite shrinks and darkens
	/// over 0.25 s. OnEndDestroyScale later destroys that sprite's object.
	/// </summary>
	internal void Delete()
	{
		this.AddToProcess();
		TweenScale tweenScale = TweenScale.Begin (sprite.gameObject, 0.25f,  Vector3.zero);
		TweenColor.Begin (sprite.gameObject, 0.25f, Color.black);
		tweenScale.eventReceiver = this.gameObject;
		tweenScale.callWhenFinished = "OnEndDestroyScale";
		sprite = null;
	}

	void OnEndDestroyScale(UITweener sender)
	{
		this.RemoveFromProcess();
		GameObject.Destroy(sender.gameObject);
	}

	internal void Create(string spriteName)
	{
		this.AddToProcess();
		// The new sprite is a sibling of the cell at the same local position, not a child of it.
		GameObject go = new GameObject("resource");
		go.transform.parent = this.transform.parent;
		go.transform.localPosition = this.transform.localPosition;
		go.transform.localScale = Vector3.one;
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.AutoPixelPerfect = true;

		// Uses the cached atlas when there is one; otherwise only the atlas name is stored on the
		// sprite.
		UIBaseAtlas atlasFromCache = UIBaseAtlas.GetAtlasFromCache( GUIGameForgeHandler.instance.m_AtlasName );
		if( atlasFromCache == null ) {
			sprite.mAtlasName = GUIGameForgeHandler.instance.m_AtlasName;
		}
		else {
			sprite.atlas = atlasFromCache;
		}

		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		this.sprite = sprite;
		
		// Begin targets the pixel-perfect scale just computed, and from is then overwritten with
		// zero, so the sprite grows in over 0.25 s.
		TweenScale tweenScale = TweenScale.Begin (sprite.gameObject, 0.25f, sprite.transform.localScale);

		tweenScale.from = Vector3.zero;
		tweenScale.eventReceiver = this.gameObject;
		tweenScale.callWhenFinished = "OnEndCreateScale";

	}

	/// <summary>
	/// Once the sprite has grown in, the cell is free again and GUIGameForgeHandler checks the new
	/// element.
	/// </summary>
	void OnEndCreateScale()
	{
		this.RemoveFromProcess();
		GUIGameForgeHandler.instance.CheckElement(this);
	}
}
