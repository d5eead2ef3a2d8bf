using UnityEngine;

[ExecuteInEditMode ]
public class starH : MonoBehaviour {
	float curr =0;
	// Use this for initialization
	void Start () {
	
	}
	
	public Vector2 offset = Vector2.zero;
	
	public Vector2 scale = Vector2.one;
	[SerializeField]
	Material mt ;
	
	/// <summary>
	/// Only the horizontal offset changes; the vertical part keeps its current value.
	/// </summary>
	public void SetOffset(float val)
	{
		offset.x = val;
	}
	// Update is called once per frame
	[ExecuteInEditMode ]
	void Update () {
		// Also runs in edit mode.
		mt.mainTextureOffset = offset ;
		
		mt.SetTextureScale ("_MainTex",  scale);
		
		curr+= Time.deltaTime;
		if(curr >1)
			curr=0;
	}
}
