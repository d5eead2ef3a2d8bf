/*
 * Offers three ways to rent the forge: two gold prices and one shroom price, all set in Init. Each
 * rent button re-checks the balance and shows a shortage dialog if it falls short. Otherwise it
 * reports true through closeCallback and destroys the dialog, while Back reports false. The
 * callback gets only the boolean as sender, not which option was chosen.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIForgeRentDialogHandler : MonoBehaviour
{
    public UILabel LabelCost1;
    public UILabel LabelCost2;
    public UILabel LabelCost3;

    public UIButtonColored buttonRent1;
    public UIButtonColored buttonRent2;
    public UIButtonColored buttonRent3;

    internal EventHandler closeCallback;

    private int rentCostGold;
    private int rentCostGold2;
    private int rentCostShroo;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        rentCostGold = 30;
        rentCostGold2 = 200;
        rentCostShroo = 300;

        LabelCost1.text = Locale.GetText("m_cost_description_for_forge").Replace("&value", rentCostGold.ToString());
        LabelCost2.text = Locale.GetText("m_cost_description_for_forge").Replace("&value", rentCostGold2.ToString());
        LabelCost3.text = Locale.GetText("m_cost_description_in_shroom_for_forge").Replace("&value", rentCostShroo.ToString());

        // Buttons are enabled from balances read once in Start; OnRentForge checks again at click
        // time.
        buttonRent1.IsEnable = World.GetCharacter().gold >= rentCostGold;
        buttonRent2.IsEnable = World.GetCharacter().gold >= rentCostGold2;
        buttonRent3.IsEnable = World.GetCharacter().shroom >= rentCostShroo;
    }

    private void OnBackClick()
    {
        if (closeCallback != null)
            closeCallback(false, null);

        // The callback runs before the dialog's GameObject is destroyed.
        Destroy(this.gameObject);
    }

    private void OnRent1Click()
    {
        OnRentForge(rentCostGold, 0);
    }

    private void OnRent2Click()
    {
        OnRentForge(rentCostGold2, 0);
    }

    private void OnRent3Click()
    {
        OnRentForge(0, rentCostShroo);
    }

    /// <summary>
    /// The unused currency is passed as 0, which passes its check whenever the balance is not
    /// negative. Gold is checked before shrooms, so OnRent3Click (0, 300) with 120 shrooms reaches
    /// the shroom dialog offering Cave, Dealer and Back.
    /// </summary>
    private void OnRentForge(int costGold, int costShroo)
    {
        if (costGold > World.GetCharacter().gold)
        {
            WrapWndParams wnd_params = new WrapWndParams(2054);
            wnd_params.NoticeId = "ib_forge_smith_angry";
            wnd_params.Caption = Locale.GetText("not_enough_gold");
            wnd_params.text = Locale.GetText("not_enough_gold_msg_forge");
            wnd_params.sound = EDialogSound.ui_negative;

            wnd_params.Buttons = new ArrayList();
            wnd_params.Buttons.Add(EButton.Back);
            DialogManager.ShowDialogWindowNGUI(wnd_params);
            return;
        }

        if (costShroo > World.GetCharacter().shroom)
        {
            WrapWndParams wnd_params = new WrapWndParams(2055);
            wnd_params.NoticeId = "ib_forge_smith_angry";
            wnd_params.Caption = Locale.GetText("not_enough_shrooms");
            wnd_params.text = Locale.GetText("not_enough_shrooms_msg_hire_assistants");
            wnd_params.sound = EDialogSound.ui_negative;

            wnd_params.Buttons = new ArrayList();
            wnd_params.Buttons.Add(EButton.Cave);
            wnd_params.Buttons.Add(EButton.Dealer);
            wnd_params.Buttons.Add(EButton.Back);
            DialogManager.ShowDialogWindowNGUI(wnd_params);
            return;
        }

        // The true value is boxed as the sender, and the EventArgs is null.
        if (closeCallback != null)
            closeCallback(true, null);

        Destroy(this.gameObject);
    }
}
