/*
 * Shows a skill level's details: SetupDescription writes its name, description and skills into the
 * first three serialized labels.
 */
using UnityEngine;

public class InfoBaloonHandler : MonoBehaviour
{
	[SerializeField]
	private UILabel[] m_Labels;


    void Start() 
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	internal void SetupDescription(SkillLevelInfo desc)
	{
		m_Labels[0].text = desc.name;
		m_Labels[1].text = desc.description;
		m_Labels[2].text = desc.skills;
	}
}
