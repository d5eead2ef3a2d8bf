/*
 * Serializable record of one animation step at a fly point: its time, dragon animation, wrap mode,
 * position, facing, and a function name with a string parameter. Defaults are idle, play once,
 * zero position and empty strings. FlyLine.Awake overwrites the position with the owning point's
 * local position.
 */
using System;
using UnityEngine;

[Serializable]
public class FlyPointAnimData
{
	[SerializeField]
	public float m_Time;
	[SerializeField]
	public EDragonAnim m_StateAnim;
	[SerializeField]
	public WrapMode m_WrapAnim;
	[SerializeField]
	public Vector3 m_Position;
	[SerializeField]
	public DragonMapHandler.CurrScaleState m_DragonRot;
	[SerializeField]
	public string m_Function;
	[SerializeField]
	public string m_Parametr;

	public FlyPointAnimData()
	{
		this.m_StateAnim = EDragonAnim.idle;
		this.m_WrapAnim = WrapMode.Once;
		this.m_Position = Vector3.zero;
		this.m_Function = string.Empty;
		this.m_Parametr = string.Empty;
	}
}
