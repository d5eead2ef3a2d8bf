/*
 * Defines a class that only its own code can construct; construction runs Init, which has an empty
 * body.
 */
using UnityEngine;

public class InfoBoardInfo {
	private InfoBoardInfo () {
		Init ();
	}

	private void Init () {
	
	}
}
