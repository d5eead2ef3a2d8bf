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
}
