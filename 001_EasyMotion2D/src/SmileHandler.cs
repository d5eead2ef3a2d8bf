/*
 * Shows and hides a group of smiles: the group starts hidden on each Start and enable,
 * OnSmileClick toggles it, and OnSelectSmile forwards the chosen name to eventReciever by calling
 * functionName through SendMessage.
 */
using UnityEngine;

public class SmileHandler : MonoBehaviour {
	
	public Transform smileGroup;
	
	public Transform eventReciever;
	public string functionName;

	private bool visibility;
	
	void Start () {
		TransformTools.SetActiveRecursively(smileGroup.gameObject, false);
		visibility = false;
	}
	
	void OnEnable()
	{
		TransformTools.SetActiveRecursively(smileGroup.gameObject, false);
		visibility = false;
	}
	
	void OnSmileClick()
	{
		if (visibility)
		{
			TransformTools.SetActiveRecursively(smileGroup.gameObject, false);
			visibility = false;
		}else
		{
			TransformTools.SetActiveRecursively(smileGroup.gameObject, true);
			visibility = true;
		}
	}

	void OnSelectSmile(string smileName)
	{
		// Nothing is sent unless both are set.
		if (eventReciever != null && !string.IsNullOrEmpty(functionName))
			eventReciever.SendMessage(functionName, smileName);
	}
}
