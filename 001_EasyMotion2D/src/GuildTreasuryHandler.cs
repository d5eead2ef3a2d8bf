/*
 * Runs the guild treasury screen with two windows: window 0, where gold and shroom sliders choose
 * a contribution, and window 1, a log of contributions for a chosen period. Awake subscribes to
 * the character's currency changes and to guild events, then requests the treasury index;
 * OnDestroy removes the same handlers. Each slider's steps come from initList, which builds
 * rounded amounts up to the current balance and is rebuilt whenever the balance changes. The
 * slider's current step indexes that list both for the label text and for the amount passed to
 * Guild.Contribute.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GuildTreasuryHandler : BaseScreenHandler
{
	private void Awake()
	{
		World.GetCharacter().AddGoldChangeHandler(new ProgressHandler(this.OnGoldChanged));
		World.GetCharacter().AddShroomsChangeHandler(new ProgressHandler(this.OnShroomsChanged));
		this.guild = World.CurrentGuild;
		this.guild.onGuildContribute += new Action<bool>(this.OnContribute);
		this.guild.onTreasuryIndex += new Action<TreasuryIndex>(this.guild_onTreasuryIndex);
		this.guild.onListContribute += new Action<ArrayList>(this.guild_onListContribute);
		this.guild.SetTreasuryContent(this.labelTreasury1);
		this.guild.SetTreasuryContent(this.labelTreasury2);
		this.SetSlidersData();
		this.guild.GetTreasuryIndex();
		// Filling the labels from an empty TreasuryIndex gives them text before
		// guild_onTreasuryIndex delivers real data.
		this.guild_onListContribute(new TreasuryIndex());
	}

	private void OnGoldChanged(int old, int delta)
	{
		this.initListGold();
		this.OnGoldChangeSlider();
	}

	private void OnShroomsChanged(int old, int delta)
	{
		this.initListShrooms();
		this.OnShroomsChangeSlider();
	}

	private void guild_onTreasuryIndex(TreasuryIndex treasuryIndex)
	{
		// Unity's overloaded == makes this true for a destroyed component, so a guild event that
		// arrives after the screen is closed is ignored.
		if (this == null || treasuryIndex == null)
		{
			return;
		}
		this.guild_onListContribute(treasuryIndex);
	}

	/// <summary>
	/// This overload takes a TreasuryIndex and fills the two summary labels. The ArrayList overload
	/// further down is the one subscribed to onListContribute, and it rebuilds the table.
	/// </summary>
	private void guild_onListContribute(TreasuryIndex treasuryIndex)
	{
		this.labelLastContr.text = treasuryIndex.GetLastContent();
		this.labelLastContrMonth.text = treasuryIndex.GetMonthContent();
	}

	private void SetSlidersData()
	{
		this.initListGold();
		this.initListShrooms();
	}

	private void initListGold()
	{
		this.initList(ref this.sliceValGold, World.GetCharacter().GetGold());
		// The slider gets exactly one step per list entry, so every step maps to one amount in
		// sliceValGold.
		this.sliderGold.NumberOfSteps = this.sliceValGold.Count;
		this.sliderGold.SetCurrentStep(Mathf.Clamp(this.currentGold, 0, this.sliderGold.NumberOfSteps));
	}

	private void initListShrooms()
	{
		this.initList(ref this.sliceValShrooms, World.GetCharacter().GetShrooms());
		this.sliderShrooms.NumberOfSteps = this.sliceValShrooms.Count;
		this.sliderShrooms.SetCurrentStep(Mathf.Clamp(this.currentShrooms, 0, this.sliderShrooms.NumberOfSteps));
	}

	protected override void Start()
	{
		base.Start();
		this.SetWindow(this.currentWindow);
		this.InitTabs(this.currentWindow);
		World.SetTransitionVisible(false);
	}

	private void SetWindow(int id)
	{
		this.currentWindow = id;
		// Activates only the window at index id, then loads content for that window: 0 is the
		// contribution view and 1 is the log.
		NGUITools.SetActiveTransform(this.windows, id);
		switch (id)
		{
		case 0:
			this.GetTreasury(false);
			break;
		case 1:
			this.GetTreasury(true);
			break;
		}
	}

	private void InitTabs(int id)
	{
		if (this.tabsButtons != null && this.tabsButtons.Length > 1)
		{
			this.tabsButtons[id].isSelected = true;
		}
	}

	private void GetTreasury(bool isLog)
	{
		if (isLog)
		{
			// The row template is moved under this screen and hidden, so it is used only as the
			// source for cloned log rows.
			this.memberBlank.transform.parent = base.transform;
			TransformTools.SetActiveRecursively(this.memberBlank.gameObject, false);
			this.guild.SetTreasuryContent(this.labelTreasury2);
			this.getListContributorStuff();
		}
		else
		{
			this.guild.SetTreasuryContent(this.labelTreasury1);
			this.OnGoldChangeSlider();
			this.OnShroomsChangeSlider();
		}
	}

	private void OnGoldChangeSlider()
	{
		// The "&value" placeholder is replaced by the amount of the selected step, wrapped in an
		// NGUI colour tag that "[-]" closes.
		this.contrSumGold.text = Locale.GetText(1869).Replace("&value", "[ebb31b]" + this.sliceValGold[this.sliderGold.currentStep].ToString() + "[-]") + " [i:i_gold]";
	}

	private void OnShroomsChangeSlider()
	{
		this.contrSumShrooms.text = Locale.GetText(1869).Replace("&value", "[bb44bb]" + this.sliceValShrooms[this.sliderShrooms.currentStep] + "[-]") + " [i:i_shroo]";
	}

	private void OnSliderGoldChange(UISlider sender)
	{
		this.OnGoldChangeSlider();
	}

	private void OnSliderShroomsChange(UISlider sender)
	{
		this.OnShroomsChangeSlider();
	}

	/// <summary>
	/// Builds 0, then 1 to 5 times growing powers of ten, and replaces the first entry that reaches
	/// or passes moneyCount with moneyCount itself. For 230 the list is
	/// 0,1,2,3,4,5,10,20,30,40,50,100,200,230, since 300 passes 230. A balance of 0 gives [0], 1
	/// gives [0,1], and a negative balance gives [0, balance].
	/// </summary>
	private void initList(ref List<int> lst, int moneyCount)
	{
		// The parameter is passed by ref because a new list replaces the caller's field rather
		// than being cleared.
		lst = new List<int>();
		lst.Add(0);
		if (moneyCount != 0)
		{
			if (moneyCount == 1)
			{
				lst.Add(1);
			}
			else
			{
				int num = 0;
				int num2 = 1;
				bool flag = false;
				while (!flag)
				{
					for (int i = 1; i < 6; i++)
					{
						lst.Add(i * num2);
						if (i * num2 > moneyCount)
						{
							lst[lst.Count - 1] = moneyCount;
							return;
						}
						if (i * num2 == moneyCount)
						{
							lst[lst.Count - 1] = moneyCount;
							return;
						}
						num++;
					}
					num2 *= 10;
				}
			}
		}
	}

	private void OnClickContribute()
	{
		// Both amounts come from the current slider steps, so step 0 contributes 0 of that
		// currency.
		int num = this.sliceValGold[this.sliderGold.currentStep];
		int num2 = this.sliceValShrooms[this.sliderShrooms.currentStep];
		this.guild.Contribute(num, num2);
	}

	private void OnContribute(bool result)
	{
		if (this == null || !result)
		{
			return;
		}
		this.guild.SetTreasuryContent(this.labelTreasury1);
		this.guild.SetTreasuryContent(this.labelTreasury2);
		this.guild.GetTreasuryIndex();
	}

	private void OnPeriodContributeClick(UICheckbox checkBox)
	{
		// Checkbox 0 selects day, 1 week and 2 month. Any other index keeps the previous period
		// but still requests the list again.
		int index = checkBox.Index;
		if (index != 0)
		{
			if (index != 1)
			{
				if (index == 2)
				{
					this.contributionPeriod = "month";
				}
			}
			else
			{
				this.contributionPeriod = "week";
			}
		}
		else
		{
			this.contributionPeriod = "day";
		}
		this.getListContributorStuff();
	}

	private void getListContributorStuff()
	{
		this.guild.GetListContribute(this.contributionPeriod);
	}

	private void guild_onListContribute(ArrayList list)
	{
		// Old rows are destroyed before cloning new ones. A null list only clears the table, and
		// entries without a "guildpaymentlog" key are skipped.
		GuildMemberTabLineHandler[] componentsInChildren = this.membersTable.GetComponentsInChildren<GuildMemberTabLineHandler>();
		for (int i = componentsInChildren.Length - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
		}
		if (list == null)
		{
			return;
		}
		foreach (object obj in list)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)obj;
			if (!dictionary.ContainsKey("guildpaymentlog"))
			{
				continue;
			}
			Dictionary<string, object> _data = (Dictionary<string, object>)dictionary["guildpaymentlog"];
			GameObject gameObject = UnityEngine.Object.Instantiate(this.memberBlank.gameObject) as GameObject;
			gameObject.transform.parent = this.membersTable.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			GuildMemberTabLineHandler component = gameObject.GetComponent<GuildMemberTabLineHandler>();
			component.LoadContribution(_data);
		}
	}

	private void OnDestroy()
	{
		// A new delegate for the same method and instance compares equal to the one subscribed in
		// Awake, so -= removes it.
		this.guild.onListContribute -= new Action<ArrayList>(this.guild_onListContribute);
		this.guild.onTreasuryIndex -= new Action<TreasuryIndex>(this.guild_onTreasuryIndex);
		this.guild.onGuildContribute -= new Action<bool>(this.OnContribute);
		// The character can already be gone at teardown, so its handlers are removed only if it
		// still exists.
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().RemoveGoldChangeHandler(new ProgressHandler(this.OnGoldChanged));
			World.GetCharacter().RemoveShroomsChangeHandler(new ProgressHandler(this.OnShroomsChanged));
		}
	}

	public Transform[] windows;

	public UITabButton[] tabsButtons;

	public UITableChat membersTable;

	public GuildMemberTabLineHandler memberBlank;

	public UILabel labelLastContr;

	public UILabel labelLastContrMonth;

	public UILabel contrSumGold;

	public UILabel contrSumShrooms;

	public UILabel labelTreasury1;

	public UILabel labelTreasury2;

	public UISlider sliderGold;

	public UISlider sliderShrooms;

	internal int currentWindow = 0;

	private List<int> sliceValGold = new List<int>();

	private List<int> sliceValShrooms = new List<int>();

	private int currentGold = 0;

	private int currentShrooms = 0;

	private Guild guild;

	private string contributionPeriod = "day";
}
