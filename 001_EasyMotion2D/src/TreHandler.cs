/*
 * Sets up the treasury screen. Start caches the three UITextures and chooses their texture names
 * from the current building levels. Each setter also applies its configured scale.
 */
using UnityEngine;

public class TreHandler : BaseScreenHandler
{
	public Transform gold;
	public Transform exit;
	public Transform shroo;
	UITexture m_goldTexture;
	UITexture m_experTexture;
	UITexture m_shrooTexture;
	public Vector3 GoldScale;
	public Vector3 ShrooScale;
	public Vector3 ExitScale;
	private string[] doors_shr = {"tre_shr_door_1", "tre_shr_door_2", "tre_shr_door_3"};
	private string[] doors_gold = {"tre_sgol_door_1", "tre_sgol_door_2", "tre_sgol_door_3"};
	private string[] fabric = {"tre_stair_1", "tre_stair_2", "tre_stair_3"};

	protected override void Start()
	{
		base.Start();
		m_goldTexture = gold.GetComponent<UITexture>();
		m_experTexture = exit.GetComponent<UITexture>();
		m_shrooTexture = shroo.GetComponent<UITexture>();		
		RefreshTextures();

		// The transition overlay is hidden once the textures are in place.
		World.SetTransitionVisible(false);
	}

	internal void SetGoldTexture(string name)
	{
		// The setters do nothing until Start has cached the textures.
		if (m_goldTexture!=null)	
		{
			m_goldTexture.TextureName = name;
			m_goldTexture.transform.localScale = GoldScale;
		}
	}

	internal void SetExitTexture(string name)
	{
		if (m_experTexture!=null)	
		{
			m_experTexture.TextureName = name;
			m_experTexture.transform.localScale = ExitScale;
		}
	}

	internal void RefreshTextures()
	{
		int shrLvl = World.Instance.Character.GetBuildingLevel(EBuildings.shrooms_treasury);
		int goldLvl = World.Instance.Character.GetBuildingLevel(EBuildings.gold_treasury);
		int mainTreLvl = World.Instance.Character.GetBuildingLevel(EBuildings.treasury);
		// Building levels are used directly as array indexes, so only levels 0 to 2 have entries;
		// for example, level 1 selects "tre_sgol_door_2".
		SetGoldTexture(doors_gold[goldLvl]);
		SetExitTexture(fabric[mainTreLvl]);
		SetShrooTexture(doors_shr[shrLvl]);
	}

	internal void SetShrooTexture(string name)
	{
		if (m_shrooTexture!=null)	
		{
			m_shrooTexture.TextureName = name;
			m_shrooTexture.transform.localScale = ShrooScale;
		}
	}
}
