/*
 * Applies a shared sprite name and per-index label texts to the serialized widgets when the object
 * starts. Init must run before Start, or there is nothing to apply.
 */
using UnityEngine;

public class UpTableItemHandler : MonoBehaviour {

    [SerializeField] private
    UISlicedSprite[] m_Sprites;
	
    [SerializeField] private
    UILabel[] m_labels;

    private
	string[]	labelTexts;
    string spriteName = string.Empty;
	
    internal void Init(string[] str,string name_sprite){
		spriteName = name_sprite;
		labelTexts = str;
	
	}
	// Use this for initialization
	void Start () {
		if(m_Sprites != null)
		foreach(UISlicedSprite sprite in m_Sprites)
		{
			if(sprite != null && !string.IsNullOrEmpty(this.spriteName))
				sprite.spriteName = this.spriteName;
		}
		
		if( m_labels != null && labelTexts != null)
		for(int i = 0;i<m_labels.Length;i++)
		{
			// Labels past the end of labelTexts keep their existing text. LocaleID is set to zero
			// before the text is assigned.
			if( m_labels[i] != null && labelTexts.Length > i )
			{
				m_labels[i].LocaleID = 0;
				m_labels[i].text = labelTexts[i];
				m_labels[i].color = Color.white;
			}
		}
		
		// Runs once, after all labels and sprites are set, and removes this object's UIBasePanel
		// component.
		UIBasePanel pItem = GetComponent<UIBasePanel>();
		Destroy(pItem);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
}
