/*
 * Plays the effect of the dragon's shell appearing. SwitchOn fades the shell to white, scales it
 * to 1.1 over one second and plays a sound. The scale-done callback uses curr_upgrade to bounce
 * the scale back to 1. After that it sets the shell's alpha from the shell count and raises the
 * static ScaleFinished.
 */
using UnityEngine;

internal class DragonShellController : MonoBehaviour
{
	internal static System.EventHandler ScaleFinished;
	[SerializeField] Transform m_ShellObj;
	enum ShellScaleState
	{
		scale_begin,
		scale_end
	}
	ShellScaleState curr_upgrade;

	void Awake()
	{
		TransformTools.SetActiveRecursively(gameObject, false);
	}

	/// <summary>
	/// The alpha grows with the shell count up to 7, e.g. 3 gives about 0.43; counts of 7 or more
	/// give 1.
	/// </summary>
	internal static float GetShellAlpha(float curr_count)
	{
		return Mathf.Clamp(curr_count / 7f, 0f, 1f);
	}

	void OnTweenValueDone()
	{
		curr_upgrade = ShellScaleState.scale_begin;
		TweenScale.Begin(gameObject, 0.15f, Vector3.one * 1.1f);
	}

	void OnShellScaleDone()
	{			
		if (curr_upgrade == ShellScaleState.scale_end)
		{									
			m_ShellObj.GetComponent<UIWidget>().alpha = GetShellAlpha(World.GetCharacter().dragonChecker.CountShell);
			if (ScaleFinished != null) ScaleFinished(null, null);			
		}
		// Checked after scale_end, so a finished bounce does not start again in the same call.
		if (curr_upgrade == ShellScaleState.scale_begin)
		{
			curr_upgrade = ShellScaleState.scale_end;
			TweenScale.Begin(gameObject, 0.1f, Vector3.one);
		}
	}

	internal void SwitchOn()
	{
		curr_upgrade = ShellScaleState.scale_begin;
		TweenColor.Begin(m_ShellObj.gameObject, 1f, Color.white);
		TweenScale.Begin(gameObject, 1f, Vector3.one * 1.1f);
		World.PlayFx("mg_dragon_shield");
	}
}
