/*
 * Shows a battle's result: the rare item, icons for the items won, the rewards earned and, when
 * some items were not won, a line listing them. Init must run before Start: it stores the battle
 * log, close callback and texts, and immediately clones icons for the unwon items into
 * RewardGroup. Start then writes the labels, adds won-item icons and reward icon/label pairs, and
 * repositions the group. The spriteCounter field, shared by every builder, prefixes each clone's
 * name with a fresh number. A click destroys the dialog and reports Ok to the callback.
 */
using System;
using UnityEngine;
using GUIJalrizo;

/// <summary>
/// Dialog zombi handler.
/// </summary>
public class DialogZombiHandler : MonoBehaviour
{
	[SerializeField] private UILabel m_ItemDesc;
	[SerializeField] private UILabel m_WinName;
	[SerializeField] public UIButtonsGroup RewardGroup;
	[SerializeField] private UITexture m_ItemImg;
	[SerializeField] private UITexture m_ItemImgBG;

	[SerializeField] private UISprite rewardSprite;
	[SerializeField] private UILabel rewardText;

	[SerializeField] private UILabel m_WonItemsDesc;
	[SerializeField] public Transform blankItem;

	private string m_ItemDescTxt = string.Empty;
	private string m_WinNameTxt = string.Empty;
	private string m_ItemName = string.Empty;
	private BattleLog m_BattleLog = null;
	/// <summary>
	/// Chooses in Start between showing the winner line and the list of items not won.
	/// </summary>
	private bool m_AllItemsWon = true;
	private ButtonResultHandler m_CloseEv = null;

	/// <summary>
	/// Starts at 2, so the first clone gets prefix 3, or "003" in ShowReward, which pads to three
	/// digits.
	/// </summary>
	private int spriteCounter = 2;

	#region Methods

	/// <summary>
	/// Init result dialog.
	/// </summary>
	/// <param name="log">Battle log.</param>
	/// <param name="_rare">Rare item.</param>
	/// <param name="_closeEv">User function.</param>
	internal void Init(BattleLog log, Item _rare, ButtonResultHandler _closeEv)
	{
		m_CloseEv = _closeEv;
		m_BattleLog = log;
		// _rare must be non-null. Its key names the texture that Start shows.
		m_ItemName = _rare.key;
		m_ItemDescTxt = Locale.GetText(1967).Replace("&item", _rare.BuildTitle());
		m_WinNameTxt = log.Opponent_info.GetLocale();

		m_ItemImg.maxHeight = m_ItemImgBG.transform.localScale.y - 10;
		m_ItemImg.useMaxHeight = true;
		m_ItemImg.m_UseAutoPixelPerfect = true;

		string ingredient = string.Empty;
		foreach (Item item in log.not_won_items)
		{
			GameObject blank = (GameObject)Instantiate(blankItem.gameObject);
			blank.name = (++spriteCounter) + blank.name;

			blank.GetComponent<UITexture>().TextureName = item.key;

			blank.transform.parent = RewardGroup.transform;
			blank.transform.localScale = new Vector3(40, 40, 0);
			blank.transform.localPosition = new Vector3(0, 0, -1);

			// Joins item titles with ", " and no leading separator: titles Herb then Bone give
			// "Herb, Bone".
			ingredient += (ingredient == string.Empty ? string.Empty : ", ") + item.BuildTitle();
		}

		if (log.not_won_items.Count > 0)
		{
			m_AllItemsWon = false;
			// The joined titles are wrapped in a colour tag and substituted for "&ingredient".
			m_WonItemsDesc.text = Locale.GetText(1643).Replace("&ingredient", "[FEA388]" + ingredient + "[-]");
		}
		else
		{
			m_AllItemsWon = true;
		}
	}

	/// <summary>
	/// Init reward.
	/// </summary>
	private void InitReward()
	{
		// Negative amounts are flipped so a loss shows as a positive number.
		FightResult fr = m_BattleLog.fResult;

		// Used only as a flag: it stays empty until the first reward is shown. The first reward
		// fills the template sprite and label, and each later one is cloned.
		string comma = string.Empty;

		if (fr.gold < 0) fr.gold *= -1;
		if (fr.shrooms < 0) fr.shrooms *= -1;
		if (fr.minions < 0) fr.minions *= -1;
		if (fr.money4 < 0) fr.money4 *= -1;

		// Karma is shown whenever it is nonzero, including negative values. The other amounts need
		// to be above zero.
		if (fr.karma != 0)
		{
			ShowReward("i_karma", World.GetText(fr.karma), ColorManager.GetColor(EColor.karma), comma != string.Empty);
			comma += "1";
		}
		if (fr.gold > 0)
		{
			ShowReward("i_gold", World.GetText(fr.gold), ColorManager.GetColor(EColor.gold), comma != string.Empty);
			comma += "1";
		}
		if (fr.shrooms > 0)
		{
			ShowReward("i_shroo", World.GetText(fr.shrooms), ColorManager.GetColor(EColor.shrooms), comma != string.Empty);
			comma += "1";
		}
		if (fr.money4 > 0)
		{
			ShowReward("i_token", World.GetText(fr.money4), ColorManager.GetColor(EColor.gold), comma != string.Empty);
			comma += "1";
		}
		if (fr.minions > 0)
		{
			ShowReward("i_minions", World.GetText(fr.minions), ColorManager.GetColor(EColor.minions), comma != string.Empty);
			comma += "1";
		}
		// Experience is hidden when the opponent won.
		if (fr.exp > 0 && m_BattleLog.winner != EWinner.opponent)
		{
			ShowReward("i_exper", World.GetText(fr.exp), ColorManager.GetColor(EColor.white), comma != string.Empty);
			comma += "1";
		}
	}

