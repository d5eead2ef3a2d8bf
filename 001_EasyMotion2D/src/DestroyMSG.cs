using UnityEngine;

/// <summary>
/// Has no behaviour; all methods are empty.
/// </summary>
public class DestroyMSG : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    void OnDestroy()
    {
    }
}
