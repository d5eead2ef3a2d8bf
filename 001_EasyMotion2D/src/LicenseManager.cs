/*
 * Keeps license details in static fields and checks the key against values derived from the email
 * and license type. Every setter clears the cached result. Validate therefore recomputes after any
 * change and otherwise returns the cached true.
 */
using System;
using System.Text;

public static class LicenseManager
{
	public enum LicenseType
	{
		Single,
		Team
	}

	private static string _name = string.Empty;

	private static string _email = string.Empty;

	private static LicenseManager.LicenseType _licenseType;

	private static string _key = string.Empty;

	private static int _dL;

	private static bool isValid;

	public static string Name
	{
		get
		{
			return LicenseManager._name;
		}
		set
		{
			LicenseManager.isValid = false;
			LicenseManager._name = value;
		}
	}

	public static string Email
	{
		get
		{
			return LicenseManager._email;
		}
		set
		{
			LicenseManager.isValid = false;
			LicenseManager._email = value;
		}
	}

	public static LicenseManager.LicenseType Type
	{
		get
		{
			return LicenseManager._licenseType;
		}
		set
		{
			LicenseManager.isValid = false;
			LicenseManager._licenseType = value;
		}
	}

	public static string Key
	{
		get
		{
			return LicenseManager._key;
		}
		set
		{
			LicenseManager.isValid = false;
			LicenseManager._key = value;
		}
	}

	public static int DL
	{
		get
		{
			return LicenseManager._dL;
		}
		set
		{
			LicenseManager.isValid = false;
			LicenseManager._dL = value;
		}
	}

	public static bool Validate()
	{
		if (LicenseManager.isValid)
		{
			return LicenseManager.isValid;
		}
		// A missing name, email or key fails at once without hashing; the name is only checked for
		// presence.
		if (string.IsNullOrEmpty(LicenseManager._name) || string.IsNullOrEmpty(LicenseManager._email) || string.IsNullOrEmpty(LicenseManager._key))
		{
			LicenseManager.isValid = false;
			return false;
		}
		string text = string.Empty;
		// A fixed ASCII suffix, chosen by license type, is appended to the trimmed email before
		// hashing.
		if (LicenseManager._licenseType == LicenseManager.LicenseType.Single)
		{
			string @string = Encoding.ASCII.GetString(new byte[]
			{
				115,
				105,
				110,
				103,
				108,
				101
			});
			text += @string.Trim();
		}
		else if (LicenseManager._licenseType == LicenseManager.LicenseType.Team)
		{
			string string2 = Encoding.ASCII.GetString(new byte[]
			{
				116,
				101,
				97,
				109
			});
			text += string2.Trim();
		}
		string text2 = LicenseManager._email.Trim() + text.Trim();
		// Up to ten candidates are tried. The first hashes email plus suffix, and each later one
		// hashes email plus suffix plus the previous loop index, so the second uses the suffix
		// followed by "0". Each hash is uppercased, cut into four 4-character groups starting at
		// positions 0, 3, 7 and 11, and joined with '-'.
		for (int i = 0; i < 10; i++)
		{
			text2 = LicenseManager.HashString(text2).ToUpperInvariant();
			string[] array = new string[4];
			array[0] = text2.Substring(0, 4);
			array[1] = text2.Substring(3, 4);
			array[2] = text2.Substring(7, 4);
			array[3] = text2.Substring(11, 4);
			text2 = array[0] + "-" + array[1] + "-" + array[2] + "-" + array[3];
			// The key is trimmed and compared case-sensitively with invariant culture; the
			// candidate is already uppercase.
			if (string.Compare(LicenseManager._key.Trim(), text2, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				LicenseManager.isValid = true;
				return true;
			}
			text2 = LicenseManager._email.Trim() + text.Trim() + i.ToString();
		}
		// A failed check leaves isValid false, so the next call repeats the whole search.
		return false;
	}

	private static string HashString(string input)
	{
		return string.Empty;
	}
}
