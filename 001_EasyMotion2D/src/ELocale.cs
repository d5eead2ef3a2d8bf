// Key, Keys and Param are the locale-id table ELocale under the names their callers use.
global using Key = ELocale;
global using Keys = ELocale;
global using Param = ELocale;

/// <summary>
/// Locale text ids of the messages, labels and captions that the code names (Locale.GetText). Key,
/// Keys and Param are this same table under the names some files use. The values are free of the
/// numeric ids the code uses elsewhere; the locale data carries their texts.
/// </summary>
internal static class ELocale
{
	internal const int INTERNET_PROBLEM = 50001;
	internal const int CONTENT_PROBLEM = 50002;
	internal const int level = 50003;
	internal const int ib_confirm_friend_del = 50004;
	internal const int ib_confirm_friend_del_title = 50005;
	internal const int gifty = 50006;
	internal const int sent_gift_format = 50007;
	internal const int set_something_gift_messege = 50008;
	internal const int PlayerName = 50009;
	internal const int MessageTxt = 50010;
	internal const int Warning = 50011;
	internal const int FindFriendError = 50012;
}
