/// <summary>
/// Account or social network kinds, implicitly numbered with game as 0.
/// </summary>
public enum ESocialType { game, email, facebook, vk, tango }
