public partial class FairGameBowHandler : BaseScreenHandler
	{
	/// <summary>
	/// Point the string is drawn to; UpdateBow sets its x to stringRestPoint.x minus power.
	/// </summary>
	private UnityEngine.Vector3 stringPoint;
	private UnityEngine.Vector3 stringRestPoint;
	private UnityEngine.Vector3 handTarget;
	/// <summary>
	/// Segment lengths for SetPowerHand; Start replaces these defaults with each child sprite's
	/// customPivot.y.
	/// </summary>
	private float armLength;
	private float forearmLength;
	// Screen points of the press and of the drag while aiming, and the wind given to the arrow.
	private UnityEngine.Vector2 pressPosition;
	private UnityEngine.Vector2 dragPosition;
	private UnityEngine.Vector2 windVector;
	private bool isAiming;
	private bool arrowReady;
	private bool showTutorial;
	private int score;
	/// <summary>
	/// Ranges 1 to 15 and rises 0.5 per category-1 hit; coeffDigits shows it times ten.
	/// </summary>
	private float multiplier;
	private float timeLeft;
	private bool isGameRunning;
	internal bool isPlaying;
	private int arrowsLeft;
	/// <summary>
	/// Set on press and cleared on reload or miss. While it is set, Update does not end the round
	/// at zero time, so a flying arrow still counts.
	/// </summary>
	private bool arrowPending;
	private bool scoreSubmitted;
	private bool finishShown;
	public static bool isActive;
	public static int tournamentId;
	/// <summary>
	/// One entry per resolved shot: "0" for a miss, otherwise the hit category as text.
	/// </summary>
	private System.Collections.Generic.List<string> shotResults;
	private int lastCountdownValue;
	private UnityEngine.AnimationCurve armCurve;
	private UnityEngine.AnimationCurve forearmCurve;
	private UnityEngine.AnimationCurve upperArmCurve;
	private bool timeoutShotStarted;
	private int bonusArrowsLeft;
	private int displayedScore;
	private int lastPhaseValue;

	public CharacterBowHandler charHandler;
	public FairBowArrowHandler arrowHandler;
	public FairBowWindHandler windHandler;
	public UnityEngine.Transform bow;
	public UISprite spriteBow;
	public UISlicedSprite spriteString1;
	public UISlicedSprite spriteString2;
	public UISprite headSprite;
	public float power;
	public float angle;
	public UnityEngine.Transform arm1;
	public UnityEngine.Transform forearm1;
	public UnityEngine.Transform arm2;
	public FairBowTargetHandler target;
	public UnityEngine.BoxCollider boxCollider;
	public UILabel labelStart;
	public UILabel bonuslabel;
	public UIDigitLabelGroup scoreDigits;
	public UIDigitLabelGroup coeffDigits;
	public UILabel labelTimer;
	public UILabel labelArrowsCount;
	public UnityEngine.Transform startObject;
	public UnityEngine.Transform finishObject;
	public UILabel finishLabel;
	public UIDigitLabel lblStart1;
	public UIDigitLabel lblStart2;
	public UISlicedSprite wall;
	public UnityEngine.Transform tutorHand;
	public UnityEngine.BoxCollider locker;

	public FairGameBowHandler ()
	{
		stringPoint = UnityEngine.Vector3.zero;
		stringRestPoint = UnityEngine.Vector3.zero;
		handTarget = UnityEngine.Vector3.zero;
		armLength = 50f;
		forearmLength = 60f;
		pressPosition = UnityEngine.Vector2.zero;
		dragPosition = UnityEngine.Vector2.zero;
		windVector = UnityEngine.Vector2.zero;
		multiplier = 1f;
		shotResults = new System.Collections.Generic.List<string> ();
		lastCountdownValue = 4;
	}


	static FairGameBowHandler ()
	{
		tournamentId = - 1;
	}

	private void Awake ()
	{
		// The tutorial hand shows only until FinishTutorial has saved the "TutorArcheryEnd" key.
		showTutorial = ! UnityEngine.PlayerPrefs.HasKey ("TutorArcheryEnd");
		if (! showTutorial) {
			UnityEngine.Object.Destroy (tutorHand.gameObject);
		}
		TransformTools.SetActiveRecursively (startObject.gameObject, false);
		TransformTools.SetActiveRecursively (finishObject.gameObject, false);
		scoreDigits.CurrentNumber = 0;
		coeffDigits.CurrentNumber = 10;
		isActive = true;
		if (UIBaseAtlas.NeedUnload) {
			UnityEngine.Resources.UnloadUnusedAssets ();
			UIBaseAtlas.NeedUnload = false;
		}
	}

	/// <summary>
	/// Saves the key so later visits skip the tutorial, then fades each hand texture out over 1 s;
	/// only the first tween calls DestroyHand, so the hand is destroyed once.
	/// </summary>
	private void FinishTutorial()
	{
		UnityEngine.PlayerPrefs.SetInt ("TutorArcheryEnd", 1);
		UnityEngine.PlayerPrefs.Save ();
		UITexture[] textures = tutorHand.GetComponentsInChildren<UITexture> ();
		for (int i = 0; i < textures.Length; i++) {
			TweenColor tween = TweenColor.Begin (textures [i].gameObject, 1f, new UnityEngine.Color (1f, 1f, 1f, 0f));
			if (i == 0) {
				tween.eventReceiver = base.gameObject;
				tween.callWhenFinished = "DestroyHand";
			}
		}
	}

	private void DestroyHand ()
	{
		UnityEngine.Object.Destroy (tutorHand.gameObject);
	}

	private void OnDestroy()
	{
		tournamentId = - 1;
		isActive = false;
	}

	protected override void Start ()
	{
		base.Start ();
		// The string rests 26 units left of the bow sprite, and stringPoint starts there.
		stringPoint = spriteBow.transform.localPosition;
		stringPoint.x -= 26f;
		stringRestPoint = stringPoint;
		armLength = arm1.transform.FindChild ("Sprite").GetComponent<UISprite>().customPivot.y;
		forearmLength = forearm1.transform.FindChild ("Sprite").GetComponent<UISprite>().customPivot.y;
		World.SetTransitionVisible (false);
		ResetGame ();
		World.RefreshSpriteUvs (base.gameObject);
		isPlaying = true;
	}

	private void ResetGame()
	{
		TransformTools.SetActiveRecursively (finishObject.gameObject, false);
		ResetState ();
		StartCountdown ();
	}

	/// <summary>
	/// Puts the round back to 120 s (shown as "02:00"), 20 arrows, zero score, multiplier 1 (shown
	/// as 10) and no wind.
	/// </summary>
	private void ResetState()
	{
		timeLeft = 120f;
		labelTimer.color = UnityEngine.Color.white;
		System.TimeSpan time = System.TimeSpan.FromSeconds (timeLeft);
		labelTimer.text = string.Format ("{0:00}:{1:00}", time.Minutes, time.Seconds);
		arrowsLeft = 20;
		SetWindPower (0);
		arrowHandler.Wind = UnityEngine.Vector2.zero;
		labelArrowsCount.text = "20";
		scoreDigits.CurrentNumber = 0;
		coeffDigits.CurrentNumber = 10;
		score = 0;
		multiplier = 1f;
		arrowPending = false;
	}

	/// <summary>
	/// Shows the start panel and resets the wall to height 80, then tweens from 5 down to 0 over 4
	/// s, feeding GoGoGo each step and calling OnEndGoProcess at the end.
	/// </summary>
	private void StartCountdown()
	{
		TransformTools.SetActiveRecursively (startObject.gameObject, true);
		wall.transform.GetComponent<FairBowTargetHandler>().StretchTargetY (80f, 1f);
		lblStart1.autoRecalc = false;
		lblStart1.SetCurrentDigit (0);
		lblStart1.SetNextDigit (0);
		lblStart1.ResetDigits ();
		lblStart2.autoRecalc = false;
		lblStart2.SetCurrentDigit (3);
		lblStart2.SetNextDigit (2);
		lblStart2.ResetDigits ();
		lastCountdownValue = 4;
		TweenValue tween = TweenValue.Begin (base.gameObject, 4f, 0f);
		tween.from = 5f;
		tween.callWhenFinished = "OnEndGoProcess";
		tween.customFunction = "GoGoGo";
		tween.eventReceiver = base.gameObject;
		tween.target = base.transform;
	}

	/// <summary>
	/// The round begins as soon as the value reaches 1, and OnEndGoProcess runs again when the
	/// tween ends. Digits flip only when the value is above 1 and has changed; for example, 3 sets
	/// current 3 and next 2.
	/// </summary>
	private void GoGoGo(int value)
	{
		if (value == 1) {
			OnEndGoProcess ();
		}
		if (value > 1 && lastCountdownValue != value) {
			lblStart2.autoRecalc = false;
			lblStart2.SetCurrentDigit (value);
			lblStart2.SetNextDigit (value - 1);
			lblStart2.ResetDigits ();
			lblStart2.DigitProcess ();
		}
		lastCountdownValue = value;
	}

	private void OnEndGoProcess ()
	{
		TransformTools.SetActiveRecursively (startObject.gameObject, false);
		SetInputEnabled (true);
		isGameRunning = true;
	}

	private bool OnBackClicked (object sender, EButton btn)
	{
		World.GoBackScreen ();
		return true;
	}

	/// <summary>
	/// Presses are ignored while the round is not running, but a release is still handled, so an
	/// arrow already drawn is still fired.
	/// </summary>
	private void OnPress(bool _pressed)
	{
		if (_pressed && ! isGameRunning) {
			return;
		}
		if (! isAiming && _pressed) {
			if (showTutorial) {
				FinishTutorial ();
				showTutorial = false;
			}
			arrowPending = true;
			pressPosition = UIBaseCamera.currentTouch.pos;
			dragPosition = pressPosition;
		}
		// On release the arrow leaves the bow for this transform at the target's depth, takes the
		// current wind and flies with the last angle and power.
		if (isAiming && ! _pressed) {
			arrowHandler.transform.parent = base.transform;
			TransformTools.LocalPositionZ (arrowHandler.transform, target.transform.localPosition.z);
			arrowHandler.Wind = windVector;
			arrowHandler.Launch (angle, power);
			power = 0f;
			boxCollider.isTrigger = true;
			StartResetHeroAnimation ();
			UpdateBow (false);
			World.PlayFx ("mg_archery_shot");
		}
		isAiming = _pressed;
	}

	/// <summary>
	/// Drags right of the aiming arm are ignored, and the pivot is 20 px below the arm. Pulling
	/// straight left gives angle 0, pulling down-left at 45° gives 45, and pulling above the pivot
	/// negates the angle. Power is normalised to an 800 px width: a 100 px pull at width 800 gives
	/// 44, and 150 px reaches the 66 cap.
	/// </summary>
	private void OnDrag(UnityEngine.Vector2 delta)
	{
		if (! isAiming) {
			return;
		}
		dragPosition = UIBaseCamera.currentTouch.pos;
		UnityEngine.Vector3 armScreen = UnityEngine.Camera.mainCamera.WorldToScreenPoint (arm2.position);
		if (dragPosition.x > armScreen.x) {
			return;
		}
		UnityEngine.Vector2 pivot = new UnityEngine.Vector2 (armScreen.x, armScreen.y);
		pivot.y -= 20f;
		angle = 180f - UnityEngine.Vector2.Angle (UnityEngine.Vector2.right, (dragPosition - pivot).normalized);
		if (dragPosition.y > pivot.y) {
			angle *= - 1f;
		}
		power = 0.44f * UnityEngine.Vector2.Distance (dragPosition, pivot) * (800f / UnityEngine.Screen.width);
		power = UnityEngine.Mathf.Clamp (power, 0f, 66f);
		angle = UnityEngine.Mathf.Clamp (angle, - 60f, 60f);
		UpdateAim ();
	}

	private void UpdateAim()
	{
		UpdateBow (true);
	}

	/// <summary>
	/// Rotates the aiming arm, tilts the head by 40% of the angle and pulls the string point back
	/// by power. Each string half is then pointed at that point and stretched to reach it. The
	/// drawing hand is solved onto the string point in world space, and the arrow follows the
	/// string only when withArrow is true.
	/// </summary>
	private void UpdateBow(bool withArrow)
	{
		SetRotateHand (angle);
		TransformTools.LocalRotateZ (headSprite.transform.parent, angle * 0.4f);
		stringPoint.x = stringRestPoint.x - power;
		TransformTools.LocalRotateZ (spriteString1.transform, - UnityEngine.Vector3.Angle (UnityEngine.Vector3.down, (stringPoint - spriteString1.transform.localPosition).normalized));
		TransformTools.LocalScaleY (spriteString1.transform, UnityEngine.Vector3.Distance (stringPoint, spriteString1.transform.localPosition));
		TransformTools.LocalRotateZ (spriteString2.transform, UnityEngine.Vector3.Angle (UnityEngine.Vector3.down, (spriteString2.transform.localPosition - stringPoint).normalized));
		TransformTools.LocalScaleY (spriteString2.transform, UnityEngine.Vector3.Distance (stringPoint, spriteString2.transform.localPosition));
		SetPowerHand (bow.transform.TransformPoint (stringPoint));
		if (withArrow) {
			TransformTools.LocalPositionX (arrowHandler.transform, 74f - power);
		}
	}

	/// <summary>
	/// The rotation is offset by 60, so angle 0 puts the arm at 60 degrees.
	/// </summary>
	public void SetRotateHand(float angle)
	{
		TransformTools.LocalRotateZ (arm2, 60f + angle);
	}

	/// <summary>
	/// Solves two bones with the law of cosines, with the target nudged by (6, -6). With lengths 50
	/// and 60, a reach of 110 gives an elbow cosine of (2500+3600-12100)/6000 = -1, so the elbow is
	/// 180 and the arm is straight. A longer reach pushes the cosine below -1, Acos returns NaN,
	/// and the method returns, leaving the last pose.
	/// </summary>
	public void SetPowerHand(UnityEngine.Vector3 _handPosition)
	{
		handTarget = arm1.transform.parent.InverseTransformPoint (_handPosition) + new UnityEngine.Vector3 (6f, - 6f, 0f);
		UnityEngine.Vector3 shoulder = arm1.transform.localPosition;
		UnityEngine.Vector3 hand = handTarget;
		float handAngle = UnityEngine.Vector2.Angle (UnityEngine.Vector3.down, (hand - shoulder).normalized);
		float reach = UnityEngine.Vector2.Distance (shoulder, hand);
		float elbowCos = (armLength * armLength + forearmLength * forearmLength - reach * reach) / (2f * armLength * forearmLength);
		float elbowAngle = UnityEngine.Mathf.Acos (elbowCos) * 180f / UnityEngine.Mathf.PI;
		if (float.IsNaN (elbowAngle)) {
			return;
		}
		forearm1.localEulerAngles = new UnityEngine.Vector3 (0f, 0f, 180f - elbowAngle);
		float shoulderCos = (armLength * armLength - forearmLength * forearmLength + reach * reach) / (2f * armLength * reach);
		float shoulderAngle = UnityEngine.Mathf.Acos (shoulderCos) * 180f / UnityEngine.Mathf.PI;
		if (float.IsNaN (shoulderAngle)) {
			return;
		}
		arm1.localEulerAngles = new UnityEngine.Vector3 (0f, 0f, handAngle - shoulderAngle);
	}

	private void PrepareArrow()
	{
		arrowHandler.transform.parent = bow.transform;
		arrowHandler.transform.localScale = UnityEngine.Vector3.one;
		arrowHandler.transform.localPosition = stringRestPoint;
		arrowHandler.sprite.fillAmount = 1f;
		TransformTools.LocalRotateZ (arrowHandler.transform, 0f);
		if (timeLeft > 0f) {
			arrowReady = true;
		}
		TransformTools.LocalPositionX (arrowHandler.transform, 70f - power);
		arrowHandler.sprite.alpha = 1f;
	}

	/// <summary>
	/// Builds 0.8 s curves from the current angles to the rest pose and tweens 0 to 0.8, the same
	/// span as the keys. Rest for arm1 is -32 degrees, written as 328 when its Euler angle is above
	/// 200. A current angle of 350 therefore eases 22 degrees to 328 instead of sweeping 382
	/// degrees to -32.
	/// </summary>
	private void StartResetHeroAnimation()
	{
		float armTarget = arm1.localEulerAngles.z > 200f ? 328f : - 32f;
		UnityEngine.Keyframe[] armKeys = new UnityEngine.Keyframe [2];
		armKeys [0] = new UnityEngine.Keyframe (0f, arm1.localEulerAngles.z);
		armKeys [1] = new UnityEngine.Keyframe (0.8f, armTarget);
		armCurve = new UnityEngine.AnimationCurve (armKeys);
		UnityEngine.Keyframe[] forearmKeys = new UnityEngine.Keyframe [2];
		forearmKeys [0] = new UnityEngine.Keyframe (0f, forearm1.localEulerAngles.z);
		forearmKeys [1] = new UnityEngine.Keyframe (0.8f, 70f);
		forearmCurve = new UnityEngine.AnimationCurve (forearmKeys);
		UnityEngine.Keyframe[] upperArmKeys = new UnityEngine.Keyframe [2];
		upperArmKeys [0] = new UnityEngine.Keyframe (0f, arm2.localEulerAngles.z);
		upperArmKeys [1] = new UnityEngine.Keyframe (0.8f, 1.5f);
		upperArmCurve = new UnityEngine.AnimationCurve (upperArmKeys);
		TweenValue tween = TweenValue.Begin (base.gameObject, 0.8f, 0.8f);
		tween.from = 0f;
		tween.target = base.transform;
		tween.eventReceiver = base.gameObject;
		tween.callWhenFinished = "OnFinishResetHero";
	}

	private void SetValue(float val)
	{
		TransformTools.LocalRotateZ (arm1, armCurve.Evaluate (val));
		TransformTools.LocalRotateZ (forearm1, forearmCurve.Evaluate (val));
		TransformTools.LocalRotateZ (arm2, upperArmCurve.Evaluate (val));
	}

	private void OnFinishResetHero()
	{
	}

	/// <summary>
	/// A miss uses an arrow, reseats a new one, re-enables input and records "0". After time is up
	/// the round ends here; on the last arrow, UseArrow has already ended it.
	/// </summary>
	internal void OnArrowMissed()
	{
		PrepareArrow ();
		UseArrow ();
		SetInputEnabled (true);
		arrowPending = false;
		shotResults.Add ("0");
		if (timeLeft <= 0f && arrowsLeft > 0) {
			GameOver ();
		}
	}

	/// <summary>
	/// The category is matched as text: 1 gives 100, 2 gives 50, 3 gives 20 and any other value 0.
	/// Points are scaled by the multiplier and truncated, so category 2 at multiplier 1.5 adds 75.
	/// </summary>
	internal void OnArrowHit(float category)
	{
		float points = 0f;
		switch (category.ToString ()) {
		case "1":
			points = 100f;
			break;
		case "2":
			points = 50f;
			break;
		case "3":
			points = 20f;
			break;
		}
		shotResults.Add (category.ToString ());
		World.PlayFx ("mg_archery_hit");
		World.PlayFx ("mg_archery_score");
		points *= multiplier;
		score += (int)points;
		scoreDigits.CurrentNumber = score;
		target.ShowScore ((int)points);
		// A category-1 hit keeps the arrow and raises the multiplier by 0.5, up to 15. From an
		// integer multiplier of 3, the wind power becomes that integer minus 2 with the handler's
		// current sign; for example, 3.5 gives 1.
		if (category == 1f) {
			multiplier += 0.5f;
			multiplier = UnityEngine.Mathf.Clamp (multiplier, 1f, 15f);
			if ((int)multiplier > 2) {
				windVector.x = SetWindPower ((int)multiplier - 2);
			}
		} else {
			UseArrow ();
		}
		// The flip chance stays 5 until the integer multiplier reaches 5, then uses the unrounded
		// value: 5.5 gives 15.
		int windChance = 5;
		if ((int)multiplier >= 5) {
			windChance = (int)((multiplier - 4f) * 10f);
		}
		float wallPercent = 0f;
		if ((int)multiplier >= 7) {
			wallPercent = ((int)multiplier - 6f) * 10f / 100f;
		}
		// From integer multiplier 3, each hit rolls the wall with chance (integer - 2) x 5, and
		// from 7 the coverage fraction is 0.1 per step (8 gives 0.2). A failed roll resets the
		// wall, while below 3 it is left as is.
		if ((int)multiplier >= 3) {
			float wallChance = ((int)multiplier - 2f) * 5f;
			UpdateWall (wallPercent, UnityEngine.Random.Range (0f, 100f) <= wallChance);
		}
		if (windHandler.RollWindChange (windChance)) {
			windVector.x = windHandler.windValue;
		}
		coeffDigits.CurrentNumber = (int)(multiplier * 10f);
		if (timeLeft <= 0f && arrowsLeft > 0) {
			GameOver ();
		}
	}

	/// <summary>
	/// Widens the target's screen point to a band 60 px up and down and projects the arm-to-edge
	/// angles to the wall's distance with tan. The span adds both offsets when the band straddles
	/// the arm's height and subtracts them otherwise. The height starts from 160 adjusted by the
	/// low offset and grows by span times percent.
	/// </summary>
	private void UpdateWall(float percent, bool showWall)
	{
		if (! showWall) {
			wall.transform.GetComponent<FairBowTargetHandler>().StretchTargetY (80f, 1f);
			return;
		}
		UnityEngine.Vector3 armScreen = UnityEngine.Camera.mainCamera.WorldToScreenPoint (arm2.position);
		UnityEngine.Vector3 wallScreen = UnityEngine.Camera.mainCamera.WorldToScreenPoint (wall.transform.position);
		UnityEngine.Vector3 targetLow = UnityEngine.Camera.mainCamera.WorldToScreenPoint (base.transform.TransformPoint (target.targetPosition));
		UnityEngine.Vector3 targetHigh = targetLow;
		targetLow.y -= 60f;
		targetHigh.y += 60f;
		float lowAngle = UnityEngine.Vector3.Angle (UnityEngine.Vector3.right, (targetLow - armScreen).normalized);
		float highAngle = UnityEngine.Vector3.Angle (UnityEngine.Vector3.right, (targetHigh - armScreen).normalized);
		float distance = wallScreen.x - armScreen.x;
		float lowOffset = distance * UnityEngine.Mathf.Tan (lowAngle * UnityEngine.Mathf.PI / 180f);
		float highOffset = distance * UnityEngine.Mathf.Tan (highAngle * UnityEngine.Mathf.PI / 180f);
		float span = 0f;
		if (targetLow.y < armScreen.y && targetHigh.y > armScreen.y) {
			span = lowOffset + highOffset;
		} else {
			span = UnityEngine.Mathf.Abs (lowOffset - highOffset);
		}
		float wallHeight = targetLow.y < armScreen.y ? 160f - lowOffset + span * percent : 160f + lowOffset + span * percent;
		wall.transform.GetComponent<FairBowTargetHandler>().StretchTargetY (wallHeight, target.moveDuration);
	}

	internal void ReloadArrow()
	{
		PrepareArrow ();
		arrowPending = false;
	}

	/// <summary>
	/// Enabling input sets isTrigger false. Once time is up this does nothing, so the collider
	/// keeps its last state.
	/// </summary>
	internal void SetInputEnabled(bool can)
	{
		if (timeLeft > 0f) {
			boxCollider.isTrigger = ! can;
		}
	}

	private void UseArrow()
	{
		arrowsLeft--;
		if (arrowsLeft <= 0) {
			arrowsLeft = 0;
			GameOver ();
		}
		labelArrowsCount.text = arrowsLeft.ToString ();
	}

	private void Update()
	{
		if (! isGameRunning) {
			SetInputEnabled (false);
			return;
		}
		timeLeft -= UnityEngine.Time.deltaTime;
		// At zero, an arrow being drawn gets a timed release. The round ends now only if no arrow
		// is pending; otherwise the hit or miss callback ends it.
		if (timeLeft <= 0f) {
			StartTimeoutShot ();
			timeLeft = 0f;
			if (! arrowPending) {
				isGameRunning = false;
				GameOver ();
			}
		}
		System.TimeSpan time = System.TimeSpan.FromSeconds (timeLeft);
		labelTimer.text = string.Format ("{0:00}:{1:00}", time.Minutes, time.Seconds);
		labelTimer.color = time.TotalSeconds <= 10 ? UnityEngine.Color.red : UnityEngine.Color.white;
	}

	/// <summary>
	/// Starts only while aiming; after 3 s OnEndGoTimer releases the shot. The flag stops the tween
	/// restarting every frame once time is up.
	/// </summary>
	private void StartTimeoutShot()
	{
		if (timeoutShotStarted || ! isAiming) {
			return;
		}
		timeoutShotStarted = true;
		TweenValue tween = TweenValue.Begin (labelTimer.gameObject, 3f, 1f);
		tween.from = 0f;
		tween.eventReceiver = base.gameObject;
		tween.callWhenFinished = "OnEndGoTimer";
	}

	/// <summary>
	/// Fires the drawn arrow the same way as OnPress; if the player has already released, nothing
	/// happens.
	/// </summary>
	private void OnEndGoTimer()
	{
		if (isAiming) {
			isAiming = false;
			arrowHandler.transform.parent = base.transform;
			TransformTools.LocalPositionZ (arrowHandler.transform, target.transform.localPosition.z);
			arrowHandler.Wind = windVector;
			arrowHandler.Launch (angle, power);
			power = 0f;
			boxCollider.isTrigger = true;
			StartResetHeroAnimation ();
			UpdateBow (false);
			World.PlayFx ("mg_archery_shot");
		}
	}

	/// <summary>
	/// If every arrow is used, the panel waits 3 s. Otherwise each leftover arrow adds 50 x
	/// multiplier at once (4 arrows at 2 add 400) and ShowNextBonus counts the display up. A lock
	/// holds the screen until OnFinishShowEnd, and the results are queued to the server.
	/// </summary>
	private void GameOver()
	{
		isGameRunning = false;
		SetInputEnabled (false);
		TransformTools.SetActiveRecursively (finishObject.gameObject, true);
		finishLabel.text = arrowsLeft <= 0 ? Locale.GetText (1975) : Locale.GetText (1647);
		if (arrowsLeft == 0) {
			TweenValue tween = TweenValue.Begin (base.gameObject, 3f, 1f);
			tween.from = 0f;
			tween.eventReceiver = base.gameObject;
			tween.callWhenFinished = "OnFinishShowEnd";
		} else {
			bonusArrowsLeft = arrowsLeft;
			displayedScore = score;
			score = score + (int)(arrowsLeft * 50f * multiplier);
			ShowNextBonus ();
		}
		World.AddLock ("ArcheryShowResult");
		locker.isTrigger = false;
		Packet packet = new SubmitScorePacket (tournamentId, shotResults);
		ServerHandler.QueuePacket (packet, new System.EventHandler (OnResultsSubmitted));
	}

	/// <summary>
	/// Runs one step per leftover arrow, chained through OnEndAnimationBonus, which destroys the
	/// clone. Each step adds 50 x multiplier to the shown score and spawns a "+" label that rises
	/// 80 and grows from 14 to 30. At the end the exact score replaces the counted one, which can
	/// differ through truncation.
	/// </summary>
	private void ShowNextBonus()
	{
		if (bonusArrowsLeft <= 0) {
			scoreDigits.CurrentNumber = score;
			OnFinishShowEnd ();
			return;
		}
		bonusArrowsLeft--;
		if (displayedScore < score) {
			displayedScore += (int)(50f * multiplier);
			UIDigitLabelGroup._time = 0.1f;
			scoreDigits.CurrentNumber = displayedScore;
		}
		labelArrowsCount.text = bonusArrowsLeft.ToString ();
		UnityEngine.GameObject bonus = UnityEngine.Object.Instantiate (bonuslabel.gameObject) as UnityEngine.GameObject;
		bonus.transform.parent = bonuslabel.transform.parent;
		bonus.transform.localPosition = bonuslabel.transform.localPosition;
		bonus.transform.localScale = bonuslabel.transform.localScale;
		bonus.transform.GetComponent<UILabel>().text = "+" + (50f * multiplier).ToString ();
		UnityEngine.Vector3 bonusTarget = bonuslabel.transform.localPosition;
		bonusTarget.y += 80f;
		TweenPosition positionTween = TweenPosition.Begin (bonus, 0.8f, bonusTarget);
		positionTween.method = UITweener.Method.EaseOut;
		TweenScale scaleTween = TweenScale.Begin (bonus, 0.6f, new UnityEngine.Vector3 (30f, 30f, 30f));
		scaleTween.method = UITweener.Method.EaseIn;
		scaleTween.from = new UnityEngine.Vector3 (14f, 14f, 14f);
		scaleTween.eventReceiver = base.gameObject;
		scaleTween.callWhenFinished = "OnEndAnimationBonus";
	}

	private void OnEndAnimationBonus(UITweener sender)
	{
		UnityEngine.Object.Destroy (sender.gameObject);
		ShowNextBonus ();
	}

	private void OnFinishShowEnd()
	{
		finishShown = true;
		World.RemoveLock ("ArcheryShowResult");
		locker.isTrigger = true;
		OnEndShowFinishPanel ();
		isPlaying = false;
	}

	private void OnResultsSubmitted(object sender, System.EventArgs e)
	{
		// Unity's overloaded equality treats a destroyed object as null, so a late reply does
		// nothing.
		if (this == null) {
			return;
		}
		// A ServerResponse sender shows the episode-done dialog. A dictionary with a true
		// "score_submitted" opens the score panel, while one without it changes nothing. Any other
		// sender only unblocks the locker.
		if (sender is ServerResponse) {
			ShowEpisodeDoneDialog ();
			locker.isTrigger = false;
			return;
		}
		if (sender is System.Collections.Generic.Dictionary<string, object>) {
			System.Collections.Generic.Dictionary<string, object> result = (System.Collections.Generic.Dictionary<string, object>)sender;
			if (result.ContainsKey ("score_submitted") && (bool)result ["score_submitted"]) {
				scoreSubmitted = true;
				OnEndShowFinishPanel ();
			}
		} else {
			locker.isTrigger = false;
		}
	}

	private void ShowEpisodeDoneDialog()
	{
		WrapWndParams wndParams = new WrapWndParams (2162);
		wndParams.Caption = Locale.GetText (728);
		wndParams.text = Locale.GetText (2162);
		wndParams.NoticeId = "ib_fairboy";
		System.Collections.ArrayList buttons = new System.Collections.ArrayList ();
		buttons.Add (EButton.Back);
		wndParams.Buttons = buttons;
		wndParams.Style = new ButtonResultHandler (OnEpisodeDoneClosed);
		DialogManager.ShowDialogWindowNGUI (wndParams);
	}

	private bool OnEpisodeDoneClosed(object sender, EButton btn)
	{
		World.GoBackScreen ();
		return true;
	}

	/// <summary>
	/// Needs both the server confirmation and the end animation, so whichever of OnResultsSubmitted
	/// and OnFinishShowEnd comes second shows the panel. "&amp;score" is replaced by the score, and
	/// a score of 0 uses other text.
	/// </summary>
	private void OnEndShowFinishPanel()
	{
		if (! scoreSubmitted || ! finishShown) {
			return;
		}
		WrapWndParams wndParams = new WrapWndParams (2112);
		wndParams.Caption = Locale.GetText (1964);
		wndParams.text = Locale.GetText (2112).Replace ("&score", score.ToString ());
		if (score == 0) {
			wndParams.text = Locale.GetText (1959);
		}
		wndParams.NoticeId = "ib_fairboy";
		System.Collections.ArrayList buttons = new System.Collections.ArrayList ();
		buttons.Add (EButton.Back);
		wndParams.Buttons = buttons;
		wndParams.Style = new ButtonResultHandler (OnFinishPanelClosed);
		DialogManager.ShowDialogWindowNGUI (wndParams);
	}

	private bool OnFinishPanelClosed(object sender, EButton btn)
	{
		World.GoBackScreen ();
		return true;
	}

	/// <summary>
	/// With no arrows left the round ends. Otherwise an integer tween counts from 0 to arrowsLeft
	/// at 0.2 s per arrow (6 arrows take 1.2 s), and SetValue2 adds 5 s per new step.
	/// </summary>
	private void StartPhase2Intro()
	{
		isGameRunning = false;
		if (arrowsLeft == 0) {
			GameOver ();
			return;
		}
		SetInputEnabled (false);
		lastPhaseValue = 0;
		TweenValueInt tween = TweenValueInt.Begin (base.gameObject, arrowsLeft * 0.2f, 0, arrowsLeft);
		tween.functionName = "SetValue2";
		tween.target = base.transform;
		tween.eventReceiver = base.gameObject;
		tween.callWhenFinished = "OnEndPhase2Intro";
	}

	/// <summary>
	/// Only the label counts down; arrowsLeft is unchanged, and OnEndPhase2Intro restores the
	/// label.
	/// </summary>
	private void SetValue2(int val)
	{
		if (lastPhaseValue != val) {
			timeLeft += 5f;
			System.TimeSpan time = System.TimeSpan.FromSeconds (timeLeft);
			labelTimer.text = string.Format ("{0:00}:{1:00}", time.Minutes, time.Seconds);
			labelTimer.color = UnityEngine.Color.yellow;
			labelArrowsCount.text = (arrowsLeft - val).ToString ();
			lastPhaseValue = val;
		}
	}

	private void OnEndPhase2Intro()
	{
		SetInputEnabled (true);
		labelArrowsCount.text = arrowsLeft.ToString ();
		isGameRunning = true;
	}

	private int SetWindPower(int windPower)
	{
		return windHandler.SetWindPower (windPower);
	}

	/// <summary>
	/// A pause mid-round flags the character's round as paused and stops the round. It then sends
	/// the results at once through a WWW request instead of the queue and leaves the screen.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause && isGameRunning) {
			if (World.GetCharacter () != null) {
				World.GetCharacter ().fairBowRoundPaused = true;
			}
			isGameRunning = false;
			Packet packet = new SubmitScorePacket (tournamentId, shotResults);
			packet.Init ();
			UnityEngine.WWW request = new UnityEngine.WWW (packet.GetUrl (), packet.GetForm ());
			World.GoBackScreen ();
		}
	}
}
