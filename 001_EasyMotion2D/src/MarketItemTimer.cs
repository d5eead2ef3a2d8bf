/*
 * Counts down a listed market item's lock and shows the time left on a label or a colored progress
 * bar on the same object. Init reads the item's times and picks the phase: unlock while
 * unblockTime is nonzero, then sale until blockEndTime. Update refreshes once a minute. When a
 * target passes, UpdateTime either moves from unlock to sale and sends OnEndUnlockTime to the
 * seller, or ends the sale through ResetTimer. Init may run before or after Start, and isStarted
 * decides which of them sets up the components.
 */
using UnityEngine;
using System;

public class MarketItemTimer : MonoBehaviour
{
	public enum EMarketItemTimerType
	{
		label = 0,
		progress = 1,
	}
	public enum ECurrLockState
	{
		unlock = 0,
		sale = 1,
		invalid = 2,
	}
	
	const float UPDATE_TIME = 1f/*Second in real time machine state uptade time*/;
	const float UPDATE_TIME_M = 60f;
	
	private int _startTime = 0;
	
	private int _endLockTime = 0; // this time when listed item expired
	/// <summary>
	/// Unblock time of the item. Nonzero puts the timer in the unlock phase, and it is zeroed when
	/// that phase ends.
	/// </summary>
	private int _endTime = 0;
	
	private ECurrLockState _CurrState = ECurrLockState.invalid;
	
	/// <summary>
	/// Target moment of the current phase, compared with server time on each refresh.
	/// </summary>
	private DateTime _endLockDateTime = DateTime.Now;
	
	/// <summary>
	/// Seconds of frame time gathered since the last refresh.
	/// </summary>
	private float _machineState;
	private bool _IsMinute = false;
	public UILabel label; // Отображение таймера
	
	private UIProgressBarColored _UIProgress;
	
	private EMarketItemTimerType _type;
	
	public SlotHandler m_Slot;
	
	private MarketSellHandler _marketsell;
	
	/// <summary>
	/// Set by Start, so an Init that arrives later sets up the components itself.
	/// </summary>
	private bool isStarted= false;
	
	private Item _item;
	
	public UITexture m_LabelBG;
		
	private int _endLockTimeStamp
	{
		get{return _endLockTime;}
		set{_endLockTime=value;}
	}
	
	void CalculateEndLockTM()
	{
		_endLockDateTime=Utility.GetDateTimeFromUnixTime((uint)_endLockTimeStamp);
	}
	
	internal void Init(Item it, EMarketItemTimerType tp, MarketSellHandler _marketsell, SlotHandler slot)
	{
		_item = it;
		_endTime = it.unblockTime;
		if(_endTime!=0) _CurrState = ECurrLockState.unlock;
		else
		{
			_CurrState = ECurrLockState.sale;
		}
		m_Slot = slot;
		this._marketsell = _marketsell;
		_type = tp;
		_startTime = it.startBlockTime;
		_endLockTimeStamp = it.blockEndTime;
		// Uses the unlock end when there is one, otherwise the block end.
		_endLockDateTime=Utility.GetDateTimeFromUnixTime((uint)(_endTime==0?_endLockTimeStamp:_endTime));
		_IsMinute = false;
		
		if(slot!=null&&slot.GetItem()!=null)
			m_LabelBG = slot.GetItem().TimerBackground;
		if(isStarted)InitComponents();
	}
	void Start()
	{
		InitComponents();
		isStarted=true;
	}

	private void InitComponents()
	{
		label = GetComponent<UILabel>();
		_UIProgress = GetComponent<UIProgressBarColored>();		
		
		if( _UIProgress != null ) {
			_UIProgress._labelStyle = UIProgressBarColored.ELabelStyle.CustomText;
		}
		
		CalculateProgressMaxValue();
		UpdateTime (this, null);
	}

