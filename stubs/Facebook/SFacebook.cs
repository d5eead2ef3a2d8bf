// Stand-in for SFacebook, the Facebook member of the social-network classes (beside SVKontakte and
// SOdnoklassniki) that SocialPlugin.Login creates. Not the original: only the constructor SocialPlugin calls,
// which, as its siblings' constructors do, adds the given handler for the sign-in outcome.
using System;

public class SFacebook : SocialNetwork
{
	internal SFacebook(EventHandler AutorizeResult)
	{
		AddResultHandler(AutorizeResult);
	}
}
