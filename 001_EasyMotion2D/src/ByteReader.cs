using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helper class capable of reading basic data types from a byte array.
/// </summary>

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	/// <summary>
	/// Byte array must be in UTF8 format.
	/// </summary>

	public ByteReader (byte[] bytes) { mBuffer = bytes; }

	/// <summary>
	/// Convenience constructor that will load the specified resource file.
	/// </summary>

	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }

	/// <summary>
	/// Whether the buffer has something to read.
	/// </summary>

	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	/// <summary>
	/// Convert a byte array into a string.
	/// </summary>

	static string ReadLine (byte[] buffer, int start, int count)
	{
		return System.Text.Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Read a single line from the buffer.
	/// </summary>

	public string ReadLine ()
	{
		int max = mBuffer.Length;

		// Skip empty characters
		while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

		int end = mOffset;

		if (end < max)
		{
			while (end < max)
			{
				int ch = mBuffer[end++];

				// A line ends only at '\n' or '\r'. The end-of-line byte is left out of the
				// string.
				if (ch == '\n' || ch == '\r')
				{
					string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
					mOffset = end;
					return line;
				}
			}
		}
		// Text after the last line break is returned as the final line. For example, "a=1\nb=2" yields "a=1" and "b=2".
		if (end > mOffset)
		{
			string last = ReadLine(mBuffer, mOffset, end - mOffset);
			mOffset = max;
			return last;
		}
		mOffset = max;
		return null;
	}

	/// <summary>
	/// Assume that the entire file is a collection of key/value pairs.
	/// </summary>
	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string>	dict = new Dictionary<string, string>();
		char[] separator = new char[] {'='};

		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;

			// Splits at the first '=' only, so "k=a=b" gives the value "a=b". A line with nothing
			// before or after the '=' is ignored, and a repeated key keeps its last value.
			string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);

			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim();
				dict[key] = val;
			}
		}
		return	dict;
	}
}
