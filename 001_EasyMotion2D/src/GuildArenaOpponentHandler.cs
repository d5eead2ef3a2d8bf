/*
 * Fills one guild-arena opponent entry from a CharacterInfo, showing avatar, race-coloured
 * background, name, level and a heart coloured from GetLife over GetItemChance. A click forwards
 * the opponent to eventReciever as OnSelectOpponent.
 */
using UnityEngine;

public class GuildArenaOpponentHandler : MonoBehaviour
{
	public UILabel			labelName;
	public UILabel			labelLevel;
	public UISprite			spriteHeart;
	public UISprite			spriteAvaBg;
	public UITexture		textureAva;
	public CharacterInfo	opponent;
	public GameObject		eventReciever;
		
	internal void Init (CharacterInfo m_char)
	{
		opponent						= m_char;
		// The avatar texture and background colour come from the opponent's character.
		textureAva.TextureName			= opponent.appearanceCatalog.getAvaTexturePath();
		spriteAvaBg.color				= ColorManager.GetRaceColor(opponent.CurrRace);
		labelName.text					= World.GetPlayerNameColored(opponent.GetLocale());
		labelLevel.text					= opponent.GetLevel().ToString() + Locale.GetText (624);
		
		SetHearthColor();
	}
	
	void SetHearthColor ()
	{
		// Thresholds on the percentage: 60 or more gives green, 30 or more yellow, above 0 red,
		// otherwise gray. For example, 45 of 100 gives 45 %, so yellow.
		float	percent			= ((float)opponent.GetLife() / (float)opponent.GetItemChance()) * 100f;
		if(percent >= 60f){
			spriteHeart.color	= Color.green;
		}else
		if(percent >= 30f){
			spriteHeart.color	= Color.yellow;
		}else
		if(percent > 0f){
			spriteHeart.color	= Color.red;
		}else{
			spriteHeart.color	= Color.gray;
		}
	}
	
	void OnItemClick()
	{
		if(eventReciever != null){
			// DontRequireReceiver lets the message go out even if no component on the receiver
			// handles it.
			eventReciever.SendMessage("OnSelectOpponent",opponent,SendMessageOptions.DontRequireReceiver);
		}
	}	
}
