/*
 * Unrelated small types: an item wrapper, the ore forge screen, a price read from config data, a
 * guild deposit packet, and two plain data holders.
 */
using System;
using System.Collections.Generic;

class ItemHolder
{
    internal ItemHandler Item;

    internal ItemHolder(ItemHandler it)
    {
        Item = it;
    }
}

class GameForgeOreScreen : ScreenBase
{
    public GameForgeOreScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.game_forge_ore; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIGameForge3x3", PanelNames.Forge3x3Panel(), false);
    }

    /// <summary>
    /// Back is passed to the loaded panel through SendMessage("OnBack") rather than leaving the
    /// screen here.
    /// </summary>
    protected override void Back(object sender, EventArgs eventData)
    {
        m_ScreenGameObject.SendMessage("OnBack");
    }
}

class NewItemsPrice : PriceBase
{
    /// <summary>
    /// Three slots; the constructor fills only slots 0 and 1, and any missing key leaves its slot
    /// at 0.
    /// </summary>
    public Int32[] cost_new_items = new Int32[3];

    internal override GameConfigKey Source
    {
        get
        {
            return GameConfigKey.shop_new_items_price;
        }
    }

    internal NewItemsPrice(System.Object o)
    {
        // o must be a dictionary holding a "price" dictionary; another type throws
        // InvalidCastException, and a missing "price" key throws KeyNotFoundException.
        Dictionary<String, Object> data_1 = (Dictionary<String, Object>)o;
        Dictionary<String, Object> data_2 = (Dictionary<String, Object>)data_1["price"];

        if (data_2.ContainsKey("money1"))
            cost_new_items[0] = GetValue(data_2["money1"]);
        if (data_2.ContainsKey("money2"))
            cost_new_items[1] = GetValue(data_2["money2"]);
        // money3 is added into slot 1 with money2, so slot 2 stays 0; for example, money1 4,
        // money2 5 and money3 3 give [4, 8, 0].
        if (data_2.ContainsKey("money3"))
            cost_new_items[1] += GetValue(data_2["money3"]);

    }
}

class GuildPutMoneyPacket : Packet
{
    internal GuildPutMoneyPacket(Int32 money1, Int32 money2)
    {
        // Both amounts are always sent, including zeros.
        m_form.AddIntField("money1", money1);
        m_form.AddIntField("money2", money2);
    }

    override internal String GetAddUrl()
    {
        return "guild/put_money/";
    }

    override internal string GetModelName()
    {
        return "guild";
    }
}

class SlotMoveTarget
{
    public SlotHandler dest;
    public SlotHandler src;

    public SlotMoveTarget()
    {
    }
}

class ProgressInfo
{
    public Int32 max_value;
    public Int32 curr_value;
    
    public string text;

    public ProgressInfo()
    {
        text = string.Empty;
    }
}
