/*
 * On start, finds the GUIPopup object and gives its DialogHandler a Cancel-only parameter set with
 * a fixed caption and notice id.
 */
using UnityEngine;
using System.Collections;

public class DialogbuttonsHandler : MonoBehaviour {

	public Transform anch;	

	void Awake(){


	}

	void Start () {
	
		WrapWndParams wwp = new WrapWndParams  ();
		
		wwp.Buttons =  new ArrayList(){EButton.Cancel};
        wwp.Caption = "Hello";
        wwp.NoticeId = "ib_merch_bad";
		GameObject dialog = GameObject.Find("GUIPopup");         
        dialog.GetComponent<DialogHandler>().SetWndParams(wwp);
		
		

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
