/*
 * Keeps the rate_for_one_dollar config value, which must be a boxed int.
 */
using UnityEngine;

class DollarRatePrice : PriceBase
{
	public int rate;
	
	internal DollarRatePrice (object o)
	{
		rate = (int)o;
	}

	internal override GameConfigKey Source 
	{ 
		get 
		{ 
			return GameConfigKey.rate_for_one_dollar;
		}
	}
}
