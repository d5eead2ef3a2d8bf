/// <summary>
/// Tapjoy view kinds: offer wall, full-screen ad, daily reward ad, video ad.
/// </summary>
public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	DAILY_REWARD_AD,
	VIDEO_AD 
}
