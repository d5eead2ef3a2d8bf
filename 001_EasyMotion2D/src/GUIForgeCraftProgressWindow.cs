/*
 * Shows the progress of an item improvement at the forge, with options to skip it for shrooms or
 * cancel it. Init fills the labels from the item and works out the skip cost. Update then
 * refreshes the bar once a second from the extending_forge_timer and calls the end callback when
 * the timer reaches zero. Skip and cancel each send a server packet and apply the local change
 * only in the reply handler, then notify the owner through onSkipResult or onCancelResult.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIForgeCraftProgressWindow : MonoBehaviour
{
    public Action<object> onCancelResult;
    public Action<object> onSkipResult;

    public UILabel labelSkipCost;

    public UIButtonColored buttonSkip;
    public UIButtonColored buttonCancel;

    public UIProgressBarColored craftProgress;

    public UITexture itemIcon;

    public UILabel labelInfo;
    public UILabel labelParamsAfter;

    private Item item;

    /// <summary>
    /// Starts at 1 so the first Update after Init refreshes at once instead of waiting a second.
    /// </summary>
    private float updateTimer = 1.0f;

    private int skipGoldCost;
    private double levelEndTime;

    private EventHandler endCallBack;

    public void Init(Item _item, EventHandler _endCallBack)
    {
        endCallBack = _endCallBack;

        item = _item;

        labelInfo.text = item.BuildTitle();

        itemIcon.maxHeight = 70;
        itemIcon.maxWidth = 70;
        itemIcon.useMaxHeight = true;
        itemIcon.m_UseAutoPixelPerfect = true;
        itemIcon.TextureName = item.key;

        levelEndTime = item.extending_end_time - World.TimeNow();
        labelParamsAfter.text = item.BuildTooltipDefault(false, true, false).description_next_level;

        // The skip price is the sum of entries 1 and 2 of skip_extend_time_price; it is shown in
        // the shroom colour and checked against the shroom balance.
        skipGoldCost = item.skip_extend_time_price[1] + item.skip_extend_time_price[2];
        labelSkipCost.text = Locale.GetText("time_skip") + " " + ColorManager.GetColorNGUI(EColor.shrooms) + skipGoldCost + "[-] [i:i_shroo]";
    }

    void Update()
    {
        if (item == null)
            return;

        updateTimer += Time.deltaTime;
        // Once the sum reaches 1 it resets to 0 and any overshoot is dropped; for example, frames
        // of 0.6 s give 0.6, then 1.2, which refreshes and resets.
        if (updateTimer >= 1)
        {
            updateTimer = 0;
        }
        else
            return;

        float curr_time_level_up = World.Instance.TimerService.GetCurrentSeconds(ETimer.extending_forge_timer);
        if (curr_time_level_up <= 0)
        {
            curr_time_level_up = 0;
            // OnEndCraft is called on every refresh while the timer reads zero or less, because
            // item stays set.
            OnEndCraft();
        }

        // The bar shows the remaining share and empties over time; for example, 30 s left of a 120
        // s extending_time gives 0.25.
        craftProgress.sliderValue = curr_time_level_up / item.extending_time;
        craftProgress.SetCustomText(World.Instance.TimerService.GetFormatingCurrentTime(ETimer.extending_forge_timer));
    }

    private void OnSkipClick()
    {
        // With too few shrooms, a dialog offering Dealer and Back opens and no packet is sent.
        if (World.GetCharacter().shroom < skipGoldCost)
        {
            WrapWndParams wnd_params = new WrapWndParams(2301);
            wnd_params.Caption = Locale.GetText("not_enough_shrooms");
            wnd_params.text = Locale.GetText("not_enough_shrooms_msg_forge");
            wnd_params.NoticeId = "ib_forge_smith_angry";
            wnd_params.sound = EDialogSound.ui_pop_up;

            wnd_params.Buttons = new ArrayList();
            wnd_params.Buttons.Add(EButton.Dealer);
            wnd_params.Buttons.Add(EButton.Back);
            DialogManager.ShowDialogWindowNGUI(wnd_params);
            return;
        }

        SkipExtendPacket packet = new SkipExtendPacket();
        ServerHandler.QueuePacket(packet, OnSkip);
    }

    private void OnSkip(object sender, EventArgs e)
    {
        // Unity's overloaded == reports a destroyed component as null, so a reply that arrives
        // after the window is gone changes nothing.
        if (this == null)
            return;

        World.GetCharacter().ForgeItemSkipTimeExt(item);

        if (onSkipResult != null)
            onSkipResult(sender);
    }

    private void OnCancelClick()
    {
        WrapWndParams wnd_params = new WrapWndParams(2300);
        wnd_params.Caption = Locale.GetText("confirmation");
        wnd_params.text = Locale.GetText("forge_cancel_crafting_msg").Replace("&value", ColorManager.GetColorNGUI(EColor.playerName) + item.BuildTitle() + "[-]");
        wnd_params.NoticeId = "ib_forge_smith";
        wnd_params.sound = EDialogSound.ui_pop_up;

        wnd_params.Buttons = new ArrayList();
        wnd_params.Buttons.Add(EButton.Yes);
        wnd_params.Buttons.Add(EButton.No);

        wnd_params.Style = OnCancelForge;
        DialogManager.ShowDialogWindowNGUI(wnd_params);
    }



    private bool OnCancelForge(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            CancelExtendPacket packet = new CancelExtendPacket();
            ServerHandler.QueuePacket(packet, OnCancelEndCraft);
        }

        // The handler returns true for every button; only Yes sends the cancel packet.
        return true;
    }

    private void OnCancelEndCraft(object sender, EventArgs e)
    {
        if (this == null)
            return;

        WrapWndParams wnd_params = new WrapWndParams(3009);
        wnd_params.Caption = Locale.GetText("info");
        wnd_params.text = Locale.GetText("forge_return_payment");
        wnd_params.Buttons = new ArrayList();
        wnd_params.Buttons.Add(EButton.Ok);

        DialogManager.ShowDialogWindowNGUI(wnd_params);

        // The improvement is ended locally only after the server has confirmed the cancel.
        World.GetCharacter().GetInventory().DeleteRecipe(item);

        if (onCancelResult != null)
            onCancelResult(sender);
    }

    private void OnEndCraft()
    {
        if (endCallBack != null)
            endCallBack(null, null);
    }
}
