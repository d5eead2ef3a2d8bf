/*
 * Hands out increasing client ids from a static counter; the first is 1.
 */
using System.Runtime.CompilerServices;

internal class IdGenerator
{
	private static long ClientID;

	static IdGenerator()
	{
	}

	internal static long GetID()
	{
		IdGenerator.ClientID += 1;
		return IdGenerator.ClientID;
	}
}
