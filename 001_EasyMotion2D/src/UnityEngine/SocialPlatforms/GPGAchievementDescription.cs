/*
 * A plain record of one achievement for Unity's IAchievementDescription interface. Each property
 * reads and writes its own backing field with no checks or side effects, so any value a caller
 * stores is returned unchanged, including null strings or a null image.
 */
using UnityEngine;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// The default constructor sets nothing, so the strings and image start null, points starts at
	/// 0 and hidden starts false.
	/// </summary>
	public class GPGAchievementDescription : IAchievementDescription
	{
		private string _achievedDescription;

		private bool _hidden;

		private string _id;

		private Texture2D _image;

		private int _points;

		private string _title;

		private string _unachievedDescription;

		public string achievedDescription
		{
			get
			{
				return this._achievedDescription;
			}
			set
			{
				this._achievedDescription = value;
			}
		}

		public bool hidden
		{
			get
			{
				return this._hidden;
			}
			set
			{
				this._hidden = value;
			}
		}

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

		public int points
		{
			get
			{
				return this._points;
			}
			set
			{
				this._points = value;
			}
		}

		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}

		public string unachievedDescription
		{
			get
			{
				return this._unachievedDescription;
			}
			set
			{
				this._unachievedDescription = value;
			}
		}

		public GPGAchievementDescription()
		{
		}
	}
}
