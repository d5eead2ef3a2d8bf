// Part of the stand-in for the Unity engine (UnityEngine.dll): audio and particles. Nothing sounds or moves: these
// hold their values and a playing flag.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_Length;

		public float length { get { return m_Length; } }

		/// <summary>The silent placeholder that stands for a missing sound.</summary>
		internal static AudioClip Placeholder(string name)
		{
			AudioClip c = new AudioClip();
			c.m_Name = name ?? string.Empty;
			return c;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Loop;
		float m_Pitch = 1f;
		float m_Volume = 1f;
		int m_Priority = 128;
		float m_Time;
		bool m_Playing;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public float time { get { return m_Time; } set { m_Time = value; } }

		public void Play()
		{
			m_Playing = !IsNull(m_Clip);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}
	}

	public sealed class ParticleEmitter : Component
	{
		bool m_Enabled = true;
		bool m_Emit = true;
		float m_MinSize = 0.1f;
		float m_MaxSize = 0.1f;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool emit { get { return m_Emit; } set { m_Emit = value; } }
		public float minSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public float maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }

		/// <summary>
		/// Emits nothing in this stub, whereas Unity's legacy ParticleEmitter.Emit spawns
		/// particles.
		/// </summary>
		public void Emit()
		{
		}
	}

	public sealed class ParticleAnimator : Component
	{
	}

	public sealed class ParticleRenderer : Renderer
	{
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
		float m_EmissionRate = 10f;
		bool m_Loop = true;
		float m_StartLifetime = 5f;
		float m_StartSpeed = 5f;
		float m_Time;
		bool m_Playing;

		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float time { get { return m_Time; } set { m_Time = value; } }

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		/// <summary>
		/// Ignores count and emits nothing, whereas Unity's ParticleSystem.Emit emits that many
		/// particles at once.
		/// </summary>
		public void Emit(int count)
		{
		}
	}
}
