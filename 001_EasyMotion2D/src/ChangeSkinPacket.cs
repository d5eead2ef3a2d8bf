/// <summary>
/// Builds the form for player/change_skin/ from the hero's name, gender, race, head and body, with
/// current_user and user as its model names.
/// </summary>
internal class ChangeSkinPacket : Packet
{
    internal ChangeSkinPacket(string pl_name, ERace race, EGender gender, int head, int body)
    {
        m_form.AddField("name", pl_name);
        string str;
        // Only female maps to f; every other gender value is sent as m.
        if (gender == EGender.female)
        {
            str = "f";
        }
        else
        {
            str = "m";
        }
        string str2 = str;
        m_form.AddField("gender", str2);
        m_form.AddIntField("head", head);
        m_form.AddIntField("body", body);
        // The nose, eyes and mouth fields are always sent as 0.
        m_form.AddIntField("nose", 0);
        m_form.AddIntField("eyes", 0);
        m_form.AddIntField("mouth", 0);
        // Race goes out as its underlying integer in text, so an enum value of 2 is sent as the
        // string 2.
        m_form.AddField("race", ((int)race).ToString());
    }

    internal override string GetAddUrl()
    {
        return "player/change_skin/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
