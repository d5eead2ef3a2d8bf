/*
 * Drives the guild-creation screen, which has a paged list of existing guilds (window 0) and a
 * creation form (window 1). Start picks the window: either a fresh list with a random flag, or the
 * form restored from SavedFormData after a visit to the flag editor. It then loads the current
 * page. Each page load destroys the old rows and queues a GuildListPacket; OnGetGuildsList then
 * clones guildLineBlank once per guild, and a second request marks rows through PendingExit. The
 * form checks price, name and description locally before sending CreateGuildPacket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class GuildCreateHandler : MonoBehaviour
{
	public Transform guildLineBlank;

	public UITableChat guildTable;

	public Transform[] windows;

	public UIInput inputGuildName;

	public UIInput inputGuildDescription;

	public GuildFlag guildFlag;

	/// <summary>
	/// Raised with null arguments once the server confirms a guild created by this character.
	/// </summary>
	internal EventHandler OnGuildCreated;

	public UILabel labelCreateCost;

	/// <summary>
	/// Set from outside before Start, using the keys written in OnEditFlagClick; null means the
	/// screen opens on the guild list.
	/// </summary>
	internal Dictionary<string, string> SavedFormData;

	public UISlider listSlider;

	public UILabel pageInfoLabel;

	/// <summary>
	/// 1-based page shown in the list and sent with GuildListPacket; maxPageIndex comes from
	/// total_pages.
	/// </summary>
	private int curPageIndex = 1;

	private int maxPageIndex = 1;

	private GameObject loadingTemplate;

	/// <summary>
	/// Shroom cost of creation, replaced in Awake by cost_[1] of the registry price.
	/// </summary>
	private int createPrice = 10;

	/// <summary>
	/// Runs before Start, so the cost label and createPrice are ready before the form is used. The
	/// label's &amp;value placeholder becomes the price coloured as shrooms, followed by an icon
	/// tag.
	/// </summary>
	private void Awake()
	{
		GuildCreatePrice createPriceData = (GuildCreatePrice)PriceRegistry.GetPrice(GameConfigKey.guild_create_price);
		createPrice = createPriceData.cost_[1];
		labelCreateCost.text = Locale.GetText(1279).Replace("&value", ColorManager.GetColorNGUI(EColor.shrooms) + createPrice.ToString() + "[-] [i:i_shroo]");
	}

	private void Start()
	{
		inputGuildName.SetDefaultText(Locale.GetText(1758));
		inputGuildDescription.SetDefaultText(Locale.GetText(2226));
		if (SavedFormData == null)
		{
			NGUITools.SetActiveTransform(windows, 0);
			guildFlag.SetRandom();
		}
		else
		{
			NGUITools.SetActiveTransform(windows, 1);
			// A flag chosen in the editor takes priority; the flag saved before leaving is only
			// used when lastFlagName is empty.
			if (FlagEditorController.lastFlagName != string.Empty)
			{
				guildFlag.ApplyFlag(FlagEditorController.lastFlagName);
			}
			else if (SavedFormData.ContainsKey("flag"))
			{
				guildFlag.ApplyFlag(SavedFormData["flag"]);
			}
			if (SavedFormData.ContainsKey("inputGuildName"))
			{
				inputGuildName.text = SavedFormData["inputGuildName"];
			}
			if (SavedFormData.ContainsKey("inputGuildDescription"))
			{
				inputGuildDescription.text = SavedFormData["inputGuildDescription"];
			}
		}
		TransformTools.SetActiveRecursively(listSlider.thumbTooltip.gameObject, false);
		// The template row is moved under this object and hidden, keeping it out of guildTable,
		// where rows are cleared and laid out.
		guildLineBlank.parent = base.transform;
		TransformTools.SetActiveRecursively(guildLineBlank.gameObject, false);
		RefreshList();
	}

	/// <summary>
	/// Callback for GuildListPacket. `this == null` uses Unity's overloaded comparison, so a reply
	/// that arrives after the screen was destroyed is ignored.
	/// </summary>
	private void OnGetGuildsList(object sender, System.EventArgs e)
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("OnGetGuildsList");
		}
		if (this == null || sender == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		if (dictionary.ContainsKey("total_pages"))
		{
			// total_pages also sets the slider's step count, one step per page.
			maxPageIndex = (int)dictionary["total_pages"];
			listSlider.NumberOfSteps = maxPageIndex;
		}
		ArrayList arrayList = new ArrayList();
		if (dictionary.ContainsKey("list"))
		{
			arrayList = (ArrayList)dictionary["list"];
		}
		// Items without a guild key are skipped, and a missing list key leaves an empty list, so
		// no rows are created.
		foreach (Dictionary<string, object> item in arrayList)
		{
			if (!item.ContainsKey("guild"))
			{
				continue;
			}
			Dictionary<string, object> dictionary2 = (Dictionary<string, object>)item["guild"];
			Transform transform = ((GameObject)UnityEngine.Object.Instantiate(guildLineBlank.gameObject)).transform;
			transform.parent = guildTable.transform;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			TransformTools.SetActiveRecursively(transform.gameObject, true);
			GuildTabLineHandler component = transform.GetComponent<GuildTabLineHandler>();
			// Each row takes its data from the guild table. Member counts default to 1 and
			// isRequestable to false, and requestCallback lets the row trigger a fresh request
			// check.
			component.guildId = JsonUtils.Parse(dictionary2, "id", 0);
			component.guildName = JsonUtils.Parse(dictionary2, "name", string.Empty);
			component.flag = JsonUtils.Parse(dictionary2, "flag", string.Empty);
			component.requestCallback = RefreshRequestsList;
			component.memberCount = JsonUtils.Parse(dictionary2, "members_count", 1);
			component.maxMembers = JsonUtils.Parse(dictionary2, "members_max_count", 1);
			component.isRequestable = JsonUtils.Parse(dictionary2, "is_summon", false);
			component.RefreshRequestIcon();
		}
		guildTable.repositionNow = true;
		guildTable.Reposition(true);
		UpdatePageText();
		RefreshRequestsList(null, null);
		// When the scroll panel sits above y 0, it is put back to y -8 and its clip range y is
		// reset to 0.
		if (guildTable.transform.parent.localPosition.y > 0f)
		{
			Vector3 localPosition = guildTable.transform.parent.localPosition;
			localPosition.y = -8f;
			guildTable.transform.parent.localPosition = localPosition;
			Vector4 clipRange = guildTable.transform.parent.GetComponent<UIPanel>().clipRange;
			clipRange.y = 0f;
			guildTable.transform.parent.GetComponent<UIPanel>().clipRange = clipRange;
		}
	}

	/// <summary>
	/// Destroys the current rows before requesting the page, so the table stays empty until the
	/// reply arrives; no error handler is passed.
	/// </summary>
	private void RefreshList()
	{
		GuildTabLineHandler[] componentsInChildren = guildTable.gameObject.GetComponentsInChildren<GuildTabLineHandler>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
		}
		Packet o = new GuildListPacket(curPageIndex);
		ServerHandler.QueuePacket(o, OnGetGuildsList);
	}

	/// <summary>
	/// Asks the server for the player's guild requests, then sets each row's PendingExit when its
	/// guildId appears in the returned ArrayList. ArrayList.Contains compares with Equals, so an id
	/// matches only when the reply holds boxed ints. Rows created after this call are not updated
	/// by it.
	/// </summary>
	private void RefreshRequestsList(object sender, System.EventArgs e)
	{
		Debug.LogWarning("RefreshRequestsList");
		if (this == null)
		{
			return;
		}
		Packet o = new PlayerGuildRequestsPacket();
		ServerHandler.QueuePacket(o, delegate(object sender_, System.EventArgs e_)
		{
			if (!(this == null) && sender_ != null)
			{
				ArrayList arrayList = (ArrayList)sender_;
				GuildTabLineHandler[] componentsInChildren = guildTable.gameObject.GetComponentsInChildren<GuildTabLineHandler>();
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].PendingExit = arrayList.Contains(componentsInChildren[i].guildId);
				}
			}
		});
	}

	private void UpdatePageText()
	{
		pageInfoLabel.text = Locale.GetText(1193) + "\n" + curPageIndex + "/" + maxPageIndex;
	}

	/// <summary>
	/// The slider's currentStep is 0-based while pages are 1-based: step 0 loads page 1, step 4
	/// loads page 5.
	/// </summary>
	private void OnSliderChangeEnd(UISlider sender)
	{
		curPageIndex = sender.currentStep + 1;
		UpdatePageText();
		RefreshList();
	}

	private void OnSliderChange(UISlider sender)
	{
		listSlider.IsEnable(false);
	}

	private void OnCreateGuildClick()
	{
		// The minimum level is 10, the same value the message shows.
		if (World.GetCharacter().GetLevel() < 10)
		{
			WrapWndParams wrapWndParams = new WrapWndParams();
			wrapWndParams.WindowId = 1376;
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1376).Replace("&level", ColorManager.GetColorNGUI(EColor.level) + "10[-]");
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			DialogManager.ShowDialogWindowNGUI(wrapWndParams);
			return;
		}
		NGUITools.SetActiveTransform(windows, 1);
		AnimateDialogShow(windows[1]);
	}

	/// <summary>
	/// The checks run in order and stop at the first failure: enough shrooms, a name other than the
	/// placeholder text, a valid name, and a description of at most 250 characters. The flag name
	/// is sent lower-cased.
	/// </summary>
	private void OnCreateClick()
	{
		if (World.GetCharacter().GetShrooms() < createPrice)
		{
			DialogManager.ShowDialogWindowNGUI(211);
		}
		else if (inputGuildName.text == inputGuildName.GetDefaultText())
		{
			DialogManager.ShowDialogWindowNGUI(209);
		}
		else if (!IsValidGuildName(inputGuildName.text))
		{
			DialogManager.ShowDialogWindowNGUI(209);
		}
		else if (inputGuildDescription.text.Length > 250)
		{
			DialogManager.ShowDialogWindowNGUI(210);
		}
		else
		{
			Packet o = new CreateGuildPacket(inputGuildName.text, inputGuildDescription.text, guildFlag.FlagName.ToLower());
			ServerHandler.QueuePacket(o, OnCreateGuildResponse);
		}
	}

	/// <summary>
	/// Accepts only 3 to 15 ASCII letters or digits: "Ab1" passes, while "ab", "my guild" and null
	/// fail.
	/// </summary>
	internal static bool IsValidGuildName(string name)
	{
		if (name != null)
		{
			return new Regex("^[a-zA-Z0-9]{3,15}$").IsMatch(name);
		}
		return false;
	}

	/// <summary>
	/// sender is the created Guild, and a reply whose creatorId is not the current user is ignored.
	/// Otherwise the character is given the guild id and OnGuildCreated fires. A confirmation
	/// naming the guild is shown, the spend is tracked with createPrice, and a
	/// GuildUpgradeDataPacket is queued with no callbacks.
	/// </summary>
	private void OnCreateGuildResponse(object sender, System.EventArgs e)
	{
		if (!(this == null) && sender != null)
		{
			Guild guild = (Guild)sender;
			if (guild.creatorId != World.GetCharacter().m_UserID_int)
			{
				return;
			}
			World.GetCharacter().SetGuildId(guild.id);
			if (OnGuildCreated != null)
			{
				OnGuildCreated(null, null);
			}
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("name", guild.name);
			DialogManager.ShowDialogWindowNGUI(212, dictionary, null);
			GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "GuildCreate", createPrice);
			Packet o = new GuildUpgradeDataPacket();
			ServerHandler.QueuePacket(o);
		}
	}

	private void OnBackClick()
	{
		NGUITools.SetActiveTransform(windows, 0);
		AnimateDialogShow(windows[0]);
		TransformTools.SetActiveRecursively(listSlider.thumbTooltip.gameObject, false);
	}

	/// <summary>
	/// Saves the form under the keys that Start reads back from SavedFormData, so the form can be
	/// restored on return from the editor.
	/// </summary>
	private void OnEditFlagClick()
	{
		ScreenSaveData screenSaveData = new ScreenSaveData();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("flag", guildFlag.FlagName);
		dictionary.Add("inputGuildName", inputGuildName.text);
		dictionary.Add("inputGuildDescription", inputGuildDescription.text);
		screenSaveData.State = dictionary;
		// The cast on the next line requires ShowScreenWithData to have made the flag editor the
		// current screen before it returns.
		World.ShowScreenWithData(EScreenID.guild_falg_editor, screenSaveData);
		((GuildFlagEditorScreen)World.GetCurrentScreenBase()).SetFlag(guildFlag.FlagName);
	}

	private void OnFinishFlagEdit(string flagName)
	{
		guildFlag.ApplyFlag(flagName);
	}

	/// <summary>
	/// Only forces every UISlicedSprite under the window to rebuild its UVs; nothing is tweened.
	/// </summary>
	private void AnimateDialogShow(Transform trans)
	{
		UISlicedSprite[] componentsInChildren = trans.GetComponentsInChildren<UISlicedSprite>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].UpdateUVs(true);
		}
	}
}
