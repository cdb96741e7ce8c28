using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene's registry of live players and their zones; it also hands each zone its colours.
/// </summary>
public class ZoneManager : MonoBehaviour
{
    public static ZoneManager Instance;

    public List<Players> Players = new List<Players>();
    public List<MeshZone> _zones = new List<MeshZone>();

    // The human's colour index belongs to ColorManager, so it is not returned to the pool.
    MeshZone _humanZone;

    void Awake()
    {
        Instance = this;
    }

    public void RegisterPlayer(Players player)
    {
        Players.Add(player);
    }

    public void DeregisterPlayer(Players player)
    {
        Players.Remove(player);
    }

    public void RegisterZone(MeshZone zone, bool isHuman)
    {
        ColorManager colors = ColorManager.Instance;
        int index = isHuman ? colors.PlayerColorIndex : colors.GetRandomColorIndex();
        zone.IndexColor = index;
        zone.Color = colors.GetColorForIndex(index);
        zone.ShadowColor = colors.GetShadowColorForIndex(index);
        zone.ScoreColor = colors.GetScoreColorForIndex(index);
        if (isHuman)
        {
            _humanZone = zone;
        }
        _zones.Add(zone);
    }

    public void DeregisterZone(MeshZone zone)
    {
        // Only a zone still registered releases its index, so a second Die cannot free an index
        // that another bot has taken since.
        if (_zones.Remove(zone) && zone != _humanZone)
        {
            ColorManager.Instance.DeregisterColorIndex(zone.IndexColor);
        }
    }

    public Players GetPlayerByID(int id)
    {
        foreach (Players player in Players)
        {
            if (player.player_Id == id)
            {
                return player;
            }
        }
        return null;
    }

    public List<Players> GetSortedPlayerList()
    {
        return Players.OrderByDescending(p => p._zonePercent).ToList();
    }

    public int GetNbPlayers()
    {
        return Players.Count;
    }

    /// <summary>
    /// Kills the owners of the other zones whose whole outline lies inside the given zone.
    /// </summary>
    public void CheckEncompass(MeshZone zone)
    {
        List<Vector2> outline = ToWorld(zone);

        // Collected first, then killed: Die deregisters zones from _zones.
        List<Players> playersToKill = new List<Players>();
        foreach (MeshZone other in _zones)
        {
            if (other == null || other == zone || other.IsDestroyed || other.mesh_Vertices == null || other.mesh_Vertices.Count == 0)
            {
                continue;
            }
            bool encompassed = true;
            foreach (Vector2 point in ToWorld(other))
            {
                if (!MeshUtils.IsPointInside(point, outline))
                {
                    encompassed = false;
                    break;
                }
            }
            if (encompassed)
            {
                Players owner = GetPlayerByID(other.own_Id);
                if (owner != null)
                {
                    playersToKill.Add(owner);
                }
            }
        }
        foreach (Players player in playersToKill)
        {
            player.Die(true);
        }
    }

    // Zone outlines are local to the zone's position.
    List<Vector2> ToWorld(MeshZone zone)
    {
        Vector3 position = zone.transform.position;
        List<Vector2> points = new List<Vector2>(zone.mesh_Vertices.Count);
        foreach (Vector3 v in zone.mesh_Vertices)
        {
            points.Add(new Vector2(v.x + position.x, v.y + position.y));
        }
        return points;
    }
}
