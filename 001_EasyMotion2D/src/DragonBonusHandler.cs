/*
 * Animates a collected bonus icon. Init must store the position, bonus and target before Start
 * reads them. Start plays a sound and drops the icon 50 units over 0.5 s; the tween callback then
 * flies it to the target over 1 s, and the next callback destroys it. OnDestroy sends DoScale to
 * the slot and hands the bonus to onDone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class DragonBonusHandler : MonoBehaviour 
{
    
    [SerializeField]
    private UITexture m_BonusTxt;
    [SerializeField]
    private UILabel m_BonusText;
    EventHandler m_OnDone;
    KeyValuePair<BuyPacketData.BuyType, int> m_Bonus;
	private TweenPosition m_TweenPosition;
    private Vector3 m_Position = Vector3.zero;
    private Vector3 m_Target = Vector3.zero;
    Transform m_Slot;
    BuyRequest m_Action;
    [SerializeField]
    public bool IsTemplate;
    /// <summary>
    /// Unlisted buy types get an empty texture name.
    /// </summary>
    string GetIcon(BuyPacketData.BuyType tp)
    {
		switch (tp)
		{
			case BuyPacketData.BuyType.trajectory:
				return "dragon_slot_line";
			case BuyPacketData.BuyType.shot:
				return "dragon_slot_bombing";
			case BuyPacketData.BuyType.shield:
				return "dragon_slot_shell";
			case BuyPacketData.BuyType.fire:
				return "dragon_slot_fireball";
		}
		return string.Empty;
    }
    internal void Init(Vector3 pos, KeyValuePair<BuyPacketData.BuyType, int> bonus, EventHandler onDone, Vector3 target, BuyRequest action, Transform _m_Slot)
    {
        m_Position = pos;
        m_OnDone = onDone;
        m_Bonus = bonus;
        m_Target = target;
        m_BonusText.text = m_Bonus.Value.ToString();
        m_BonusTxt.TextureName = GetIcon(m_Bonus.Key);

        m_Slot = _m_Slot;
        m_Action = action;
    }
	void Start () 
	{
        World.PlayFx("mg_hog_found");

        this.transform.localPosition = m_Position;
		m_TweenPosition = this.GetComponent<TweenPosition>();
		m_TweenPosition.from = m_Position;
        m_TweenPosition.to = this.transform.localPosition + Vector3.down * 50f;
		m_TweenPosition.eventReceiver = this.gameObject;
		m_TweenPosition.callWhenFinished = "OnDropDone";
		TweenPosition.Begin(this.gameObject, 0.5f, m_TweenPosition.to);
		m_TweenPosition.enabled = true;
	}

	void OnDropDone()
	{
		m_TweenPosition.to = m_Target;
		m_TweenPosition.eventReceiver = this.gameObject;
		m_TweenPosition.callWhenFinished = "OnMoveToUserDone";
		TweenPosition.Begin(this.gameObject, 1, m_TweenPosition.to);
		m_TweenPosition.enabled = true;
	}

	void OnMoveToUserDone()
    {
		Destroy(this.gameObject);
	}

    /// <summary>
    /// Runs on any destruction, including scene unload, not only after the flight finishes, so
    /// onDone can still fire without the animation completing.
    /// </summary>
    void OnDestroy()
    {
		if (m_Slot != null && m_Action != null)
		{
			m_Slot.SendMessage("DoScale", m_Action);
		}

        if (m_OnDone != null)
        {
            m_OnDone(m_Bonus, null);
        }
    }

}