	private void CalculateProgressMaxValue()
	{
		// Example, times in seconds: start 1000, end 4600 and server time 2800 give time 1800 and
		// all_time 3600. Divided by 60, this sets MaxValue 60 and Value 30, in minutes.
		int time = (_endTime == 0 ? _endLockTimeStamp : _endTime) - (int)World.GetServerTimeUnix();
		int all_time = (_endTime == 0 ? _endLockTimeStamp - _startTime : _endTime - _startTime);
		_IsMinute = false;

		int x = _IsMinute ? (int)UPDATE_TIME : (int)UPDATE_TIME_M;
		if (_UIProgress!=null && _type == EMarketItemTimerType.progress && m_Slot.IsSelected())
		{
			_UIProgress.MaxValue = (all_time) / x;
			_UIProgress.Value = (time) / x;
		}
	}
	
	void Update()
	{
		_machineState += Time.deltaTime;
		// With _IsMinute false the interval is UPDATE_TIME_M, so the display changes once a
		// minute.
		if (_machineState > (_IsMinute ? UPDATE_TIME : UPDATE_TIME_M))
		{
			_machineState = 0;
			UpdateTime(this, null);
		}
	}
	
	private void UpdateTime(object sender, EventArgs e)
	{
		
		// Unity's overloaded comparison makes a destroyed component equal null, so a destroyed
		// timer does nothing here.
		if(this==null) return;
		DateTime now = Utility.GetDateTimeFromUnixTime((uint)(World.GetServerTimeUnix()));
		TimeSpan d = _endLockDateTime - now;
		if (_endLockDateTime <= now)
		{
			if(_CurrState==ECurrLockState.unlock)//unlock
			{
				_endTime = 0;
				if(_item!=null) _item.unblockTime = 0;
				_CurrState = ECurrLockState.sale;
				
				// Update time stamp
				CalculateEndLockTM();
				
				CalculateProgressMaxValue();
				// Runs once more in the sale state. That call either shows the sale time left or,
				// if the sale has also passed, ends it. The state change stops further recursion.
				UpdateTime(sender, e);
				
				if(_marketsell!=null)
				_marketsell.SendMessage("OnEndUnlockTime");
			}
			else //sale
			{
				// The sale has expired: this frees the slot, and ResetTimer clears the item's
				// block and removes the background.
				if(m_Slot != null)
				{
					m_Slot.isBlocked = false;
				}
				
				if(_item!=	null)
				ResetTimer ();
			}
			return;
		}

		if (_type == EMarketItemTimerType.label && label != null)
		{
			label.text = GetText(d);
		}
		if (_type == EMarketItemTimerType.progress)
		{
			_UIProgress.SetCustomText(GetText(d));
		}
		CalculateProgressMaxValue();
	}

	void OnApplicationPause (bool pause)
	{
		// Frame time does not build up while the app is paused, so the timer redraws as soon as it
		// resumes.
		if (!pause)
		{
			UpdateTime(null, null);
		}
	}
	
	internal void ResetTimer()
	{
		if(this==null) return;

		_item.isBlocked =false;
		_item.blockEndTime =0;

		if (m_LabelBG != null)
		{
			DestroyImmediate(m_LabelBG.gameObject);
		}
		// Sends the currently selected slot's item back to the seller's SelectItem, so its panel
		// is rebuilt after the block is cleared.
		if (_marketsell!=null && SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null)
		{
			_marketsell.SendMessage("SelectItem", SlotHandler.selectedSlot.GetItem());
		}
		if (label!=null)
		{
			label.text = " ";
		}
		// Destroy timer if need
		if (_type != EMarketItemTimerType.progress)
		{
			DestroyImmediate (this); // Убиваем скрипт таймера
		}
	}


	/// <summary>
	/// Example: 26 h 5 min left gives TotalHours 26 and prints 26:05. Hours are truncated and may
	/// run past two digits.
	/// </summary>
	private string GetText(TimeSpan d)
	{
		if (_IsMinute) {
			return d.Minutes.ToString().PadLeft(2,'0') + ":" + d.Seconds.ToString().PadLeft(2,'0');
		} else {
			return ((int)d.TotalHours).ToString().PadLeft(2,'0') + ":" + d.Minutes.ToString().PadLeft(2,'0');
		}
	}

	void OnDestroy (){
		isStarted=false;
	}

}
