/// <summary>
/// Server error codes the client tests by name. AlchemyAlreadyStarted is the match-3 answer that
/// leaves no essence to play with, after which the alchemy game shows its no-essence notice.
/// </summary>
internal static class EErrorCode
{
	internal const int AlchemyAlreadyStarted = (int)ServerErrorCode.ACTIVITY_MATCH3_HAS_NO_ESSENCE;
}
