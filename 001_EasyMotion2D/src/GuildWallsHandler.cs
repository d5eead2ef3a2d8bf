/*
 * Shows the guild wall upgrade screen. Start subscribes to building upgrades, hides the row
 * template and calls UpdateInfo. UpdateInfo shows the treasury, writes an info line from the cost
 * row at the player's current wall level, and rebuilds the upgrade table with one row per
 * cost-table entry. The row whose index equals the current level gets "c_gre" and the others get
 * "c_whi". An upgrade click asks the guild to upgrade, and a successful result runs UpdateInfo
 * again.
 */
using System;
using UnityEngine;

public class GuildWallsHandler : BaseScreenHandler
{
	protected override void Start()
	{
		base.Start();
		this.guild = World.CurrentGuild;
		this.guild.onGuildBuildingUpgraded += new Action<bool>(this.OnUpgraded);
		World.SetTransitionVisible(false);
		this.guild.SetTreasuryContent(this.labelTreasury);
		TransformTools.SetActiveRecursively(this.updateLineBlank.gameObject, false);
		this.UpdateInfo();
	}

	private void UpdateInfo()
	{
		this.guild.SetTreasuryContent(this.labelTreasury);
		int num = World.Instance.Character.GetBuildingIndex(EBuildings.guild_wall);
		TableManager.TableData costData = TableManager.GetCostData(EBuildings.guild_wall);
		// The current level is used directly as a row index into HTMLTable, and column 1 of that
		// row fills &count.
		string[] array = costData.HTMLTable[num].ToArray();
		this.labelInfo.text = Locale.GetText(1743).Replace("&level", num.ToString()).Replace("&count", array[1]);
		UpTableItemHandler[] componentsInChildren = this.upgradeTable.GetComponentsInChildren<UpTableItemHandler>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].transform != this.updateLineBlank)
			{
				// DestroyImmediate removes the old rows before new ones are added and
				// repositioned; the template is skipped by comparing transforms.
				UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
			}
		}
		if (costData != null && costData.HTMLTable != null && costData.HTMLTable.Count > 0 && costData.HTMLTable.Count > 0)
		{
			int count = costData.HTMLTable.Count;
			for (int j = 0; j < count; j++)
			{
				Transform transform = UnityEngine.Object.Instantiate(this.updateLineBlank) as Transform;
				if (transform != null)
				{
					// Names use two digits, so row 3 becomes "Item_03".
					transform.name = "Item_" + j.ToString().PadLeft(2, '0');
					transform.parent = this.upgradeTable.transform;
					transform.localScale = this.updateLineBlank.localScale;
					transform.localPosition = Vector3.zero;
					// UIDragPanelContents and a non-trigger collider let each cloned row take
					// drags that scroll the panel.
					transform.gameObject.AddComponent<UIDragPanelContents>();
					BoxCollider boxCollider = NGUITools.AddWidgetCollider(transform.gameObject);
					boxCollider.isTrigger = false;
					UpTableItemHandler component = transform.GetComponent<UpTableItemHandler>();
					string[] data = costData.HTMLTable[j].ToArray();
					string color = "c_whi";
					if (num == j)
					{
						color = "c_gre";
					}
					component.Init(data, color);
				}
			}
		}
		this.upgradeTable.Reposition(true);
	}

	private void OnUpgradeClick()
	{
		this.guild.UpgradeBuilding(EBuildings.guild_wall);
	}

	private void OnUpgraded(bool result)
	{
		// Ignores failed upgrades and events that reach a destroyed screen, where Unity's ==
		// reports null.
		if (this == null || !result)
		{
			return;
		}
		this.UpdateInfo();
	}

	private void OnDestroy()
	{
		this.guild.onGuildBuildingUpgraded -= new Action<bool>(this.OnUpgraded);
	}

	public Transform updateLineBlank;

	public UITableChat upgradeTable;

	public UILabel labelInfo;

	public UILabel labelTreasury;

	private Guild guild;
}
