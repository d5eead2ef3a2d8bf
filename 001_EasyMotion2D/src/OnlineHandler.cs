/*
 * Shows one page of online players in a scrollable table and lets the player open a profile or
 * send a friend request from a row. A slider change sets the page number, which DisableFriendList
 * uses to clear the old rows and queue a UsersOnlinePacket. The server reply sets the slider's
 * page count and the page label, and DisplayList clones the hidden lineForm template once per
 * user. pageNum is the state shared between the slider callbacks and the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnlineHandler : MonoBehaviour
{
	public UITableChat table;

	public Transform lineForm;

	public UILabel pageInfoLabel;

	public UISlider slider;

	/// <summary>
	/// 1-based page requested from the server; the slider's 0-based step maps to it as step + 1.
	/// </summary>
	private int pageNum = 1;

	private void Start()
	{
		// The template row stays hidden; only its clones are shown in the table.
		TransformTools.SetActiveRecursively(lineForm.gameObject, false);
		slider.NumberOfSteps = 1;
		slider.currentStep = 1;
	}

	private void DisableFriendList()
	{
		OnlineLineHandler[] componentsInChildren = table.GetComponentsInChildren<OnlineLineHandler>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Keeps the template itself, so later pages can still be cloned from it.
			if (componentsInChildren[i].transform != lineForm)
			{
				UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
			}
		}
		// Page 0 is never sent; it is raised to 1.
		if (this.pageNum == 0)
		{
			this.pageNum = 1;
		}
        Packet packet = new UsersOnlinePacket(this.pageNum);
		ServerHandler.QueuePacket(packet, new EventHandler(this.GetDisplayList_OnCompleted));
	}

	private void GetDisplayList_OnCompleted(object sender, EventArgs eventData)
	{
		// A Unity object destroyed before the reply arrives compares equal to null, so the
		// callback stops here.
		if (this == null)
		{
			return;
		}
		if (sender == null)
		{
			return;
		}
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		this.slider.NumberOfSteps = (int)dictionary["total_pages"];
		if (dictionary == null || !dictionary.ContainsKey("list"))
		{
			return;
		}
		// The label shows the page that was asked for against the total from this reply.
		this.UpdatePageInfo(this.pageNum, this.slider.NumberOfSteps);
		this.DisplayList((ArrayList)dictionary["list"]);
	}

	private void DisplayList(ArrayList list)
	{
		if (this == null)
		{
			return;
		}
		int clk = 1;
		// Reverses the received list in place, so rows are built in reverse server order.
		list.Reverse();
		foreach (Dictionary<string, object> dictionary in list)
		{
			if (this == null)
			{
				return;
			}
			if (dictionary.ContainsKey("user"))
			{
				Dictionary<string, object> onlineLine = (Dictionary<string, object>)dictionary["user"];
				// clk is pre-incremented, so the first row gets 2, the next 3, and so on.
				DisplayLine(onlineLine, this.lineForm, this.table, ++clk);
			}
		}
		this.table.Reposition(true);
		// A positive parent y means the list was scrolled; the parent is moved back to y -12 and
		// the clip range's y is set to 0.
		if (this.table.transform.parent.localPosition.y > 0f)
		{
			Vector3 localPosition = this.table.transform.parent.localPosition;
			localPosition.y = -12f;
			this.table.transform.parent.localPosition = localPosition;
			Vector4 clipRange = this.table.transform.parent.GetComponent<UIPanel>().clipRange;
			clipRange.y = 0f;
			this.table.transform.parent.GetComponent<UIPanel>().clipRange = clipRange;
		}
	}

	private void DisplayLine(Dictionary<string, object> onlineLine, Transform form, UITableChat table, int clk)
	{
		if (form == null)
		{
			return;
		}
		if (this == null)
		{
			return;
		}
		string text = onlineLine["level"].ToString();
		string text2 = onlineLine["name"].ToString();
		// The (int) cast unboxes, so id must arrive as a boxed int or it throws
		// InvalidCastException.
		int playerID = (int)onlineLine["id"];
		GameObject gameObject = UnityEngine.Object.Instantiate(form.gameObject) as GameObject;
		gameObject.transform.parent = table.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(0f, -30f, -1f);
		// Zero-padding to 10 digits makes name order follow clk: clk 2 gives 00000000002 and clk
		// 12 gives 00000000012.
		gameObject.name = "0" + clk.ToString().PadLeft(10, '0');
		OnlineLineHandler component = gameObject.GetComponent<OnlineLineHandler>();
		component.PlayerPosition.text = text;
		component.PlayerName.text = text2;
		component.PlayerID = playerID;
		component.Init();
	}

	private void OnInfoClick(GameObject sender)
	{
		// The clicked button is a child of the row, so the row data is read from its parent.
		OnlineLineHandler component = sender.transform.parent.GetComponent<OnlineLineHandler>();
		GameObject gameObject = World.LoadGuiObjectWithSnap("GUIPlayerProfile", PanelNames.PlayerProfile(), true, true);
		if (gameObject == null)
		{
			return;
		}
		UserProfileHandler component2 = gameObject.GetComponent<UserProfileHandler>();
		if (component2 == null)
		{
			return;
		}
		component2.RequestProfile(component.PlayerID, true, true, false);
	}

	private void OnAddClick(GameObject sender)
	{
		GameObject gameObject = World.LoadGuiObjectWithSnap("GUIInterface/GUIAddFriends", PanelNames.AddFriends(), true, true);
		if (gameObject == null)
		{
			return;
		}
		NewFriendHandler component = gameObject.GetComponent<NewFriendHandler>();
		OnlineLineHandler component2 = sender.transform.parent.GetComponent<OnlineLineHandler>();
		if (component == null)
		{
			return;
		}
		if (component2 == null)
		{
			return;
		}
		component.Init(component2.PlayerID, component2.PlayerName.text);
	}

	private void OnNextClick()
	{
		// Steps run from 0 to NumberOfSteps - 1; with 5 steps the last step is 4, and Next stops
		// there.
		if (this.slider.currentStep < this.slider.NumberOfSteps - 1)
		{
			UISlider pageSlider = this.slider;
			int currentStep = pageSlider.currentStep;
			pageSlider.currentStep = currentStep + 1;
		}
	}

	private void OnPrevClick()
	{
		if (this.slider.currentStep > 0)
		{
			UISlider pageSlider = this.slider;
			int currentStep = pageSlider.currentStep;
			pageSlider.currentStep = currentStep - 1;
		}
	}

	private void OnSliderChangeEnd(UISlider sender)
	{
		// Step 0 maps to page 1, then the list is rebuilt for the new page.
		this.pageNum = sender.currentStep + 1;
		this.UpdatePageInfo(this.pageNum, sender.NumberOfSteps);
		this.DisableFriendList();
	}

	private void UpdatePageInfo(int cur, int total)
	{
		// Produces the localized caption, a line break and cur/total, for example 3/7.
		this.pageInfoLabel.text = Locale.GetText(1193) + "\n" + cur + "/" + total;
	}
}
