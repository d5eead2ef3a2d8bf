// Stands in for part of the NGUI interface library: UIPopupList, a list of choices of which one is selected. It keeps
// the items and the selection, shows the selection on its text label, and sends functionName with the selected item
// to eventReceiver when the selection changes. The drop-down itself is drawing and stays plain.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Popup List")]
public class UIPopupList : MonoBehaviour
{
	/// <summary>
	/// Label that shows the selected item, if any.
	/// </summary>
	public UILabel textLabel;

	public List<string> items = new List<string>();

	/// <summary>
	/// Receives functionName with the selected item; the list's own object when left empty.
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[HideInInspector][SerializeField] string mSelectedItem;

	public string selection
	{
		get
		{
			return mSelectedItem;
		}
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (textLabel != null) textLabel.text = value;

				GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
				if (!string.IsNullOrEmpty(functionName))
				{
					receiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	void Start()
	{
		// A list with no selection starts on its first item.
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) selection = items[0];
		else if (textLabel != null && mSelectedItem != null) textLabel.text = mSelectedItem;
	}
}
