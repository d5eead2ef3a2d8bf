/*
 * Runs an intro cutscene. The main camera is parented to this object while its animation plays,
 * sound effects are requested from ResourceHandler, and a skip button is drawn in OnGUI. When the
 * button is clicked or the animation stops, Update restores the saved camera parent, position and
 * UI anchor scale. It then stops music, unloads planes, destroys the object and shows the
 * craft_hero screen, and OnDestroy records in PlayerPrefs that the intro was shown.
 */
using UnityEngine;

[ExecuteInEditMode]
internal class IntroHandler: MonoBehaviour
{
	internal static bool Use = false;
	private Texture2D m_TextureBtn;
	/// <summary>
	/// Button rectangle, zero-sized until OnTextureLoading fills it, so no click can hit it before
	/// then.
	/// </summary>
	private Rect rc = new Rect();
	/// <summary>
	/// Border insets for Graphics.DrawTexture, which Awake halves on 400x240 screens.
	/// </summary>
	private int lBorder;
	private int rBorder;
	private int tBorder;
	private int bBorder;
	private Animation m_Anim;
	private bool m_End;
	private bool m_Start = true;
	private bool m_Update;
	/// <summary>
	/// Frames counted by Update before it starts checking whether test1 is playing.
	/// </summary>
	private int counter;
	private int counterFX;
	private Transform parent_save;
	private Vector3 OldCamerapos = Vector3.zero;
	private Vector3 OldCameraLocalPos = Vector3.zero;
	private Vector3 OldAnchorScale = Vector3.one;

	internal void Sleep()
	{
		// Sets the camera to no parent rather than parent_save, then stops the animation if Start
		// has found it.
		Camera.main.transform.parent = null;
		if(m_Anim != null)
		{
			m_Anim.Stop();
		}
	}

	private void Awake()
	{
		WrapAssignDelegate d = new WrapAssignDelegate(OnTextureLoading, 0);
		m_TextureBtn = (Texture2D)ResourceHandler.Load("skip_button", d);

		lBorder = (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240) ? 15 : 30;
		rBorder = (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240) ? 15 : 30;
		tBorder = (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240) ? 5 : 10;
		bBorder = (ScreenScaler.GetScreenType() == EScreenTypes.screen400x240) ? 5 : 10;
	}

	private void OnTextureLoading(Object assigned, WrapAssignDelegate wd)
	{
		m_TextureBtn = (Texture2D)assigned;

		// The scale is relative to an 800-pixel-wide layout: on a 1600-pixel screen the scale is
		// 2, so a 100x40 texture draws as 200x80, placed 85% across and 5% down the base window.
		float scale = Screen.width / 800f;

		rc.x = 85 * World.BaseWindowRect.width/100f;
		rc.y = 5 * World.BaseWindowRect.height/100f;
		rc.width = m_TextureBtn.width * scale;
		rc.height = m_TextureBtn.height * scale;
	}

	[ExecuteInEditMode]
	private void Start()
	{
		parent_save = Camera.main.transform.parent;

		string[] fx_list = {
			"cut_1_1_birds",					"cut_2_1_all_bormotanie",			"cut_1_horse_and_birds",		"cut_2_bormotanie",
			"cut_3_hm",							"cut_4_nojny",						"cut_5_udar_mecha1",			"cut_6_udar_mecha2",
			"cut_7_horse",						"cut_8_udary_mecha",				"cut_9_energy1",				"cut_10_energy2",
			"cut_11_energy_blast",				"cut_12_body_fall",					"cut_13_explosion",				"track_cutscene_synchro"
		};

		// Counts the 16 pending loads; OnLoadedInCache decrements it and sets m_Start when the
		// last one arrives.
		counterFX = fx_list.Length;
		for(int i = 0; i < fx_list.Length; ++i)
		{
			WrapAssignDelegate d = new WrapAssignDelegate(OnLoadedInCache, null);
			ResourceHandler.Load(fx_list[i], d);
		}

		// Camera and anchor state are saved before reparenting so Update can restore them when the
		// intro ends.
		OldCamerapos = Camera.main.transform.position;
		OldCameraLocalPos = Camera.main.transform.localPosition;
		if(World.Instance != null)
		{
			OldAnchorScale = World.Instance.m_UIAnchor.transform.localScale;
		}

		Camera.main.transform.parent = gameObject.transform;
		m_Anim = gameObject.GetComponent<Animation>();
		m_Anim.Play("test1");

		World.PlayMusicPositioned("track_cutscene_synchro", false, false, true);

		if(!World.UseResources)
		{
			m_Start = true;
		}

		m_Update = false;
	}

	private void OnLoadedInCache(Object assigned, WrapAssignDelegate wd)
	{
		counterFX--;
		if(0 == counterFX)
		{
			m_Start = true;
		}
	}

	internal void Skip()
	{
		m_End = true;
	}

	private void OnDestroy()
	{
		PlayerPrefs.SetInt("PLAYER_SHOWED_INTRO", 1);
		PlayerPrefs.Save();
	}

	private void Update()
	{
		// Once it is enabled and past 50 frames, a playing test1 clears m_Update and the static
		// Use flag; until then counter keeps rising.
		if(m_Update && counter>50)
		{
			if(m_Anim.IsPlaying("test1"))
			{
				m_Update = false;
				IntroHandler.Use = false;
			}
		}
		else
		{
			counter++;
		}

		if(m_Start)
		{
			m_Start = false;
			m_Update = true;
		}

		// Skip or the animation finishing ends the intro; Destroy takes effect after this frame,
		// so the calls after it still run.
		if(m_End || !m_Anim.isPlaying)
		{
			IntroHandler.Use = false;

			World.StopMusicPlayback();

			if(Camera.main.isOrthoGraphic)
			{
				Camera.main.orthographicSize = 1;
			}
			Camera.main.transform.parent = parent_save;
			Camera.main.transform.position = OldCamerapos;
			Camera.main.transform.localPosition = OldCameraLocalPos;
			if(World.Instance!= null && World.Instance.m_UIAnchor != null)
			{
				World.Instance.m_UIAnchor.transform.localScale = OldAnchorScale;
			}

			ResourceHandler.UnloadPlanes();
			Destroy(gameObject);

			World.Instance.m_SpinnerHandler.SetSpinnerVisible("intro", false);
			World.ShowScreen(EScreenID.craft_hero);
		}
	}

	internal void SoundFx(string name)
	{
		World.PlayFx(name);
	}

	internal void ResetSpinner()
	{
		World.Instance.m_SpinnerHandler.SetSpinnerVisible("intro", false);
	}

	private void OnGUI()
	{
		if(m_TextureBtn != null && Event.current.type.Equals(EventType.Repaint))
		{
			Graphics.DrawTexture(rc, m_TextureBtn, lBorder, rBorder, tBorder, bBorder);
		}

		// Skip only sets m_End; the teardown happens in the next Update.
		if(Event.current.type.Equals(EventType.MouseDown) && rc.Contains(Event.current.mousePosition))
		{
			Skip();
		}
	}
}
