/// <summary>
/// Data holder for a player's account and look fields. Its four strings start empty rather than
/// null, and isReady starts false.
/// </summary>
internal class FacebookSyncData
{
    internal string playerId;

    internal string password;

    internal string mail;

    internal string name;

    internal ERace race;

    internal EGender gender;

    internal int head;

    internal int body;

    internal bool isReady;

    public FacebookSyncData()
    {
        this.playerId = string.Empty;
        this.password = string.Empty;
        this.mail = string.Empty;
        this.name = string.Empty;
    }
}
