/*
 * Runs a panel that spends money-two on a karma restore request. Start subscribes to money-two
 * changes and OnDestroy unsubscribes. Start and OnEnable both call Init, which resets the slider,
 * hides m_Root and shows the description label. A click sends the slider step plus one in a
 * RestoreKarmaPacket, disabling the button and locking the spinner until the reply arrives.
 */
using System;
using UnityEngine;

public class KarmRedeemHandler : MonoBehaviour
{
	[SerializeField]
	private Transform m_Root;
	
	[SerializeField]
	private UILabel m_NeRedeemDescription;
	
	[SerializeField]
	private UILabel m_CostDescription;
	
	[SerializeField]
	private UISlider m_Slider;
	
	[SerializeField]
	private UIButtonColored m_Btn;
	private void OnRedeemClick()
	{
		// Step values start at 0 while the request amount starts at 1; a request is only sent when
		// the step is below GetMoneyTwo().
		if (m_Slider.currentStep < World.GetCharacter().GetMoneyTwo()) {
			m_Btn.IsEnable = false;
			World.Instance.m_SpinnerHandler.SetLock("LOCK_WAIT_RESPONSE", true);
			ServerHandler.QueuePacket(new RestoreKarmaPacket(m_Slider.currentStep + 1), new EventHandler(OnRedeemResponse));
		} else {
			ShowNotEnoughDialog();
		}
	}
	
	/// <summary>
	/// Every reply unlocks the button and spinner. A ServerResponse sender stops there. Any other
	/// sender records the analytics event with step plus one and opens dialog 259.
	/// </summary>
	private void OnRedeemResponse(object sender, EventArgs e)
	{
		m_Btn.IsEnable = true;
		World.Instance.m_SpinnerHandler.SetLock("LOCK_WAIT_RESPONSE", false);
		if (sender != null) {
			if (sender is ServerResponse) return;
		}
		GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "OracleRedeemKarma", m_Slider.currentStep + 1);
		DialogManager.ShowDialogWindowNGUI(259);
	}
	
	private void OnDisable()
	{
	}
	
	private void OnEnable()
	{
		Init();
	}
	
	private void Start()
	{
		World.GetCharacter().AddMoneyTwoChanged(new ProgressHandler(OnKarmaProgress));
		Init();
	}
	
	private void ShowNotEnoughDialog()
	{
		WrapWndParams wndParam = new WrapWndParams();
		wndParam.NoticeId = "ib_no_shr";
		wndParam.text = Locale.GetText(1476);
		wndParam.Caption = Locale.GetText(728);
		wndParam.sound = EDialogSound.ui_negative;
		wndParam.WindowId = 10001;
		DialogManager.ShowDialogWindowNGUI(wndParam);
	}
	
	private void OnKarmChanged(int old, int new_val)
	{
		Init();
	}
	
	private void OnDestroy()
	{
		// C# delegate equality compares target and method, so this new instance removes the one
		// added in Start.
		World.GetCharacter().RemoveMoneyTwoChanged(new ProgressHandler(OnKarmaProgress));
	}
	
	private void OnKarmaProgress(int v1, int v2)
	{
		UpdateSlider();
	}
	
	private void Init()
	{
		UpdateSlider();
		bool show = false;
		TransformTools.SetActiveRecursively(m_Root.gameObject, show);
		TransformTools.SetActiveRecursively(m_NeRedeemDescription.gameObject, !show);
	}
	
	private void OnSliderChange(UISlider sender)
	{
		UpdateLabel();
	}
	
	private void UpdateSlider()
	{
		int max_karm_level = 0;
		// The slider is forced to zero steps at step 0, so the button is enabled only while
		// GetMoneyTwo() is above 0.
		m_Slider.NumberOfSteps = max_karm_level;
		m_Slider.currentStep = max_karm_level;
		m_Btn.IsEnable = !(m_Slider.currentStep >= World.GetCharacter().GetMoneyTwo());
		UpdateLabel();
	}
	
	private void UpdateLabel()
	{
		string text = Locale.GetText(2178);
		// Both placeholders get the step plus one, so at step 0 the label shows 1 for each.
		text = text.Replace("&val1", (m_Slider.currentStep + 1).ToString());
		text = text.Replace("&val2", (m_Slider.currentStep + 1).ToString());
		m_CostDescription.force_text = text;
		m_CostDescription.MarkAsChanged();
	}
	
	private void InitKarm()
	{
		Init();
	}
	
	private void Update()
	{
	}
	
}
