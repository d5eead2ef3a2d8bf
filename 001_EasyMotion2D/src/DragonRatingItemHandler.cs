/*
 * Holds references to one rating row's widgets: its labels, prize texture and four background
 * sprites. Both rating handlers fill these in.
 */
using UnityEngine;

public class DragonRatingItemHandler : MonoBehaviour
{
	[SerializeField] public UILabel m_Num;
	[SerializeField] public UILabel m_UserName;
	[SerializeField] public UILabel m_Damage;
	[SerializeField] public UILabel m_Reward;
	[SerializeField] public UITexture m_Item;
	[SerializeField] public UISlicedSprite m_SP1;
	[SerializeField] public UISlicedSprite m_SP2;
	[SerializeField] public UISlicedSprite m_SP3;
	[SerializeField] public UISlicedSprite m_SP4;

	void Start()
	{
	}

	void Update()
	{
	}
}
