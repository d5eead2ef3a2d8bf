/*
 * Drives a drag-to-aim cannon in the UI. A press on a collider named "GunActivate" arms the gun.
 * While the press is held, Update calls RotateOnMouse, which turns the mouse offset from a cached
 * screen centre into the cannon angle, the carriage sprite, the crosshair position and a force
 * factor, and shows a trajectory preview. On release, ShootBomb fires if the map allows it,
 * spawning a single projectile or a cluster from the m_Bomb templates, with force from GetMaxForce
 * and direction from GetVector. ResetGun and OnShot tween the cannon back to rest and through a
 * two-step recoil.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GunHandler : MonoBehaviour, IShot {
    [SerializeField]
    private DragonForceProgressHandle m_ForceProgress; 

    [SerializeField]
    private Transform m_PointFire;
    [SerializeField]
    private Transform m_FireBuzzer;
    ParticleEmitter m_Fire = null;

    [SerializeField]
    private Transform m_CrossHair;
    [SerializeField]
    private Transform m_Finger;

    public enum FingerColorState {
        press,
        release,
        invalid,
    }

    UITexture m_FingerTraject;
    UITexture m_FingerPoint;
    TweenColor m_TweenFingerColor;
    /// <summary>
    /// Starts as invalid, so OnColorFingerFinish does nothing until a press or a release has set a
    /// real state.
    /// </summary>
    FingerColorState m_FingerColorState = FingerColorState.invalid;

    enum CarriagePosition {
        left,
        centr,
        right,
    }

    CarriagePosition m_AnimState = CarriagePosition.centr;
    CarriagePosition m_State {
        get {
            return m_AnimState;
        }
        // Acts only when the value changes. The side carriage sprite is shared by both sides: left
        // mirrors it with a negative x scale and right forces x positive, and both reset the z
        // scale to 1.
        set {
            if (m_AnimState != value) {
                m_AnimState = value;
                switch(m_AnimState) {
                    case CarriagePosition.centr: 
                        TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, true);
                        TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, false);
                    break;
                    case CarriagePosition.left: 
                        TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, false);
                        TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, true);
                        m_CarriageSide.gameObject.transform.localScale = new Vector3(-Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x), m_CarriageSide.gameObject.transform.localScale.y, 1);
                    break;
                    case CarriagePosition.right: 
                        TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, false);
                        TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, true);
                        float scaleX = Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x);
                        m_CarriageSide.gameObject.transform.localScale = new Vector3(scaleX, m_CarriageSide.gameObject.transform.localScale.y, 1);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Called by name when the finger colour tween ends. It hides the finger only after the release
    /// fade, not after the short fade-in on press.
    /// </summary>
    void OnColorFingerFinish() {
        if (m_FingerColorState == FingerColorState.release) {
            TransformTools.SetActiveRecursively(m_Finger.gameObject, false);
        }
    }

    /// <summary>
    /// Spawns a fire effect under the muzzle point and moves the hit particle under the map so it
    /// no longer follows the gun. Update later destroys it once its timer runs out.
    /// </summary>
    void OnHit(ParticleEmitter pi) {
        Transform t = (Transform)Instantiate(m_FireBuzzer);
        t.parent = m_PointFire;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;

        m_Fire = t.GetComponent<ParticleEmitter>();
        m_Fire.emit = true;

        var tmp = new ParticleTimer();
        tmp.m_pi = pi;
        pi.transform.parent = m_MapHandler.transform;
        m_InfoParticle.Add(tmp);
    }

    void Awake() {
        m_FingerTraject = m_Finger.GetComponentInChildren<UITexture>();
        m_FingerPoint = m_CrossHair.GetComponentInChildren<UITexture>();
        TransformTools.SetActiveRecursively(m_Finger.gameObject, false);
        TransformTools.SetActiveRecursively(m_CrossHair.gameObject, false);

        m_TweenFingerColor = m_FingerTraject.GetComponent<TweenColor>();
        // The tween calls this method by name when it finishes, which is how the finger gets
        // hidden after a release.
        m_TweenFingerColor.callWhenFinished = "OnColorFingerFinish";

        // Deactivates the projectile templates in the scene. ShootBomb only ever fires
        // instantiated copies of them.
        for (int i = 0; i < m_Bomb.Length; ++i) {
            m_Bomb[i].gameObject.SetActiveRecursively(false);
        }
    }

    [SerializeField]
    private DragonMapHandler m_MapHandler;

    [SerializeField]
    private Transform[] m_Bomb;
    [SerializeField]
    private Transform m_detonator_template;

    [SerializeField]
    private float max_force = 41000f;
    [SerializeField]
    private float min_force = 10000f;

    [SerializeField]
    private UISprite m_Cannon;
    [SerializeField]
    private UISprite m_CarriageCentr;
    [SerializeField]
    private UISprite m_CarriageSide;

    [SerializeField]
    private UITexture m_Shell;

    [SerializeField]
    private Transform m_Dummy;
    [SerializeField]
    private Transform m_DummyCentr;

    [SerializeField]
    private float angle = 0f;

    private bool m_Pressed = false;
    private bool m_ActivateGun = false;

    private Vector3 mCentrShell = Vector3.zero;
    private Vector3 mCentrShellCurr = Vector3.zero;

    enum ShotState {
        begin,
        shot,
        end,
    }

    ShotState m_ShotState = ShotState.end;

    void Start() {
        m_SizeCorrection = Screen.height / 480f;
        // The screen position of the shell centre is read once here, and every aim offset in
        // RotateOnMouse is measured from this cached point.
        mCentrShell = Camera.main.WorldToScreenPoint(m_DummyCentr.transform.position);

        TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, true);
        TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, false);

        m_trajectory.transform.position = GetCoordTrajectory();
    }

    bool EnabledTraject = true;

    List<ParticleTimer> m_InfoParticle = new List<ParticleTimer>();

    [SerializeField]
    private TrajectoryHandler m_trajectory;

    float m_Force = 1f;
    float m_SizeCorrection = 1f;
    bool canShoting = true;

    private void Update() {
        // Walks the list backwards so that RemoveAt does not shift entries that have not been
        // checked yet.
        for (int i = m_InfoParticle.Count - 1; i >= 0; i--) {
            m_InfoParticle[i].time -= Time.deltaTime;
            if (m_InfoParticle[i].time < 0) {
                Destroy(m_InfoParticle[i].m_pi.gameObject);
                m_InfoParticle.RemoveAt(i);
            }
        }

        if (m_Pressed && m_ActivateGun) {
            float maxForce = GetMaxForce();
            // With the default fields, the first argument runs from 0 at full force (41000) to
            // -31000 at minimum force (10000), against a range of -31000.
            m_ForceProgress.SetProgress(maxForce - max_force, min_force - max_force);
            RotateOnMouse();
            // The preview is shown only while the character has trajectory charges left and has
            // trajectory use switched on.
            if (World.GetCharacter().mController.CountTrajectory > 0 && World.GetCharacter().mController.UseTrajectory) {
                TransformTools.SetActiveRecursively(m_trajectory.gameObject, true);
                m_trajectory.SetTrajectory(GetCoordTrajectory(), GetVector() * maxForce, m_Dummy);
            }
            else {
                TransformTools.SetActiveRecursively(m_trajectory.gameObject, false);
            }
        }
        else {
            TransformTools.SetActiveRecursively(m_trajectory.gameObject, false);
        }
    }

    public void EnableShot(bool en) {
        UITexture n = m_FingerPoint;
        Color tmp = en ? Color.white : Color.red;
        m_FingerTraject.color = tmp;
        n.color = tmp;
    }

    void RotateOnMouse() {
        // The vertical offset is halved, so vertical drags count less than horizontal ones in both
        // the angle and the force.
        Vector3 vOffset = mCentrShell - Input.mousePosition;
        vOffset.y = vOffset.y * 0.5f;
        float lengthRad = vOffset.magnitude;
        Vector3 vNorm = Vector3.Normalize(vOffset);
        // This dot product is the sine of the angle from straight up. Its sign says which side of
        // the centre the mouse is on, and the value, clamped to 0.48, later picks the carriage
        // sprite.
        float dot = Vector3.Dot(vNorm, Vector3.right);
        float sign = Mathf.Sign(dot);
        if (Mathf.Abs(dot) > 0.48f) {
            dot = 0.48f * sign;
        }
        Vector3 vKoord = new Vector3(0, 1);
        // Example: an offset of (10, 10) is 45° from up, and its dot of 0.707 gives a sign of +1,
        // so the angle is -45. A mouse directly below the centre gives 0. A mouse above the centre
        // gives more than 90°, which is then clamped to ±90.
        angle = -Vector3.Angle(vKoord.normalized, vNorm.normalized) * sign;
        angle = Mathf.Clamp(angle, -90f, 90f);


        // Beyond ±80° the shot is blocked: both finger textures turn red, and the release in
        // OnPress resets the gun instead of firing.
        if (angle < -80f || angle > 80f) {
            canShoting = false;
            EnableShot(false);
            TransformTools.SetActiveRecursively(m_trajectory.gameObject, false);
        }
        else {
            canShoting = true;
			EnableShot(true);
            if (EnabledTraject) {
                TransformTools.SetActiveRecursively(m_trajectory.gameObject, true);
            }
        }

        m_Cannon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        m_trajectory.transform.position = GetCoordTrajectory();

        CarriagePosition tmp = m_State;
        // A dot of ±0.4 is roughly 23.6° from vertical. Wider aims show the side carriage facing
        // that way.
        if (dot > 0 && dot > 0.4f) {
            tmp = CarriagePosition.right;
        }
        else if (dot < 0 && dot < -0.4f) {
            tmp = CarriagePosition.left;
        }
        else {
            tmp = CarriagePosition.centr;
        }

        m_State = tmp;

        // This is the force factor used by GetMaxForce. Example: a centre y of 100 and a mouse y
        // of 50 give an offset of 25, so the factor is 4*25/100 = 1, which means minimum force. A
        // mouse level with the centre gives 0, which means maximum force.
        m_Force = 4f * vOffset.y / mCentrShell.y;
        // The crosshair sits along the aim direction, at a distance that grows with the vertical
        // drag.
        m_CrossHair.localPosition = vNorm * vOffset.y * 4f;

        Vector3 vFinger = UIBaseCamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        vFinger.z = -1f;
        m_Finger.position = vFinger;
    }

    /// <summary>
    /// Arms the gun without the raycast check in OnPress.
    /// </summary>
    void ActivateGun() {
        m_ActivateGun = true;
    }

    void OnPress(bool pressed) {
        if (pressed) {
            Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
            // Any hit on an object named "GunActivate" arms the gun. If the gun was already armed,
            // a press anywhere starts aiming.
            RaycastHit[] hits = Physics.RaycastAll(ray, 1000);
            if (hits != null) {
                for (int i = 0; i < hits.Length; ++i) {
                    if (hits[i].collider != null) {
                        if (hits[i].collider.gameObject.name == "GunActivate") {
                            m_MapHandler.Closetoolip();
                            m_ActivateGun = true;
                            break;
                        }
                    }

                }
            }

            if (m_ActivateGun) {
                m_Pressed = true;
                TransformTools.SetActiveRecursively(m_Finger.gameObject, true);
                TransformTools.SetActiveRecursively(m_CrossHair.gameObject, true);
                TweenColor.Begin(m_FingerTraject.gameObject, 0.1f, Color.white);
                m_FingerColorState = FingerColorState.press;
            }
        }
        else {
            // A release counts only if the press was armed. Both flags are cleared, so the next
            // press needs to arm the gun again.
            if (m_Pressed) {
                m_ActivateGun = false;
                m_Pressed = false;

                mCentrShellCurr = Input.mousePosition;

                TransformTools.SetActiveRecursively(m_CrossHair.gameObject, false);
                // Fires only if the map allows a bomb, the angle stayed within ±80°, and the
                // dragon still has health left. Otherwise the cannon just returns to rest.
                if (m_MapHandler.CanUseBomb() && canShoting && m_MapHandler.m_DragonFly.m_AI.CurrHealth > 0) {
                    ShootBomb(m_MapHandler.m_CurrSelectedBomb);
                }
                else {
                    ResetGun();
                }

                m_ForceProgress.SetProgress(0f, min_force);
                // Fades the finger out over 0.5 s. Because the state is release, the tween's
                // finish callback then hides it.
                TweenColor.Begin(m_FingerTraject.gameObject, 0.5f, new Color(0, 0, 0, 0));
                m_FingerColorState = FingerColorState.release;
            }
        }
    }

    float GetMaxForce() {
        // Mathf.Lerp clamps the factor to 0..1, so the result stays between max_force (at 0) and
        // min_force (at 1).
        return Mathf.Lerp(max_force, min_force, m_Force);
    }

    Vector3 GetCoordTrajectory() {
        // The world position of m_Dummy is both the spawn point and the trajectory origin.
        return m_Dummy.TransformPoint(Vector3.zero);
    }

    void ShootBomb(int id) {
        // Each shot fired with the preview active uses one trajectory charge and adds one to the
        // stats.
        if (World.GetCharacter().mController.CountTrajectory > 0 && World.GetCharacter().mController.UseTrajectory) {
            m_MapHandler.Stats.FlightCorrectionTot++;
            m_MapHandler.m_UseCorrectionTraj = false;
            World.GetCharacter().mController.CountTrajectory = World.GetCharacter().mController.CountTrajectory - 1;
            m_MapHandler.m_UseCorrectionTraj = true;
        }

        Vector3 coordBomb = GetCoordTrajectory();
        Transform trBomb = (Transform)Instantiate(m_Bomb[id], coordBomb, this.transform.localRotation);
        trBomb.parent = this.transform;
        trBomb.localScale = Vector3.one;
        trBomb.position = coordBomb;
        BombHandler B = trBomb.GetComponent<BombHandler>();
        // A template with a BombHandler on its root is one projectile. Otherwise every BombHandler
        // in its children is a piece of a cluster.
        if (B != null) {
            if (id == 0) {
                World.PlayFx("mg_dragon_shot");
            }
            if (id == 1) {
                World.PlayFx("mg_dragon_shot_fire");
            }
            B.m_WeaponInfo = new HitData();
            B.m_WeaponInfo.m_weapon = (ProjectileKind)id;
            B.m_OnDestroy += m_MapHandler.OnBombDestroyed;
            B.Init(m_MapHandler.transform, GetMaxForce() * GetVector());
            m_MapHandler.RegisterBomb(B);
        }
        else {
            World.PlayFx("mg_dragon_shot");
            // All cluster pieces share one group ID and one HitData object.
            int group = DragonMapHandler.GetID();
            BombHandler[] BombCluster = trBomb.GetComponentsInChildren<BombHandler>();
            var tmpInfo = new HitData();
            tmpInfo.m_weapon = (ProjectileKind)id;
            for (int i = 0; i < BombCluster.Length; ++i) {
                BombCluster[i].m_WeaponInfo = tmpInfo;
                BombCluster[i].m_OnDestroy += m_MapHandler.OnBombDestroyed;
                BombCluster[i].groupID = group;
                BombCluster[i].elem = true;
                // Example: a base force of 20000 gives each piece between 20000 and 30000. Its
                // direction is jittered by up to ±0.05 on x and y and normalised again, so the
                // pieces spread.
                float randForce = GetMaxForce() * UnityEngine.Random.Range(1f, 1.5f);
                Vector3 tmpVector = GetVector();
                tmpVector.x += UnityEngine.Random.Range(-0.05f, 0.05f);
                tmpVector.y += UnityEngine.Random.Range(-0.05f, 0.05f);
                BombCluster[i].Init(m_MapHandler.transform, randForce * tmpVector.normalized);
                m_MapHandler.RegisterBomb(BombCluster[i]);
            }
        }
        // The gun is reset after every shot, before the AI is told about it.
        ResetGun();
        m_MapHandler.m_DragonFly.m_AI.RegisterShot();
        // Only bomb types 1 and 2 are counted and taken from the character's stock. Type 0 costs
        // nothing here.
        if (m_MapHandler.m_CurrSelectedBomb == 1) {
            m_MapHandler.Stats.ClickBomb1Tot++;
            m_MapHandler.m_UseCorrectionB1 = false;
            World.GetCharacter().mController.Bomb1 = World.GetCharacter().mController.Bomb1 - 1;
            m_MapHandler.m_UseCorrectionB1 = true;
        }
        if (m_MapHandler.m_CurrSelectedBomb == 2) {
            m_MapHandler.Stats.ClickBomb2Tot++;
            m_MapHandler.m_UseCorrectionB2 = false;
            World.GetCharacter().mController.Bomb2 = World.GetCharacter().mController.Bomb2 - 1;
            m_MapHandler.m_UseCorrectionB2 = true;
        }
    }

    /// <summary>
    /// Points from the finger to the crosshair. The end point takes the dragon's local z, so the
    /// direction has a depth component. If the two points meet, normalized returns a zero vector.
    /// </summary>
    Vector3 GetVector() {
        Vector3 start = m_Finger.localPosition;
        start.z = 0f;
        Vector3 end = m_CrossHair.localPosition;
        end.z = m_MapHandler.m_DragonFly.transform.localPosition.z;
        Vector3 delta = end - start;
        Vector3 result = delta.normalized;
        return result;

    }

    void OnDestroy() {
        Destroy(m_trajectory);
    }

    /// <summary>
    /// Setting the shot state to begin means the next OnShot call starts the recoil.
    /// </summary>
    void ResetGun() {
        m_State = CarriagePosition.centr;
        TweenRotation.Begin(m_Cannon.gameObject, 0.2f, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        m_ShotState = ShotState.begin;
    }

    void OnResetDone() {
        // Shows the centre carriage directly without changing m_AnimState, so the state property
        // and the visible sprite can differ.
        TransformTools.SetActiveRecursively(m_CarriageCentr.gameObject, true);
        TransformTools.SetActiveRecursively(m_CarriageSide.gameObject, false);
    }

    /// <summary>
    /// Repeated calls cycle the cannon through begin, shot and end. Begin tweens it 20 units up,
    /// shot tweens it back to zero, and reaching end calls ResetGun, which sets begin again.
    /// </summary>
    void OnShot() {
        if (m_ShotState == ShotState.begin) {
            m_ShotState = ShotState.shot;
            TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.up * 20f);
        }
        else if (m_ShotState == ShotState.shot) {
            m_ShotState = ShotState.end;
            TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.zero);
        }
        if (m_ShotState == ShotState.end) {
            ResetGun();
        }
    }
}
