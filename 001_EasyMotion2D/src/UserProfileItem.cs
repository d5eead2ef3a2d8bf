/*
 * Equipment slot in the profile. SetItem loads the item's texture and scales it to fit the slot.
 * Pressing the slot fills a shared info balloon and shows it above the slot. The balloon fades in,
 * stays for a 2.5 second tween, fades out and is then deactivated.
 */
using UnityEngine;

public class UserProfileItem : MonoBehaviour
{
	
	public Transform item;
	public UITexture itemTexture;
	
	public EItemType itemType;
	
	[HideInInspector]
	internal Transform itemInfoBaloon; // clone
	
	private bool showing = false;
	
	private Item itemInfo;

	public UISlicedSprite bgsprite;

	internal void SetItem(Item m_item)
	{
		itemInfo = m_item;
		
		itemTexture.m_EventTextureLoad += Completed;
		itemTexture.TextureName = m_item.displayName;
	}
	
	/// <summary>
	/// Runs once per SetItem because it unsubscribes itself. The slot is 80 percent of the
	/// background's scale, and the texture is only ever shrunk, uniformly, by the smaller factor.
	/// For example, slot 100x100 and texture 160x120 give factors 0.5 and 0.667, so 0.5 is used. A
	/// smaller texture keeps scale 1.
	/// </summary>
	void Completed(System.Object sender, System.EventArgs e)
	{
		itemTexture.m_EventTextureLoad -= Completed;
		
		Vector2 textureSize = new Vector2();
		textureSize.x = ((UITexture)sender).material.mainTexture.width;
		textureSize.y = ((UITexture)sender).material.mainTexture.height;
		
		Vector3 slotSize = bgsprite.transform.localScale;
		slotSize = slotSize * 0.8f;
		
		Vector2 scale = Vector2.one;

		if(textureSize.x > slotSize.x)
			scale.x = slotSize.x / textureSize.x;
		if(textureSize.y > slotSize.y)
			scale.y = slotSize.y / textureSize.y;

		item.localScale = new Vector3((scale.y<scale.x)?scale.y:scale.x,(scale.y<scale.x)?scale.y:scale.x,1f);
	}
	
	void OnPress(bool isPressed)
	{		
		if(itemInfoBaloon == null)
			return;
		
		if(isPressed)
		{
			showing = true;
		
			TransformTools.SetActiveRecursively(itemInfoBaloon.gameObject, true);					
			EnableBaloon(false);
	
			BindInfo();
				
			Vector3 tmp_pos = itemInfoBaloon.transform.localPosition;
			tmp_pos.x = this.transform.localPosition.x;
			tmp_pos.y = 112;
			
			itemInfoBaloon.transform.localPosition = tmp_pos;
			
			if(World.UseDebugLog) Debug.LogWarning ("OnPress ");
			TweenValueInt tween = TweenValueInt.Begin(itemInfoBaloon.gameObject, 2.5f, 0, 10);
			tween.eventReceiver = this.gameObject;
			tween.target = this.transform;
			tween.functionNameFinish = "OnFinishTime";
		}
	}

	void OnFinishTime()
	{
		if(itemInfoBaloon == null)
			return;
		
		EnableBaloon(true);
	}

	/// <summary>
	/// True fades each child to alpha 0 and routes OnColorEnd to this object, which deactivates the
	/// balloon. False fades each child to alpha 1 with no receiver.
	/// </summary>
	void EnableBaloon(bool _hide)
	{
		for(int i=0;i<itemInfoBaloon.transform.childCount;i++)
		{
			TweenColor tween = TweenColor.Begin(itemInfoBaloon.transform.GetChild(i).gameObject, 0.3f, new Color(1f,1f,1f,_hide?0:1));
			tween.eventReceiver = _hide?this.gameObject:null;
			tween.callWhenFinished = "OnColorEnd";
		}
	}
	
	void OnColorEnd()
	{
		TransformTools.SetActiveRecursively(itemInfoBaloon.gameObject, false);
	}
	
	void BindInfo()
	{
		SkillLevelInfo info = itemInfo.BuildTooltipDefault(false, true, false);
		itemInfoBaloon.GetComponent<InfoBaloonHandler>().SetupDescription(info);
	}
}
