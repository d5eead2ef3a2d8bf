/*
 * Shows the dragon fight outcome picture for a set time, then puts music and HUD back. Init must
 * run before Start so the victory or defeat texture and sounds are chosen. Start remembers the
 * character's HUD mode and hides the HUD on non-widescreen displays. Update destroys the object
 * once time reaches zero. OnDestroy clears isActive, replays the current screen's track and
 * restores the HUD, preferring the current screen's own HUD state.
 */
using UnityEngine;

public class DragonOutroHandler : MonoBehaviour
{
	[SerializeField] UITexture m_Texture;
	string win = "dr_outro_win";
	string loose = "dr_outro_lose";

	string curr = string.Empty;
	bool win_loose;
	/// <summary>
	/// True from Awake until OnDestroy.
	/// </summary>
	internal static bool isActive;

	/// <summary>
	/// Seconds left before the outro removes itself; the default is 4.
	/// </summary>
	public float time = 4;
	ViewVisibilityMode curr_hud = ViewVisibilityMode.everythinghide;

	void Awake()
	{
		isActive = true;
	}

	void Update()
	{
		time-= Time.deltaTime;
		if (time <= 0.0f) Destroy(gameObject);
	}

	void Start()
	{				
		m_Texture.TextureName = curr;
		
		if (win_loose)
		{			
			World.PlayMusicPositioned("cut_sfx_dragon_victory", false, false, true);			
			World.PlayFx("mg_dragon_victory");
		}
		else
		{
			World.PlayMusicPositioned("cut_sfx_dragon_defeat", false, false, true);
			World.PlayFx("mg_dragon_defeat");
		}

		curr_hud = World.GetCharacter().curr_hud;

		if (!ScreenScaler.IsWideScreen())
		{
			World.Instance.m_UIAnchor.SendMessage("ResetOffsetIPone");
			World.GetCharacter().OnHUD(ViewVisibilityMode.everythinghide);
		}
	}

	internal void Init(bool _win)
	{
		win_loose = _win;
		curr = _win ? win : loose;
	}

	void OnDestroy()
	{
		isActive = false;
		World.PlayMusicPositioned(BaseScreenHandler.GetScreenTrack(World.GetCurrentScreen()), true, false, true);
		if (!ScreenScaler.IsWideScreen())
		{
			World.Instance.m_UIAnchor.SendMessage("SetOffsetIPone");
		}
		ScreenBase curscr = World.GetCurrentScreenBase();
		if (curscr != null)
		{
			// The HUD saved in Start is used only when there is no current screen base.
			curr_hud = curscr.GetHudState();
		}
		World.GetCharacter().Reinit();
		World.GetCharacter().OnHUD(curr_hud);
	}
}
