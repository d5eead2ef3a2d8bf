using UnityEngine;

/// <summary>
/// One tab of a tab bar. A press on an enabled tab that is not selected yet selects it: the other
/// tabs under the same parent are deselected, the target shows selectedSprite, and functionName is
/// sent with Index to eventReceiver (or up the hierarchy when it is empty), as the screens' OnTabClick(int)
/// expects. A disabled tab shows its target grey and its collider lets presses through.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Tab Button")]
public class UITabButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string selectedSprite;

	/// <summary>
	/// Tab number sent with the message.
	/// </summary>
	public int Index;
	public GameObject eventReceiver;
	public string functionName = "OnTabClick";

	[SerializeField] bool m_Selected = false;
	bool m_Enable = true;
	Color m_EnabledColor = Color.white;

	public bool isSelected
	{
		get
		{
			return m_Selected;
		}
		set
		{
			// Marks the tab without telling the receiver: the screens set it from their own tab
			// switching.
			if (value)
			{
				UITabButton[] tabs = (transform.parent != null) ? transform.parent.GetComponentsInChildren<UITabButton>(true) : new UITabButton[0];
				for (int i = 0; i < tabs.Length; i++)
				{
					if (tabs[i] != this && tabs[i].transform.parent == transform.parent) tabs[i].SetLook(false);
				}
			}
			SetLook(value);
		}
	}

	public bool isEnable
	{
		get
		{
			return m_Enable;
		}
		set
		{
			if (m_Enable == value) return;
			m_Enable = value;
			if (target != null)
			{
				// Grey keeps the alpha; enabling again gives back the colour from before.
				if (!value)
				{
					m_EnabledColor = target.color;
					Color c = m_EnabledColor;
					c.r = c.g = c.b = 0.5f;
					target.color = c;
				}
				else
				{
					target.color = m_EnabledColor;
				}
			}
			if (collider != null) collider.isTrigger = !value;
		}
	}

	/// <summary>
	/// Selects the tab and tells the receiver, unless it is selected already.
	/// </summary>
	public void SetSelected()
	{
		if (m_Selected) return;
		isSelected = true;
		if (string.IsNullOrEmpty(functionName)) return;
		if (eventReceiver != null)
			eventReceiver.SendMessage(functionName, Index, SendMessageOptions.DontRequireReceiver);
		else
			gameObject.SendMessageUpwards(functionName, Index, SendMessageOptions.DontRequireReceiver);
	}

	void Start()
	{
		SetLook(m_Selected);
	}

	void OnPress(bool pressed)
	{
		if (pressed && enabled && m_Enable) SetSelected();
	}

	void SetLook(bool selected)
	{
		m_Selected = selected;
		string sprite = selected ? selectedSprite : normalSprite;
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}
}
