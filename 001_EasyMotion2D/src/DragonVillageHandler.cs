/*
 * Drives a dragon object in the village view. On start it switches the flame emitter off and loops
 * the configured animation. OnFlame passes an emitter on/off string to the flame object.
 * OnDragonClick runs the launch checks and then either shows a warning dialog or opens the dragon
 * screen.
 */
using UnityEngine;

public class DragonVillageHandler : MonoBehaviour
{
    
    /// <summary>
    /// Animation looped from Start; its enum name is passed as the clip name.
    /// </summary>
    [SerializeField] EDragonAnim m_CurrAnim = EDragonAnim.idle_napalm;
    [SerializeField] AnimationHandler m_AnimHandler;
    
    [SerializeField] Transform m_FlameRoot;
    [SerializeField] Transform m_FireBall;
    Transform m_TargetRoot;

    void OnFlame(string on)
    {
        if (m_FlameRoot != null) m_FlameRoot.gameObject.SendMessage("OnEmmit", on);
    }

    private void Awake() { }
    
    private void Start()
    {
        if (m_FlameRoot != null) m_FlameRoot.gameObject.SendMessage("OnEmmit", "0");

        if (m_AnimHandler != null)
        m_AnimHandler.Play(m_CurrAnim.ToString(), WrapMode.Loop);
    }

    
    /// <summary>
    /// When the launch checks fail, low_life and low_level each show their own dialog before
    /// returning, and any other warning kind returns with no dialog. The dragon screen opens only
    /// when IsDragonTimerBelowLimit returns false.
    /// </summary>
    void OnDragonClick(int prm)
    {
        WarningKind tVO = WarningKind.invalid;
        if (! DragonMapHandler.CheckLaunchAllowed(out tVO))
        {
            if (tVO == WarningKind.low_life)
            {
                DialogManager.ShowDialogWindowNGUI(250);   
            }
            else if (tVO == WarningKind.low_level)
            {
                DialogManager.ShowDialogWindowNGUI(261);   
            }
            return;
        }
        
        if (!World.IsDragonTimerBelowLimit())
        {
            World.ShowScreenWithData(EScreenID.game_dragon, new ScreenSaveData());
        }
    }
}
