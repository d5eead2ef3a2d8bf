/*
 * Dialog for picking one of three cave instances and paying for it in gems. Start fills three cost
 * labels from the shrooms_cave_instances price entry. A button click stores the choice in
 * m_select, disables the buttons and runs the checks. If the checks pass, a blank packet is
 * queued, then a start packet, and on the final reply the shroomsmine screen opens and the dialog
 * destroys itself. While a request is underway, the static isRequesting flag is true; OnDestroy
 * resets it.
 */
using System;
using UnityEngine;

public class CaveDlgHandler : MonoBehaviour
{
    private int m_select;
    [SerializeField]
    private UILabel m_cost1;
    [SerializeField]
    private UILabel m_cost2;
    [SerializeField]
    private UILabel m_cost3;
    [SerializeField]
    private Transform[] m_Buttons;
    internal static bool isRequesting;
    /// <summary>
    /// Reports isRequesting, which is true from the first button click until the dialog is
    /// destroyed.
    /// </summary>
    internal static bool _cave_dlg_opened { get { return isRequesting; } }
    
    public CaveDlgHandler()
    {
        m_select = 1;
    }
    static CaveDlgHandler()
    {
    }
    
    void Start()
    {
        string cost1 = Locale.GetText(930);
        string cost2 = Locale.GetText(931);
        string cost3 = Locale.GetText(932);
        ShroomCaveInstancesPrice rdi = (ShroomCaveInstancesPrice)PriceRegistry.GetPrice(GameConfigKey.shrooms_cave_instances);
        // The text "&m1" (and "&m2", "&m3") is replaced with the first cost value of instance 1, 2
        // or 3. m_Inst is indexed directly by the choice, so it needs entries at indices 1 to 3.
        m_cost1.text = cost1.Replace("&m1", rdi.m_Inst[1].cost_[0].ToString());
        m_cost2.text = cost2.Replace("&m2", rdi.m_Inst[2].cost_[0].ToString());
        m_cost3.text = cost3.Replace("&m3", rdi.m_Inst[3].cost_[0].ToString());
    }
    
    private void DisableBtns()
    {
        foreach (Transform t in m_Buttons)
        {
            // Each button must carry a BoxCollider, or this cast throws.
            BoxCollider bc = (BoxCollider)t.collider;
            bc.isTrigger = true;
        }
    }
    
    private void EnableBtns()
    {
        foreach (Transform t in m_Buttons)
        {
            BoxCollider bc = (BoxCollider)t.collider;
            bc.isTrigger = false;
        }
    }
    
    private void OnClickBtn1(GameObject go)
    {
        m_select = 1;
        DisableBtns();
        OnBandleBase(m_select);
    }
    
    private void OnClickBtn2()
    {
        m_select = 2;
        DisableBtns();
        OnBandleBase(m_select);
    }
    
    private void OnClickBtn3()
    {
        m_select = 3;
        DisableBtns();
        OnBandleBase(m_select);
    }
    
    private void OnDlgBackClick()
    {
        GameObject.Destroy(gameObject);
    }
    
    private void OnBandleBase(int clk)
    {
        isRequesting = true;
        World.RemoveLock("90");
        ShroomCaveInstancesPrice rdi = (ShroomCaveInstancesPrice)PriceRegistry.GetPrice(GameConfigKey.shrooms_cave_instances);
        // For example, with 10 gems and a cost of 15 for instance 2, 15 > 10, so the buttons are
        // enabled again and dialog 97 is shown.
        if (rdi.m_Inst[clk].cost_[0] > World.Instance.Character.GetGemsCount())
        {
            // Each failing path enables the buttons again; the success path does not, because the
            // dialog is destroyed at the end.
            EnableBtns();
            DialogManager.ShowDialogWindowNGUI(97);
        }
        else
        {
            if (World.Instance.Character.GetLife() == 0)
            {
                EnableBtns();
                DialogManager.ShowDialogWindowNGUI(96);
            }
            else
            {
                // A blank packet goes out first. Its reply checks the life again before the start
                // packet is sent.
                Packet packet = new BlankPacket();
                ServerHandler.QueuePacket(packet, new EventHandler(OnMiningStart));
            }
        }
    }
    
    private void OnMiningStart(object sender, EventArgs e)
    {
        // Unity compares a destroyed component equal to null, so a reply that arrives after the
        // dialog is gone is ignored.
        if (this == null) return;
        if (World.Instance.Character.GetLife() == 0)
        {
            EnableBtns();
            DialogManager.ShowDialogWindowNGUI(96);
        }
        else
        {
            // The lock and spinner use the same key string that OnMineTimerUpdateDone removes, so
            // the two strings must stay identical.
            World.AddLock("PacketShroomsMiningStart");
            World.Instance.m_SpinnerHandler.ShowOrHideSpinner("PacketShroomsMiningStart", true);
            // m_select is read here, after the round trip, so it must still hold the choice made
            // at click time.
            ShroomCaveStartPacket packet = new ShroomCaveStartPacket(m_select);
            ServerHandler.QueuePacket(packet, new EventHandler(OnMineTimerUpdateDone));
        }
    }
    
    private void OnMineTimerUpdateDone(object sender, EventArgs e)
    {
        if (this == null) return;
        World.RemoveLock("PacketShroomsMiningStart");
        World.Instance.m_SpinnerHandler.ShowOrHideSpinner("PacketShroomsMiningStart", false);
        World.ShowScreenWithData(EScreenID.shroomsmine, new ScreenSaveData());
        Destroy(gameObject);
    }
    
    private void OnDestroy()
    {
        isRequesting = false;
    }
}
