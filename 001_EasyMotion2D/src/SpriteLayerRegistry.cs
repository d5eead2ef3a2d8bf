internal partial class SpriteLayerRegistry
{
    /// <summary>
    /// Lazily created single instance. needsInit starts true, and GetInstance builds the registry
    /// on its first call.
    /// </summary>
    private static SpriteLayerRegistry instance;

    private static bool needsInit;

    /// <summary>
    /// Identity order 0 to 31, filled in by CreateLayers.
    /// </summary>
    private int[] layerIds;

    private SpriteLayer[] layers;

    static SpriteLayerRegistry()
    {
        SpriteLayerRegistry.needsInit = true;
    }

    private SpriteLayerRegistry()
    {
        this.layerIds = new int[32];
        this.layers = new SpriteLayer[32];
        this.CreateLayers();
    }

    /// <summary>
    /// Makes the 32 layers, each with its own index as id; the draw order is the ids' order.
    /// </summary>
    private void CreateLayers()
    {
        for (int i = 0; i < this.layers.Length; i++)
        {
            this.layers[i] = new SpriteLayer();
            this.layers[i].SetId(i);
            this.layerIds[i] = i;
        }
    }

    private NodeHandle<SpritePrimitive> AddPrimitive(int id, NodeHandle<SpritePrimitive> primitive)
    {
        // Returns the handle that the layer's own AddPrimitive gives back.
        return this.GetLayerAt(id).AddPrimitive(primitive);
    }

    private SpriteLayer GetLayerAt(int id)
    {
        // There is no range check, so an id outside 0 to 31 throws IndexOutOfRangeException.
        return this.layers[id];
    }

    private int[] GetLayerIds()
    {
        return this.layerIds;
    }

    private void RemovePrimitive(int id, NodeHandle<SpritePrimitive> primitive)
    {
        this.GetLayerAt(id).Remove(primitive);
    }

    private NodeHandle<SpritePrimitive> SetPrimitiveVisible(NodeHandle<SpritePrimitive> pri, bool visible)
    {
        // The layer is chosen from the primitive's own value.id, not from a separate argument.
        return this.GetLayerAt(pri.value.id).SetVisible(pri, visible);
    }

    /// <summary>
    /// The layer ids in the order the layers are searched and drawn.
    /// </summary>
    public static int[] GetLayerOrder()
    {
        // Returns the registry's own array, not a copy, so changes by a caller alter the shared
        // order.
        return SpriteLayerRegistry.GetInstance().GetLayerIds();
    }

    public static SpriteLayer GetLayer(int id)
    {
        return SpriteLayerRegistry.GetInstance().GetLayerAt(id);
    }

    internal static NodeHandle<SpritePrimitive> SetVisible(NodeHandle<SpritePrimitive> pri, bool visible)
    {
        return SpriteLayerRegistry.GetInstance().SetPrimitiveVisible(pri, visible);
    }

    private static SpriteLayerRegistry GetInstance()
    {
        if (SpriteLayerRegistry.needsInit)
        {
            SpriteLayerRegistry.instance = new SpriteLayerRegistry();
            SpriteLayerRegistry.needsInit = false;
        }
        return SpriteLayerRegistry.instance;
    }
}
