/*
 * Builds a memory game: Init picks size.x*size.y/2 distinct icon names, places each icon id in two
 * cells of a shuffled grid, and creates one card object per cell. Cards stay face up for a
 * 3-second tween, then a broadcast Hide turns them all down. Cards report clicks through the
 * static instance set in Awake. SelectElement then keeps up to two open cards, marks a matching
 * pair as found and turns a non-matching pair back on the next click.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIMemoryHandler : GUIQusetGameBase 
{
	private GUIMemoryElementHandler[,] array			= new GUIMemoryElementHandler[0,0];
	private List<string>				possibleIconList	= new List<string>();
	private List<string>				icons				= new List<string>();
	private int[,]						values				= new int[0,0];
	private float w, h, sw, sh;
	// Columns and rows of cards, and the scale of a card's icon and back.
	internal Vector2			size;
	internal Vector2			iconSize;
	public Rect 				rect				= new Rect(-300, 180, 600, 360); 
	public UIAtlas				atlas;
	public override EQuestGame questGame { get { return EQuestGame.hidden_object; } }
	private float startX, startY;
	private List<GUIMemoryElementHandler> selectedList	= new List<GUIMemoryElementHandler>();

	internal static GUIMemoryHandler instance = null;
	public GUIMemoryHandler()
	{
		size = new Vector2(4,4);
		iconSize = new Vector2(100, 100);
	}
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		Init();	
	}
	private void Init()
	{
		GeneratePossibleIconList();
		GenerateIconList();
		
		// With the default 600x360 rect and 4x4 grid: w=150, h=90, sw=120, sh=72, startX=-225,
		// startY=135, so card centres run -225..225 across and 135..-135 down.
		w = rect.width / size.x;
		h = rect.height / size.y;
		
		sw = w * .8f;
		sh = h * .8f;
		startX = rect.x + w*.5f;
		startY = rect.y - h*.5f;

		// Init reads values, which GenerateIconList fills, so that call must come first.
		array = new GUIMemoryElementHandler[(int)size.x,(int)size.y];
		for(int x = 0; x < (int)size.x; x++)
		{
			for(int y = 0; y < (int)size.y; y++)
			{
				int id = values[x,y];
				array[x,y] = CreateElement(x,y,id, icons[id]);
			}
		}
		// When the tween ends it calls OnEndShowTime on this object.
		TweenValue tw = TweenValue.Begin(gameObject, 3.0f, 1);
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "OnEndShowTime";
		
	}
	void OnEndShowTime()
	{
		// Reaches every child card, so all of them run Hide.
		gameObject.BroadcastMessage("Hide");
	}
	public void SelectElement(GUIMemoryElementHandler el)
	{
		// A third click turns the two open, unmatched cards back and starts a new pair with the
		// clicked card.
		if(selectedList.Count < 2)
		{
			selectedList.Add(el);	
		}
		else
		{
			foreach(GUIMemoryElementHandler h in selectedList)
			{
				h.Hide();	
			}
			selectedList.Clear();
			selectedList.Add(el);
		}
		if(selectedList.Count == 2)
		{
			// A matched pair is cleared at once, so the next click starts a fresh pair.
			if(selectedList[0].id == selectedList[1].id)
			{
				selectedList[0].SetFinded();
				selectedList[1].SetFinded();
				selectedList.Clear();	
			}
		}
	}
	private GUIMemoryElementHandler CreateElement(int x, int y, int id, string icon)
	{
		// Named by column then row, two digits each: x=1, y=3 gives "0103".
		GameObject go = new GameObject(x.ToString().PadLeft(2,'0') + y.ToString().PadLeft(2,'0'));
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		GUIMemoryElementHandler el = go.AddComponent<GUIMemoryElementHandler>();
		el.id = id;
		el.icon = NGUITools.AddWidget<UITexture>(go);
		
		el.icon.transform.localScale = iconSize;
		// Caps the icon at 80% of the back's size, 96x57.6 for a 120x72 back.
		el.icon.maxHeight = sh * .8f;
		el.icon.maxWidth = sw * .8f;
		el.icon.useMaxHeight = true;
		el.icon.m_UseAutoPixelPerfect = true;
		
		el.icon.TextureName = icon;
		el.icon.transform.localPosition = new Vector3(0,0,-1);
		
		el.elementBackBg = NGUITools.AddWidget<UISlicedSprite>(go);
		el.elementBackBg.transform.localScale = iconSize;
		el.elementBackBg.atlas = atlas;
		el.elementBackBg.spriteName = "arena_skill_icon";
		// Replaces the scale set three lines above with the cell-sized back.
		el.elementBackBg.transform.localScale = new Vector3(sw,sh,1);
		el.elementBackBg.transform.localPosition = new Vector3(0,0,0);
		
		// The collider lets the card receive OnClick.
		NGUITools.AddWidgetCollider(go).isTrigger = false;
		
		// Columns run right from startX, rows run down from startY.
		go.transform.localPosition = new Vector3(startX + x*w, startY - h*y, 0);
		return el;
	}
	private void GeneratePossibleIconList()
	{
		possibleIconList = new List<string>();
		// Builds 404 names, such as "i_001" or "xw_010".
		for(int i = 1; i <= 9; i++)
		{
			possibleIconList.Add("i_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 10; i++)
		{
			possibleIconList.Add("mi_" + i.ToString().PadLeft(3,'0'));	
		}
		
		for(int i = 1; i <= 79; i++)
		{
			possibleIconList.Add("a_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 79; i++)
		{
			possibleIconList.Add("h_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 62; i++)
		{
			possibleIconList.Add("s_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 125; i++)
		{
			possibleIconList.Add("w_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 10; i++)
		{
			possibleIconList.Add("xa_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 10; i++)
		{
			possibleIconList.Add("xs_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 10; i++)
		{
			possibleIconList.Add("xh_" + i.ToString().PadLeft(3,'0'));	
		}
		for(int i = 1; i <= 10; i++)
		{
			possibleIconList.Add("xw_" + i.ToString().PadLeft(3,'0'));	
		}
		
	}
	private void GenerateIconList()
	{
		// 4x4 gives 8 icons. The retry loop needs at least maxLength distinct names in
		// possibleIconList to end.
		int maxLength = (int)(size.x * size.y * .5f);
		icons = new List<string>();
		for(int i = 0; i < maxLength; i++)
		{
			string icon = possibleIconList[Random.Range(0, possibleIconList.Count)];
			while(icons.Contains(icon))
			{
				icon = possibleIconList[Random.Range(0, possibleIconList.Count)];
			}
			icons.Add(icon);
		}
		values		= new int[(int)size.x,(int)size.y];
		int		id	= 0;
		for(int x = 0; x < (int)size.x; x++)
		{
			for(int y = 0; y < (int)size.y; y++)
			{
				// Ids wrap at maxLength so each id is placed twice; with 8 icons the cells in
				// order take ids 0..7 then 0..7 again, and are shuffled below.
				values[x,y] = id++;
				if(id>=maxLength)
				{
					id = 0;	
				}
			}
		}
		// Fisher-Yates shuffle over the flat cell index i, with column i/sizeY and row i%sizeY;
		// for sizeY=4, i=13 is [3,1].
		int sizeY = (int)size.y;
		for(int i = (int)size.x * sizeY - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int tmp = values[i / sizeY, i % sizeY];
			values[i / sizeY, i % sizeY] = values[j / sizeY, j % sizeY];
			values[j / sizeY, j % sizeY] = tmp;
		}
	}
}
