/*
 * Builds skin entries through a lazily created singleton. Instance makes a GameObject carrying the
 * component on first access, and LoadAssets pairs each texture under Resources/Image with the
 * model at the same index under Resources/0115, keyed by that index.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    private SkinManager() { }
    private static SkinManager instance;
    public Dictionary<int, SkinDate> mySkin = new Dictionary<int, SkinDate>();
    public static SkinManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SkinManager").AddComponent<SkinManager>();

            }
            return instance;
        }
    }

    public Dictionary<int, SkinDate> LoadAssets()
    {
        Texture[] icons = Resources.LoadAll<Texture>("Image");
        var models = Resources.LoadAll<GameObject>("0115");
        // Index 0 is skipped, and models needs at least as many entries as icons; a second call
        // throws on duplicate keys.
        for (int i = 1; i < icons.Length; i++)
        {
            mySkin.Add(i, new SkinDate(i, icons[i], models[i]));
        }

        return mySkin;
    }
}

public class SkinDate
{
    public int id;
    public Texture tex;
    public GameObject obj;
    public SkinDate(int _id, Texture _tex, GameObject _obj)
    {
        id = _id;
        tex = _tex;
        obj = _obj;
    }
}
