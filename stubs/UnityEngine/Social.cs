// Part of the stand-in for the Unity engine (UnityEngine.dll): the social platform interfaces that the game's own
// UnityEngine.SocialPlatforms classes (GPGLocalUser, GPGLeaderboard, GPGAchievementDescription) implement.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface IScore
	{
	}

	public interface ILeaderboard
	{
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		bool loading { get; }
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
	}

	/// <summary>
	/// Unity's Range holds from and count, and its UserState, UserScope and TimeScope have values;
	/// here all four are empty.
	/// </summary>
	public struct Range
	{
	}

	public enum UserState
	{
	}

	public enum UserScope
	{
	}

	public enum TimeScope
	{
	}
}
