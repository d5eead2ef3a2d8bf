/*
 * Tracks the primitives drawn on one layer in a NodePool and counts how many of them use each
 * SpriteRenderable. AddPrimitive and Remove update those counts and rebuild the renderables array
 * from the hashtable keys after each change, so the array lists each renderable in use exactly
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
internal class SpriteLayer
{
	/// <summary>
	/// Maps each renderable to the number of primitives in this layer that use it; a key is dropped
	/// when its count reaches zero.
	/// </summary>
	internal Hashtable refCounts = new Hashtable();

	internal NodePool<SpritePrimitive> primitives = new NodePool<SpritePrimitive>();

	internal int id;

	internal SpriteRenderable[] renderables = new SpriteRenderable[0];

	/// <summary>
	/// Stamps the primitive with this layer's id before pooling it, so a later SetId call does not
	/// update primitives already added.
	/// </summary>
	internal NodeHandle<SpritePrimitive> AddPrimitive(NodeHandle<SpritePrimitive> data)
	{
		int num = 1;
		if (!this.refCounts.ContainsKey(data.value.renderable))
		{
			this.refCounts.Add(data.value.renderable, num);
		}
		else
		{
			num = (int)this.refCounts[data.value.renderable];
			this.refCounts[data.value.renderable] = num + 1;
		}
		List<SpriteRenderable> list = new List<SpriteRenderable>();
		foreach (SpriteRenderable item in this.refCounts.Keys)
		{
			list.Add(item);
		}
		// Rebuilt in full on every add; its order follows Hashtable enumeration, not insertion
		// order.
		this.renderables = list.ToArray();
		data.value.id = this.id;
		return this.primitives.Add(data);
	}

	internal void Remove(NodeHandle<SpritePrimitive> data)
	{
		// A renderable with no count entry leaves the counts untouched, but the primitive is still
		// removed from the pool.
		if (this.refCounts.ContainsKey(data.value.renderable))
		{
			int count = (int)this.refCounts[data.value.renderable];
			count--;
			if (count == 0)
			{
				this.refCounts.Remove(data.value.renderable);
			}
			else
			{
				this.refCounts[data.value.renderable] = count;
			}
			List<SpriteRenderable> list = new List<SpriteRenderable>();
			foreach (SpriteRenderable item in this.refCounts.Keys)
			{
				list.Add(item);
			}
			this.renderables = list.ToArray();
		}
		// Captured before removal; afterwards, if that slot is still inside the pool, the node now
		// in it is given this index.
		int nodeIndex = data.nodeIndex;
		this.primitives.Remove(data);
		if (nodeIndex < this.primitives.size)
		{
			this.primitives[nodeIndex].node.nodeIndex = nodeIndex;
		}
	}

	internal void Reset(int size)
	{
		this.primitives.Reset(size);
		this.refCounts.Clear();
	}

	internal void SetId(int id)
	{
		this.id = id;
	}

	internal NodeHandle<SpritePrimitive> SetVisible(NodeHandle<SpritePrimitive> pri, bool visible)
	{
		return pri;
	}

	public SpritePrimitive this[int index]
	{
		get
		{
			return this.primitives[index];
		}
	}

	public int size
	{
		get
		{
			return this.primitives.size;
		}
	}
}
