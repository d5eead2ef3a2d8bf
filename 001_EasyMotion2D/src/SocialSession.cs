/*
 * Adds nothing to SocialBase except an empty public constructor.
 */
using UnityEngine;

class SocialSession : SocialBase 
{
	public SocialSession ()
	{
		
	}
}
