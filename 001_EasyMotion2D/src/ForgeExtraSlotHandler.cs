/*
 * Switches a forge slot's sprite to its pocket-on image the first time it is called; later calls
 * do nothing, since nothing here resets the flag.
 */
using UnityEngine;

public class ForgeExtraSlotHandler : MonoBehaviour
{
	internal bool pocketActivated;
	public UISprite spriteSlot;
	public GameForgeElementHandler element;

	internal void ActivatePocketSprite()
	{
		if (!this.pocketActivated)
		{
			this.pocketActivated = true;
			this.spriteSlot.spriteName = "forge_minigame_pocket_on";
			this.spriteSlot.MakePixelPerfect();
		}
	}
}
