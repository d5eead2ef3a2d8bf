/*
 * Rescales a UI hierarchy for a target screen type. A factor of 2.4 is used for 1920x1200 and 1
 * for 800x480; any other type keeps 1. The root and each descendant receive StartAutoResize, and
 * local positions and BoxCollider sizes are multiplied and rounded. Children of UIButtonColored
 * objects and objects with a UIWidget are skipped. The factor depends only on the target type, not
 * on m_CurrResolution.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
[ExecuteInEditMode]
public class AutoPosition : MonoBehaviour
{	
	[SerializeField]
	private EScreenTypes m_CurrResolution = EScreenTypes.screen800x480;
	
	void GetCoeffByres(ref float x, ref float y, EScreenTypes tp)
	{
		switch(tp)
		{
		case EScreenTypes.screen1920x1200:{
			x = 2.4f;
			y = 2.4f;
			break;
		}
		case EScreenTypes.screen800x480:{
			x = 1f;
			y = 1f;
			break;
		}
		}
	}
	
	public void StartAutoPosition(EScreenTypes tp)
	{		
		if(tp==m_CurrResolution)
		{
			Debug.LogError("CURRENT RESOLUTION == AUTO POS RESOLUTION!!!!! "+tp);
			return;
		}
		
		// The root's collider is scaled but its own localPosition is not; a 100-unit size becomes
		// 240 at 2.4.
		m_CurrResolution = tp;
		float x = 1;
		float y = 1;
		GetCoeffByres(ref x, ref y, tp);
		
		TransformTools.SetActiveRecursively(gameObject, true);
		
		gameObject.SendMessage("StartAutoResize", new Vector2(x, y), SendMessageOptions.DontRequireReceiver);
		
		BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		if(bc != null)
		{
			Vector3 t_ = bc.size;
			t_.x = Mathf.RoundToInt(t_.x * x);
			t_.y = Mathf.RoundToInt(t_.y * y);
			bc.size = t_;
		}
		
		List<Transform> all_transform = new List<Transform>();
		// Collects every descendant depth-first, children before their siblings' subtrees.
		GetChildsTransforms(transform, all_transform);
		for(int i=0; i<all_transform.Count;++i)
		{
			Transform t = all_transform[i];
			
			if(t.parent != null)
			{
				UIButtonColored bn = t.parent.GetComponent<UIButtonColored>();
				if(bn != null)
				{
					continue;
				}
			}
			UIWidget uiWidget = t.GetComponent<UIWidget>();
			if(uiWidget != null)
			{
				continue;
			}
			
			t.SendMessage("StartAutoResize", new Vector2(x, y), SendMessageOptions.DontRequireReceiver);
			
			Vector3 c_ = t.localPosition;
			c_.x = Mathf.RoundToInt(c_.x * x);
			c_.y = Mathf.RoundToInt(c_.y * y);
			t.localPosition = c_;

			BoxCollider tc = t.GetComponent<BoxCollider>();
			if(tc != null)
			{
				Vector3 t_ = tc.size;
				t_.x = Mathf.RoundToInt(t_.x * x);
				t_.y = Mathf.RoundToInt(t_.y * y);
				tc.size = t_;
			}
		}
	}
	
	private void GetChildsTransforms(Transform tr, List<Transform> arr)
	{
		int n = tr.GetChildCount();
		for(int i=0;i<n;i++)
		{
			Transform ctr = tr.GetChild(i);
			
			if(ctr != null)
			{
				arr.Add(ctr);
				GetChildsTransforms(ctr, arr);
			}
		}
	}
	
	void Start ()
	{
		return;
	}
	
	void Update ()
	{
		return;
	}
}