	private void ShowReward(string icon, string text, Color color, bool _create)
	{
		// Without _create, the existing template sprite and label are reused rather than copied.
		if (!_create)
		{
			rewardSprite.spriteName = icon;
			rewardText.text = text;
			rewardText.color = color;
			RewardGroup.GetComponent<UIButtonsGroup>().Reposition(true);
			return;
		}

		GameObject blank = (GameObject)Instantiate(rewardSprite.gameObject);
		blank.name = (++spriteCounter).ToString().PadLeft(3, '0') + blank.name;

		blank.GetComponent<UISprite>().spriteName = icon;

		blank.transform.parent = RewardGroup.transform;
		blank.transform.localScale = new Vector3(40, 40, 0);
		blank.transform.localPosition = new Vector3(0, 0, 0);


		GameObject newCoinRewardText = (GameObject)Instantiate(rewardText.gameObject);
		newCoinRewardText.name = (++spriteCounter).ToString().PadLeft(3, '0') + newCoinRewardText.name;

		newCoinRewardText.transform.parent = RewardGroup.transform;
		// Labels are scaled to 18 while icons are scaled to 40.
		newCoinRewardText.transform.localScale = new Vector3(18, 18, 0);
		newCoinRewardText.transform.localPosition = new Vector3(0, 0, -1);
		newCoinRewardText.GetComponent<UILabel>().text = text;
		newCoinRewardText.GetComponent<UILabel>().color = color;

		RewardGroup.GetComponent<UIButtonsGroup>().Reposition(true);
	}

	private void ShowWonItems()
	{

		foreach (Item item in m_BattleLog.won_items)
		{
			// Each won item gets its own holder containing a 34×40 "empty_sprite" and the item
			// texture. The texture sits in front at z -2 and is capped at height 40.
			GameObject group = new GameObject();
			group.transform.parent = RewardGroup.transform;
			group.transform.localScale = Vector3.one;
			group.transform.localPosition = Vector3.zero;

			UIBaseSprite support = NGUITools.AddSprite(group, World.GetWindowAtlas(), "empty_sprite");
			support.transform.localScale = new Vector3(34, 40, 1);

			GameObject blank = (GameObject)Instantiate(blankItem.gameObject);
			blank.transform.parent = group.transform;
			blank.transform.localScale = new Vector3(40, 40, 1.0f);
			blank.transform.localPosition = new Vector3(0, 0, -2);

			blank.name = (++spriteCounter) + blank.name;

			UITexture itemTexture = blank.GetComponent<UITexture>();
			itemTexture.maxHeight = 40;
			itemTexture.useMaxHeight = true;
			itemTexture.m_UseAutoPixelPerfect = true;
			itemTexture.TextureName = item.key;
		}
	}

	#endregion

	#region Events Handlers

	private void OnClickBtn()
	{
		// Destroy is deferred until the end of the frame, so the callback still runs. m_CloseEv
		// must have been set by Init.
		Destroy(gameObject);
		m_CloseEv(null, EButton.Ok);
	}

	private void Start()
	{
		m_ItemDesc.text = m_ItemDescTxt;
		m_WinName.text = Locale.GetText(1968).Replace("&name", m_WinNameTxt);

		m_ItemImg.m_UseAutoPixelPerfect = true;
		m_ItemImg.TextureName = m_ItemName;

		// Won items are added before the rewards, so each gets a lower counter prefix than the
		// reward clones.
		ShowWonItems();
		InitReward();

		// Exactly one of the two labels ends up active, depending on whether every item was won.
		if (!m_AllItemsWon)
		{
			TransformTools.SetActiveRecursively(m_WinName.gameObject, false);
			TransformTools.SetActiveRecursively(m_WonItemsDesc.gameObject, true);
		}
		else
		{
			TransformTools.SetActiveRecursively(m_WinName.gameObject, true);
			TransformTools.SetActiveRecursively(m_WonItemsDesc.gameObject, false);
		}

		RewardGroup.Reposition(true);
	}

	#endregion
}
