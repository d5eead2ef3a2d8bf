/*
 * Turns a press-and-drag on a cannon into a shot. A press whose ray hits an object named
 * GunActivate arms the gun. While the button is held, Update calls RecalcAngle each frame to
 * derive the cannon angle, carriage sprite, power, crosshair and finger positions from the mouse
 * offset to the cannon's cached screen point, and feeds a TrajectoryHandler preview. On release
 * BulletShot spawns the selected bomb prefab at the muzzle dummy if the angle was valid, and
 * ResetGun re-centres the cannon and primes the recoil phases that OnShot steps through. OnHit
 * spawns a fire effect and queues the given emitter for a timed destroy that Update carries out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerGunHandler : MonoBehaviour {

	[SerializeField]
	private DragonForceProgressHandle m_ForceProgress;
	[SerializeField]
	private Transform m_PointFire;
	[SerializeField]
	private Transform m_FireBuzzer;
	 
	ParticleEmitter tmpPi;

	[SerializeField]
	private Transform m_CrossHair;
	[SerializeField]
	private Transform m_Finger;
	UITexture m_FingerGfx;
	UITexture m_CrossHairGfx;

	TweenColor m_TweenColor;
	public enum FingerColorState { press, release, invalid };
	FingerColorState m_fingerState = FingerColorState.invalid;
	/// <summary>
	/// Called by name from the finger's TweenColor when a tween ends, as set in Awake. A new press
	/// sets the state to press, so a fade-out that finishes after the player pressed again leaves
	/// the finger visible.
	/// </summary>
	void  OnColorFingerFinish()
	{
		if (m_fingerState == FingerColorState.release) {
			TransformTools.SetActiveRecursively(m_Finger.gameObject, false);
		}
	}
	
	
	[SerializeField]
	TowerDefHandler	m_MapHandler;
	[SerializeField]
	Transform[] m_Bomb;
	[SerializeField]
	// power for bomb 
	float max_force = 41000.0f;
	[SerializeField]
	// power for repeller
	float min_force = 10000.0f;


	internal enum CarriageSide
	{
		left,
		centr,
		right
	}
	CarriageSide carriagePollution = CarriageSide.centr;
	/// <summary>
	/// The setter acts only when the side changes. Centr shows the centre carriage sprite. Left and
	/// right share one side sprite, mirrored by forcing its x scale negative for left and positive
	/// for right; either way the z scale is reset to 1.
	/// </summary>
	CarriageSide collidePollution
	{
		get
		{
			return carriagePollution;
		}
		set
		{
			if (carriagePollution != value) {
				carriagePollution = value;
				switch (carriagePollution)
				{
				case (CarriageSide.centr) :
					TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, true);
					TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, false);
					break;
				case (CarriageSide.left) :
					TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, false);
					TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, true);
					m_CarriageSide.gameObject.transform.localScale = new Vector3(-Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x),
					                                                            m_CarriageSide.gameObject.transform.localScale.y,1);
					break;
				case (CarriageSide.right) :
					TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, false);
					TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, true);
					float x = Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x);
					m_CarriageSide.gameObject.transform.localScale = new Vector3(x,m_CarriageSide.gameObject.transform.localScale.y,1);
					break;
				}
			}
		}
	}
	
	[SerializeField]
	UISprite m_Cannon;
	[SerializeField]
	UISprite m_CarriageCentr;
	[SerializeField]
	UISprite m_CarriageSide;
	[SerializeField]
	UITexture m_Shell;
	
	[SerializeField]
	Transform m_Dummy;
	[SerializeField]
	Transform m_DummyCentr;

	[SerializeField]
	float angle;
	bool m_pressGun;
	bool m_allowShot;

	Vector3 m_mousePosDummy = Vector3.zero;
	Vector3 m_startScreenPos = Vector3.zero;
	
	
	internal enum CannonPhase
	{
		begin,
		shot,
		end
	}
	/// <summary>
	/// Starts at end, so an OnShot before the first shot only runs ResetGun.
	/// </summary>
	CannonPhase m_LoadGunState = CannonPhase.end;

	bool m_GunOk = true;
	bool m_GunLock = true;
	/// <summary>
	/// Holds the emitters detached by OnHit; Update counts each one down and destroys it once its
	/// time goes below zero.
	/// </summary>
	List<ParticleTimer> m_soundHandlerArray = new List<ParticleTimer>();

	[SerializeField]
	TrajectoryHandler m_trajectory;

	/// <summary>
	/// Interpolation factor for MaxImpulsForce, set in RecalcAngle from the vertical drag; it stays
	/// 1 until the first aim.
	/// </summary>
	float m_curPower = 1;
	// index that gets the max limit
	float m_maxIndex = 1;

	/// <summary>
	/// False while the cannon angle is beyond ±80 degrees; a release in that state fires nothing.
	/// </summary>
	bool ValidAngle = true;
	
	void  Awake()
	{
		m_FingerGfx = m_Finger.GetComponentInChildren<UITexture>();
		m_CrossHairGfx = m_CrossHair.GetComponentInChildren<UITexture>();
		// Both markers start hidden until OnPress shows them.
		TransformTools.SetActiveRecursively(m_Finger.gameObject, false);
		TransformTools.SetActiveRecursively(m_CrossHair.gameObject, false);
		m_TweenColor = m_FingerGfx.GetComponent<TweenColor>();
		m_TweenColor.callWhenFinished = "OnColorFingerFinish";
	}
	
	
	void Start()
	{
		// Screen height in units of 480 pixels; for example, 960 gives 2.
		m_maxIndex = Screen.height / 480.0f;
		// Cached once, so RecalcAngle measures every drag from where the cannon centre was on
		// screen at Start, and later moves of m_DummyCentr are not seen.
		m_startScreenPos = Camera.main.WorldToScreenPoint(m_DummyCentr.transform.position);
		
		
		TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, true);
		TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, false);

		// Places the preview at the muzzle so its local points start there.
		m_trajectory.transform.position = dummy_pos;
	}
	
	void  Update()
	{
		// Walks backwards so RemoveAt does not shift an entry that has not been visited yet.
		for (int i=m_soundHandlerArray.Count-1; i >=0; i--)
		{
			m_soundHandlerArray[i].time -= Time.deltaTime;
			if (m_soundHandlerArray[i].time < 0) {
				Destroy(m_soundHandlerArray[i].m_pi.gameObject);
				m_soundHandlerArray.RemoveAt(i);
			}
		}

		
		if (m_pressGun && m_allowShot) {
			// RecalcAngle runs below and updates m_curPower, so this power and the preview use the
			// previous frame's drag.
			float curPower = MaxImpulsForce();
			// Both arguments are offsets from max_force; for example, a power of 13100 passes
			// -27900 against -31000.
			m_ForceProgress.SetProgress(curPower - max_force,min_force - max_force);
			RecalcAngle();

			// Runs after RecalcAngle, which may have shown the preview, so with no trajectory
			// charges left this check hides it again.
			if (World.GetCharacter().playerStats.CountTrajectory > 0) {
				TransformTools.SetActiveRecursively(m_trajectory.gameObject, true);
				m_trajectory.SetTrajectory(dummy_pos,BombDir() * curPower, m_Dummy);
			}
			else {
				TransformTools.SetActiveRecursively(m_trajectory.gameObject, false);
			}
		}
		else {
			TransformTools.SetActiveRecursively(m_trajectory.gameObject, false);
		}
	}

	internal void EnableShot(bool en)
	{
		Color col = (en) ? Color.white : Color.red;
		m_FingerGfx.color = col;
		m_CrossHairGfx.color = col;
	}

	void RecalcAngle()
	{
		// Vector from the mouse to the cannon centre, so pulling down and left aims up and right.
		// Halving y makes vertical drag count half as much in the direction, the power and the
		// crosshair distance.
		Vector3 mousePosCannon = m_startScreenPos - Input.mousePosition;

		mousePosCannon.y = mousePosCannon.y * 0.5f;

		float len = (mousePosCannon).magnitude;
		Vector3 dir = Vector3.Normalize(mousePosCannon);
		
		// The x part of the unit aim direction, i.e. the sine of its tilt from vertical; its sign
		// decides which way the angle turns.
		float offsetX = Vector3.Dot(dir,Vector3.right);
		float offsetSign = Mathf.Sign(offsetX);
		
		if (Mathf.Abs(offsetX) > 0.48f) {
			offsetX = 0.48f * offsetSign;
		}
		
		Vector3 dirUp = new Vector3 (0,1);
		// Vector3.Angle is unsigned (0 to 180), so the sign comes from offsetX. For example, a
		// mouse equally below and left after halving gives dir (0.71, 0.71), an angle of 45 and a
		// rotation of -45 about z.
		angle = -Vector3.Angle(dirUp.normalized, (dir).normalized) * offsetSign;
		angle = Mathf.Clamp(angle, - 90, 90);

		// Aims flatter than 80 degrees from vertical, and downward ones that the clamp caps at 90,
		// are flagged invalid and tinted red. For valid aims the preview is shown only while
		// m_GunOk holds.
		if (angle < -80 || angle > 80)
		{
			ValidAngle = false;
			EnableShot(false);
			TransformTools.SetActiveRecursively(m_trajectory.gameObject, false);
		}
		else {
			ValidAngle = true;
			EnableShot(true);

			if (m_GunOk) {
				TransformTools.SetActiveRecursively(m_trajectory.gameObject, true);
			}
		}

		m_Cannon.transform.localRotation = Quaternion.Euler(new Vector3 (0,0,angle));
		m_trajectory.transform.position = dummy_pos;

		CarriageSide ePollution = carriagePollution;
		
		// An offsetX above 0.4 (a tilt of about 24 degrees) picks the right-facing carriage, below
		// -0.4 the left one, and anything else the centre; the setter ignores repeats.
		if (offsetX > 0 && offsetX > 0.4f )
		{
			ePollution = CarriageSide.right;
		}
		else if (offsetX < 0 && offsetX < -0.4f)
		{
			ePollution = CarriageSide.left;		
		}
		else
		{
			ePollution = CarriageSide.centr;
		}
		
		collidePollution = ePollution;
		
		// Power factor is 3 times the halved vertical drag over the cannon's screen height; for
		// example, the cannon at y 100 and the mouse at y 40 give 3*30/100 = 0.9. Lerp clamps it,
		// so 1.5 from a drag to y 0 acts as 1, and any drag above the cannon acts as 0.
		m_curPower = 3 * mousePosCannon.y /m_startScreenPos.y;
		
		
		// The crosshair sits along the aim direction at 4 times the halved vertical drag; for
		// example, a drag of 30 puts it 120 units out.
		m_CrossHair.localPosition = dir * mousePosCannon.y * 4;
		// The finger follows the mouse in the UI camera's world space, at z -1.
		Vector3 sc = UIBaseCamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
		sc.z = -1;
		m_Finger.position = sc;
	}
	
	private void ActivateGun()
	{
		m_allowShot = true;
	}

	void OnPress(bool pressed)
	{
		if (pressed) {
			// A press arms the gun only if some collider hit within 1000 units along the main
			// camera ray is named GunActivate. Otherwise m_allowShot keeps its old value, which a
			// release resets to false.
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hit = Physics.RaycastAll(ray, 1000);
			if (hit != null) {
				for (int i=0; i < hit.Length; ++i) {
					if (hit[i].collider != null && hit[i].collider.gameObject.name == "GunActivate") {
						m_allowShot = true;		
						break;
					}
				}
			}

			if (m_allowShot) {
				m_pressGun = true;
				
				TransformTools.SetActiveRecursively(m_Finger.gameObject, true);
				TransformTools.SetActiveRecursively(m_CrossHair.gameObject, true);

				TweenColor.Begin(m_FingerGfx.gameObject, 0.1f, Color.white);

				m_fingerState = FingerColorState.press;
			}
		}
		else {
			// Only a release that follows an armed press fires. The crosshair hides at once, while
			// the finger fades out over 0.5 s and is then hidden by OnColorFingerFinish.
			if (m_pressGun) {
				m_allowShot = false;
				m_pressGun= false;
				m_mousePosDummy = Input.mousePosition;
				
				TransformTools.SetActiveRecursively(m_CrossHair.gameObject, false);

				if (ValidAngle) {
					BulletShot(m_MapHandler.m_CurrSelectedBomb);
				}
				m_ForceProgress.SetProgress(0, min_force);
				TweenColor.Begin(m_FingerGfx.gameObject, 0.5f, new Color(0,0,0,0));	
				m_fingerState = FingerColorState.release;
			}
		}
	}

	/// <summary>
	/// Linear from max_force at m_curPower 0 to min_force at 1, with the factor clamped to 0..1;
	/// for example, 0.9 gives 41000 + (10000 - 41000) * 0.9 = 13100.
	/// </summary>
	float MaxImpulsForce()
	{
		return Mathf.Lerp(max_force,min_force,m_curPower);
	}

	/// <summary>
	/// World position of m_Dummy's origin, used as the muzzle point for spawning and for the
	/// preview.
	/// </summary>
	Vector3 dummy_pos { get {
		return m_Dummy.TransformPoint(Vector3.zero);
		}
	}

	/// <summary>
	/// id indexes m_Bomb and comes from m_CurrSelectedBomb, the same value the stock checks below
	/// read.
	/// </summary>
	void BulletShot(int id)
	{
		// A trajectory charge is spent only when the player has one and has the preview switched
		// on.
		if (World.GetCharacter().playerStats.CountTrajectory > 0 && World.GetCharacter().playerStats.UseTrajectory) {
			m_MapHandler.damageStats.TimesWithTrajectory++;
			World.GetCharacter().playerStats.CountTrajectory--;
		}

		Vector3 posBullet = dummy_pos;

		Transform unit = (Transform)Instantiate(m_Bomb[id], posBullet , transform.localRotation);
		unit.parent = transform;
		unit.localScale = Vector3.one;
		unit.position = posBullet;
		BombHandler bomb = unit.GetComponent<BombHandler>();

		// A BombHandler on the prefab root marks a single bomb. Without one, the prefab is a
		// cluster whose child BombHandlers share one id from DragonMapHandler.GetID and get
		// gravity turned on.
		if (bomb != null) {
			if (id == 0) World.PlayFx("mg_dragon_shot");
			if (id == 1) World.PlayFx("mg_dragon_shot_fire");

			m_MapHandler.RegisterBomb(bomb);
		}
		else {

			World.PlayFx("mg_dragon_shot");

			// bomb contains repellers
			int id_bomb = DragonMapHandler.GetID();
			BombHandler[] repellers = unit.GetComponentsInChildren<BombHandler>();
			for (int i =0; i < repellers.Length; i++)
			{
				repellers[i].idBomb = id_bomb;
				repellers[i].gravity = true;
				
				float force = MaxImpulsForce() * UnityEngine.Random.Range(1.0f,1.5f);
				Vector3 dir = BombDir();
				dir.x += UnityEngine.Random.Range(-0.05f,0.05f);
				dir.y += UnityEngine.Random.Range(-0.05f,0.05f);
				
				m_MapHandler.RegisterBomb(repellers[i]);
			}
		}
		
		// Re-centres the carriage, tweens the cannon back to 0 degrees and sets the recoil phase
		// to begin.
		ResetGun();
		
		// Selections 1 and 2 each use up one item of player stock; selection 0 draws on no stock
		// here.
		if (m_MapHandler.m_CurrSelectedBomb == 1)
		{
			m_MapHandler.damageStats.UsedBomb1++;
			World.GetCharacter().playerStats.Bomb1--;
		}
		
		if (m_MapHandler.m_CurrSelectedBomb == 2)
		{
			m_MapHandler.damageStats.UsedBomb2++;
			World.GetCharacter().playerStats.Bomb2--;
		}
	}
	
	Vector3 BombDir()
	{
		// Direction from the finger to the crosshair, with their z forced to 0 and 1000, so the
		// result also points strongly along z.
		Vector3 pos1 = m_Finger.localPosition;
		pos1.z = 0;
		Vector3 pos2 = m_CrossHair.localPosition;
		pos2.z = 1000;
		
		Vector3 dir = (pos2 - pos1).normalized;
		return dir;
	}
	
	void OnDestroy()
	{
		Destroy(m_trajectory);
	}
	
	void ResetGun()
	{
		collidePollution = CarriageSide.centr;
		TweenRotation.Begin(m_Cannon.gameObject,0.2f, Quaternion.Euler(new Vector3(0,0,0)));
		m_LoadGunState = CannonPhase.begin;
	}

	/// <summary>
	/// Shows the centre carriage directly rather than through collidePollution, so
	/// carriagePollution keeps its last value.
	/// </summary>
	void OnResetDone()
	{
		TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, true);
		TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, false);
	}

	/// <summary>
	/// Advances the recoil phases: a call in phase begin moves to shot, a call in phase shot tweens
	/// back and moves to end, and end resets the gun.
	/// </summary>
	void OnShot()
	{
		if (m_LoadGunState == CannonPhase.begin) {
			 
			m_LoadGunState = CannonPhase.shot;
			TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.up * 20);
		}  
		
		
		else if (m_LoadGunState == CannonPhase.shot) {
			m_LoadGunState = CannonPhase.end;
			TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.zero);
		}  
		
		
		// This check is not an else branch, so the call that moves shot to end also runs ResetGun
		// at once and leaves the phase at begin.
		if (m_LoadGunState == CannonPhase.end) {
			 
			ResetGun();
		} 
	}

	public void SetDamage(EHitTarget targ, BombHandler bh)
	{
		
	}

	void OnHit(ParticleEmitter pi)
	{
		// The fire effect is a fresh copy under m_PointFire, reset to unit scale at its origin.
		// The hit emitter itself is detached from its parent and queued, so Update destroys it
		// when its ParticleTimer time runs out.
		var buzzer = (Transform)Instantiate(m_FireBuzzer);
		buzzer.parent = m_PointFire;
		buzzer.localScale = Vector3.one;
		buzzer.localPosition = Vector3.zero;

		tmpPi = buzzer.GetComponent<ParticleEmitter>();
		tmpPi.emit = true;
		
		ParticleTimer sh = new ParticleTimer();
		sh.m_pi = pi;
		
		pi.transform.parent = null;
		
		m_soundHandlerArray.Add(sh);
	}
}
