internal partial class FlagSet
{
	private ulong m_flags;

	public static event System.EventHandler m_ProgressChanged;

	internal FlagSet(ulong curr)
	{
		// A zero mask is left at its default of zero and ResetDefaults is skipped.
		if(curr == 0){return;}
		m_flags = curr;
		if((m_flags & ((ulong)1 << 31)) == 0){ResetDefaults();}
	}
	
	internal ulong GetFlags()
	{
		return m_flags;
	}

	internal void Reset(TutorialFlags prg)
	{
		m_flags &= ~(ulong)prg;
	}
	
	internal void SetFlag(TutorialFlags prg)
	{
		m_flags |= (ulong)prg;
		if(FlagSet.m_ProgressChanged != null){FlagSet.m_ProgressChanged(null,null);}
	}

	internal void SetValue(TutorialFlags value)
	{
		m_flags = (ulong)value;
		if(FlagSet.m_ProgressChanged != null){FlagSet.m_ProgressChanged(null,null);}
	}
	
	/// <summary>
	/// Replaces only the low byte with step and keeps every higher flag, e.g. 0x1205 with step 0x07
	/// gives 0x1207.
	/// </summary>
	internal ulong SetFlags(ulong step)
	{
		ulong flags = m_flags & ~(ulong)0xFF;
		m_flags = flags | step;
		return m_flags;
	}

	internal bool IsFlagClear(TutorialFlags tp)
	{
		return (m_flags & (ulong)tp) == 0;
	}

	// The low byte holds the tutorial step; a set flag marks its part of the tutorial as done, a
	// clear one as still to come.
	private bool m_OldSystem;

	/// <summary>
	/// A mask written before the new tutorial system counts as an account that has finished the
	/// tutorial.
	/// </summary>
	private void ResetDefaults()
	{
		m_OldSystem = true;
		m_flags = (ulong)(TutorialFlags.NEW_SYSTEM | TutorialFlags.TUTOR_CANCEL);
	}

	/// <summary>
	/// Whether the part named like a TutorialFlags member is still to come. An empty name names no
	/// part and counts as still to come; an unknown name does not.
	/// </summary>
	internal bool IsPartPending(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return true;
		}
		TutorialFlags flag;
		if (!System.Enum.TryParse(name, out flag))
		{
			return false;
		}
		return IsFlagClear(flag);
	}

	internal void SetPrefValue(string name)
	{
		TutorialFlags flag;
		if (System.Enum.TryParse(name, out flag))
		{
			SetFlag(flag);
		}
	}

	// The step in the low byte.
	internal ulong GetStep()
	{
		return m_flags & (ulong)0xFF;
	}

	internal bool IsDisabled()
	{
		return !IsFlagClear(TutorialFlags.TUTOR_CANCEL);
	}

	/// <summary>
	/// An account from before the new tutorial system skips the forge tutorials.
	/// </summary>
	internal bool IsVipAccount()
	{
		return m_OldSystem;
	}

	/// <summary>
	/// The forge tour is shown once: passed when its first hint is done.
	/// </summary>
	internal bool IsDoneOnceConditionPassed()
	{
		return m_OldSystem || !IsFlagClear(TutorialFlags.VILLAGE_FORGE_FIRST);
	}
}
