// Stand-in for the outside class bugreport.Bug, whose _0x531 gives the request code that every packet posts
// as "cw" (ServerHandler.RequestServer). Its real code is hidden and is not rebuilt here: this gives an opaque
// value computed from its two inputs (a SHA-256 of the URL and the request counter), nothing more.
using System;
using System.Security.Cryptography;
using System.Text;

namespace bugreport
{
	public class Bug
	{
		public string _0x531(string url, int counter)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(url + "\n" + counter));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}
	}
}
