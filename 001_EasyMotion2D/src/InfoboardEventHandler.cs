/*
 * Holds the widgets and parameters of one infoboard entry, and makes its background sprite and box
 * collider taller when a label reports a greater height.
 */
using UnityEngine;

public class InfoboardEventHandler : MonoBehaviour
{
	public UISprite icon;
	public UISlicedSprite bgSprite;
	public UILabel dateLabel;
	public UILabel shortLabel;
	public UILabel longLabel;
	public UILabel labelButton;
	public string strParam = "";
	public string strParam2 = "";
	public int intParam = -1;
	public int LocationID;
	public bool isFriends;
	public Transform infoButton;

	void OnLabelCalc(UILabel lbl)
	{
		// Height is the label's relative height times its scale. The size only grows; a shorter
		// label leaves it as it is.
		float sz = lbl.relativeSize.y * lbl.transform.localScale.y; 

		if(bgSprite.transform.localScale.y < sz)
		{
			TransformTools.LocalScaleY(bgSprite.transform, sz);

			BoxCollider box = transform.GetComponent<BoxCollider>();
			if(box != null)
			{
				Vector3 v = box.size;
				v.y = sz;
				box.size = v;
			}
		}
	}
}
