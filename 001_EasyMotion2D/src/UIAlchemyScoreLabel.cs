/*
 * Shows a floating score number. Init attaches a blue, shadowed UILabel at the given local
 * position and scales it up over 0.5 s. OnBetScaleFinish then fades and enlarges it, and
 * OnBetColorFinish destroys the object when the fade ends.
 */
using UnityEngine;

public class UIAlchemyScoreLabel : MonoBehaviour
{
	public UIAlchemyScoreLabel ()
	{
	}

	public void Init(Transform parent,Vector3 position,int score){

		transform.parent = parent;

		transform.localScale = new Vector3(20f,20f,0f);

		position.z = -1f;
		UILabel label = gameObject.AddComponent<UILabel>();
		
		label.font = World.fonte3;
		label.text = score.ToString();
		label.color = Color.blue;
		label.effectStyle = UILabel.Effect.Shadow;


		transform.localPosition = position;

		TweenScale o = TweenScale.Begin(gameObject,0.5f,new Vector3(50f,50f,-1f));
		o.eventReceiver = gameObject;
		o.callWhenFinished = "OnBetScaleFinish";
	}

	void OnBetScaleFinish(TweenScale sender){

		GameObject go = sender.gameObject;
		UnityEngine.GameObject.Destroy(sender);
		
		// Only the color tween reports back. The second scale tween runs alongside it, and both
		// stop when the object is destroyed.
		TweenColor l = TweenColor.Begin(go,0.2f,new Color(1f,1f,1f,0.2f));
		TweenScale p = TweenScale.Begin(go,0.2f,new Vector3(70f,70f,0f));
		l.eventReceiver = gameObject;
		l.callWhenFinished = "OnBetColorFinish";
	}
	
	void OnBetColorFinish(TweenColor sender){
		UnityEngine.GameObject.Destroy(sender.gameObject);
	}
}
