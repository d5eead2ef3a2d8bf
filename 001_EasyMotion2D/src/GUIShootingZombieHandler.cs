/*
 * Sets up a 3D zombie scene inside the GUI: the Camera3D object is switched on, and three layers
 * are toggled off on the main camera, whose mask is saved to be restored on destroy. Start places
 * twenty zombies at random positions, each walking toward a fixed point. After a half-second tween
 * a copy of the ball template appears.
 */
using System;
using UnityEngine;

public class GUIShootingZombieHandler : MonoBehaviour
{
	public GUIZombieHandler zombieBlank;
	private int currentMask;
	private Camera camera3d;
	public GameObject ballBlank;

	/// <summary>
	/// -1 is a mask with every layer. OnDestroy applies it when no Camera3D was found in Awake.
	/// </summary>
	public GUIShootingZombieHandler()
	{
		currentMask = -1;
	}

	private void Awake()
	{
		GameObject o = GameObject.Find("Camera3D");
		if(o != null)
		{
			camera3d = o.GetComponent<Camera>();
			if(camera3d != null)
			{
				camera3d.enabled = true;
			}

			currentMask = Camera.mainCamera.cullingMask;
			// XOR flips each layer's bit, so a layer already missing from the mask would be
			// switched back on.
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("Village"));
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("Mansion"));
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ (1 << LayerMask.NameToLayer("3d"));
			Camera.mainCamera.clearFlags = CameraClearFlags.Depth;
		}
		TransformTools.SetActiveRecursively(zombieBlank.gameObject, false);
		TransformTools.SetActiveRecursively(ballBlank.gameObject, false);
	}

	/// <summary>
	/// Restores the main camera's clearing and the saved mask, and switches Camera3D off again.
	/// </summary>
	private void OnDestroy()
	{
		Camera.mainCamera.clearFlags = CameraClearFlags.SolidColor;
		Camera.mainCamera.cullingMask = currentMask;

		if(camera3d != null)
		{
			camera3d.enabled = false;
		}
	}

	/// <summary>
	/// x is picked in -1600 to 1600 and z in 600 to 2600, at a fixed height of -240.
	/// </summary>
	private void Start()
	{
		for(int i = 0; i < 20; i++)
		{
			float x = UnityEngine.Random.Range(-1600, 1600);
			float z = UnityEngine.Random.Range(600, 2600);
			AddZombie(new Vector3(x, -240, z));
		}
		RegenerateNewBall();
	}

	/// <summary>
	/// Each zombie is a child of this object and walks toward (0, -240, 0).
	/// </summary>
	private void AddZombie(Vector3 pos)
	{
		GameObject go = GameObject.Instantiate(zombieBlank.gameObject) as GameObject;
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = pos;
		go.GetComponent<GUIZombieHandler>().GoZombie(new Vector3(0, -240, 0));
	}

	private void RegenerateNewBall()
	{
		TweenValue tweenVal = TweenValue.Begin(gameObject, 0.5f, 1f);
		tweenVal.from = 0f;
		tweenVal.eventReceiver = gameObject;
		tweenVal.callWhenFinished = "OnRegenerate";
	}

	/// <summary>
	/// Called by name when the tween ends. The copy of the ball template is switched on, because
	/// the template itself was deactivated in Awake.
	/// </summary>
	void OnRegenerate()
	{
		GameObject go = GameObject.Instantiate(ballBlank) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, -40, -422);
		go.transform.localScale = new Vector3(24, 24, 24);

		TransformTools.SetActiveRecursively(go, true);
	}
}
