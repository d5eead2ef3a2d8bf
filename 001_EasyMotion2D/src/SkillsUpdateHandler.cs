/*
 * Runs a skill upgrade screen where each click buys one level locally: money is taken from the
 * character, the skill is raised, and the purchase is counted in pendingUpgrades with its price
 * added to pendingCost. originalSkills holds the values from the last snapshot so that
 * ResetPendingUpgrades can roll skills back. BeginUpgrade opens a confirmation dialog listing each
 * skill's snapshot value, its bag and boost extra, and its pending levels. The dialog's answer
 * either sends one UpdateSkillsPacket or resets. Labels and buttons read the character through
 * World.GetCharacter() on every use, and SkillsChanged is raised after each click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillsUpdateHandler : MonoBehaviour
{
	[SerializeField]
	private UITable m_SkillsTableRoot;

	[SerializeField]
	private UITable[] m_SkillsTable;

	[SerializeField]
	private UILabel[] m_ValuesSkillsLabel;

	[SerializeField]
	private UILabel[] m_ValuesSkillsCostLabel;

	[SerializeField]
	private UIButtonColored[] m_Buttons;

	[SerializeField]
	private Transform[] m_Tooltips;

	[SerializeField]
	private Transform m_TooltipExp;

	[SerializeField]
	private UILabel[] m_TooltipsLabels;

	[SerializeField]
	private UILabel m_TooltipLabelExp;

	/// <summary>
	/// Levels bought per skill since the last send or reset. It is created in Start, so it is null
	/// before Start runs.
	/// </summary>
	private Dictionary<SkillID, int> pendingUpgrades;

	private ButtonResultHandler confirmHandler;

	private EventHandler escapeHandler;

	/// <summary>
	/// Sum of the prices of pending levels, shown in the confirm prompt; it is zeroed on send and
	/// on reset.
	/// </summary>
	private int pendingCost;

	internal static EventHandler SkillsChanged;

	/// <summary>
	/// Skill values for ids 1 to 5, taken in Awake and taken again after an upgrade response that
	/// is not error 10000.
	/// </summary>
	private Dictionary<SkillID, int> originalSkills;

	private void SaveOriginalSkills()
	{
		originalSkills = new Dictionary<SkillID, int>();
		for (int i = 1; i < 6; i++)
		{
			originalSkills.Add((SkillID)i, World.GetCharacter().GetSkill((SkillID)i));
		}
	}

	private void Awake()
	{
		SaveOriginalSkills();
		UIButtonColored[] array = m_Buttons;
		foreach (UIButtonColored uIButtonColored in array)
		{
			uIButtonColored.IsLockDisable = false;
		}
	}

	private void Start()
	{
		pendingUpgrades = new Dictionary<SkillID, int>();
		InitData();
	}

	private void InitData()
	{
		UpdateCostLabels();
		UpdateValueLabels();
		CheckEnableBtns();
		ShowTooltips(show: false);
	}

	private void ShowTooltips(bool show)
	{
		Transform[] tooltips = m_Tooltips;
		foreach (Transform transform in tooltips)
		{
			TransformTools.SetActiveRecursively(transform.gameObject, show);
		}
		TransformTools.SetActiveRecursively(m_TooltipExp.gameObject, show);
	}

	private void OnEnable()
	{
		// OnEnable runs before Start on first activation, so InitData runs twice at that point.
		// InitData does not read pendingUpgrades, which is still null then.
		InitData();
	}

	private void OnShowExpTooltip(int idx)
	{
		// Shows (experience - spent)/(max - spent). With experience 30, max 50 and spent 10 it shows "20/40".
		m_TooltipLabelExp.text = (World.GetCharacter().m_Skils.GetExperience() - World.GetCharacter().prevLevelExperience).ToString() + "/" + (World.GetCharacter().nextLevelExperience - World.GetCharacter().prevLevelExperience);
	}

	private void OnShowToolTip(int index)
	{
		if (index >= 0 && index < m_Tooltips.Length)
		{
			// Tooltip index 0 maps to skill id 1; the label shows the price of that skill's next
			// level.
			int skillID = index + 1;
			m_TooltipsLabels[index].text = World.GetCharacter().GetSkillLevel((SkillID)skillID, World.GetCharacter().GetSkill((SkillID)skillID) + 1).ToString();
		}
	}

	internal bool CheckOnChangedInfo() => HasPendingUpgrades();

	internal bool ShowSaveMessage(ButtonResultHandler ev, EventHandler esc) => BeginUpgrade(ev, esc);

	internal bool HasPendingUpgrades()
	{
		if (pendingUpgrades != null)
		{
			return pendingUpgrades.Count > 0;
		}
		return false;
	}

	internal bool BeginUpgrade(ButtonResultHandler ev, EventHandler esc)
	{
		// The handlers are stored even when false is returned, so they replace any earlier pair.
		confirmHandler = ev;
		escapeHandler = esc;
		if (pendingUpgrades == null || pendingUpgrades.Count == 0)
		{
			return false;
		}
		ShowConfirmDialog(Locale.GetText(610) + "  [dea613]" + pendingCost + " [i:i_gold]");
		return true;
	}

	private void OnBtnSkillClick(int skill_id)
	{
		SkillID id = (SkillID)skill_id;
		UpgradeSkill(id);
		// Raised after every click, even when UpgradeSkill refused the purchase.
		if (SkillsChanged != null)
		{
			SkillsChanged(null, null);
		}
	}

	private void ShowConfirmDialog(string cost)
	{
		Dictionary<SkillID, int> m_bonus = new Dictionary<SkillID, int>();
		Dictionary<SkillID, List<string>> dictionary = new Dictionary<SkillID, List<string>>();
		World.GetCharacter().CollectBoostSkills(ShopFilter.all, ref m_bonus);
		for (int i = 1; i < 6; i++)
		{
			List<string> list = new List<string>();
			int num = 0;
			if (originalSkills.ContainsKey((SkillID)i))
			{
				num = originalSkills[(SkillID)i];
			}
			bool flag = false;
			int num2 = 0;
			if (m_bonus.ContainsKey((SkillID)i))
			{
				num2 = m_bonus[(SkillID)i];
			}
			if (num2 != 0)
			{
				flag = true;
			}
			int num3 = World.GetCharacter().GetSkillFromBag((SkillID)i) + num2;
			string text = num3.ToString();
			string item = num.ToString();
			// For each skill the list holds the snapshot value. Next come "+" and the bag plus
			// boost extra when that extra is not 0, boost coloured when a boost exists. Then come
			// a red "+" and the pending count, and the list is padded with " " to five entries.
			// For example, snapshot 4 with extra 0 and two pending gives "4", red "+", "2", " ", "
			// ".
			list.Add(item);
			if (text != "0")
			{
				if (!flag)
				{
					list.Add("[FEA388]+[-]");
					list.Add("[FEA388]" + text + "[-]");
					text = " [FEA388]+" + text + "[-]";
				}
				else
				{
					list.Add("[FEA388]+[-]");
					list.Add(ColorManager.GetBoostColorBySkillHtml((SkillID)i) + text + "[-]");
					text = " [FEA388]+" + text + "[-]";
				}
			}
			else
			{
				text = string.Empty;
			}
			if (pendingUpgrades.ContainsKey((SkillID)i))
			{
				string text2 = pendingUpgrades[(SkillID)i].ToString();
				item += text + " [FF1100]+ [FF1100]" + text2;
				list.Add("[FF1100]+");
				list.Add("[FF1100]" + text2 + "[-]");
			}
			for (int j = list.Count; j < 5; j++)
			{
				list.Add(" ");
			}
			dictionary.Add((SkillID)i, list);
		}
		// IsActive() flips the third load flag. When it is true the dialog is also moved 10 units
		// toward negative z.
		GameObject gameObject = World.LoadGuiObjectWithSnap("GUIWndConfirmSkills", PanelNames.bkw(), !World.GetCharacter().IsActive(), true);
		gameObject.GetComponent<ConfirmUpSkillsDlg>().Init(dictionary, OnConfirmResult, cost);
		if (World.GetCharacter().IsActive())
		{
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.z -= 10f;
			gameObject.transform.localPosition = localPosition;
		}
	}

	private void CheckEnableBtns()
	{
		for (int i = 1; i < 6; i++)
		{
			m_Buttons[i - 1].IsEnable = CanAffordSkill((SkillID)i);
		}
	}

	private void UpgradeSkill(SkillID id)
	{
		// No purchases while HasActiveTimer() is true.
		if (World.GetCharacter().HasActiveTimer())
		{
			return;
		}
		if (!CanAffordSkill(id))
		{
			SetButtonDisabled(id, bDisable: true);
			CheckEnableBtns();
			if (!World.GetCharacter().IsActive())
			{
				// Dialog 17 shows the skill icon. It is skipped while IsActive() is true.
				WrapWndParams wndParams = DialogManager.GetWndParams(17, null);
				wndParams.Extras = new Dictionary<string, object>();
				wndParams.Extras.Add("skillname", "  [i:" + TextureManager.GetTexture(id, ESkillsGroupIconSize.middle) + "]");
				DialogManager.ShowDialogWindowNGUI(wndParams);
			}
			return;
		}
		// For example, with skill 4, a next-level price of 30 and 100 money, money becomes 70,
		// pendingCost grows by 30, the pending count for the id rises by 1 and the skill becomes
		// 5.
		int num = World.GetCharacter().GetSkill(id) + 1;
		int num2 = World.GetCharacter().GetSkillLevel(id, num);
		CharacterInfo characterInfo = World.GetCharacter();
		characterInfo.SetMoneyOne(characterInfo.GetMoneyOne() - num2);
		pendingCost += num2;
		if (!pendingUpgrades.ContainsKey(id))
		{
			pendingUpgrades.Add(id, 1);
		}
		else
		{
			pendingUpgrades[id]++;
		}
		World.GetCharacter().SetSkill(id, num);
		UpdateSkillValueLabel(id, num);
		// The cost label then shows the price of the level after the one just bought.
		UpdateSkillCostLabel(id, World.GetCharacter().GetSkillLevel(id, World.GetCharacter().GetSkill(id) + 1));
		CheckEnableBtns();
	}

	private void UpdateSkillValueLabel(SkillID id, int val)
	{
		Dictionary<SkillID, int> m_bonus = new Dictionary<SkillID, int>();
		World.GetCharacter().CollectBoostSkills(ShopFilter.all, ref m_bonus);
		int num = World.GetCharacter().GetSkillFromBag(id);
		int num2 = 0;
		if (m_bonus.ContainsKey(id))
		{
			num2 = m_bonus[id];
		}
		string color = string.Empty;
		if (num2 > 0)
		{
			color = ColorManager.GetBoostColorBySkillHtml(id);
		}
		string text = FormatSkillValue(val, num, num2, color);
		m_ValuesSkillsLabel[(int)id - 1].text = text;
	}

	/// <summary>
	/// Returns the value in level colour and, when an extra applies, the extra in parentheses. Base
	/// 10 with bag 2 and no boost gives "10(+2)", bag -1 gives "10(-1)", and bag 0 gives "10". With
	/// boost 3 and bag 2, the sum "+5" is drawn in the given colour. A boost of exactly 0 takes the
	/// first branch even when color is set.
	/// </summary>
	internal static string FormatSkillValue(int base_value, int bonus_value, int boost_bonus_value, string color)
	{
		string text = bonus_value.ToString();
		string text2 = base_value.ToString();
		string text3 = string.Empty;
		if (boost_bonus_value == 0)
		{
			string text4 = "+";
			if (bonus_value < 0)
			{
				text4 = string.Empty;
			}
			text3 = text3 + ColorManager.GetColorHTML(EColor.level) + text2 + ((bonus_value == 0) ? string.Empty : (ColorManager.GetColorHTML(EColor.level) + "(" + text4 + text + ")"));
		}
		else
		{
			int num = boost_bonus_value + bonus_value;
			string text5 = num.ToString();
			string text6 = "+";
			if (num < 0)
			{
				text6 = string.Empty;
			}
			string text7 = text3;
			text3 = text7 + ColorManager.GetColorHTML(EColor.level) + text2 + ColorManager.GetColorHTML(EColor.level) + "(" + color + text6 + text5 + ColorManager.GetColorHTML(EColor.level) + ")";
		}
		return text3;
	}

	private void UpdateSkillCostLabel(SkillID id, int val)
	{
		m_ValuesSkillsCostLabel[(int)id - 1].text = Locale.GetText(610) + " [dea613]" + World.GetText(val) + "[-] [i:i_gold]";
	}

	private void UpdateCostLabels()
	{
		for (int i = 1; i < 6; i++)
		{
			UpdateSkillCostLabel((SkillID)i, World.GetCharacter().GetSkillLevel((SkillID)i, World.GetCharacter().GetSkill((SkillID)i) + 1));
		}
	}

	private void UpdateValueLabels()
	{
		for (int i = 1; i < 6; i++)
		{
			UpdateSkillValueLabel((SkillID)i, World.GetCharacter().GetSkill((SkillID)i));
		}
	}

	/// <summary>
	/// Does nothing while IsActive() is true. Skills are restored from the snapshot, and buttons are
	/// re-checked only after the queued blank packet completes.
	/// </summary>
	internal void ResetPendingUpgrades()
	{
		if (World.GetCharacter().IsActive())
		{
			return;
		}
		foreach (KeyValuePair<SkillID, int> item in originalSkills)
		{
			// Skill values are written back from the snapshot before the labels are rebuilt from
			// them.
			World.GetCharacter().SetSkill(item.Key, item.Value);
		}
		pendingUpgrades.Clear();
		UpdateValueLabels();
		UpdateCostLabels();
		pendingCost = 0;
		ServerHandler.QueuePacket(new BlankPacket(), OnResetCompleted);
	}

	private void OnResetCompleted(object sender, EventArgs e)
	{
		CheckEnableBtns();
	}

	private bool OnConfirmResult(object sender, EButton bt)
	{
		// Yes and Ok send, while No and Back reset and call escapeHandler. Back returns before
		// confirmHandler is called; the other three, and any other button, pass on to
		// confirmHandler.
		switch (bt)
		{
		case EButton.Yes:
			SendPendingUpgrades();
			break;
		case EButton.No:
			ResetPendingUpgrades();
			if (escapeHandler != null)
			{
				escapeHandler(null, null);
			}
			break;
		case EButton.Ok:
			SendPendingUpgrades();
			break;
		case EButton.Back:
			ResetPendingUpgrades();
			if (escapeHandler != null)
			{
				escapeHandler(null, null);
			}
			return true;
		}
		if (confirmHandler != null)
		{
			confirmHandler(null, bt);
		}
		return true;
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Pausing the app drops pending levels as if the dialog were declined, but
			// escapeHandler is not called.
			ResetPendingUpgrades();
			if (m_SkillsTableRoot != null)
			{
				m_SkillsTableRoot.Reposition(true);
			}
		}
	}

	private void SendPendingUpgrades()
	{
		if (pendingUpgrades.Count != 0)
		{
			Packet packet = new UpdateSkillsPacket(pendingUpgrades);
			ServerHandler.QueuePacket(packet, OnUpgradeResponse);
			// pendingUpgrades is cleared straight after queuing, so a second send before the reply
			// queues nothing.
			pendingUpgrades.Clear();
			pendingCost = 0;
		}
	}

	private void OnUpgradeResponse(object sender, EventArgs e)
	{
		// Unity's overloaded == makes this true once the component is destroyed, so a late reply
		// does nothing.
		if (this == null)
		{
			return;
		}
		if (sender != null && sender is ServerResponse)
		{
			// On error 10000 the pending levels are dropped and player info is requested again,
			// with no new snapshot. Any other reply, or a sender that is not a ServerResponse,
			// takes a new snapshot of skills as the baseline.
			if (((ServerResponse)sender).error == 10000)
			{
				pendingUpgrades.Clear();
				Packet packet = new PlayerInfoPacket();
				ServerHandler.QueuePacket(packet, CharacterInfo.OnPlayer);
				return;
			}
		}
		SaveOriginalSkills();
	}

	private void SetButtonDisabled(SkillID id, bool bDisable)
	{
		int num = (int)id - 1;
		// The button index is skill id minus one, as with every per-skill array here.
		m_Buttons[num].IsEnable = !bDisable;
	}

	private bool CanAffordSkill(SkillID id)
	{
		// Affordable when the next level's cost is at most GetMoneyOne(). A cost of 100 with 100 passes.
		int num = World.GetCharacter().GetSkillLevel(id, World.GetCharacter().GetSkill(id) + 1);
		return num <= World.GetCharacter().GetMoneyOne();
	}

	private void RefreshButtons()
	{
		for (int i = 1; i < 6; i++)
		{
			// Unlike CheckEnableBtns, this also disables every button while HasActiveTimer() is
			// true; the | operator evaluates both sides.
			SetButtonDisabled((SkillID)i, !CanAffordSkill((SkillID)i) | World.GetCharacter().HasActiveTimer());
		}
	}
}
