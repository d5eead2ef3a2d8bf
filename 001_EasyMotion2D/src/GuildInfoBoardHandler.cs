/*
 * Drives a two-tab guild board: tab 0 lists guild events fetched from the server, and tab 1 shows
 * a paged guild rating controlled by a slider, a period checkbox group and a rating-type checkbox
 * group. The static currWndID remembers the last tab, so Start reopens it. The static
 * needUpdateEvents lets the event list be fetched once per Start rather than on every tab switch.
 * Rating replies go to HandleGetRatingInfoPage, which stores the page count and the player's guild
 * position and page, then scrolls the rating table either to the top or to that guild's row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildInfoBoardHandler : BaseScreenHandler
{
	public Transform[] Windows;
	/// <summary>
	/// Static, so the chosen tab outlives this screen and Start reopens it.
	/// </summary>
	public static int currWndID;
	
	public Transform eventBlank;
	public Transform ratingBlank;
	public UITableChat tableEvents;
	/// <summary>
	/// Start sets this true and the event reply sets it false, so switching back to tab 0 does not
	/// request the events again.
	/// </summary>
	public static bool needUpdateEvents = true;
	
	public UILabel labelePageInfo;
	public UISlider ratingSlider;
	public UITableChat tableRating;
	public UISprite spriteTitleCol3;
	public UISprite spriteTitleCol4;
	public UILabel labelHeader;
	
	/// <summary>
	/// One-based page number, while the slider step is zero-based, so page = currentStep + 1 (step
	/// 2 is page 3).
	/// </summary>
	int displayPage = 1;
	
    /// <summary>
    /// Count of rating pages taken from "total_pages"; it is 0 when the reply lacks that key, and
    /// it becomes the slider's step count.
    /// </summary>
    int pages = 1;
    string period = "day";
    int ratingTypeID = 0;
	
	
	/// <summary>
	/// Set just before jumping to the guild's page, so the next rating reply scrolls to the guild
	/// row instead of the top; every reply clears it.
	/// </summary>
	bool forceMoveGuildToScreenCenter = false;
	
	/// <summary>
	/// Position and page of the player's guild in the rating, -1 while unknown; each rating reply
	/// resets both before reading "user_place".
	/// </summary>
	int positionMyGuild = -1;
    int pageMyGuild = -1;
	
	protected  override void Start() 
	{
		base.Start();
		needUpdateEvents = true;
		// The templates are moved under this screen and hidden, so they sit outside the tables
		// whose rows FillEvents destroys and rebuilds from clones.
		eventBlank.parent = transform;
		TransformTools.SetActiveRecursively(eventBlank.gameObject, false);
		ratingBlank.parent = transform;
		TransformTools.SetActiveRecursively(ratingBlank.gameObject, false);
		OnTabClick(currWndID);
	}
	
	#region Handling Tab's Switch
	
	private void OnTabClick(int id)
    {
		currWndID = id;
		NGUITools.SetActiveTransform(Windows, id);
		UpdateActiveTab();
    }
	
	/// <summary>
	/// Ids other than 0 and 1 switch the windows but load nothing.
	/// </summary>
	private void UpdateActiveTab()
	{
		switch(currWndID)
		{
		case 0:
			UpdateEventsTab();
			break;
		case 1:
			UpdateRatingTab();
			break;
		}
	}
	#endregion
		
	#region Tab Events
	
	private void UpdateEventsTab()
	{
		if(!needUpdateEvents)return;
		
		Packet p = new GuildInfoBoardPacket();
        ServerHandler.QueuePacket(p, new EventHandler(HandleGetEvents));
	}
	
	private void HandleGetEvents(object sender, EventArgs e)
	{
		// A destroyed Unity object compares equal to null, so a reply that arrives after the
		// screen closed is dropped.
		if(this==null)return;
		
		needUpdateEvents = false;
		
		ArrayList arr = (ArrayList)sender;
		GuildInfoBoardTools.FillEvents(arr, eventBlank, tableEvents);
		tableEvents.Reposition(true);
	}
	#endregion
	#region Tab Rating

	private void UpdateRatingTab()
	{
	}

	private void OnWhereMyGuildClick()
	{
		// Both values must be known, otherwise the not-found dialog is shown. Example: pageMyGuild
		// 3 maps to slider step 2. If the slider is elsewhere, the page is switched and the scroll
		// waits for the reply through forceMoveGuildToScreenCenter; if the slider is already
		// there, the table scrolls at once.
		if (positionMyGuild != -1 && pageMyGuild != -1)
		{
			if (ratingSlider.currentStep != (pageMyGuild - 1))
			{
				forceMoveGuildToScreenCenter = true;
				displayPage = pageMyGuild;
				ratingSlider.currentStep = pageMyGuild - 1;
				GetRatingInfoPage();
			}
			else
			{
                MoveRatingTableToCurrGuild();
            }
		}
		else
		{
			DialogGuildNotFound();
		}
		// This runs on every branch, so a page change sets the column header icons a second time;
		// GetRatingInfoPage sends no request.
		GetRatingInfoPage();
	}
	
	private void OnSliderChangeEnd(UISlider sender)
	{
		// Acts only when the page actually changed: displayPage follows the slider and the header
		// icons are set again (GetRatingInfoPage sends no request).
		if(displayPage != (sender.currentStep + 1))
		{
			displayPage = sender.currentStep + 1;
			GetRatingInfoPage();
		}
	}
	
	private void UpdatePageInfoLabel()
	{
		// Example: with the slider at step 0 of 5 steps, the label shows the localized prefix
		// followed by " 1/5".
		labelePageInfo.text = Locale.GetText(1193) + " " + (ratingSlider.currentStep + 1) + "/" + ratingSlider.NumberOfSteps;		
	}
	
	private void OnPeriodClick(UICheckbox checkBox)
    {
        // Indices outside 0..2 keep the previous period, but the slider still returns to page 1.
        switch (checkBox.Index)
        {
            case 0:
                period = "day";
                break;
            case 1:
                period = "week";
                break;
            case 2:
                period = "month";
                break;
        }
		// A new filter always restarts at the first page, keeping displayPage and the slider step
		// in step.
		ratingSlider.SetCurrentStep(0);
		displayPage = 1;
        GetRatingInfoPage();
    }
	
	 private void OnRatingTypeClick(UICheckbox checkBox)
    {
        ratingTypeID = checkBox.Index;
		ratingSlider.SetCurrentStep(0);
		displayPage = 1;
        GetRatingInfoPage();
    }
	
	/// <summary>
	/// Column 3 always shows the fame icon and column 4 depends on ratingTypeID; any other id
	/// leaves both icons unchanged. MakePixelPerfect resizes column 4 to fit its new sprite.
	/// </summary>
	void GetRatingInfoPage()
    {
		switch(ratingTypeID)
		{
		case 0:
			spriteTitleCol3.spriteName = "b_i_fame";
			spriteTitleCol4.spriteName = "i_members";
			break;
		case 1:
			spriteTitleCol3.spriteName = "b_i_fame";
			spriteTitleCol4.spriteName = "b_i_sort_wins";
			break;
		case 2:
			spriteTitleCol3.spriteName = "b_i_fame";
			spriteTitleCol4.spriteName = "b_i_war";
			break;
		}
		spriteTitleCol4.MakePixelPerfect();
    }
	
	private void HandleGetRatingInfoPage(object sender, EventArgs e)
    {
        if (this == null) return;
		
		if (World.UseDebugLog) 
            Debug.LogWarning("### OnRatingGetData");

        // A null reply returns before the guild position is reset, so the previous values stay.
        if (sender == null) return;
		
		// Clear User's place state
		positionMyGuild = -1;
        pageMyGuild = -1;
        Dictionary<string, object> response = (Dictionary<string, object>)sender;

        // Starts at 0, so a reply without "rating" leaves the slider with no steps; "user_place"
        // and "total_pages" are read only when "rating" is present.
        pages = 0;

        if (response.ContainsKey("rating"))
        {

            // Get user's place
            Dictionary<string, object> _userPlace = null;
            if (response.ContainsKey("user_place"))
            {
                _userPlace = (Dictionary<string, object>)response["user_place"];
                if (_userPlace != null)
                {
                    if (_userPlace.ContainsKey("position"))
                    {
                        // Unboxing with (int) requires the stored values to be boxed ints.
                        positionMyGuild = (int)_userPlace["position"];
                    }

                    if (_userPlace.ContainsKey("page"))
                    {
                        pageMyGuild = (int)_userPlace["page"];
                    }
                }
            }

            // Get total pages
            if (response.ContainsKey("total_pages"))
            {
                pages = (int)response["total_pages"];
            }
        }

        ratingSlider.NumberOfSteps = pages;

        UpdatePageInfoLabel();
		if(forceMoveGuildToScreenCenter)
		{
			MoveRatingTableToCurrGuild();
		}
		else
		{
			MoveRatingTableToTop();
		}
		// Cleared on every reply, so only the reply to a jump scrolls to the guild.
		forceMoveGuildToScreenCenter = false;
	}
	
	void MoveRatingTableToTop()
	{
		// A positive y means the panel was scrolled down. Resetting y to -6 and the clip y to 0
		// gives the same state MoveRatingTableToCurrGuild produces for row offset 0.
		if(tableRating.transform.parent.localPosition.y > 0) //if not at the top
		{
			Vector3 pos = tableRating.transform.parent.localPosition;
			pos.y = -6f;
			tableRating.transform.parent.localPosition = pos;
			
			Vector4 clipRng = tableRating.transform.parent.GetComponent<UIPanel>().clipRange;
			clipRng.y = 0f;
			tableRating.transform.parent.GetComponent<UIPanel>().clipRange = clipRng;
		}
	}

    void MoveRatingTableToCurrGuild()
    {
		Vector3 pos = tableRating.transform.parent.localPosition;
		// Turns the guild's rank into a row offset within its page, less 3, then clamps it to
		// 0..16. Example: position 47 on page 3 gives 47 - 3 - 2*20 = 4, so the panel y becomes
		// 4*46 - 6 = 178 and the clip y becomes -184; the panel and the clip move by the same
		// 46-unit steps in opposite directions.
		int newPosY = positionMyGuild - 3 - Mathf.Clamp(pageMyGuild - 1, 0, pages) * 20; // 20 guilds per page
		if(newPosY < 3) //if near to the top we shall not to scroll
		{
			newPosY = 0;
		}
		if(newPosY > 16) //if near to the bottom we shall not to scroll
		{
			newPosY = 16;
		}
		pos.y = newPosY * 46f - 6f;
		tableRating.transform.parent.localPosition = pos;
		
		Vector4 clipRng = tableRating.transform.parent.GetComponent<UIPanel>().clipRange;
		clipRng.y = -newPosY * 46f;
		tableRating.transform.parent.GetComponent<UIPanel>().clipRange = clipRng;
    }

    private void DialogGuildNotFound()
    {
        string title = string.Empty;
        // Type 0 adds no name here, so the title then begins with the space placed before the
        // period text.
        switch (ratingTypeID)
        {
			case 1:
				title = Locale.GetText( 1035 ); // Most Victories
				break;
			case 2:
				title = Locale.GetText( 1036 ); // Scariest
				break;
        }
		if (World.UseDebugLog) 
            Debug.LogWarning(title);
		
        switch (period)
        {
			case "month":
				title += " " + Locale.GetText(1037); // this month
				break;
			case "week":
				title += " " + Locale.GetText(1038); // this week
				break;
			case "day":
				title += " " + Locale.GetText(1039); // this day
				break;
		}

        // The assembled title becomes the dialog text, shown with a single Back button and the
        // negative sound.
        var wpp = new WrapWndParams(1039);
        wpp.Caption = Locale.GetText(1040); // In order to get the place, guild has to take part in global fights.
		wpp.sound = EDialogSound.ui_negative;
        wpp.NoticeId = "ib_notice";
        wpp.Buttons = new ArrayList { EButton.Back };
        wpp.text = title;
        DialogManager.ShowDialogWindowNGUI(wpp);
    }
	#endregion
}
