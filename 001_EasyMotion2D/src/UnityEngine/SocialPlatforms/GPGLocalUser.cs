/*
 * Represents the signed-in player for Unity's social API by delegating sign-in to the NerdGPG
 * singleton. Authenticate stores the caller's callback, calls init and then starts signIn. When
 * sign-in reports back, authCallback copies the result, player ID and player name into this object
 * before passing the result on. The other profile fields are plain stored values.
 */
using System;
using UnityEngine;

namespace UnityEngine.SocialPlatforms
{
	public class GPGLocalUser : ILocalUser, IUserProfile
	{
		/// <summary>
		/// This holds the callback between Authenticate and authCallback, and each call to
		/// Authenticate replaces the previous one.
		/// </summary>
		private Action<bool> _callback;

		private string _id;

		private Texture2D _image;

		private bool _isFriend;

		private UserState _state;

		private string _userName;

		private bool _authenticated;

		private IUserProfile[] _friends;

		private bool _underage;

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

		public Texture2D image
		{
			get
			{
				return this._image;
			}
			set
			{
				this._image = value;
			}
		}

		public bool isFriend
		{
			get
			{
				return this._isFriend;
			}
			set
			{
				this._isFriend = value;
			}
		}

		public UserState state
		{
			get
			{
				return this._state;
			}
			set
			{
				this._state = value;
			}
		}

		public string userName
		{
			get
			{
				return this._userName;
			}
			set
			{
				this._userName = value;
			}
		}

		public bool authenticated
		{
			get
			{
				return this._authenticated;
			}
			set
			{
				this._authenticated = value;
			}
		}

		public IUserProfile[] friends
		{
			get
			{
				return this._friends;
			}
			set
			{
				this._friends = value;
			}
		}

		public bool underage
		{
			get
			{
				return this._underage;
			}
			set
			{
				this._underage = value;
			}
		}

		public GPGLocalUser()
		{
		}

		public void Authenticate(Action<bool> callback)
		{
			this._callback = callback;
			NerdGPG.Instance().init();
			NerdGPG.Instance().signIn(new Action<bool>(this.authCallback));
		}

		private void authCallback(bool result)
		{
			// State is written before the stored callback runs, so the callback can read
			// authenticated, id and userName. The ID and name are fetched whether sign-in
			// succeeded or failed.
			this.authenticated = result;
			this.id = NerdGPG.Instance().getPlayerID();
			this.userName = NerdGPG.Instance().getPlayerName();
			this._callback(result);
		}

		public void LoadFriends(Action<bool> callback)
		{
		}
	}
}
