/*
 * Holds one help list row's page id, icon and label, which the help window fills and reads.
 */
using UnityEngine;

public class GUIHelpItemHandler : MonoBehaviour {
	public int helpID;
	public UITexture icon;
	public UILabel label;
}
