/*
 * Shows one Recept on four ingredient sprites and an output sprite. Init(Recept) stores the recipe
 * and refreshes the view, and OnEnable refreshes it again from the stored recipe. When rotate is
 * set, Update spins the Ingridients container and counter-rotates every child sprite so each stays
 * upright.
 */
using UnityEngine;

public class ReceptHandler : MonoBehaviour
{
	public Transform Ingridients;

	public UISprite ingridient1;

	public UISprite ingridient2;

	public UISprite ingridient3;

	public UISprite ingridient4;

	public UILabel notActiveLabel;

	private Recept recept;

	public bool rotate;

	/// <summary>
	/// Seconds per full turn of the ingredient ring, 18 by default.
	/// </summary>
	public float rotateSpeed;

	private float delta;

	public UISprite ingridientOut;

	public ReceptHandler()
	{
		rotateSpeed = 18f;
	}

	public void Init(Recept _recept)
	{
		recept = _recept;
		Init();
	}

	/// <summary>
	/// Does nothing until Init(Recept) has supplied a recipe, so an OnEnable that comes first
	/// leaves the sprites as they are.
	/// </summary>
	private void Init()
	{
		if (recept == null)
		{
			return;
		}
		ingridient1.enabled = recept.isEnable;
		ingridient2.enabled = recept.isEnable;
		ingridient3.enabled = recept.isEnable;
		ingridient4.enabled = recept.isEnable;
		// A first ingredient of "alch_sl_bag" shows locale text 1934 at a fixed position instead
		// of toggling the label by isEnable.
		if (recept.ingredient1 == "alch_sl_bag")
		{
			notActiveLabel.text = Locale.GetText(1934);
			notActiveLabel.transform.localPosition = new Vector3(0f, 128f, -1f);
		}
		else
		{
			TransformTools.SetActiveRecursively(notActiveLabel.gameObject, !recept.isEnable);
		}
		// A locked recipe shows the "alch_sl_ques" sprite in place of its output.
		ingridientOut.spriteName = ((!recept.isEnable) ? "alch_sl_ques" : recept.ingredientOut);
		ingridientOut.MakePixelPerfect();
		if (recept.isEnable)
		{
			ingridient1.spriteName = recept.ingredient1;
			ingridient2.spriteName = recept.ingredient2;
			// An empty third or fourth ingredient hides that sprite, which allows recipes with
			// fewer than four ingredients.
			if (recept.ingredient3 == string.Empty)
			{
				ingridient3.enabled = false;
			}
			else
			{
				ingridient3.spriteName = recept.ingredient3;
			}
			if (recept.ingredient4 == string.Empty)
			{
				ingridient4.enabled = false;
			}
			else
			{
				ingridient4.spriteName = recept.ingredient4;
			}
			ingridient1.AutoPixelPerfect = true;
			ingridient2.AutoPixelPerfect = true;
			ingridient3.AutoPixelPerfect = true;
			ingridient4.AutoPixelPerfect = true;
			ingridient1.MakePixelPerfect();
			ingridient2.MakePixelPerfect();
			ingridient3.MakePixelPerfect();
			ingridient4.MakePixelPerfect();
		}
	}

	private void OnEnable()
	{
		Init();
	}

	private void Update()
	{
		if (rotate)
		{
			delta += Time.deltaTime;
			// The timer wraps to zero after one period, so the angle stays between 0 and 360. For
			// example, delta 4.5 with speed 18 gives 90 degrees.
			if (delta > rotateSpeed)
			{
				delta = 0f;
			}
			Vector3 localEulerAngles = Ingridients.transform.localEulerAngles;
			localEulerAngles.z = 360f * (delta / rotateSpeed);
			Ingridients.transform.localEulerAngles = localEulerAngles;
			UISprite[] componentsInChildren = Ingridients.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				Vector3 localEulerAngles2 = componentsInChildren[i].transform.localEulerAngles;
				// Setting each child to the negated parent angle cancels the ring's spin, so the
				// icons orbit without tilting.
				localEulerAngles2.z = 0f - localEulerAngles.z;
				componentsInChildren[i].transform.localEulerAngles = localEulerAngles2;
			}
		}
	}
}
