/*
 * Array-backed pool of values. Add appends a value and returns a handle carrying its index and
 * this pool's hash id. Remove fills the removed slot with the last value. Capacity starts at 16
 * and doubles when full.
 */
using System;

internal class NodePool<T>
{
    public int maxSize;
    public int size;
    public T[] datas;
    private int m_HashId;

    public NodeHandle<T> Add(NodeHandle<T> data) {
        // A handle that already holds an index is refused with NodeHandle.Null.
        if(data.nodeIndex != -1) {
            return NodeHandle<T>.Null;
        }

        // A full array doubles; for example 16 slots become 32, with the old 16 values copied
        // over.
        if(size == maxSize) {
            T[] cse = new T[maxSize << 1];
            Array.Copy(datas, cse, maxSize);
            datas = cse;
            maxSize <<= 1;
        }

        datas[size] = data.value;
        return new NodeHandle<T>(size++, data.value, m_HashId);
    }

    public void Clear(bool setNull) {
        if(setNull) {
            Array.Clear(datas, 0, maxSize);
        }

        size = 0;
    }

    public void Remove(NodeHandle<T> data) {
        int cse = data.nodeIndex;
        if(cse != -1 && data.parentHashID == m_HashId) {
            // Swap-with-last removal: removing index 2 of 5 moves the value at 4 into 2 and leaves
            // size 4. Handles to the moved value still carry index 4.
            int cse_2_ = size - 1;
            if(cse < maxSize && cse_2_ < maxSize) {
                datas[cse] = datas[cse_2_];
                datas[cse_2_] = default(T);
                size--;
            }
        }
    }

    public T this[int index] {
        get { return datas[index]; }
    }

    public NodePool() {
        Reset(16);
        // The hash id ties handles to this pool; Remove ignores a handle whose parentHashID
        // differs.
        m_HashId = GetHashCode();
    }

    public void Reset(int size) {
        this.size = 0;
        datas = new T[size];
        maxSize = size;
    }
}
