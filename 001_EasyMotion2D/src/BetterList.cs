/*
 * A growable array that exposes its raw buffer. Only the first size slots hold items, and the
 * buffer may be longer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Faster and more efficient alternative to List&lt;T&gt;.
/// </summary>

public class BetterList<T>
{
	public T[] buffer;
    public int size;

	public T this[int i]
	{
        get { return buffer[i]; }
        set { buffer[i] = value; }
	}


	private void AllocateMore()
	{
		// Doubles the length with a minimum of 32, so null becomes 32 and 32 becomes 64.
		T[] array = (this.buffer != null) ? new T[Mathf.Max(this.buffer.Length << 1, 32)] : new T[32];
		if (this.buffer != null && this.size > 0)
		{
			this.buffer.CopyTo(array, 0);
		}
		this.buffer = array;
	}

	/// <summary>
	/// A null buffer gets max(2 × length, 32), so a length of 20 gives 40. Otherwise the length
	/// doubles until it reaches the request.
	/// </summary>
	private void EnsureCapacity(int _lenght)
	{
		if (this.buffer == null)
		{
			this.buffer = new T[Mathf.Max(_lenght << 1, 32)];
		}
		else
		{
			int num = this.buffer.Length;
			while (num < _lenght)
			{
				num = Mathf.Max(num << 1, 32);
			}
			T[] array = new T[num];
			this.buffer.CopyTo(array, 0);
			this.buffer = array;
		}
	}

	private void Trim()
	{
		if (this.size > 0)
		{
			if (this.size < this.buffer.Length)
			{
				T[] array = new T[this.size];
				for (int i = 0; i < this.size; i++)
				{
					array[i] = this.buffer[i];
				}
				this.buffer = array;
			}
		}
		else
		{
			this.buffer = null;
		}
	}

	/// <summary>
	/// Only resets the count. Old references stay in the buffer.
	/// </summary>
	public void Clear()
	{
        this.size = 0;
	}

	public void Release()
	{
        this.size = 0;
		this.buffer = null;
	}

	public void Add(T item)
	{
        if ((this.buffer == null || this.size == this.buffer.Length))
		{
			this.AllocateMore();
		}
        this.buffer[this.size++] = item;
	}


	/// <summary>
	/// Removes the first item equal under EqualityComparer default and shifts the later items down
	/// one slot.
	/// </summary>
	public void Remove(T item)
	{
		if (this.buffer != null)
		{
			EqualityComparer<T> @default = EqualityComparer<T>.Default;
			for (int i = 0; i < this.size; i++)
			{
				if (@default.Equals(this.buffer[i], item))
				{
                    this.size--;
                    this.buffer[i]=default(T);
					for (int j = i; j < this.size; j++)
					{
						this.buffer[j] = this.buffer[j + 1];
					}
					return;
				}
			}
		}
	}

	public void RemoveAt(int index)
	{
		if (this.buffer != null)
		{
            if (index < this.size)
			{
                this.size--;
                this.buffer[index]=default(T);
				for (int i = index; i < this.size; i++)
				{
					this.buffer[i] = this.buffer[i + 1];
				}
			}
		}
	}

	/// <summary>
	/// Trims the buffer to size and returns the list's own buffer, or null when it is empty.
	/// </summary>
	public T[] ToArray()
	{
		this.Trim();
		return this.buffer;
	}

	public void AddRange(ICollection<T> arr)
	{
		if (arr == null || arr.Count == 0)
		{
			return;
		}
        // Grows when the items would fill the buffer or overflow it, then copies them after the
        // current items.
        if (this.buffer == null || this.size + arr.Count >= this.buffer.Length)
		{
            this.EnsureCapacity(this.size + arr.Count);
		}
        arr.CopyTo(this.buffer, this.size);
        this.size += arr.Count;
	}

	
}
