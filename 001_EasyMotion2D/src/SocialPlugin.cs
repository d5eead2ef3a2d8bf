// Shortcut to abstract things
public class SocialPlugin
{
	/// <summary>
	/// Stores a new network object in currentSocial and starts it, by Login or, for one type,
	/// RequestUserInfo; the result is false for every type.
	/// </summary>
	public static bool Login(SocialOuthType type)
	{
		switch (type)
		{
		case SocialOuthType.odnoclassniki:
			// No result handler is attached.
			currentSocial = new SOdnoklassniki(null);
			currentSocial.Login();
			break;
		case SocialOuthType.facebook:
			currentSocial = new SFacebook(null);
			currentSocial.RequestUserInfo();
			break;
		case SocialOuthType.vkontakte:
			currentSocial = new SVKontakte(null);
			currentSocial.Login();
			break;
		}
		
		return (false);
	}

	public static SocialNetwork currentSocial = null;

	public enum SocialOuthType
	{
		odnoclassniki = 0,
		vkontakte = 1,
		facebook = 2
	}
}
