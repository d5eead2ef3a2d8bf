/*
 * Places, scales and textures a building's picture according to its current level, taking
 * per-level values from a ';'-separated text asset. Start gets the UITexture on the same object,
 * parses the asset into a list, derives the level from the character's building stage, applies it,
 * then raises the static LevelLoaded event. Later changes to LevelData or CurrLevel reapply the
 * values only once that list exists, that is, after Start.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour
{
	/// <summary>
	/// Static, so all LevelObjects share one delegate; each instance raises it with null sender and
	/// args after its own setup. AddEvent reads and writes the same delegate.
	/// </summary>
	internal static System.EventHandler LevelLoaded;
	internal static System.EventHandler AddEvent { get { return LevelLoaded; } set { LevelLoaded = value; } }

	private int current_lvl;

	private UITexture m_texture;

	[SerializeField]
	[HideInInspector]
	private TextAsset LevelCoords;

	private System.Collections.Generic.List<SpawnPoint> levels;

	[HideInInspector]
	[SerializeField]
	private bool m_UseToolTip;

	[SerializeField]
	[HideInInspector]
	private EBuildings m_Building;

	[SerializeField]
	[HideInInspector]
	private GameObject m_ToolTipObj;

	public bool UseToolTip
	{
		get
		{
			return this.m_UseToolTip;
		}
		set
		{
			if (value != this.m_UseToolTip)
			{
				this.m_UseToolTip = value;
			}
		}
	}

	public GameObject ToolTipObj
	{
		get
		{
			return this.m_ToolTipObj;
		}
		set
		{
			if (value != this.m_ToolTipObj)
			{
				this.m_ToolTipObj = value;
			}
		}
	}

	public TextAsset LevelData
	{
		get
		{
			return this.LevelCoords;
		}
		set
		{
			if (value != this.LevelCoords)
			{
				this.LevelCoords = value;
				// Before Start the list is null, so a new asset is only stored here and is parsed
				// in Start.
				if (this.levels != null)
				{
					this.Load_lvlCoords();
					this.UpdateRes();
				}
			}
		}
	}

	public int CurrLevel
	{
		get
		{
			return this.current_lvl;
		}
		set
		{
			if (value != this.current_lvl)
			{
				this.current_lvl = value;
				if (this.levels != null)
				{
					this.UpdateRes();
				}
			}
		}
	}

	public EBuildings Building
	{
		get
		{
			return this.m_Building;
		}
		set
		{
			this.m_Building = value;
		}
	}

	private void OnDestroy()
	{
		if (this.m_texture != null)
		{
		    // Removes the same handler Start added, so the texture keeps no reference to this
		    // destroyed object.
		    this.m_texture.m_EventTextureLoad -= new System.EventHandler(this.MyHandler);
		}
	}

	private void MyHandler(object sender, System.EventArgs e)
	{
	}

	private void Start()
	{
		// The texture must be fetched before Load_lvlCoords and InitLevelBuildings, because
		// UpdateRes does nothing while it is null.
		this.m_texture = base.gameObject.GetComponent<UITexture>();
		if (this.m_texture != null)
		{
			this.m_texture.m_EventTextureLoad += new System.EventHandler(this.MyHandler);
		}
		this.Load_lvlCoords();
		this.InitLevelBuildings();
		if (LevelObject.LevelLoaded != null)
		{
			LevelObject.LevelLoaded(null, null);
		}
	}

	private void InitLevelBuildings()
	{
		if (World.Instance != null)
		{
			this.current_lvl = World.Instance.Character.GetStage(this.m_Building);
			// Treasury buildings use the stage directly; the others map two stages to one level,
			// e.g. stage 3 gives (3+1)/2 = 2, stage 4 also gives 2, stage 0 gives 0.
			if (this.m_Building != EBuildings.treasury && this.m_Building != EBuildings.shrooms_treasury && this.m_Building != EBuildings.gold_treasury)
			{
				this.current_lvl = (this.current_lvl + 1) / 2;
			}
		}
		this.UpdateRes();
	}

	private void Load_lvlCoords()
	{
		// Starts from a fresh list, so reloading drops earlier levels; a null asset leaves the
		// list empty.
		this.levels = new System.Collections.Generic.List<SpawnPoint>();
		if (this.LevelData != null)
		{
			string text = this.LevelData.text.Replace("\r\n", "\n");
			string[] array = text.Split(new char[]
			{
				'\n'
			});
			for (int i = 0; i < array.Length; i++)
			{
				string[] array2 = array[i].Split(new char[]
				{
					';'
				});
				// Each line reads name;px;py;pz;tx;ty;tz;sx;sy: fields 1–3 become the position,
				// fields 7–8 the x and y scale with z fixed at 1, and fields 4–6 the tooltip
				// position, read only if UseToolTip is already set when parsing. Lines with a
				// blank first field are skipped, so a trailing newline adds no level.
				SpawnPoint item = new SpawnPoint();
				if (array2[0].Trim() != string.Empty)
				{
					item.name = array2[0];
					item.pos = new Vector3(float.Parse(array2[1]), float.Parse(array2[2]), float.Parse(array2[3]));
					item.Target = new Vector3(float.Parse(array2[7]), float.Parse(array2[8]), 1f);
					if (this.UseToolTip)
					{
						item.Velocity = new Vector3(float.Parse(array2[4]), float.Parse(array2[5]), float.Parse(array2[6]));
					}
					this.levels.Add(item);
				}
			}
		}
	}

	private void SetLevel(object lvl_data)
	{
		// The argument must be a BuildingInfo or null, and other types fail the cast. Messages for
		// other buildings are ignored, and the level uses the same stage mapping as
		// InitLevelBuildings.
		BuildingInfo bstage = (BuildingInfo)lvl_data;
		if (bstage != null && bstage.Building == this.m_Building)
		{
			int num = bstage.Id;
			if (this.m_Building != EBuildings.treasury && this.m_Building != EBuildings.shrooms_treasury && this.m_Building != EBuildings.gold_treasury)
			{
				num = (num + 1) / 2;
			}
			if (this.CurrLevel != num)
			{
				this.CurrLevel = num;
				this.UpdateRes();
			}
		}
	}

	private void UpdateRes()
	{
		// The list index is the level itself, so level 0 uses the first parsed line; a level at or
		// past the count leaves the object unchanged.
		if (this.CurrLevel < this.levels.Count && this.m_texture != null)
		{
			this.m_texture.TextureName = this.levels[this.CurrLevel].name;
			base.gameObject.transform.localScale = this.levels[this.CurrLevel].Target;
			base.gameObject.transform.localPosition = this.levels[this.CurrLevel].pos;
			if (this.UseToolTip && this.m_ToolTipObj != null)
			{
				this.m_ToolTipObj.transform.localPosition = this.levels[this.CurrLevel].Velocity;
			}
		}
	}
}
