/*
 * Fills and runs a confirmation dialog that lists bought and sold items and a total. Init adds a
 * header label for each non-empty group and clones a hidden row template for each item under a
 * UITable, naming each child by a zero-padded running id so their text order matches the order
 * they were added. Once each row's texture loads, it is scaled down to fit 60 by 60. A dialog
 * button or a global key reports the choice and parameters to the handler given to Init; only the
 * button path destroys the dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class TransactionDlgHandler : MonoBehaviour 
{
	[SerializeField]
	UITable m_Table;
	[SerializeField]
	UIFont font;
	[SerializeField]
	Transform item_template;

	internal static Vector3 maxTextureSize = new Vector3(50,50,1);

	UILabel labelBuy;
	UILabel labelSold;

	[SerializeField]
	UILabel m_LabelSum;

	ButtonResultHandler m_eventHandlerDlg;
	object m_parametrs;

	bool first_time = true;



	internal void Init(List<Item> buy, List<Item> sold, string sum, ButtonResultHandler dlg_rez, object parametrs)
	{
		m_parametrs = parametrs;

		first_time = true;

		m_eventHandlerDlg = dlg_rez;

		TransformTools.SetActiveRecursively(m_LabelSum.gameObject, false);

		// Ids start at 2. For example, two buys give header 002Item and rows 003 and 004; one id
		// is then skipped, and the sold header takes 005. With no buys, the sold header takes 003.
		int id = 2;

		if (buy.Count > 0) {

			labelBuy = NGUITools.AddWidget<UILabel>(m_Table.gameObject);
			labelBuy.font = World.GetFontComponent();
			// Three digits keep text order equal to number order for ids up to 999.
			labelBuy.name = id.ToString().PadLeft(3,'0') + "Item";
			labelBuy.text = "\n" + Locale.GetText(878) + "\n";
			labelBuy.gameObject.transform.localScale = new Vector3(18,18,1);
			
			for (int i =0; i < buy.Count;i++) {
				AddUnit(buy[i], ++id);
			}
		}
		
		++id;

		if (sold.Count > 0) {

			labelSold = NGUITools.AddWidget<UILabel>(m_Table.gameObject);
			labelSold.font = World.GetFontComponent();
			labelSold.name = id.ToString().PadLeft(3,'0') + "Item";
			labelSold.text = "\n" + Locale.GetText(879) + "\n";
			labelSold.gameObject.transform.localScale = new Vector3(18,18,1);

			for (int i = 0; i < sold.Count; i++) {
				AddUnit(sold[i], ++id);
			}
		}

		// A null, empty or blank sum is shown as 0.
		if (sum == null || sum.Trim() == string.Empty) {
			sum = "0";
		}

		TransformTools.SetActiveRecursively(m_LabelSum.gameObject, true);

		m_LabelSum.text = "\n" + Locale.GetText(610) + "  " + sum + "\n"; //стоимость

		// Hidden only after cloning, so the copies made by AddUnit start active.
		TransformTools.SetActiveRecursively(item_template.gameObject, false);
		
		m_Table.repositionNow = true;
		m_Table.Reposition();

	}

	void AddUnit(Item it, int id)
	{
		GameObject go = (GameObject)Instantiate(item_template.gameObject);
		
		go.name = id.ToString().PadLeft(3,'0') + "Item";
		go.transform.parent = m_Table.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = item_template.localPosition;
		// The template must have children named Label and Texture.
		UILabel ul = go.transform.FindChild("Label").GetComponent<UILabel>();
		UITexture ut = go.transform.FindChild("Texture").GetComponent<UITexture>();

		m_Table.Reposition();

		ut.m_UseAutoPixelPerfect = true;
		ut.m_EventTextureLoad += OnTextureLoad;
		ut.TextureName = it.displayName;
		ul.text = "[feb7b5]" + it.BuildTitle() + "[-]"; 
	}
	
	
	void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one ;
		child.localPosition = parent.localPosition;
	}

	void Start () 
	{
		if (World.GetCharacter().IsActive())
		{
			// With an active character, the dialog's UIDisableObject is told to disable its
			// elements.
			GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}
	}
	
	void Update()
	{
	}
		
	void OnDestroy()
	{
	}

	void OnClickDlgBtn(EButton btn)
	{
		if (m_eventHandlerDlg != null) {
			m_eventHandlerDlg(m_parametrs, btn);
		}
		
		Destroy(this.gameObject);
	}


	void OnGlobalKeyClick(KeyCode key)
	{
		// Return answers Yes and every other key answers Back; unlike the buttons, this path
		// leaves the dialog in place.
		if (key == KeyCode.Return)
		{
			if (m_eventHandlerDlg != null) {
				m_eventHandlerDlg(m_parametrs, EButton.Yes);
			}	
		}
		else if (m_eventHandlerDlg != null) {
			m_eventHandlerDlg(m_parametrs, EButton.Back);
		}
	}

	void OnTextureLoad(object sender, EventArgs e)
	{
		UITexture ut = (UITexture)sender;

		// The handler is removed so it runs once per texture, and auto pixel-perfect sizing is
		// turned off before the fit scale is applied.
		ut.m_EventTextureLoad -= OnTextureLoad;
		ut.m_UseAutoPixelPerfect = false;
		
		
		Vector2 rect;
		rect.x = ut.material.mainTexture.width;
		rect.y = ut.material.mainTexture.height;
		
		// Fits within 1.2 times 50, i.e. 60 by 60, using the smaller per-axis factor so the aspect
		// ratio holds. For example, 120 by 60 gives factors 0.5 and 1 and a scale of 0.5. Textures
		// within the limit keep their scale.
		Vector3 baseRect = maxTextureSize * 1.2f;
		Vector2 delta = Vector2.one;
		
		if (rect.x > baseRect.x)
			delta.x = baseRect.x / rect.x;
		
		if (rect.y > baseRect.y)
			delta.y = baseRect.y / rect.y;
		
		ut.transform.localScale = ut.transform.localScale * Mathf.Min(delta.y, delta.x);
	}
}
