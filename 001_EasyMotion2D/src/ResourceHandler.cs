/*
 * Loads Unity assets by name through one of two routes: asset bundles under the cached directory,
 * or a local path list read by InitListPath and loaded through Resources. Bundle routing depends
 * on the type string registered for each name by RegisterResourceType, usually from
 * LoadBundleList. Loaded objects go into per-screen dictionaries. Every lookup first compares
 * cacheScreenId with the current screen and calls ClearScreenCache when they differ, so entries
 * found after a screen change are reloaded rather than reused. Asynchronous bundle loads report
 * back through WrapAssignDelegate callbacks; OnBundleAssigned then caches the result and forwards
 * it to the caller's own delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ResourceHandler
{
    /// <summary>
    /// When true, only names registered as "Texture2D" are sent to the bundle route and every other
    /// type is loaded from the path list.
    /// </summary>
    internal static bool useTypeFilter;

    /// <summary>
    /// Lower-cased resource name to type string, filled by RegisterResourceType; GetResourceType
    /// reads it and decides which bundle branch a load takes.
    /// </summary>
    private static Dictionary<string, string> resourceTypes;

    private static string bundleUrlPrefix;

    /// <summary>
    /// Objects registered ahead of time by RegisterSpecificResource; the Shader, Font, Material and
    /// TextAsset bundle branches return these instead of loading anything.
    /// </summary>
    private static Dictionary<string, UnityEngine.Object> specificResources;

    /// <summary>
    /// Screen the cache contents belong to. Each lookup compares it with the current screen and
    /// clears the cache on a mismatch, and the starting value invalid forces a clear on the first
    /// lookup.
    /// </summary>
    private static EScreenID cacheScreenId;

    internal static Dictionary<string, UnityEngine.Object> resourceCache;

    internal static Dictionary<string, UnityEngine.Object> materialCache;

    internal static Dictionary<string, UnityEngine.Object> bundleCache;

    /// <summary>
    /// Filled by OnPlaneAssigned and emptied through Resources.UnloadAsset when SetScreenId sees a
    /// new screen.
    /// </summary>
    internal static Dictionary<string, UnityEngine.Object> planeCache;

    private static EScreenID currentScreenId;

    public static bool isInitedFirstScreen;

    /// <summary>
    /// resourcePaths, resourceAssetTypes, resourceRoots and resourceExtensions are parallel maps
    /// keyed by the same lower-cased name, and InitListPath fills them together.
    /// </summary>
    private static Dictionary<string, string> resourcePaths;

    private static Dictionary<string, System.Type> resourceAssetTypes;

    private static Dictionary<string, string> resourceRoots;

    private static Dictionary<string, string> resourceExtensions;

    public static Dictionary<string, Sprite> SpriteCash;

    /// <summary>
    /// Raised with the resource name as the sender and null event args.
    /// </summary>
    private static EventHandler resourceRequested;

    static ResourceHandler()
    {
        ResourceHandler.useTypeFilter = true;
        ResourceHandler.resourceTypes = new System.Collections.Generic.Dictionary<string, string>();
        ResourceHandler.bundleUrlPrefix = "file:///" + ResourcesProc.GetCachedDirectory() + "/";
        ResourceHandler.specificResources = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();
        ResourceHandler.cacheScreenId = EScreenID.invalid;
        ResourceHandler.resourceCache = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();
        ResourceHandler.materialCache = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();
        ResourceHandler.bundleCache = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();
        ResourceHandler.planeCache = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();
        ResourceHandler.currentScreenId = EScreenID.invalid;
        ResourceHandler.isInitedFirstScreen = false;
        ResourceHandler.resourcePaths = new System.Collections.Generic.Dictionary<string, string>();
        ResourceHandler.resourceAssetTypes = new System.Collections.Generic.Dictionary<string, System.Type>();
        ResourceHandler.resourceRoots = new System.Collections.Generic.Dictionary<string, string>();
        ResourceHandler.resourceExtensions = new System.Collections.Generic.Dictionary<string, string>();
        ResourceHandler.resourceRequested = null;
    }

    /// <summary>
    /// Synchronized on a static method locks on the ResourceHandler type, so concurrent subscribe
    /// and unsubscribe calls run one at a time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void AddResourceRequested(EventHandler value)
    {
        ResourceHandler.resourceRequested += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void RemoveResourceRequested(EventHandler value)
    {
        ResourceHandler.resourceRequested -= value;
    }

    /// <summary>
    /// Planes are unloaded only when the id actually changes, so setting the same screen again
    /// keeps planeCache intact.
    /// </summary>
    internal static void SetScreenId(EScreenID value)
    {
        if (value != currentScreenId)
        {
            UnloadPlanes();
        }
        currentScreenId = value;
    }

    internal static uint ParseVersion(string txt_ver)
    {
        System.String[] array = txt_ver.Split(new System.Char[] {
            '.'
        });
        System.Byte b = (System.Byte)System.Int32.Parse(array[0]);
        System.Byte b2 = (System.Byte)System.Int32.Parse(array[1]);
        System.Byte b3 = (System.Byte)System.Int32.Parse(array[2]);
        System.Byte b4 = (System.Byte)System.Int32.Parse(array[3]);
        return (uint)((uint)b << 24 | (uint)b2 << 16 | (uint)b3 << 8 | (uint)b4);
    }

    /// <summary>
    /// Each line of list_bundles.txt is read as "name;type"; a line without a ';' throws on
    /// array[1].
    /// </summary>
    internal static void LoadBundleList()
    {
        using (StreamReader streamReader = new StreamReader(ResourcesProc.GetCachedDirectory() + "/list_bundles.txt"))
        {
            while (!streamReader.EndOfStream)
            {
                System.String[] array = streamReader.ReadLine().Split(new System.Char[] {
                    ';'
                });
                RegisterResourceType(array[0], array[1]);
            }
        }
    }

    /// <summary>
    /// Destroys the Sprite objects and sets the field to null, so code that later uses SpriteCash
    /// must create it again first.
    /// </summary>
    internal static void ClearSpriteCash()
    {
        if (ResourceHandler.SpriteCash == null)
        {
            return;
        }
        foreach (System.Collections.Generic.KeyValuePair<System.String, Sprite> keyValuePair in ResourceHandler.SpriteCash)
        {
            UnityEngine.Object.Destroy(keyValuePair.Value);
        }
        ResourceHandler.SpriteCash.Clear();
        ResourceHandler.SpriteCash = null;
    }

    /// <summary>
    /// Also destroys each sprite's image before the sprite itself; ClearScreenCache uses this
    /// variant.
    /// </summary>
    internal static void ClearSpriteCashWithImages()
    {
        if (ResourceHandler.SpriteCash == null)
        {
            return;
        }
        foreach (System.Collections.Generic.KeyValuePair<System.String, Sprite> keyValuePair in ResourceHandler.SpriteCash)
        {
            UnityEngine.Object.Destroy(keyValuePair.Value.image);
            UnityEngine.Object.Destroy(keyValuePair.Value);
        }
        ResourceHandler.SpriteCash.Clear();
        ResourceHandler.SpriteCash = null;
    }

    internal static int GetCacheCount()
    {
        return ResourceHandler.resourceCache.Count;
    }

    /// <summary>
    /// Keys are stored lower-cased, so the name is lowered before removal.
    /// </summary>
    internal static void RemoveFromCache(System.String name)
    {
        ResourceHandler.resourceCache.Remove(name.ToLower());
    }

    /// <summary>
    /// Unlike RegisterResourceType, this does not lower the name, so a mixed-case query returns
    /// false for a registered name.
    /// </summary>
    internal static bool IsResourceRegistered(System.String resource_name)
    {
        return ResourceHandler.resourceTypes.ContainsKey(resource_name);
    }

    /// <summary>
    /// Uses the same screen check as the loaders, so caching into a stale screen clears the old
    /// contents first. The key is the lower-cased object name, and an existing entry is never
    /// replaced.
    /// </summary>
    internal static void CacheObject(UnityEngine.Object o)
    {
        if (o == null)
        {
            return;
        }
        ScreenBase x = World.GetCurrentScreenBase();
        EScreenID escreenID = (x != null) ? x.ScreenID : EScreenID.none;
        if (ResourceHandler.cacheScreenId != escreenID)
        {
            if (World.UseDebugLog)
            {
                UnityEngine.Debug.LogError(" RELEASE !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! --  " + ResourceHandler.cacheScreenId + " " + escreenID);
            }
            ResourceHandler.ClearScreenCache();
            ResourceHandler.cacheScreenId = escreenID;
        }
        if (!ResourceHandler.resourceCache.ContainsKey(o.name.ToLower()))
        {
            ResourceHandler.resourceCache.Add(o.name.ToLower(), o);
        }
        // Subscribers are notified only while the screen is in its init stage, and they receive
        // the object's original-case name.
        if (ScreenHandler.screenProgress == EScreenProgress.init && ResourceHandler.resourceRequested != null)
        {
            ResourceHandler.resourceRequested.Invoke(o.name, null);
        }
    }

    /// <summary>
    /// Swaps in new empty maps; the next Exists, LoadForEditor or LoadRs call with path list
    /// enabled finds resourcePaths empty and rebuilds them.
    /// </summary>
    internal static void ClearPathLists()
    {
        ResourceHandler.resourcePaths = new System.Collections.Generic.Dictionary<string, string>();
        ResourceHandler.resourceAssetTypes = new System.Collections.Generic.Dictionary<string, System.Type>();
        ResourceHandler.resourceRoots = new System.Collections.Generic.Dictionary<string, string>();
        ResourceHandler.resourceExtensions = new System.Collections.Generic.Dictionary<string, string>();
    }

    /// <summary>
    /// Sprites and their images are always destroyed. The resource cache is emptied only while the
    /// world exists and is paused, and materials only when the current screen is mansion or
    /// village.
    /// </summary>
    internal static void ClearScreenCache()
    {
        ResourceHandler.ClearSpriteCashWithImages();
        if (World.Instance != null && World.IsPaused)
        {
            // Copies ScreenBeforeDialog into ScreenBeforeHud when the two differ or the current
            // screen is craft_hero.
            if (World.ScreenBeforeDialog != World.ScreenBeforeHud || World.GetCurrentScreen() == EScreenID.craft_hero)
            {
                World.ScreenBeforeHud = World.ScreenBeforeDialog;
            }
            if (World.GetCurrentScreen() == EScreenID.mansion || World.GetCurrentScreen() == EScreenID.village)
            {
                // Materials are destroyed with DestroyImmediate before the dictionary is cleared,
                // so cached references do not outlive the screen.
                using (System.Collections.Generic.Dictionary<System.String, UnityEngine.Object>.Enumerator enumerator = ResourceHandler.materialCache.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<System.String, UnityEngine.Object> current = enumerator.Current;
                        UnityEngine.Object.DestroyImmediate(current.Value);
                    }
                }
                ResourceHandler.materialCache.Clear();
            }
            ResourceHandler.resourceCache.Clear();
        }
    }

    /// <summary>
    /// Returns a new Material copied from the source, or null after sending an error report when
    /// the source is null. The copy is never cached here.
    /// </summary>
    internal static Material CloneMaterial(Material material)
    {
        if (material == null)
        {
            ErrorReportException.SentFormattedMSG("material == null", StackTraceUtility.ExtractStackTrace());
            return null;
        }
        Material material2 = new Material(material);
        string text = material.name + material2.GetInstanceID();
        return material2;
    }

    internal static Material CreateTransparentMaterial()
    {
        return ResourceHandler.CreateTransparentMaterial(false);
    }

    internal static Material CreateHighlightMaterial()
    {
        return ResourceHandler.CreateHighlightMaterial(false);
    }

    /// <summary>
    /// The key is name plus instance id, so two materials with the same name are kept apart.
    /// Caching happens only while paused, and the main texture is also stored in resourceCache
    /// under its unlowered name.
    /// </summary>
    internal static void CacheMaterial(Material mat)
    {
        if (mat == null)
        {
            return;
        }
        string text = mat.name + mat.GetInstanceID();
        if (World.IsPaused && !ResourceHandler.materialCache.ContainsKey(text))
        {
            ResourceHandler.materialCache.Add(text, mat);
            if (!ResourceHandler.resourceCache.ContainsKey(mat.mainTexture.name))
            {
                ResourceHandler.resourceCache.Add(mat.mainTexture.name, mat.mainTexture);
            }
        }
    }

    /// <summary>
    /// With withCash and a paused world, the new material is added to materialCache under its name
    /// plus instance id; otherwise the caller owns it.
    /// </summary>
    internal static Material CreateHighlightMaterial(bool withCash)
    {
        Material material = new Material(Shader.Find("Unlit/HighLight"));
        if (material == null)
        {
            ErrorReportException.SentFormattedMSG("hotspotsh : rez == null", StackTraceUtility.ExtractStackTrace());
        }
        string text = material.name + material.GetInstanceID();
        if (World.IsPaused && withCash)
        {
            ResourceHandler.materialCache.Add(text, material);
        }
        return material;
    }

    internal static Material CreateTransparentMaterial(bool withCash)
    {
        Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
        if (material == null)
        {
            ErrorReportException.SentFormattedMSG("hotspotsh : rez == null", StackTraceUtility.ExtractStackTrace());
        }
        string text = material.name + material.GetInstanceID();
        if (World.IsPaused && withCash)
        {
            ResourceHandler.materialCache.Add(text, material);
        }
        return material;
    }

    /// <summary>
    /// Unlike the Create* helpers, this caches in materialCache whenever the world is paused, with
    /// no opt-out, using the shader name plus instance id as the key.
    /// </summary>
    internal static UnityEngine.Material CreateMaterial(UnityEngine.Shader sd)
    {
        UnityEngine.Material rez = new UnityEngine.Material(sd);
        string br = sd.name + rez.GetInstanceID();
        if (World.IsPaused)
        {
            ResourceHandler.materialCache.Add(br, rez);
        }
        return rez;
    }

    /// <summary>
    /// The first registration of a name wins. A null object or a name that is already registered is
    /// logged and reported instead of being stored.
    /// </summary>
    internal static void RegisterSpecificResource(System.String name, UnityEngine.Object bndl)
    {
        if (!ResourceHandler.specificResources.ContainsKey(name))
        {
            if (bndl != null)
            {
                ResourceHandler.specificResources.Add(name, bndl);
                return;
            }
            if (World.UseDebugLog)
            {
                Debug.LogError("ERROR: bndl=null");
            }
            ErrorReportException.SentFormattedMSG("ERROR: bndl=null", string.Empty);
        }
        else
        {
            if (World.UseDebugLog)
            {
                Debug.LogError("0. ERROR : Key exist : " + name + " " + bndl.name);
            }
            ErrorReportException.SentFormattedMSG("0. ERROR : Key exist : " + name + " " + bndl.name, string.Empty);
        }
    }

    /// <summary>
    /// The first type registered for a lower-cased name is kept, except that "GameObject" always
    /// overrides. For example, "Hero;Texture2D" followed by "hero;GameObject" leaves "hero" mapped
    /// to GameObject, and the reverse order also ends at GameObject.
    /// </summary>
    internal static void RegisterResourceType(System.String k, System.String v)
    {
        k = k.ToLower();
        if (!ResourceHandler.resourceTypes.ContainsKey(k))
        {
            ResourceHandler.resourceTypes.Add(k, v);
            return;
        }
        if (v == "GameObject")
        {
            ResourceHandler.resourceTypes[k] = v;
        }
    }

    public static void FreeAll()
    {
    }

    /// <summary>
    /// With fromresources true, the type and bundle checks are skipped and the lower-cased name
    /// goes straight to the path list.
    /// </summary>
    public static UnityEngine.Object Load(string name, bool fromresources)
    {
        if (fromresources)
        {
            name = name.ToLower();
            return ResourceHandler.LoadForEditor(name, false);
        }
        return ResourceHandler.Load(name);
    }

    /// <summary>
    /// Builds the path list on first use; keys are lower-cased, so resourceName must be lower case
    /// to match.
    /// </summary>
    public static bool Exists(string resourceName)
    {
        if (ResourceHandler.resourcePaths.Count == 0)
        {
            ResourceHandler.InitListPath();
        }
        return ResourceHandler.resourcePaths.ContainsKey(resourceName);
    }

    /// <summary>
    /// An empty name returns null. Bundles are tried only for types that pass the filter and only
    /// when the path list is off, and a null bundle result falls back to the path list.
    /// </summary>
    public static UnityEngine.Object Load(string name)
    {
        if (name == string.Empty)
        {
            return null;
        }
        name = name.ToLower();
        string text = ResourceHandler.GetResourceType(name);
        string text2 = text;
        bool flag = ResourceHandler.useTypeFilter ? (text2 == "Texture2D") : true;
        if (flag && !World.UsePathList)
        {
            UnityEngine.Object result = ResourceHandler.LoadFromBundle(name, false);
            if (result == null)
            {
                return ResourceHandler.LoadForEditor(name, false);
            }
            return result;
        }
        else
        {
            return ResourceHandler.LoadForEditor(name, false);
        }
    }

    public static UnityEngine.Object Load(string name, WrapAssignDelegate wclb)
    {
        return ResourceHandler.Load(name, wclb, true);
    }

    /// <summary>
    /// Path-list loads call the caller's callback synchronously before returning. The bundle route
    /// may finish later through OnBundleAssigned, and use_cache false skips reading resourceCache
    /// and stops OnBundleAssigned from adding the result.
    /// </summary>
    public static UnityEngine.Object Load(string name, WrapAssignDelegate wclb, bool use_cache)
    {
        if (System.String.IsNullOrEmpty(name))
        {
            return null;
        }
        string arg_2F_0 = ResourceHandler.GetResourceType(name);
        bool flag = ResourceHandler.useTypeFilter ? (arg_2F_0 == "Texture2D") : true;
        if (World.UsePathList || !flag)
        {
            name = name.ToLower();
            bool flag2 = false;
            // A Placeholder parameter makes LoadForEditor reload even when the name is already
            // cached.
            if (wclb != null && wclb.m_Params != null && wclb.m_Params is Placeholder)
            {
                flag2 = true;
            }
            UnityEngine.Object @object = ResourceHandler.LoadForEditor(name, flag2);
            if (wclb != null && wclb.Callback != null)
            {
                wclb.Callback(@object, wclb);
            }
            return @object;
        }
        // LoadFromBundle clears this flag for AudioClip, and may clear it for GameObject and
        // TextAsset through their loaders. A null result then means the load is still pending, and
        // the path list is not tried.
        bool flag3 = true;
        UnityEngine.Object result = ResourceHandler.LoadFromBundle(name, wclb, use_cache, out flag3);
        if (result == null && flag3)
        {
            name = name.ToLower();
            bool flag4 = false;
            if (wclb != null && wclb.m_Params != null && wclb.m_Params is Placeholder)
            {
                flag4 = true;
            }
            UnityEngine.Object object2 = ResourceHandler.LoadForEditor(name, flag4);
            if (wclb != null && wclb.Callback != null)
            {
                wclb.Callback(object2, wclb);
            }
            return object2;
        }
        return result;
    }

    public static UnityEngine.Object LoadForEditor(string name)
    {
        return ResourceHandler.LoadForEditor(name, false);
    }

    /// <summary>
    /// Names missing from the path list return null. Without the path list, a non-null cached
    /// object is reused unless isAtlas is set, and fresh loads are cached. With the path list,
    /// every call loads again and nothing is cached.
    /// </summary>
    public static UnityEngine.Object LoadForEditor(string name, bool isAtlas)
    {
        if (ResourceHandler.resourcePaths.Count == 0)
        {
            ResourceHandler.InitListPath();
        }
        UnityEngine.Object @object = null;
        if (!ResourceHandler.resourcePaths.ContainsKey(name))
        {
            if (World.UseDebugLog)
            {
                Debug.LogError(" ERROR: Resource with name " + name + " not exist in path_list!!!! ");
            }
            return @object;
        }
        if (!World.UsePathList)
        {
            ScreenBase x = World.GetCurrentScreenBase();
            EScreenID escreenID = (x != null) ? x.ScreenID : EScreenID.none;
            if (ResourceHandler.cacheScreenId != escreenID)
            {
                ResourceHandler.ClearScreenCache();
                ResourceHandler.cacheScreenId = escreenID;
            }
            else if (ResourceHandler.resourceCache.ContainsKey(name))
            {
                @object = ResourceHandler.resourceCache[name];
                if (@object != null && !isAtlas)
                {
                    return @object;
                }
            }
            @object = ResourceHandler.LoadRs(name, false);
            if (@object == null)
            {
                if (World.UseDebugLog)
                {
                    Debug.LogError("rez ================================ null " + name);
                }
                // A null result for ui_popup or ui_click is only logged, not reported.
                if (name != "ui_popup" && name != "ui_click")
                {
                    ErrorReportException.SentFormattedMSG("rez==null : " + name, StackTraceUtility.ExtractStackTrace());
                }
            }
            // CacheObject ignores null, so a failed load leaves no cache entry.
            ResourceHandler.CacheObject(@object);
            return @object;
        }
        return ResourceHandler.LoadRs(name, false);
    }

    /// <summary>
    /// Does not build the path list, so it returns an empty string until something else has
    /// triggered InitListPath.
    /// </summary>
    public static string GetResourcePath(string name)
    {
        if (ResourceHandler.resourcePaths.ContainsKey(name))
        {
            return ResourceHandler.resourcePaths[name];
        }
        return string.Empty;
    }

    public static void InitListPath()
    {
        // Every call rebuilds all four maps from scratch.
        ResourceHandler.resourcePaths.Clear();
        ResourceHandler.resourceAssetTypes.Clear();
        ResourceHandler.resourceRoots.Clear();
        ResourceHandler.resourceExtensions.Clear();
        if (World.UsePathList)
        {
            // Each line is "name;path;type;root;extension", and a line with fewer than five fields
            // throws. In this branch a repeated name is ignored completely.
            using (StreamReader streamReader = new StreamReader(UnityEngine.Application.dataPath + "/gamedata/" + ResourcesProc.GetAssetPathListFileName()))
            {
                while (!streamReader.EndOfStream)
                {
                    string text = streamReader.ReadLine();
                    string[] array = text.Split(new char[]
                    {
                        ';'
                    });
                    // The check and the key added both use the lower-cased first field, so the
                    // first of two lines that differ only in case is kept.
                    if (!ResourceHandler.resourcePaths.ContainsKey(array[0].ToLower()))
                    {
                        string text2 = array[0].ToLower();
                        ResourceHandler.resourcePaths.Add(text2, array[1]);
                        ResourceHandler.resourceAssetTypes.Add(text2, ResourceHandler.GetTypeAssetfromStr(array[2]));
                        ResourceHandler.resourceRoots.Add(text2, array[3]);
                        ResourceHandler.resourceExtensions.Add(text2, array[4]);
                    }
                }
                streamReader.Close();
                return;
            }
        }
        // The bundled "pathlist" text asset is split on CRLF line breaks, which are swapped for
        // '$' first, and blank lines are skipped.
        string text3 = ((UnityEngine.TextAsset)Resources.Load("pathlist")).text.Replace("\r\n", "$");
        string[] array2 = text3.Split(new char[]
        {
            '$'
        });
        string[] array3 = array2;
        for (int i = 0; i < array3.Length; i++)
        {
            string text4 = array3[i];
            if (!(text4.Trim() == string.Empty))
            {
                string[] array4 = text4.Split(new char[]
                {
                    ';'
                });
                string text5 = array4[0].ToLower();
                // For a repeated name the first path is kept, but a later line typed GameObject
                // overwrites the type, root and extension. A repeat with any other type is
                // ignored.
                if (!ResourceHandler.resourcePaths.ContainsKey(text5))
                {
                    ResourceHandler.resourcePaths.Add(text5, array4[1]);
                }
                else
                {
                    if (ResourceHandler.GetTypeAssetfromStr(array4[2]) == typeof(UnityEngine.GameObject))
                    {
                        ResourceHandler.resourceAssetTypes[text5] = ResourceHandler.GetTypeAssetfromStr(array4[2]);
                        ResourceHandler.resourceRoots[text5] = array4[3];
                        ResourceHandler.resourceExtensions[text5] = array4[4];
                        continue;
                    }
                    continue;
                }
                ResourceHandler.resourceAssetTypes.Add(text5, ResourceHandler.GetTypeAssetfromStr(array4[2]));
                ResourceHandler.resourceRoots.Add(text5, array4[3]);
                ResourceHandler.resourceExtensions.Add(text5, array4[4]);
            }
        }
    }

    /// <summary>
    /// Accepts both short and UnityEngine-qualified names, except SpriteRenderModeSetting, which
    /// has only the short form. Any other string gives null.
    /// </summary>
    public static System.Type GetTypeAssetfromStr(string str)
    {
        switch (str)
        {
            case "UnityEngine.Texture2D":
            case "Texture2D":
                return typeof(UnityEngine.Texture2D);
            case "UnityEngine.Material":
            case "Material":
                return typeof(Material);
            case "SpriteRenderModeSetting":
                return typeof(SpriteRenderModeSetting);
            case "UnityEngine.AnimationClip":
            case "AnimationClip":
                return typeof(AnimationClip);
            case "UnityEngine.AudioClip":
            case "AudioClip":
                return typeof(AudioClip);
            case "UnityEngine.Font":
            case "Font":
                return typeof(Font);
            case "UnityEngine.GameObject":
            case "GameObject":
                return typeof(GameObject);
            case "UnityEngine.GUISkin":
            case "GUISkin":
                return typeof(GUISkin);
            case "UnityEngine.Shader":
            case "Shader":
                return typeof(Shader);
            case "UnityEngine.TextAsset":
            case "TextAsset":
                return typeof(TextAsset);
        }
        return null;
    }

    /// <summary>
    /// Returns true only when the screen has not changed and a non-null entry exists; a screen
    /// change clears the cache and reports a miss.
    /// </summary>
    private static bool TryGetCached(string name, out UnityEngine.Object rez, bool unloaded)
    {
        name = name.ToLower();
        ScreenBase x = World.GetCurrentScreenBase();
        EScreenID escreenID = (x != null) ? x.ScreenID : EScreenID.none;
        if (ResourceHandler.cacheScreenId != escreenID)
        {
            ResourceHandler.ClearScreenCache();
            ResourceHandler.cacheScreenId = escreenID;
        }
        else if (ResourceHandler.resourceCache.ContainsKey(name))
        {
            rez = ResourceHandler.resourceCache[name];
            return rez != null;
        }
        rez = null;
        return false;
    }

    /// <summary>
    /// Cached objects are returned first. Otherwise the registered type chooses the loader, and a
    /// name that is not registered gets "none", is logged and returns null.
    /// </summary>
    private static UnityEngine.Object LoadFromBundle(string name, bool unloaded)
    {
        name = name.ToLower();
        string text = ResourceHandler.GetResourceType(name);
        UnityEngine.Object result = null;
        if (ResourceHandler.TryGetCached(name, out result, unloaded))
        {
            return result;
        }
        string url = ResourceHandler.bundleUrlPrefix + name + ".u3d";
        bool flag;
        switch (text)
        {
            case "Texture2D":
                return World.LoadTextureAsync(name, url, false, unloaded);
            case "AudioClip":
                return World.LoadAudioClipAsync(name, url, null);
            // These types come only from specificResources; an unregistered name is reported and
            // gives null.
            case "TextAsset":
            case "Shader":
            case "Font":
                if (ResourceHandler.resourceRequested != null)
                {
                    ResourceHandler.resourceRequested.Invoke(name, null);
                }
                if (!ResourceHandler.specificResources.ContainsKey(name))
                {
                    ErrorReportException.SentFormattedMSG("Name === " + name, StackTraceUtility.ExtractStackTrace());
                    return null;
                }
                return ResourceHandler.specificResources[name];
            case "Material":
                if (ResourceHandler.resourceRequested != null)
                {
                    ResourceHandler.resourceRequested.Invoke(name, null);
                }
                return World.LoadMaterialAsync(url, unloaded);
            case "GameObject":
                flag = false;
                return World.LoadGameObjectAsync(name, url, null, out flag);
        }
        if (World.UseDebugLog)
        {
            Debug.LogError("ERROR: Invalid type resource: " + text + " " + name);
        }
        return null;
    }

    /// <summary>
    /// Unlike the overload above, the name is trimmed as well as lower-cased, and cache hits also
    /// run the caller's callback. Async loaders receive a wrapper that routes completion through
    /// OnBundleAssigned together with the caller's delegate, screen and cache flag.
    /// </summary>
    private static UnityEngine.Object LoadFromBundle(string name, WrapAssignDelegate wclb, bool use_chache, out bool use_rez)
    {
        use_rez = true;
        name = name.Trim().ToLower();
        string text = ResourceHandler.GetResourceType(name);
        ScreenBase x = World.GetCurrentScreenBase();
        EScreenID escreenID = (x != null) ? x.ScreenID : EScreenID.none;
        if (ResourceHandler.cacheScreenId != escreenID)
        {
            ResourceHandler.ClearScreenCache();
            ResourceHandler.cacheScreenId = escreenID;
        }
        else if (use_chache && ResourceHandler.resourceCache.ContainsKey(name))
        {
            UnityEngine.Object object2 = ResourceHandler.resourceCache[name];
            if (object2 != null)
            {
                if (wclb != null && wclb.Callback != null)
                {
                    wclb.Callback(object2, wclb);
                }
                return object2;
            }
        }
        string url = ResourceHandler.bundleUrlPrefix + name + ".u3d";
        ScreenCacheEntry parameter = new ScreenCacheEntry();
        parameter.WrapAssign = wclb;
        parameter.ScreenId = escreenID;
        parameter.m_useCache = use_chache;
        WrapAssignDelegate wrapAssignDelegate = new WrapAssignDelegate(new AssignDelegate(ResourceHandler.OnBundleAssigned), parameter);
        UnityEngine.Object result = null;
        switch (text)
        {
            case "UnityEngine.Texture2D":
            case "Texture2D":
                return World.LoadTextureAsync(name, url, false, wrapAssignDelegate);
            // Material, Shader and the qualified TextAsset name read specificResources, while the
            // short "TextAsset" name goes to the bundle loader below; the two spellings take
            // different routes.
            case "Material":
            case "Shader":
            case "UnityEngine.TextAsset":
                if (ResourceHandler.resourceRequested != null)
                {
                    ResourceHandler.resourceRequested.Invoke(name, null);
                }
                if (ResourceHandler.specificResources.ContainsKey(name))
                {
                    result = ResourceHandler.specificResources[name];
                }
                else
                {
                    ErrorReportException.SentFormattedMSG("m_SpecificResources[name] ---  " + name, StackTraceUtility.ExtractStackTrace());
                }
                break;
            case "AudioClip":
                if (ResourceHandler.resourceRequested != null)
                {
                    ResourceHandler.resourceRequested.Invoke(name, null);
                }
                use_rez = false;
                return World.LoadAudioClipAsync(name, url, wrapAssignDelegate);
            case "GameObject":
                if (ResourceHandler.resourceRequested != null)
                {
                    ResourceHandler.resourceRequested.Invoke(name, null);
                }
                use_rez = false;
                return World.LoadGameObjectAsync(name, url, wrapAssignDelegate, out use_rez);
            case "TextAsset":
                if (ResourceHandler.resourceRequested != null)
                {
                    ResourceHandler.resourceRequested.Invoke(name, null);
                }
                World.LoadTextAssetAsync(name, url, out use_rez, wrapAssignDelegate);
                break;
            default:
                // A type the bundle list does not name: the caller falls back to the local path list.
                return null;
        }
        // Reached only by the specificResources and TextAsset branches, which call the caller's
        // callback immediately, with null when nothing was found.
        if (wclb != null && wclb.Callback != null)
        {
            wclb.Callback(result, wclb);
        }
        return result;
    }

    /// <summary>
    /// Caching here is keyed by the asset's own name, not lower-cased, and only when the original
    /// request allowed caching.
    /// </summary>
    private static void OnBundleAssigned(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        ScreenCacheEntry entry = (ScreenCacheEntry)wd.m_Params;
        if (entry.m_useCache && assign != null && !ResourceHandler.resourceCache.ContainsKey(assign.name))
        {
            ResourceHandler.resourceCache.Add(assign.name, assign);
        }
        if (entry != null && entry.WrapAssign != null && entry.WrapAssign.Callback != null)
        {
            entry.WrapAssign.Callback(assign, entry.WrapAssign);
        }
    }

    /// <summary>
    /// Adds the asset to planeCache so UnloadPlanes can release it when the screen changes, then
    /// forwards the asset to the wrapped callback.
    /// </summary>
    private static void OnPlaneAssigned(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        ScreenCacheEntry entry = (ScreenCacheEntry)wd.m_Params;
        if (!ResourceHandler.planeCache.ContainsKey(assign.name))
        {
            ResourceHandler.planeCache.Add(assign.name, assign);
        }
        entry.WrapAssign.Callback(assign, entry.WrapAssign);
    }

    /// <summary>
    /// Returns "none" for names that are not registered; the error is logged only when the type
    /// filter is off, because with the filter on a miss is expected.
    /// </summary>
    internal static string GetResourceType(string name)
    {
        name = name.ToLower();
        if (ResourceHandler.resourceTypes.ContainsKey(name))
        {
            return ResourceHandler.resourceTypes[name];
        }
        if (World.UseDebugLog && !ResourceHandler.useTypeFilter)
        {
            Debug.LogError("ERROR : no key " + name);
        }
        return "none";
    }

    /// <summary>
    /// Returns registered names whose type ResourcesProc treats as preloaded and that pass the
    /// screen-size font check.
    /// </summary>
    internal static string[] GetLoadableNames()
    {
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        foreach (System.Collections.Generic.KeyValuePair<string, string> current in ResourceHandler.resourceTypes)
        {
            if (ResourcesProc.IsPreloadedType(current.Value) && ResourceHandler.IsSupportedOnScreen(current.Key))
            {
                list.Add(current.Key);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Screens wider than 800 accept every name. On smaller screens, a font name other than cn_font
    /// whose second '_' part is a number is kept only for sizes up to 14 or from 20: "font_12"
    /// passes and "font_16" is dropped. "ui_font_16" passes, because its second part "font" is not
    /// a number.
    /// </summary>
    private static bool IsSupportedOnScreen(string name)
    {
        if (UnityEngine.Screen.width > 800)
        {
            return true;
        }
        if (name.Contains("font") && name != "cn_font")
        {
            string[] array = name.Split(new char[]
            {
                '_'
            });
            int num = 0;
            if (System.Int32.TryParse(array[1], out num))
            {
                return num <= 14 || num >= 20;
            }
        }
        return true;
    }

    public static UnityEngine.Object LoadRs(string name)
    {
        return ResourceHandler.LoadRs(name, false);
    }

    /// <summary>
    /// With the path list on, the name must be listed, because the maps are indexed without a
    /// check. The asset path is root + "/" + path + name + extension, so root "Assets", path
    /// "Art/", name "hero" and extension ".png" give "Assets/Art/hero.png".
    /// </summary>
    public static UnityEngine.Object LoadRs(string name, bool from_resources)
    {
        name = name.ToLower();
        if (World.UsePathList)
        {
            // An empty resourcePaths means the list was never loaded or ClearPathLists ran, so it
            // is loaded again here.
            if (ResourceHandler.resourcePaths.Count == 0)
            {
                ResourceHandler.InitListPath();
            }
            string text = string.Empty;
            if (ResourceHandler.resourceRoots.ContainsKey(name))
            {
                text = ResourceHandler.resourceRoots[name] + "/";
            }
            UnityEngine.Object @object = Resources.LoadAssetAtPath(text + ResourceHandler.resourcePaths[name] + name + ResourceHandler.resourceExtensions[name], ResourceHandler.resourceAssetTypes[name]);
            // Prefabs are instantiated so callers get a scene object, and the clone is renamed to
            // the lower-cased name, which drops the "(Clone)" suffix Unity adds.
            if (@object != null && @object is UnityEngine.GameObject)
            {
                @object = UnityEngine.Object.Instantiate(@object);
                @object.name = name;
            }
            return @object;
        }
        // Without the path list, Resources.Load uses path + name with no root or extension, and
        // returns null for unlisted names.
        if (ResourceHandler.resourcePaths.ContainsKey(name))
        {
            UnityEngine.Object object2 = Resources.Load(ResourceHandler.resourcePaths[name] + name, ResourceHandler.resourceAssetTypes[name]);
            return object2;
        }
        return null;
    }

    /// <summary>
    /// Entries that are already null are skipped, and the dictionary is cleared either way, so a
    /// plane is unloaded at most once per screen change.
    /// </summary>
    internal static void UnloadPlanes()
    {
        if (World.UseDebugLog)
        {
            Debug.LogWarning("############## UNLOAD PLANES !!!!!!!!!!!");
        }
        foreach (System.Collections.Generic.KeyValuePair<System.String, UnityEngine.Object> keyValuePair in ResourceHandler.planeCache)
        {
            if (keyValuePair.Value != null)
            {
                Resources.UnloadAsset(keyValuePair.Value);
            }
        }
        ResourceHandler.planeCache.Clear();
    }
}
