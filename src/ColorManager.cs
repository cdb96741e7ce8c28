/*
 * Keeps one shared palette of fifteen entries in three parallel tables (main, shadow and score
 * colors) and hands out palette indexes from a pool of unused ones. Awake registers the singleton,
 * fills the pool with every index and picks the player's color at once. Random picks take an index
 * out of the pool and DeregisterColorIndex puts one back. Choosing the player's color returns the
 * old index to the pool, kills every zone player already using the new index and then takes that
 * index out of the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorManager : MonoBehaviour
{

    /// <summary>
    /// Set only by the first instance to wake; any later instance still builds its own pool and
    /// picks its own player color.
    /// </summary>
    public static ColorManager Instance;

    uint[] _colors = { 0x3EA8FB, 0xB7B7B7, 0x383838, 0xAFE635, 0x0074A6, 0xF08A0C, 0xFC4A3C, 0xFF88A5, 0xE069DB, 0xE58C59, 0x9B37E4, 0xFFCC00, 0x008B55, 0x33CCCC, 0x3BD275 };
    uint[] _shadowColors = { 0x2F7EBD, 0x919191, 0x242424, 0x86B027, 0x005B82, 0xE16D38, 0xC93B30, 0xD66484, 0xB04DAC, 0xB03A76, 0x7A28B5, 0xFFA22F, 0x006940, 0x289E9E, 0x299151 };
    uint[] _scoreColors = { 0x2A70A8, 0x727272, 0x000000, 0x789E23, 0x004D6E, 0xC9582E, 0xA83127, 0xBF5876, 0x994396, 0x943163, 0x6C24A1, 0xF08A0C, 0x005735, 0x2F8A8A, 0x26874B };

    /// <summary>
    /// Indexes not yet given to anyone; each entry is a valid index into all three color tables.
    /// </summary>
    List<int> _colorsIndexAvailable = new List<int>();

    int _playerColorIndex = -1;
    public int PlayerColorIndex
    {
        get { return _playerColorIndex; }
    }

    void Awake()
    {
        if (ColorManager.Instance == null)
        {
            ColorManager.Instance = this;
        }

        for (int i = 0; i < _colors.Length; i++)
        {
            _colorsIndexAvailable.Add(i);
        }

        SetPlayerColor();
    }

    /// <summary>
    /// Adding only when absent keeps the pool free of duplicates, so an index cannot be drawn
    /// twice.
    /// </summary>
    public void DeregisterColorIndex(int index)
    {
        if (!_colorsIndexAvailable.Contains(index))
        {
            _colorsIndexAvailable.Add(index);
        }
    }

    /// <summary>
    /// Builds a new list of every palette index, whether in use or not.
    /// </summary>
    public List<int> GetPossibleColorIndexes()
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < _colors.Length; i++)
        {
            indexes.Add(i);
        }
        return indexes;
    }

    public int GetRandomColorIndex()
    {
        // When the pool is empty the method returns 0 and removes nothing.
        int index = 0;
        if (_colorsIndexAvailable.Count > 0)
        {
            index = _colorsIndexAvailable[Random.Range(0, _colorsIndexAvailable.Count)];
            _colorsIndexAvailable.Remove(index);
        }
        return index;
    }

    public Color GetColorForIndex(int index)
    {
        // Out-of-range indexes throw, as the table is read directly; the shadow and score lookups
        // below behave the same.
        return ColorUtils.HexToColor(_colors[index]);
    }

    public Color GetShadowColorForIndex(int index)
    {
        return ColorUtils.HexToColor(_shadowColors[index]);
    }

    public Color GetScoreColorForIndex(int index)
    {
        return ColorUtils.HexToColor(_scoreColors[index]);
    }

    public int SetPlayerColor()
    {
        if (_playerColorIndex >= 0)
        {
            DeregisterColorIndex(_playerColorIndex);
        }

        // The int overload of Random.Range excludes the maximum, giving 0 to 14, and it draws from
        // all indexes rather than the pool, which is why clashing players are killed below.
        _playerColorIndex = Random.Range(0, _colors.Length);

        // Kills all players that have the same indexColor
        if (ZoneManager.Instance != null)
        {
            // Players are gathered first and killed in a second loop, so the enumeration of
            // ZoneManager.Instance.Players ends before any Die call runs.
            List<Players> listOfPlayersToKill = new List<Players>();
            foreach (Players player in ZoneManager.Instance.Players)
            {
                if (player.Zone.IndexColor == _playerColorIndex)
                {
                    listOfPlayersToKill.Add(player);
                }
            }
            foreach (Players p in listOfPlayersToKill)
            {
                p.Die(true);
            }
        }

        if (_colorsIndexAvailable.Contains(_playerColorIndex))
        {
            _colorsIndexAvailable.Remove(_playerColorIndex);
        }

        return _playerColorIndex;
    }

    public void SetPlayerSpecificColor(int index)
    {
        if (_playerColorIndex >= 0)
        {
            DeregisterColorIndex(_playerColorIndex);
        }

        // Out-of-range requests snap to the nearest end, so 20 becomes 14 and -3 becomes 0.
        _playerColorIndex = Mathf.Clamp(index, 0, _colors.Length - 1);

        // Kills all players that have the same indexColor
        if (ZoneManager.Instance != null)
        {
            List<Players> listOfPlayersToKill = new List<Players>();
            foreach (Players player in ZoneManager.Instance.Players)
            {
                if (player.Zone.IndexColor == _playerColorIndex)
                {
                    listOfPlayersToKill.Add(player);
                }
            }
            foreach (Players p in listOfPlayersToKill)
            {
                p.Die(true);
            }
        }

        if (_colorsIndexAvailable.Contains(_playerColorIndex))
        {
            _colorsIndexAvailable.Remove(_playerColorIndex);
        }
    }
}
