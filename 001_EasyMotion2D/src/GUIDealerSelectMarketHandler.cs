/*
 * Market choice popup: a button passes its kind to the callback given to Init and then closes,
 * while back closes without calling it.
 */
using System;
using UnityEngine;

public class GUIDealerSelectMarketHandler : MonoBehaviour
{

	private EventHandler closeCallback;

	public void Init(EventHandler _closeCallback)
	{
		closeCallback = _closeCallback;
	}

	private void OnBtnClick(int kind)
	{
		if (closeCallback != null)
		{
			closeCallback(kind, null);
		}

		UnityEngine.Object.Destroy(gameObject);
	}

	private void OnBackClick()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
