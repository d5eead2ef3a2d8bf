/*
 * Runs a hidden-object minigame: a text resource lists item ids with rectangles, each item becomes
 * a textured child widget, and only ids named in the quest's grid list get colliders and become
 * targets whose names fill the word label. Each press costs a second of timer and is recorded as a
 * coordinate; rapid tapping locks input briefly. Unfound targets, decoys and moves are written to
 * PlayerPrefs after each change, and RestoreGame rebuilds from them by reloading the resource.
 * When no target is left unfound the moves go to the server, and a paid help button moves a
 * particle along keyed curves to a random unfound target.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIHiddenObjectsHandler : GUIQusetGameBase
{
	#region FIELDS

	[SerializeField]
	TutorPaneMinigame	m_Tutor = null;

	public UILabel labelWords = null;

	GUIHiddenObjectsElementHandler[] 	hiddenObjects = null;
	/// <summary>
	/// Target ids mapped to whether they were found; its key order sets the order of names in the
	/// word label.
	/// </summary>
	Dictionary<int, bool> 				findedHO = new Dictionary<int, bool>();
	/// <summary>
	/// Ids present in the data that are not targets; they are drawn without colliders.
	/// </summary>
	List<int>							otherHO = new List<int>();

	string								datapath = string.Empty;
	/// <summary>
	/// Touch positions as "x,y;" pairs, sent to the server when the game ends.
	/// </summary>
	string								moves = string.Empty;
	float								lastTouchTime = 0;
	int									touchCounter = 0;
	
	public Transform					buttonHelp = null;
	public UILabel						costHelpLabel = null;
	public UISprite						lockSprite = null;
	public ParticleSystem				particleHepl = null;
	
	bool								animationEnable = false;
	float								animationTime = 0f;
	public AnimationCurve				curveX = new AnimationCurve();
	public AnimationCurve				curveY = new AnimationCurve();
	
	Vector3								particleStartPosition = Vector3.zero;
	/// <summary>
	/// Target currently shown by the help particle, or -1 when none; Find resets it when that
	/// target is found.
	/// </summary>
	int									helpID = -1;
	
	/// <summary>
	/// Static, so Awake resets it for each new game; while true OnPress ignores presses.
	/// </summary>
	public static bool	isError	= false;
	
	#endregion
	#region MONOBEHAVIOUR
	
	void Awake()
	{
		
		isError = false;
		
		// Fades the lock sprite from 1 to 0 over one second through SetAlpha, the same tween
		// ErrorTouch runs for three seconds.
		TweenValue tvalue = TweenValue.Begin(lockSprite.gameObject, 1.0f, 0.0f);
		tvalue.from = 1.0f;
		tvalue.method = UITweener.Method.EaseIn;
		tvalue.target = transform;
		tvalue.customFunction = "SetAlpha";
		
		// Each help flight starts from this recorded position.
		particleStartPosition = particleHepl.transform.localPosition;
	}
	
	#endregion
	#region PROPERTIES
	
	public override EQuestGame questGame
	{
		get { return EQuestGame.hidden_object; }	
	}
	
	#endregion
	#region METHODS
	
	public void Init()
	{
		// Resource key is "ho_" + Location zero-padded to two digits + "_" + pack; Location 7 with pack 3
		// gives "ho_07_3". Item textures are named this key + "_" + item id, so both loads must
		// build it the same way.
		datapath = "ho_" + World.CurrentQuest.Location.ToString().PadLeft(2, '0') + "_" + questMiniGame.pack;
		
		// OnHODataLoaded builds the targets and decoys once the asset arrives.
		ResourceHandler.Load(datapath, new WrapAssignDelegate(new AssignDelegate(OnHODataLoaded), null));
	}
	
	internal void RestoreGame()
	{
		RestoreGameState();
	}
	
	protected override void	RestartGame()
	{
	}

	/// <summary>
	/// Same resource key as Init, but the callback reuses the findedHO and otherHO that
	/// RestoreGameState has just rebuilt.
	/// </summary>
	void ReInitGame()
	{
		datapath = "ho_" + World.CurrentQuest.Location.ToString().PadLeft(2, '0') + "_" + questMiniGame.pack;
		
		ResourceHandler.Load(datapath, new WrapAssignDelegate(new AssignDelegate(OnHODataReLoaded), null));
	}
	
	void OnHODataReLoaded(Object sender, WrapAssignDelegate wd)
	{
		if (sender == null) return;
		
		TextAsset ta = (TextAsset)sender;
		
		string data = ta.text;
		
		string[] sx = data.Split('\n');
		
		Dictionary<int, Rect> hos = GetHos(data);
		
		//hidden objects

		foreach(KeyValuePair<int, bool> pair in findedHO)
		{
			if (hos.ContainsKey(pair.Key))
				CreateHO(pair.Key, hos[pair.Key], true);
		}

		otherHO.ForEach(delegate(int id) { CreateHO(id, hos[id], false); });
		
		RefreshLabelWords();
		
		// Saved again because RestoreGameState deleted the keys before reloading.
		SaveGameState();
	}

	void OnHODataLoaded(Object sender, WrapAssignDelegate wd)
	{
		// The timer starts before the asset is checked, so it runs even if the load returned
		// nothing.
		if (questMiniGame.gameWithTimer)
		{
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerService.SetTimer(ETimer.minigame_timer, timer, timer, null);
			timerEnable = true;
		}
		
		
		if (sender == null) return;
		
		TextAsset ta = (TextAsset)sender;
		
		string data = ta.text;
		
		if (World.UseDebugLog)
			Debug.LogWarning("DATA = " + data);
		
		string[] sx = data.Split('\n');

		Dictionary<int, Rect> hos = GetHos(data);
		
		// Every id starts as a decoy; the grid loop below promotes targets.
		foreach(KeyValuePair<int, Rect> pair in hos)
			otherHO.Add(pair.Key);

		// Each grid entry that parses and exists in the data moves from decoys to targets,
		// unfound; with data ids 3, 5 and 12 and grid "3,x,12", targets are 3 and 12, 5 stays a
		// decoy and "x" is ignored.
		string[] srnd = questMiniGame.grid.Split(',');
		foreach(string s in srnd)
		{
			int v = 0;
			if (int.TryParse(s, out v) && hos.ContainsKey(v))
			{
				otherHO.Remove(v);
				
				CreateHO(v, hos[v], true);
				findedHO.Add(v, false);
			}
		}

		otherHO.ForEach(delegate(int id) { CreateHO(id, hos[id], false); });

		RefreshLabelWords();
		
		SaveGameState();
	}

	/// <summary>
	/// Each non-empty line is "id;x;y;w;h" in integers, e.g. "4;100;50;32;48" gives id 4 with
	/// Rect(100, 50, 32, 48); int.Parse throws on a bad field and Add throws on a repeated id.
	/// </summary>
	Dictionary<int, Rect> GetHos(string data)
	{
		string[] sx = data.Split('\n');
		
		Dictionary<int, Rect> ret = new Dictionary<int, Rect>();
		
		for (int i = 0; i < sx.Length; i++)
		{
			if (string.IsNullOrEmpty(sx[i])) continue;
			
			string[] subsx = sx[i].Split(';');
			
			int id = int.Parse(subsx[0]);
			
			int x =	int.Parse(subsx[1]);
			int y =	int.Parse(subsx[2]);
			int w =	int.Parse(subsx[3]);
			int h =	int.Parse(subsx[4]);

			ret.Add(id, new Rect(x, y, w, h));
		}
		
		return ret;
	}
	
	void Start()
	{
		// The tutorial panel is shown only while its action part is pending, but it is initialised
		// either way.
		bool enable = World.ActiveAction.IsPartPending("MINIGAME_HO");
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, enable);
		m_Tutor.Init(true, 2074, TutorialFlags.MINIGAME_HO, false, OnClickTutorHO, false, Vector3.zero, Vector3.zero); 
	}
	
	void OnClickTutorHO(object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, false);
	}
	
	/// <summary>
	/// Ids that are not targets, such as decoys, only save and re-check the win.
	/// </summary>
	internal void Find(int id)
	{
		if (findedHO.ContainsKey(id))
		{
			findedHO[id] = true;
			
			if (helpID == id)
			{
				helpID = -1;	
			}
			
			if (World.UseDebugLog)
				Debug.LogWarning("#######   findedHO = " + id);
			
			RefreshLabelWordsRed(id);
		}
		
		SaveGameState();
		
		CheckWin();
	}
	
	void CheckWin()
	{
		// With no targets at all the game counts as won at once.
		bool finded = true;

		foreach(KeyValuePair<int, bool> pair in findedHO)
		{
			if (!pair.Value)
			{
				finded = false;
				break;
			}
		}

		if (finded)
		{
			RefreshLabelWords();
		
			// Clearing these stops OnPress from taking further input.
			canplay = false;
			game = false;
			
			SendGameResult();
		}
	}

	void SendGameResult()
	{
		// Drops the trailing separator that CheckTouch leaves after the last pair.
		moves = moves.TrimEnd(';');

		Packet pw = new MiniGameMovesPacket(moves);
		
		// The server reply comes back as a bool in sender and decides which result ShowResult
		// shows.
		ServerHandler.QueuePacket(pw, new System.EventHandler(OnGetGameResult));
	}

	void SendGameResultOnly()
	{
		moves = moves.TrimEnd(';');
		
		Packet pw = new MiniGameMovesPacket(moves);
		
		// No callback here: OnGameFinish has already shown a failed result.
		ServerHandler.QueuePacket(pw);
	}

	void OnGetGameResult(object sender, System.EventArgs e)
	{
		// Unity's overloaded comparison reports a destroyed component as null, so a reply arriving
		// after the window closed is dropped.
		if (this == null || sender == null) return;
		
		if (!(sender is bool))	return;
		
		ShowResult((bool)sender);
	}
	
	protected override void	OnGameFinish()
	{
		base.OnGameFinish();
		
		ShowResult(false);
		
		SendGameResultOnly();
	}
	
	void OnPress(bool isPressed)
	{
		if (!canplay || !game || isError)	return;
		
		if (isPressed)
		{
			// Each press costs one second of timer before being recorded at the current pointer
			// position.
			LitleError();
			
			CheckTouch(Vector3.zero);
			
			World.PlayFx("ui_prokruchivanie_spiska");
		}
	}
	
	void LitleError()
	{
		// With 12.5 left this sets 11.5; at 1 or below nothing is taken.
		float elaps = World.Instance.TimerService.GetTimerTime(ETimer.minigame_timer);
			
		if (elaps > 1f)
		{
			elaps -= 1.0f;
			
			World.Instance.TimerService.SetTimer(ETimer.minigame_timer, elaps, timer, null);
		}
	}
	
	void ErrorTouch()
	{
		// Blocks presses until the three-second fade ends and OnEndError clears the flag.
		isError = true;
		
		lockSprite.alpha = 1.0f;
		
		TweenValue tvalue = TweenValue.Begin(lockSprite.gameObject, 3.0f, 0.0f);
		tvalue.from = 1.0f;
		tvalue.method = UITweener.Method.EaseIn;
		tvalue.target = transform;
		tvalue.customFunction = "SetAlpha";
		tvalue.eventReceiver = this.gameObject;
		tvalue.callWhenFinished = "OnEndError";
		
		World.PlayFx("ui_negative");
		
	}
	
	void SetAlpha(float val)
	{
		this.lockSprite.alpha = val;
	}
	
	void OnEndError()
	{
		isError = false;
	}
	
	internal void CheckTouch(Vector3 v1)
	{
		float time = Time.time;
		
		// Presses under a second apart raise the counter, any slower press resets it to 0; the
		// sixth press in a quick run reaches 5 and triggers the lock.
		if (Time.time - lastTouchTime < 1.0f)
		{
			touchCounter++;
		}
		else
		{
			touchCounter = 0;
		}
		
		if (touchCounter >= 5)
		{
			ErrorTouch();
		}
		
		lastTouchTime = time;
		
		Vector2 v = World.GetTouchPosition();
		
		// A non-zero argument replaces the pointer position; OnPress passes zero, so it always
		// records the pointer.
		if (v1 != Vector3.zero)
		{
			v = v1;	
		}
		
		moves += v.x + "," + v.y + ";";
		
		if (World.UseDebugLog)
			Debug.LogWarning("MOVES = " + moves);
		
		SaveGameState();
	}

	/// <summary>
	/// Lists unfound names plus the just-found id wrapped in an NGUI green colour tag; earlier
	/// finds are left out. With targets 3 (found earlier), 7 (just found) and 12, it shows 7 in
	/// green and 12.
	/// </summary>
	internal void RefreshLabelWordsRed(int id)
	{
		string s = string.Empty;

		foreach(KeyValuePair<int, bool> pair in findedHO)
		{
			if (!pair.Value)
			{
				s += Locale.GetText(pair.Key) + ";";
			}
			
			if (pair.Key == id)
			{
				s += "[00ff00]" + Locale.GetText(pair.Key) + "[-];";
			}
		}
		
		// ';' separators become three spaces, so names appear space-separated on one line.
		s = s.TrimEnd(';').Replace(";", "   ");
		
		labelWords.text = s;
	}

	internal void RefreshLabelWords()
	{
		string s = string.Empty;
		
		foreach(KeyValuePair<int, bool> pair in findedHO)
		{
			if (!pair.Value)
			{
				s += Locale.GetText(pair.Key) + ";";
			}
		}

		s = s.TrimEnd(';').Replace(";", "   ");
		
		labelWords.text = s;
	}

	void CreateHO(int localeID, Rect rect, bool withCollider)
	{
		// Named "ho_" + id so OnButtonHelpClick can locate it with GameObject.Find.
		GameObject ho = new GameObject("ho_" + localeID);
		ho.transform.parent = this.transform;
		ho.transform.localScale = Vector3.one;

		UITexture hoTexture = ho.AddComponent<UITexture>();
		hoTexture.alpha = 0.9f;
		hoTexture.pivot = UIWidget.Pivot.TopLeft;
		// Matches the key built in Init, e.g. "ho_07_3_12" for item 12.
		hoTexture.TextureName = datapath + "_" + localeID;
		
		// The widget's size is carried by its scale, which is why the help code reads localScale
		// as width and height.
		hoTexture.transform.localScale = new Vector3(rect.width, rect.height, 1);
		
		// Moves the data origin: a rect at x 100, y 50 lands at local (-300, 190), with y flipped
		// to grow upward.
		ho.transform.localPosition = new Vector3(rect.x - 400, 240 - rect.y, 0);
		
		
		GUIHiddenObjectsElementHandler he = ho.AddComponent<GUIHiddenObjectsElementHandler>();
		he.iconTexture = hoTexture;
		he.hiddenObjectsHandler = this;
		he.objectIndex = localeID;

		if (withCollider)
		{
			BoxCollider box = NGUITools.AddWidgetCollider(ho);
			box.isTrigger  = false;
			box.size = new Vector3(questMiniGame.scale, questMiniGame.scale, 1);
		}
	}
	
	void OnButtonHelpClick()
	{
		// Only one hint may be active at a time.
		if (helpID != -1) return;
		
		int count = World.GetCharacter().GetMoneyTwo();
		
		// One unit of the second currency is needed; the button stays disabled until the server
		// reply re-enables it, or stays off when there is too little.
		if (count >= 1)
		{
			Packet pw = new PayForHoHelpPacket();
			ServerHandler.QueuePacket(pw, new System.EventHandler(OnSendBuyHOHelp));
			
			buttonHelp.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			World.PlayFx("ui_negative");
			buttonHelp.GetComponent<UIButton>().isEnabled = false;
			return;
		}

		
		// Picks a random unfound target; Random.Range's upper bound is exclusive.
		List<int> hos = new List<int>();
		foreach(KeyValuePair<int, bool> pair in findedHO)
		{
			if (!pair.Value) hos.Add(pair.Key);
		}
		
		int id = UnityEngine.Random.Range(0, hos.Count);
		
		int idx = hos.Count == 1 ? hos[0] : hos[id];
		
		if (helpID != -1)
			idx = helpID;
		else
			helpID = idx;
		
		GameObject obj = GameObject.Find("ho_" + idx);
		
		if (World.UseDebugLog)
			Debug.LogWarning("id = " + idx + "  helpID = " + helpID);
		
		if (obj == null) return;
		
		particleHepl.transform.localPosition = particleStartPosition;
		
		Vector3 v = obj.transform.localPosition;
		Vector3 s = obj.transform.localScale;
		
		// Top-left pivot, so the centre is half the width right and half the height down.
		Vector3 end = new Vector3(v.x + s.x * 0.5f, v.y - s.y * 0.5f, v.z);

		
		// The larger side, held between 40 and 60, becomes the radius of the orbit around the
		// target.
		float size = s.x > s.y ? s.x : s.y;
		
		size = Mathf.Clamp(size, 40, 60);
		
		curveX = new AnimationCurve();
		curveY = new AnimationCurve();
		
		float t = 0;
		curveX.AddKey(new Keyframe(t, particleStartPosition.x));
		curveY.AddKey(new Keyframe(t, particleStartPosition.y));
		
		// 0.00125 seconds per unit, so a 400-unit trip takes 0.5 seconds spread over three equal
		// segments.
		float timebyspeed = GetTimeBySpeed(particleStartPosition, end);
		
		Vector2 v1 = particleStartPosition;
		Vector2 v2 = end;
		
		Vector2 vd = v2 - v1;
		
		float dist = vd.magnitude;
		
		float grad = 60;
		
		float b = dist * 0.25f * Mathf.Tan(grad * Mathf.Deg2Rad);
		
		Vector3 vn = vd.normalized;
		
		int rotdir = 1;
		
		if (end.x < 0)
			rotdir = -1;
		
		// Two waypoints, the direction turned 60° at a third of the distance and 30° at two
		// thirds, bend the path into an arc; the turn's sign follows which side of centre the
		// target lies on.
		Quaternion rot = Quaternion.AngleAxis(60 * rotdir, Vector3.forward);
		Quaternion rot2 = Quaternion.AngleAxis(30 * rotdir, Vector3.forward);
		
		Vector3 v3 = (rot * vn).normalized * 0.33f * dist;
		Vector3 v4 = (rot2 * vn).normalized * 0.66f * dist;
		
		v3 += (Vector3)v1;
		v4 += (Vector3)v1;
		
		t += timebyspeed * 0.33f;
		
		curveX.AddKey(new Keyframe(t, v3.x));
		curveY.AddKey(new Keyframe(t, v3.y));

		t += timebyspeed * 0.33f;

		curveX.AddKey(new Keyframe(t, v4.x));
		curveY.AddKey(new Keyframe(t, v4.y));
		
		t += timebyspeed * 0.33f;
		
		// Starting angle on the circle, then 31 keys stepping 45° each; each step takes
		// size·√2·0.00125 seconds, about 0.07 s for size 40, so roughly 2.2 s of orbit.
		int n = 270 - (int)Vector2.Angle(Vector2.right, (v4 - end).normalized);
		
		if (rotdir < 0)
			n -= 180;
		
		for(int i = 0; i <= 30; i ++)
		{
			int nn = n - i * 45 * rotdir;
			t += GetTimeBySpeed(new Vector2(0, size), new Vector2(size, 0));
			AddCirclePart(ref curveX, ref curveY,
							Mathf.Cos(nn * Mathf.Deg2Rad), Mathf.Sin(nn * Mathf.Deg2Rad),
							t, end, size);
		}
		
		// Weight 0 smooths each key's tangents so the path bends without sharp corners.
		for(int i = 0; i < curveX.keys.Length; i ++)
			curveX.SmoothTangents(i, 0);
		
		for(int i = 0; i < curveY.keys.Length; i ++)
			curveY.SmoothTangents(i, 0);

		
		// Update follows the curves for 4 seconds, then stops the particles.
		animationTime = 0.0f;
		animationEnable = true;
		
		particleHepl.Play();
	}
	
	void OnSendBuyHOHelp(object sender, System.EventArgs e)
	{
		if (this == null) return;
		
		buttonHelp.GetComponent<UIButton>().isEnabled = true;
	}
	
	/// <summary>
	/// One key per axis at centre + radius·(dx, dy); dx and dy come from cos and sin.
	/// </summary>
	void AddCirclePart(ref AnimationCurve curveX, ref AnimationCurve curveY, float dx, float dy, float t, Vector3 center, float radius)
	{
		curveX.AddKey(new Keyframe(t, center.x + radius * dx));
		curveY.AddKey(new Keyframe(t, center.y + radius * dy));
		
	}
	
	float GetTimeBySpeed(Vector2 prevPos, Vector2 curPos)
	{
		float speed = 0.00125f;

		return (curPos - prevPos).magnitude * speed;
	}
	
	void OptimizeCurves(ref AnimationCurve cx, ref AnimationCurve cy)
	{
		Dictionary<float, Vector2> dict = new Dictionary<float, Vector2>();
		
		for(int i = 0; i < cx.keys.Length; i ++)
		{
			int cur = i;
			int mid = i + 1;
			int next = i + 2;
			
			if (next >= cx.keys.Length)
				break;
			
			Vector2 basePoint = new Vector2(cx[cur].value, cy[cur].value);
			Vector2 t1 = new Vector2(cx[mid].value, cy[mid].value) - basePoint;
			Vector2 t2 = new Vector2(cx[next].value, cy[next].value) - basePoint;
			
			Vector2 n = t1 + t2;
			
			float time = 0f;
			
			n = n * (Mathf.Abs(t1.magnitude - t2.magnitude) * 0.6f + n.magnitude * 0.5f) / n.magnitude;
			
			time = (cx[mid].time + cx[next].time) * 0.5f;
			
			dict.Add(time, n + basePoint);
			
			if (i == 0)
			{
				basePoint = new Vector2(cx[next].value, cy[next].value);
				t1 = new Vector2(cx[mid].value, cy[mid].value) - basePoint;
				t2 = new Vector2(cx[cur].value, cy[cur].value) - basePoint;
				
				n = t1 + t2;
				
				n = n * (Mathf.Abs(t1.magnitude - t2.magnitude) * 0.5f + n.magnitude * 0.5f) / n.magnitude;
				
				time = (cx[cur].time + cx[mid].time) * 0.5f;
				
				dict.Add(time, n + basePoint);
			}
		}
		
		foreach(KeyValuePair<float, Vector2> v in dict)
		{
			cx.AddKey(new Keyframe(v.Key, v.Value.x));
			cy.AddKey(new Keyframe(v.Key, v.Value.y));
		}
	}
	
	protected override void Update()
	{
		if (animationEnable)
		{
			// The particle follows the help curves by elapsed time; past the last key both curves
			// hold their final value until the 4-second cutoff.
			float xx = curveX.Evaluate(animationTime);
			float yy = curveY.Evaluate(animationTime);
			particleHepl.transform.localPosition = new Vector3(xx, yy, particleHepl.transform.localPosition.z);
			
			animationTime += Time.deltaTime;
			
			if (animationTime > 4.0f)
			{
				animationEnable = false;
				
				particleHepl.Stop();
			}
		}
		base.Update();
	}
	
	/// <summary>
	/// Only unfound targets are saved, so after a restore found ones are no longer targets: {3:
	/// true, 12: false, 7: false} stores "12;7".
	/// </summary>
	protected override void SaveGameState()
	{
		string state = string.Empty;
		
		foreach(KeyValuePair<int, bool> pair in findedHO)
		{
			if (!pair.Value)
				state += pair.Key + ";";
		}
		
		state = state.TrimEnd(';');
		
		string other = string.Empty;
		
		otherHO.ForEach(delegate(int id) { other += id + ";"; });
		
		other = other.TrimEnd(';');
		
		PlayerPrefs.SetString("ho_state", state);
		PlayerPrefs.SetString("ho_other", other);
		PlayerPrefs.SetString("ho_moves", moves);
		PlayerPrefs.Save();
	}
	
	protected override void RestoreGameState()
	{
		string statestr = PlayerPrefs.GetString("ho_state", string.Empty);
		
		// A timed game whose timer reached 0 is discarded and closed instead of restored.
		if (questMiniGame.gameWithTimer && World.Instance.TimerService.GetTimerTime(ETimer.minigame_timer) == 0)
		{
			questHandler.SetActiveWnd(true);
			
			ClearState();
			CloseGame();
			return;
		}
		
		// An empty saved string gives one empty entry, which TryParse rejects, leaving no targets.
		string[] sx = statestr.Split(';');
		
		findedHO = new Dictionary<int, bool>();
		
		foreach(string s in sx)
		{
			int v = 0;
			if (int.TryParse(s, out v))
			{
				findedHO.Add(v, false);	
			}
		}
		
		string oth = PlayerPrefs.GetString("ho_other", string.Empty);
		
		string[] sx2 = oth.Split(';');
		
		otherHO = new List<int>();
		
		foreach(string s in sx2)
		{
			int v = 0;
			if (int.TryParse(s, out v))
			{
				otherHO.Add(v);
			}
		}
		
		moves = PlayerPrefs.GetString("ho_moves", string.Empty);
		
		
		// Keys are cleared before the reload; OnHODataReLoaded saves them again once rebuilt.
		ClearState();
		
		ReInitGame();
	}
	
	protected override void ClearState()
	{
		PlayerPrefs.DeleteKey("ho_state");
		PlayerPrefs.DeleteKey("ho_other");
		PlayerPrefs.DeleteKey("ho_moves");
		PlayerPrefs.Save();
	}

	void OnDestroy()
	{
		// Each item's texture is unloaded and its material destroyed when the window goes away.
		GUIHiddenObjectsElementHandler[] ghos = transform.GetComponentsInChildren<GUIHiddenObjectsElementHandler>();
		
		for (int i = 0; i < ghos.Length; i++)
		{
			UnityEngine.Resources.UnloadAsset(ghos[i].iconTexture.material.mainTexture);
			Destroy(ghos[i].iconTexture.material);
		}
	}
	
	#endregion
}
