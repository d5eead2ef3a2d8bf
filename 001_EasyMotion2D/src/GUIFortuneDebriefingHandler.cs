/*
 * Fills a wheel-of-fortune result popup from a WheelOfFortuneResult. Init removes the texture,
 * sprite or count widget whose field is empty or zero, and fills the rest. It then picks one of
 * two locale texts and effects, and keeps the close callback. The label is given this transform
 * and the name OnRecalcContent, which asks the table to reposition. OK, back and any key all close
 * through OnOkClick, which reports EButton.Ok to the callback and destroys the popup.
 */
using UnityEngine;

public class GUIFortuneDebriefingHandler : MonoBehaviour
{
	private ButtonResultHandler m_closeDelegate;
	
	public UILabel text;
	public UIButtonsGroup RewardGroup;
	public UISprite rewardSprite;
	public UILabel rewardText;
	
	public UITexture rewardTexture;
	public UITable table;

	internal void Init(WheelOfFortuneResult fortuneRusult, ButtonResultHandler _closeDelegate)
	{
		m_closeDelegate = _closeDelegate;

		// texture
		if (string.IsNullOrEmpty(fortuneRusult.textureName))
		{
			Object.Destroy(rewardTexture.gameObject);
		}
		else
		{
			rewardTexture.m_UseAutoPixelPerfect = true;
			rewardTexture.useMaxHeight = true;
			rewardTexture.maxHeight = 56;
			rewardTexture.TextureName = fortuneRusult.textureName;
		}
		// stiker
		if (string.IsNullOrEmpty(fortuneRusult.spriteName))
		{
            Object.Destroy(rewardSprite.gameObject);
        }
		else
		{
			rewardSprite.spriteName = fortuneRusult.spriteName;
		}
		// count
		if (fortuneRusult.count == 0)
		{
			Object.Destroy(rewardText.gameObject);
		}
		else
		{            
			// Wraps the count in a colour tag that [-] closes. EColor.shrums is used when the
			// sprite is i_shroo, otherwise EColor.veliriums; for a count of 5 the text is the
			// colour prefix, then 5, then [-].
			rewardText.text = ColorManager.GetColorNGUI(fortuneRusult.spriteName == "i_shroo" ? EColor.shrums : EColor.veliriums) + fortuneRusult.count + "[-]";
		}

		RewardGroup.repositionNow = true;
		text.eventReciever = transform;
		text.functionNameOnRecalc = "OnRecalcContent";
		
		// A null or empty textureName also takes the else branch, so it shows text 1899 with the
		// level-up effect.
		if (fortuneRusult.textureName == "i_000")
		{
			text.text = Locale.GetText(1900);
			World.PlayFx("ui_neudacha");
		}
		else
		{
			text.text = Locale.GetText(1899);
			World.PlayFx("ui_level_up");
		}
	}

	private void OnRecalcContent()
	{
		table.repositionNow = true;
	}	

	void OnOkClick()
	{
		if (m_closeDelegate != null)
		{
			m_closeDelegate(null, EButton.Ok);
		}
		Destroy(gameObject);
	}

	private void OnGlobalBackClick()
	{
		OnOkClick();
	}

	private void OnGlobalKeyClick(KeyCode key)
	{
		OnOkClick();
	}
}
