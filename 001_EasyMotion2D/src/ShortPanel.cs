/*
 * Manages a strip of shortcut items kept in PlayerPrefs under "SHORT_KEY_" plus a slot index. On
 * Awake it hides the template, ties the add button's look to tutorial flags and builds one item
 * per stored slot; on the first run it writes default slots before building. Layout is deferred:
 * Reposition(bool) only arms a countdown, and LateUpdate lays out all children, centred on the
 * panel, on each frame until the countdown ends. Drag-and-drop goes FindDropTarget, then
 * ItemReplaced, then Rename, Reposition and Save, with the pending target held in the static
 * m_Dropped, which every ShortPanel shares.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShortPanel : MonoBehaviour {

	/// <summary>
	/// Countdown read by LateUpdate: each arming sets it to 5, and the layout then runs on six
	/// consecutive frames (counter 4 down to -1).
	/// </summary>
	int initDelayFrame = 5;
	bool initiated = false;
	/// <summary>
	/// Static, so a drop target found by one panel is visible to every other panel until it is
	/// cleared.
	/// </summary>
	static ShortItem m_Dropped;
	
	[SerializeField] BoxCollider m_ButtAdd;
	[SerializeField] UISprite m_AddSprite;
	[SerializeField] public int count_items = 7;
	[SerializeField] ShortItem m_Itemtemplate;
	[SerializeField] ReturnedItem m_ItemReturned;
    [SerializeField] Transform m_TargetReturned;

	List<ShortItem> m_Items = new List<ShortItem>();
	
	public string m_FunctionName = "OnResetDeleteMode";
    public UIButtonsGroup.OnReposition onReposition;
	[SerializeField] UISlider.Direction m_Direction;
	public int columns = 0;
	float _Delta = 0f;
	public float padding = 0f;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public bool repositionNow = false;
	public bool isSorted = false;
	
	/// <summary>
	/// Culture-aware name comparison, used only when isSorted is set.
	/// </summary>
	static public int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	void ProgressChanged(object sender, System.EventArgs e) {
        // The add button is enabled once either tutorial flag is no longer clear.
        var state = !World.ActiveAction.IsFlagClear(TutorialFlags.MANSION) || !World.ActiveAction.IsFlagClear(TutorialFlags.TUTOR_CANCEL);
        ThisActiveState(state);
	}

	void ThisActiveState(bool enable) {
		m_AddSprite.color = enable ? Color.white : Color.grey;
		// While disabled the sprite is greyed and the collider is switched to a trigger.
		m_ButtAdd.isTrigger = !enable;
	}
	
	void OnDestroy() {
		// Matches the subscription made in Awake.
		FlagSet.m_ProgressChanged -= ProgressChanged;
	}
	
	void Awake() {
		TransformTools.SetActiveRecursively(m_Itemtemplate.gameObject, false);
		FlagSet.m_ProgressChanged += ProgressChanged;
		// Applies the current flag state at once rather than waiting for the first change event.
		ProgressChanged(null, null);
        InitShortsFromPrefs();
	}
	
	void ItemProgressChanged(object sender, System.EventArgs e) {
        InitShortsFromPrefs();
	}
	
    void InitShortsFromPrefs() {
        // First run: writes defaults (seven slots on wide screens, five on narrow, none
        // otherwise), then calls itself once more, which takes the else branch because the marker
        // key now exists.
        if (!PlayerPrefs.HasKey("SHORTS_KEY_INITED")){
            PlayerPrefs.SetString("SHORTS_KEY_INITED", "1");
            if (ScreenScaler.IsWideScreen()) {
                PlayerPrefs.SetString("SHORT_KEY_" + 0, "20" + ";627;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 1, "175" + ";1045;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 2, "105" + ";1295;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 3, "125" + ";700;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 4, "95" + ";644;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 5, "165" + ";702;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 6, "295" + ";1890;0");
            } else if (ScreenScaler.IsNarrowScreen()) {
                PlayerPrefs.SetString("SHORT_KEY_" + 0, "20" + ";627;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 1, "175" + ";1045;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 2, "105" + ";1295;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 3, "125" + ";700;0");
                PlayerPrefs.SetString("SHORT_KEY_" + 4, "95" + ";644;0");
            }
            PlayerPrefs.Save();
            InitShortsFromPrefs();
        } else {

            // Clones copy the template's active state, so the template is activated only while
            // cloning and hidden again afterwards.
            TransformTools.SetActiveRecursively(m_Itemtemplate.gameObject, true);
            for(int i = 0; i < count_items; i++) {
                string pref_short = PlayerPrefs.GetString("SHORT_KEY_" + i, string.Empty);
                // The first empty slot ends loading, while a slot whose screen parses as invalid
                // is skipped. Names then follow the slot index, so gaps can remain until Rename.
                if(pref_short == string.Empty)
                    break;

                PressPrm prm = new PressPrm(pref_short);
                if (prm.m_Screen == EScreenID.invalid)
                    continue;

                ShortItem itm = AddItem();
                itm.ResetWithParam(prm);
                itm.name = i.ToString() + "_Item";
                itm.OnAvailabilityChanged(null, null);
                
                m_Items.Add(itm);
            }
            TransformTools.SetActiveRecursively(m_Itemtemplate.gameObject, false);
        
        }
        Reposition(true);
    }

	ShortItem AddItem() {
		// Each clone is parented under the panel with its scale reset; its x or y is later
		// overwritten by the layout pass.
		GameObject go = (GameObject) GameObject.Instantiate(m_Itemtemplate.gameObject);
		go.transform.parent = this.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(0f, 10f, 0f);
		
		ShortItem itm = go.GetComponent<ShortItem>();
		itm.IsTemplate = false;

        return itm;
	}
	
	void SetDelAllState(bool activate) {
		for (int i = 0; i < m_Items.Count; i++) {
			// Delete-all mode locks every item, and only when activating does it also refresh each
			// slot's state.
			m_Items[i].SetLocked(activate, true);
			if (activate)
				m_Items[i].UpdateSlotState();
		}
	}

	void Start () {
		initiated = true;
		Reposition(true);
	}

	/// <summary>
	/// The argument is ignored; every call restarts the countdown and the deferred layout.
	/// </summary>
	public void Reposition (bool force) {
		initDelayFrame = 5;
		repositionNow = true;
	}
	
	/// <summary>
	/// Before Start it only sets the flag, so the first real layout waits for LateUpdate.
	/// </summary>
	public void Reposition () {
		if(initiated) {
			if(m_Direction == UISlider.Direction.Horizontal)
				RepositionHorizontal();
			else
				RepositionVertical();
		} else
			repositionNow = true;
	}
	
	void RepositionHorizontal () {
		List<Transform> children = new List<Transform>();
		// Lays out every child transform, not only the entries of m_Items.
		for (int i = 0; i < this.transform.childCount; ++i) children.Add(transform.GetChild(i));
		if (isSorted) children.Sort(SortByName);
		float x = 0f;
        _Delta = 0f;
        // Sizes are cached in the first pass because the centring offset _Delta needs the total
        // before any child is placed.
        Bounds[] boundscz = new Bounds[children.Count];
        
		for (int i = 0, imax = children.Count; i < imax; ++i) {
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBoundsExcludeLabels(t, t);
			Vector3 scale = t.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
            boundscz[i] = b;
            _Delta += b.size.x;
		}
        _Delta += (children.Count - 1) * padding * 2;
		for (int i = 0, imax = children.Count; i < imax; ++i) {
			Transform t = children[i];
			Bounds b = boundscz[i];
			Vector3 pos = t.localPosition;
			// Each centre is the running offset plus half the child's width, minus half of _Delta.
			// Example with two 100-wide children and padding 0: _Delta is 200, so the centres land
			// at -50 and 50.
			pos.x = x + b.size.x - b.size.x / 2f - _Delta * 0.5f;
			x += b.size.x + padding;
			t.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Same as the horizontal pass on y, so the first child in the list gets the lowest y.
	/// </summary>
	void RepositionVertical () {
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < this.transform.childCount; ++i) children.Add(transform.GetChild(i));
		if (isSorted) children.Sort(SortByName);
		float y = 0f;
        _Delta = 0f;

        Bounds[] boundscz = new Bounds[children.Count];
        
		for (int i = 0, imax = children.Count; i < imax; ++i) {
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBoundsExcludeLabels(t, t);
			Vector3 scale = t.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			boundscz[i] = b;
			_Delta += b.size.y;
		}
        _Delta += (children.Count - 1) * padding * 2;

		
		for (int i = 0, imax = children.Count; i < imax; ++i) {
			Transform t = children[i];
			Bounds b = boundscz[i];
			Vector3 pos = t.localPosition;
			pos.y = y + b.size.y - b.size.y / 2f - _Delta * 0.5f;
			y += b.size.y + padding;
			t.localPosition = pos;
		}
	}

	void LateUpdate(){
		if (repositionNow) {
			// The counter is pinned at -1 and the flag cleared on the last pass, but Reposition
			// and onReposition still run on that frame too.
			if(--initDelayFrame < 0){
				initDelayFrame = -1;
				repositionNow = false;
			}
			Reposition();
            if (null != onReposition)
            {
                onReposition();    
            }
		}
	}

	void OnTranslate() {
		for(int i = 0; i < m_Items.Count; i++) {
			if(m_Items[i] != null) {
				// Broadcasts the method named by m_FunctionName to each live item.
				m_Items[i].gameObject.SendMessage(m_FunctionName);
			}
		}
        Reposition(true);
    }
	
	void Rename() {
		for(int i = 0; i < m_Items.Count; i++) {
			if(m_Items[i] != null) {
				// Names follow list order, so after a removal they match the new indices.
				m_Items[i].name = i.ToString() + "_Item";
			}
		}
	}
	
	void Save() {
		// Writes every slot up to count_items; slots past the live items are overwritten with "0".
		for(int i = 0; i < count_items; i++) {
			if(i < m_Items.Count) {
				string str_short = m_Items[i].m_Param.GetStrGUI();
				PlayerPrefs.SetString("SHORT_KEY_" + i, str_short);
			} else {
				PlayerPrefs.SetString("SHORT_KEY_" + i, "0");
			}
			PlayerPrefs.Save();
		}
	}
	
	void ItemDeleted(ShortItem itm) {
		// The item leaves the list before Rename and Save, so neither sees it.
		m_Items.Remove(itm);
		Destroy(itm.gameObject);
		Rename();
		Reposition(true);
		Save();
	}

	void ItemReplaced(ShortItem captured, ShortItem itm) {
		if(itm != null && captured != null) {

            // Dropping an item onto itself changes nothing.
            if (itm == captured)
                return;

            m_ItemReturned.transform.position = itm.transform.position;
            // The returning sprite starts at the target and flies back to the dragged item only if
            // that item is marked replaced; otherwise it goes to m_TargetReturned.
            Transform fly_target = captured.m_IsReplaced ? captured.transform : m_TargetReturned;
            m_ItemReturned.DoReturn(fly_target, itm.m_Param.m_Screen.ToString());
            
			if(captured.m_IsReplaced && itm.m_IsReplaced) {
				// The target's parameters are kept first because the target is reset next. If both
				// items are marked replaced they swap; otherwise the target takes a copy of the
				// dragged item's parameters.
				PressPrm param = itm.m_Param;
				itm.ResetWithParam(captured.m_Param);
                itm.OnAvailabilityChanged(null, null);
				captured.ResetWithParam(param);
                captured.OnAvailabilityChanged(null, null);
			} else {
				itm.ResetWithParam(captured.m_Param);
                itm.OnAvailabilityChanged(null, null);
			}
			Rename();
			Reposition(true);
			Save();
		}
	}
	
	void ItemInserted(ShortItem itm, int idx) {

	}

	void TranslateDelMode() {
		for (int i = 0; i < this.transform.childCount; i++) {
			this.transform.GetChild(i).SendMessage("DoActivateDeleteMode");
		}		
	}

	internal void Sway(bool sway){
		for(int i = 0; i < m_Items.Count; i++) {
			if (m_Items[i] != null) {
				m_Items[i].SetSway(sway);
			}
		}
	}

	/// <summary>
	/// Only records m_Dropped; ReleaseDropTarget later consumes it. p_item is set only when pos.x
	/// exceeds an item's x, which also sets idx, so when idx is still -1, m_Dropped ends up null.
	/// </summary>
	internal void FindDropTargetHorizontal(ShortItem captured, Vector3 pos, Bounds bounds) {
		pos = transform.InverseTransformPoint(pos);

		int idx = -1;
		ShortItem p_item = null;

		for(int i = 0; i < m_Items.Count; i++) {
			if (m_Items[i].gameObject.transform.localPosition.x <= pos.x) {
				idx = i;
			}
			if (m_Items[i].ContainsPoint(pos)) {
				m_Dropped = m_Items[i];
				break;
			}
			if (pos.x > m_Items[i].gameObject.transform.localPosition.x) {
				p_item = m_Items[i];
			}
		}
		if (idx == -1){
			m_Dropped = p_item;
		}
	}
	
	/// <summary>
	/// Horizontal strips use the same search as FindDropTargetHorizontal. Vertical strips accept
	/// only an item that contains the point, since p_item stays null there.
	/// </summary>
	internal void FindDropTarget(ShortItem captured, Vector3 pos, Bounds bounds) {
		pos = transform.InverseTransformPoint(pos);

		int idx = -1;
		ShortItem p_item = null;

		if (m_Direction == UISlider.Direction.Horizontal) {
			for(int i = 0; i < m_Items.Count; i++) {
				if (m_Items[i].gameObject.transform.localPosition.x <= pos.x) {
					idx = i;
				}
				if (m_Items[i].ContainsPoint(pos)) {
					m_Dropped = m_Items[i];
					break;
				}
				if (pos.x > m_Items[i].gameObject.transform.localPosition.x) {
					p_item = m_Items[i];
				}
			}
			if (idx == -1){
				m_Dropped = p_item;
			}
		} else {
			for(int i = 0; i < m_Items.Count; i++) {
				if (m_Items[i].ContainsPoint(pos)) {
					idx = i;
					m_Dropped = m_Items[i];
					break;
				}
			}
			if (idx == -1){
				m_Dropped = p_item;
			}
		}

		if (m_Dropped != null) {
			ItemReplaced(captured, m_Dropped);
		}
			// Cleared in every case so the shared target never outlives this drop.
			m_Dropped = null;

	}
	
	internal void ReleaseDropTarget(){
		if (m_Dropped != null) {
			// Lets the pending target reset its highlight before it is forgotten, then the strip
			// is laid out again.
			m_Dropped.OnTryOff();
			m_Dropped = null;
		}
		Reposition(true);
	}
}
