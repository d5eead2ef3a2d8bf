/*
 * Shows a modal dialog described by a WrapWndParams object and turns the user's choice into an
 * action. The creator passes the parameters through SetWndParams before Unity calls Start. Start
 * then fills in the icon or guild flag, the caption, the text with its placeholders substituted,
 * and the button row. A click, Escape, Return or Backspace resolves to an EButton. If the
 * parameters carry a Style callback, that callback decides whether the dialog closes; otherwise
 * the static HandleButton runs a built-in action and the dialog is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GUIJalrizo;

/// <summary>
/// Handles dialog content and actions.
/// </summary>
public class DialogHandler : MonoBehaviour
{
	[SerializeField] private UITexture m_Icon;
	[SerializeField] private UILabel m_Description;
	[SerializeField] private UILabel m_Caption;
	[SerializeField] private UIButtonsGroup m_ButtonsGroup;
	[SerializeField] private UIButtonColored[] m_Buttons;
	[SerializeField] private UILabel[] m_ButtonLabels;
	[SerializeField] private UIScrollBar m_Scroll;
	[SerializeField] private GuildFlag m_Flag;

	/// <summary>
	/// Null until SetWndParams is called. While it is null, Start fills nothing, OnClickBtn ignores
	/// clicks and OnDestroy skips the list removal, but the Escape and key handlers require it to
	/// be set.
	/// </summary>
	private WrapWndParams m_WndParams = null;

	/// <summary>
	/// Gets window params.
	/// </summary>
	/// <returns>Current window params.</returns>
	internal WrapWndParams GetWndParams()
	{
		return m_WndParams;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		if (m_WndParams != null)
		{
			// Runs whichever path destroyed the dialog, so DialogManager.DialogListNGUI only holds
			// windows that still exist.
			DialogManager.DialogListNGUI.Remove(m_WndParams.WindowId);
		}
	}

	private void Awake()
	{
		if (World.UseDebugLog)
		{
			Debug.Log("Awake dialog ----------------------- " + StackTraceUtility.ExtractStackTrace());
		}

		// The first three buttons start hidden; Start switches back on only the ones the
		// parameters list.
		if (m_ButtonsGroup != null)
		{
			TransformTools.SetActiveRecursively(m_Buttons[0].gameObject, false);
			TransformTools.SetActiveRecursively(m_Buttons[1].gameObject, false);
			TransformTools.SetActiveRecursively(m_Buttons[2].gameObject, false);
		}
	}

	/// <summary>
	/// Raises the global escape click event.
	/// </summary>
	private void OnGlobalEscapeClick()
	{
		// Cancel is preferred when present; otherwise the first match in the order Skip, Later,
		// Exit, Back, No, Ok is used. For buttons {Yes, No}, Escape sends No. With none of these
		// buttons, Cancel is still sent.
		EButton button = EButton.Cancel;
		if (!m_WndParams.Buttons.Contains(EButton.Cancel))
		{
			if (m_WndParams.Buttons.Contains(EButton.Skip))
			{
				button = EButton.Skip;
			}
			else if (m_WndParams.Buttons.Contains(EButton.Later))
			{
				button = EButton.Later;
			}
			else if (m_WndParams.Buttons.Contains(EButton.Exit))
			{
				button = EButton.Exit;
			}
			else if (m_WndParams.Buttons.Contains(EButton.Back))
			{
				button = EButton.Back;
			}
			else if (m_WndParams.Buttons.Contains(EButton.No))
			{
				button = EButton.No;
			}
			else if (m_WndParams.Buttons.Contains(EButton.Ok))
			{
				button = EButton.Ok;
			}
		}

		// Returning false from Style keeps the dialog open, so the callback can veto closing for
		// the chosen button.
		if (m_WndParams.Style != null)
		{
			if (m_WndParams.Style(m_WndParams.Payload, button))
			{
				Destroy(gameObject);
			}
		}
		else
		{
			HandleButton(button);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Raises the global KeyCode click event.
	/// </summary>
	/// <param name="key">KeyCode.</param>
	private void OnGlobalKeyClick(KeyCode key)
	{
		EButton button = EButton.invalid;
		// Return defaults to Ok and falls back to Accept, then Yes, then Back when Ok is absent.
		// If none of these exist, Ok is sent anyway.
		if (key == KeyCode.Return)
		{
			button = EButton.Ok;
			if (!m_WndParams.Buttons.Contains(EButton.Ok))
			{
				if (m_WndParams.Buttons.Contains(EButton.Accept))
				{
					button = EButton.Accept;
				}
				else if (m_WndParams.Buttons.Contains(EButton.Yes))
				{
					button = EButton.Yes;
				}
				else if (m_WndParams.Buttons.Contains(EButton.Back))
				{
					button = EButton.Back;
				}
			}
		}
		else if (key == KeyCode.Backspace)
		{
			button = EButton.Back;
			// Backspace defaults to Back. Without Back, BackEx or else Cancel is chosen.
			if (!m_WndParams.Buttons.Contains(EButton.Back))
			{
				if (m_WndParams.Buttons.Contains(EButton.BackEx))
				{
					button = EButton.BackEx;
				}
				else if (m_WndParams.Buttons.Contains(EButton.Cancel))
				{
					button = EButton.Cancel;
				}

				// This check comes after the BackEx/Cancel choice, so No wins whenever it is
				// present. For buttons {Cancel, No}, Backspace sends No.
				if (m_WndParams.Buttons.Contains(EButton.No))
				{
					button = EButton.No;
				}
			}
		}

		// Keys other than Return and Backspace stay invalid and are ignored without closing the
		// dialog.
		if (button == EButton.invalid)
		{
			return;
		}

		if (m_WndParams.Style != null)
		{
			if (m_WndParams.Style(m_WndParams.Payload, button))
			{
				Destroy(gameObject);
			}
		}
		else
		{
			HandleButton(button);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Sets window params.
	/// </summary>
	/// <param name="dlg">Window params.</param>
	internal void SetWndParams(WrapWndParams dlg)
	{
		// Must happen before Unity calls Start on this component, because Start reads the
		// parameters only once.
		m_WndParams = dlg;
	}

	void Start()
	{
		if (m_WndParams == null)
		{
			return;
		}

		// An empty ExtraText means a plain notice icon named by NoticeId. Any other value is
		// passed to the guild flag, and the icon is removed instead.
		if (string.IsNullOrEmpty(m_WndParams.ExtraText))
		{
			m_Icon.TextureName = m_WndParams.NoticeId;
			if (m_Flag != null)
			{
				Destroy(m_Flag.gameObject);
			}
		}
		else
		{
			Destroy(m_Icon.gameObject);
			if (m_Flag != null)
			{
				m_Flag.ApplyFlag(m_WndParams.ExtraText);
			}
		}

		World.PlayFx(m_WndParams.sound.ToString());

		if (string.IsNullOrEmpty(m_WndParams.Caption))
		{
			TransformTools.SetActiveRecursively(m_Caption.transform.parent.gameObject, false);
		}
		else
		{
			m_Caption.text = m_WndParams.Caption;
		}

		if (m_WndParams.Extras != null)
		{
			foreach (KeyValuePair<string, object> pair in m_WndParams.Extras)
			{
				// Each Extras key replaces its "&key" token in the text, and the result is stored
				// back into the parameters. Text "Won &gold" with {gold: 50} becomes "Won 50".
				m_WndParams.text = m_WndParams.text.Replace("&" + pair.Key, pair.Value.ToString());
			}
		}

		m_Description.text = m_WndParams.text;
		m_Description.eventReciever = transform;
		// The label calls this method on this transform whenever it recalculates its content,
		// which resets the scroll bar to the top.
		m_Description.functionNameOnRecalc = "OnLebelSetContent";
		if (m_WndParams.TextPivot != ETextPivot.center)
		{
			m_Description.pivot = m_WndParams.TextPivot == ETextPivot.left ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
			Vector3 pos = m_Description.transform.localPosition;
			// Moves the label by half its line width toward the chosen side, so its edge stays
			// where the centred text was. With lineWidth 300 and a left pivot, x drops by 150.
			pos.x = pos.x + (m_Description.lineWidth * (m_WndParams.TextPivot == ETextPivot.left ? -0.5f : 0.5f));
			m_Description.transform.localPosition = pos;
			BoxCollider collider = m_Description.GetComponent<BoxCollider>();
			Vector3 colliderPos = collider.center;
			// Moves the collider centre half its width away from the pivot, so the clickable area
			// still covers the text.
			colliderPos.x = collider.size.x * (m_WndParams.TextPivot == ETextPivot.left ? 0.5f : -0.5f);
			collider.center = colliderPos;
		}

		// With no buttons listed, only the middle slot (index 2) is shown, as an Ok button.
		if (m_WndParams.Buttons.Count == 0)
		{
			TransformTools.SetActiveRecursively(m_Buttons[2].gameObject, true);
			UIDlgButtonMessage btnMessage = m_Buttons[2].GetComponent<UIDlgButtonMessage>();
			btnMessage.m_Btn = EButton.Ok;
			m_ButtonLabels[2].LocaleID = 617;
			m_ButtonLabels[2].UpdateLocale();
			m_ButtonsGroup.Reposition();
		}
		else
		{
			// The slots fill from index 0 in list order. Buttons.Count must not exceed the length
			// of m_Buttons or m_ButtonLabels.
			for (int i = 0; i < m_WndParams.Buttons.Count; i++)
			{
				m_Buttons[i].ColorNormal = DialogButtonManager.GetButtonStyle((EButton)m_WndParams.Buttons[i]).ButtonColorNormal;
				m_Buttons[i].ColorPressed = DialogButtonManager.GetButtonStyle((EButton)m_WndParams.Buttons[i]).ButtonColorPressed;
				m_Buttons[i].m_Button = (EButton)m_WndParams.Buttons[i];
				// The EButton value itself is used as the label's locale id.
				m_ButtonLabels[i].LocaleID = (int)(EButton)m_WndParams.Buttons[i];
				m_ButtonLabels[i].UpdateLocale();
				UIDlgButtonMessage btnMessage = m_Buttons[i].GetComponent<UIDlgButtonMessage>();
				btnMessage.InitButton((EButton)m_WndParams.Buttons[i], m_WndParams.ButtonTexts);
				m_Buttons[i].gameObject.SetActiveRecursively(true);
			}

			m_ButtonsGroup.Reposition(true);
		}

		// FlagFour turns on pixel-perfect scaling of the icon, and LineSpacing is used as its
		// scale factor.
		if (m_Icon != null && m_WndParams.FlagFour)
		{
			m_Icon.MakePixelPerfect();
			m_Icon.AutoPixelPerfect = true;
			m_Icon.m_UseAutoPixelPerfect = true;
			m_Icon.useScaleCoeff = m_WndParams.FlagFour;
			m_Icon.scaleCoeff = m_WndParams.LineSpacing;
		}
	}

	/// <summary>
	/// Raises the lebel set content event.
	/// </summary>
	public void OnLebelSetContent()
	{
		m_Scroll.scrollValue = 0f;
	}

	/// <summary>
	/// Raises the on click BTN event.
	/// </summary>
	/// <param name="btn">Button type.</param>
	public void OnClickBtn(EButton btn)
	{
		if (m_WndParams != null)
		{
			if (m_WndParams.Style != null)
			{
				if (m_WndParams.Style(m_WndParams.Payload, btn))
				{
					Destroy(gameObject);
				}
			}
			else
			{
				HandleButton(btn);
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Runs the built-in action for a button when no Style callback is set. Cases with only a break
	/// do nothing here; the caller still destroys the dialog.
	/// </summary>
	internal static void HandleButton(EButton btn)
	{
		switch (btn)
		{
			case EButton.Exit:
				Application.Quit();
				break;
			case EButton.Gifts:
				break;
			case EButton.Download:
				break;
			case EButton.Back:
				break;
			case EButton.Cancel:
				break;
			case EButton.Later:
				break;
			case EButton.No:
				break;
			case EButton.Ok:
				break;
			case EButton.Skip:
				break;
			case EButton.Yes:
				break;
			case EButton.Add_shrooms:
				break;
			case EButton.Arena:
				HandleButton(EScreenID.arena);
				break;
			case EButton.Bartender:
				HandleButton(EScreenID.bartender);
				break;
			case EButton.Statistics:
				// Finds the bottom panel by name and asks it to open the info board on window 4.
				// Nothing happens if the panel is not found.
				GameObject Bottom = GameObject.Find(PanelNames.bno());
				if (Bottom != null)
				{
					InfoboardState state = new InfoboardState();
					state.currentWindowId = 4;
					Bottom.SendMessage("GotoWithCheckTransactionEx", new ScreenSaveData(EScreenID.inf_board, state));
				}
				break;
			case EButton.Cave:
				HandleButton(EScreenID.cave);
				break;
			case EButton.Dealer:
				HandleButton(EScreenID.shrooms);
				break;
			case EButton.Guard:
				HandleButton(EScreenID.guard);
				break;
			case EButton.Tower:
				HandleButton(EScreenID.tower);
				break;
			case EButton.Merchant:
				HandleButton(EScreenID.merchant);
				break;
			case EButton.Spin:
				HandleButton(EScreenID.game_fortune);
				break;
			case EButton.Tavern:
				HandleButton(EScreenID.tavern);
				break;
			case EButton.INFBOARD:
				// On the info board screen this does nothing. Otherwise currWndID is reset to 0
				// before the screen opens.
				if (World.GetCurrentScreen() != EScreenID.inf_board)
				{
					InfoboardHandler.currWndID = 0;
					HandleButton(EScreenID.inf_board);
				}
				break;
			case EButton.More_Help:
				break;
			case EButton.ReNew:
				// Uses 8 hours unless the guard screen is open, where the count comes from
				// GuardHandler.
				int hours = 8;
				if (World.GetCurrentScreen() == EScreenID.guard)
				{
					hours = GuardHandler.GetCurrentHoursCount();
				}
				Packet packet = new ResumeGuardingPacket(hours);
				ServerHandler.QueuePacket(packet, null);
				// Sends the analytics event once and then zeroes the cost, so a later renew with
				// no new cost sends nothing.
				if (GuardHandler.money2_cost_renew > 0)
				{
					GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "GuargingRenew", GuardHandler.money2_cost_renew);
					GuardHandler.money2_cost_renew = 0;
				}
				break;
			case EButton.Dig_more:
				HandleButton(EScreenID.cave);
				break;

		}
	}

	/// <summary>
	/// Opens a screen with default save data, adjusted according to the screen being left.
	/// </summary>
	private static void HandleButton(EScreenID id)
	{
		ScreenSaveData addInfo = new ScreenSaveData();
		EScreenID prevScreen = World.GetCurrentScreen();
		if (prevScreen == EScreenID.quest)
		{
			// Coming from the quest screen, no save data is passed at all.
			addInfo = null;
		}
		if (prevScreen == EScreenID.battlefield_quest)
		{
			// Coming from the battlefield quest screen, the data's ScreenID is set to village.
			addInfo.ScreenID = EScreenID.village;
		}
		World.ShowScreenWithData(id, addInfo);
	}
}
