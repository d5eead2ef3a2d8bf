/// <summary>
/// Value handle pairing a node index and a parent hash id with a payload. The default value, also
/// stored in Null, has isInit false, so it is invalid. The one-argument constructor and Init set
/// the index to -1, which is still invalid. Only the three-argument constructor with an index other
/// than -1 gives a valid handle. Init keeps value, while Reset also clears it.
/// </summary>
internal struct NodeHandle<T>
{
    public int nodeIndex;

    public int parentHashID;

    public T value;

    public bool isInit;

    public static NodeHandle<T> Null;

    public bool isValid
    {
        get
        {
            if (!this.isInit)
            {
                return false;
            }
            return this.nodeIndex != -1;
        }
    }

    static NodeHandle()
    {
        NodeHandle<T> empty = new NodeHandle<T>();
        NodeHandle<T>.Null = empty;
    }

    public NodeHandle(T value)
    {
        this.nodeIndex = -1;
        this.value = value;
        this.isInit = true;
        this.parentHashID = 0;
    }

    public NodeHandle(int idx, T value, int hashid)
    {
        this.nodeIndex = idx;
        this.value = value;
        this.isInit = true;
        this.parentHashID = hashid;
    }

    public void Init()
    {
        this.nodeIndex = -1;
        this.isInit = true;
        this.parentHashID = 0;
    }

    public void Reset()
    {
        this.Init();
        this.value = default(T);
    }

    public override string ToString()
    {
        return string.Concat(new object[] { this.nodeIndex, ",", this.parentHashID, ",", this.isInit, ",", this.value.ToString() });
    }
}
