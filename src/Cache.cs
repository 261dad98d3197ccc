/*
 * Caches scene lookups: GameObjects are stored under their name, or under the parent's instance id
 * plus a child path, and components under that object key plus a type name. Each getter checks its
 * dictionary first. On a miss it falls back to GameObject.Find, Transform.Find or GetComponent and
 * stores only non-null results, so a missing object is searched for again on every call. Entries
 * keep pointing at destroyed objects until Clear runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class Cache
{
    /// <summary>
    /// When false, DebugLog drops every message; otherwise each getter logs on every call.
    /// </summary>
    public static bool debug = true;
    public static int counter = 0;
    static Dictionary<string, GameObject> _cache = new Dictionary<string, GameObject>(5);
    static Dictionary<string, Image> _imgs = new Dictionary<string, Image>();
    /// <summary>
    /// Keys look like "name.Type" or "instanceId/path.Type". AddImage writes the same "name.Image"
    /// form that GetImage reads, so a registered Image is found without a scene search.
    /// </summary>
    static Dictionary<string, Component> _comps = new Dictionary<string, Component>();

    public static void Add (string key, GameObject obj)
    {
        // Dictionary.Add throws on a duplicate key; the getters call it only after a miss.
        _cache.Add(key, obj);
    }

    public static void AddImage (string key, Image obj)
    {
        AddComponent(key + ".Image", obj);
    }

    public static void AddComponent (string key, Component obj)
    {
        _comps.Add(key, obj);
    }

    /// <summary>
    /// Looks the component up by the object's name and the component type, e.g. "dialog.Animator".
    /// </summary>
    public static Component GetComponent (string key, string componentType)
    {
        DebugLog("call GetComponent " + key + " componentType:" + componentType);
        Component c = null; 

        string refKey = key + "." + componentType;
        // A hit returns the stored component without checking that it still exists. A miss
        // resolves the object through Get(key), which may fill _cache too.
        if (_comps.ContainsKey(refKey))
        {
            c = _comps[refKey];
        }
        else
        {
            GameObject o = Cache.Get(key);
            if (o != null)
            {
                c = o.GetComponent(componentType);
                if (c != null)
                {
                    AddComponent(refKey, c);
                }
            }
        }

        return c;
    }

    public static Component GetComponent (GameObject o, string key, string componentType)
    {
        DebugLog("call GetComponent " + o + "key:" + key + " componentType:" + componentType);
        Component c = null;

        // The key includes the parent's instance id, child path and type, e.g. "1234/btn.Image", so
        // objects that share a name keep their own entries.
        string refKey = o.GetInstanceID() + "/" + key + "." + componentType;
        if (_comps.ContainsKey(refKey))
        {
            c = _comps[refKey];
        }
        else
        {
            GameObject obj = Cache.Get(o, key);
            if (obj != null)
            {
                c = obj.GetComponent(componentType);
                if (c != null)
                {
                    AddComponent(refKey, c);
                }
            }
        }

        return c;
    }

    public static Image GetImage (string key)
    {
        DebugLog("call GetImage key:" + key);
        return (Image)GetComponent(key, "Image");
    }

    public static Image GetImage (GameObject o, string key)
    {
        DebugLog("call GetImage " + o + " key:" + key);
        return (Image)GetComponent(o, key, "Image");
    }

    public static GameObject Get (GameObject o, string key)
    {
        DebugLog("call GameObject " + o + " key:" + key);
        GameObject obj = null;

        string refKey = o.GetInstanceID() + "/" + key;
        if (_cache.ContainsKey(refKey))
        {
            obj = _cache[refKey];
        }
        else
        {
            // Transform.Find takes a path relative to o, such as "panel/btn", and also finds
            // inactive children.
            Transform child = o.transform.Find(key);
            obj = child != null ? child.gameObject : null;
            if (obj != null)
            {
                Add(refKey, obj);
            }
        }

        return obj;
    }

    public static GameObject Get (string key)
    {
        DebugLog("call GameObject key:" + key);
        GameObject obj = null;

        if (_cache.ContainsKey(key))
        {
            obj = _cache[key];
        }
        else
        {
            // GameObject.Find returns only active objects, so an object that is inactive at lookup
            // is not cached.
            obj = GameObject.Find(key);
            if (obj != null)
            {
                Add(key, obj);
            }
        }

        return obj;
    }

    public static void Clear ()
    {
        // Cached references would otherwise outlive the scene's objects; Dialog.OnDestroy calls
        // this.
        _cache.Clear();
        _imgs.Clear();
        _comps.Clear();
    }

    public static void DebugLog (string s)
    {
        if (debug)
        {
            Debug.Log(s);
        }
    }
}
