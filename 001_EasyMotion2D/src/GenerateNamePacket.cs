/// <summary>
/// Asks player/generate_name/ for count names of one gender, with name and generated_names as its
/// model names.
/// </summary>
internal class GenerateNamePacket : Packet
{
    internal GenerateNamePacket(EGender _gender, int count)
    {
        string str;
        // Only male maps to m here, and any other gender value is sent as f, the reverse of
        // ChangeSkinPacket's default.
        if (_gender == EGender.male)
        {
            str = "m";
        }
        else
        {
            str = "f";
        }
        string str2 = str;
        m_form.AddField("gender", str2);
        m_form.AddIntField("cnt", count);
    }

    internal override string GetAddUrl()
    {
        return "player/generate_name/";
    }

    internal override string GetModelName()
    {
        return "name;generated_names";
    }
}
