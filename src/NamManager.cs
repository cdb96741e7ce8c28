/*
 * Lazily creates one shared instance that returns bot names drawn at random from a fixed list, so
 * repeats are possible.
 */
using UnityEngine;

/// <summary>
/// Gives the bots their names.
/// </summary>
public class NamManager
{
    static NamManager _instance;
    public static NamManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NamManager();
            }
            return _instance;
        }
    }

    string[] _names = { "Momo", "Kiki", "Leo", "Nina", "Bobo", "Tiger", "Lulu", "Max", "Pixel", "Coco", "Rex", "Yuki" };

    public string GetRandomName()
    {
        // The int Random.Range excludes its max, which gives indices 0 to 11.
        return _names[Random.Range(0, _names.Length)];
    }
}
