/*
 * Implements Unity's ILeaderboard, but only id, range, timeScope and userScope are stored. The
 * other members return fixed values, and the two methods have empty bodies.
 */
using System;
using UnityEngine;

namespace UnityEngine.SocialPlatforms
{
	public class GPGLeaderboard : ILeaderboard
	{
		private string _id;

		private Range _range;

		private TimeScope _timeScope;

		private UserScope _userScope;

		public string id
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		/// <summary>
		/// This is always false, so a caller polling for loading to finish sees it as finished at
		/// once.
		/// </summary>
		public bool loading
		{
			get
			{
				return false;
			}
		}

		public IScore localUserScore
		{
			get
			{
				return null;
			}
		}

		public uint maxRange
		{
			get
			{
				return uint.MinValue;
			}
		}

		public Range range
		{
			get
			{
				return this._range;
			}
			set
			{
				this._range = value;
			}
		}

		/// <summary>
		/// This returns null rather than an empty array, so callers must check for null before
		/// iterating.
		/// </summary>
		public IScore[] scores
		{
			get
			{
				return null;
			}
		}

		public TimeScope timeScope
		{
			get
			{
				return this._timeScope;
			}
			set
			{
				this._timeScope = value;
			}
		}

		public string title
		{
			get
			{
				return string.Empty;
			}
		}

		public UserScope userScope
		{
			get
			{
				return this._userScope;
			}
			set
			{
				this._userScope = value;
			}
		}

		public GPGLeaderboard()
		{
		}

		/// <summary>
		/// The body is empty, so the callback passed in is never invoked.
		/// </summary>
		public void LoadScores(Action<bool> callback)
		{
		}

		public void SetUserFilter(string[] userIDs)
		{
		}
	}
}
