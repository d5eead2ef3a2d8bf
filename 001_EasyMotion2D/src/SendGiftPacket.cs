/// <summary>
/// Sends a gift key to another user through shop/send_gift/ with a message and a private flag, with
/// the model names current_user and send_gift.
/// </summary>
internal class SendGiftPacket : Packet
{
    public SendGiftPacket(string user_id, string key, bool private_msg, string msg)
    {
        m_form.AddField("to_id", user_id);
        m_form.AddField("key", key);
        m_form.AddField("message", msg);
        // bool.ToString gives True or False, capitalised.
        m_form.AddField("private", private_msg.ToString());
    }

    internal override string GetModelName()
    {
        return "current_user;send_gift";
    }

    internal override string GetAddUrl()
    {
        return "shop/send_gift/";
    }
}
