/*
 * Turns a flame's particle emitters on or off from "1" or "0" string messages and ignores any
 * other string. When targets are set, a negative x scale on the scale target chooses the reverse
 * emitter and a non-negative scale chooses the normal one; the unused emitter is switched off.
 * Without targets, both emitters follow the request.
 */
using UnityEngine;

internal class FlameCoreScript : MonoBehaviour
{
	[SerializeField]
	private ParticleEmitter m_Emmiter;
	[SerializeField]
	private ParticleEmitter m_EmmiterReverce;
	private Transform positionTarget;
	private Transform scaleTarget;

	private void OnEmmit(string on)
	{
		if (on == "1")
		{
			this.SetEmmit(true);
		}
		else if (on == "0")
		{
			this.SetEmmit(false);
		}
	}

	internal void SetTargets(Transform position, Transform scale)
	{
		this.positionTarget = position;
		this.scaleTarget = scale;
	}

	private void SetEmmit(bool enable)
	{
		if (this.positionTarget != null)
		{
			// Only positionTarget is null-checked, so SetTargets must supply a non-null scale
			// target too.
			if (this.scaleTarget.localScale.x < 0f)
			{
				if (this.m_EmmiterReverce != null)
				{
					this.m_EmmiterReverce.emit = enable;
				}
				this.m_Emmiter.emit = false;
			}
			else
			{
				if (this.m_EmmiterReverce != null)
				{
					this.m_EmmiterReverce.emit = false;
				}
				this.m_Emmiter.emit = enable;
			}
		}
		else
		{
			if (this.m_EmmiterReverce != null)
			{
				this.m_EmmiterReverce.emit = enable;
			}
			this.m_Emmiter.emit = enable;
		}
	}
}
