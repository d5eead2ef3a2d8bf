internal partial class AtlasHolder
{
	internal AtlasHolder(global::UIBaseAtlas _atl)
	{
		this.atlas = _atl;
	}

	/// <summary>
	/// Releases the atlas and zeroes the count whatever references are still counted; after this,
	/// GetAtlas returns null.
	/// </summary>
	internal void Destroy()
	{
		this.refCount = 0;
		if (this.atlas != null)
		{
			this.atlas.Release();
		}
		this.atlas = null;
	}

	/// <summary>
	/// Each fetch that returns an atlas counts one more reference. An empty or destroyed holder
	/// returns null and counts nothing.
	/// </summary>
	internal global::UIBaseAtlas GetAtlas()
	{
		if (this.atlas != null)
		{
			this.AddRef();
			return this.atlas;
		}
		return null;
	}

	internal void AddRef()
	{
		this.refCount++;
	}

	private global::System.Int32 refCount;

	private global::UIBaseAtlas atlas;
}
