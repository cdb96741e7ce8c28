/*
 * Checks the registries and pathfinding in play's scene. EventCenter must deliver broadcasts, and
 * ZoneManager must hand out, free and keep zone colours. It must also rank players and remove
 * zones swallowed by another. Bots are placed with StillBot, or spawned by the map, and frames
 * advance through Play("wait ...") before each check. A rebuilt A* graph must route a bot around a
 * trail piece, and the bot must head for the grid's nodes.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The registries and the pathfinding the game's jobs rest on, in play's scene.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// A bare zone with no player behind it, used to fill colour slots and ranking entries.
    /// </summary>
    static MeshZone NewZone()
    {
        return new GameObject("Zone").AddComponent<MeshZone>();
    }

    [Fact]
    public void BroadcastReachesEveryListenerWithItsArguments()
    {
        var heard = new List<string>();
        // Two listeners share one four-argument event. The expected list shows they run in the
        // order they were added. Color.white's g component prints as 1.
        EventCenter.AddListener<float, int, string, Color>(MyEventType.UIMainName, (a, b, c, d) => heard.Add(a + " " + b + " " + c + " " + d.g));
        EventCenter.AddListener<float, int, string, Color>(MyEventType.UIMainName, (a, b, c, d) => heard.Add("second " + c));

        EventCenter.Broadcast(MyEventType.UIMainName, 1.5f, 2, "s", Color.white);
        // An event with no listeners must neither throw nor reach the listeners of another event.
        EventCenter.Broadcast(MyEventType.UIGameShowText, "nobody listens", Color.black);

        Assert.Equal(new[] { "1.5 2 s 1", "second s" }, heard);
    }

    [Fact]
    public void ADeadBotsColourGoesToTheNextZone_TheHumansStaysTaken()
    {
        StartAlone();
        Players bot = StillBot(Human.transform.position + new Vector3(5, 0, 0), 3);
        Play("wait 0.1");
        // The 13 extra zones plus the bot's and the human's make 15 zones. All 15 colours must
        // differ.
        List<MeshZone> others = Enumerable.Range(0, 13).Select(i => NewZone()).ToList();
        others.ForEach(z => ZoneManager.Instance.RegisterZone(z, false));
        var taken = others.Select(z => z.IndexColor).Append(bot.Zone.IndexColor).Append(Human.Zone.IndexColor);
        Assert.Equal(15, taken.Distinct().Count());

        int botColour = bot.Zone.IndexColor;
        // The dead bot's colour is freed and goes to the very next zone registered.
        bot.Die(true);
        MeshZone next = NewZone();
        ZoneManager.Instance.RegisterZone(next, false);
        Assert.Equal(botColour, next.IndexColor);

        // Deregistering the human's zone does not free the player's colour, so the next zone still
        // gets a different one.
        ZoneManager.Instance.DeregisterZone(Human.Zone);
        MeshZone last = NewZone();
        ZoneManager.Instance.RegisterZone(last, false);
        Assert.NotEqual(ColorManager.Instance.PlayerColorIndex, last.IndexColor);
    }

    [Fact]
    public void RankingListsTheLargestZoneFirst()
    {
        StartAlone();
        // The players are registered out of order so the ranking has to sort them.
        foreach (var (name, percent) in new[] { ("Three", 3f), ("Nine", 9f), ("One", 1f), ("Five", 5f) })
        {
            Players p = new GameObject(name).AddComponent<Players>();
            p.Zone = NewZone();
            p._zonePercent = percent;
            ZoneManager.Instance.RegisterPlayer(p);
        }

        EventCenter.Broadcast(MyEventType.UIGameUpdateListScore);

        // Players are sorted by _zonePercent from largest down. The human comes last here, below
        // One's 1%.
        Assert.Equal(new[] { "Nine", "Five", "Three", "One", Human.name }, ZoneManager.Instance.GetSortedPlayerList().Select(p => p.name));
        // A rank text is the rank, an underscore, the percent with two decimals and "%", then the
        // name and two spaces.
        Assert.Equal("1_9.00%Nine  ", HudText("GameObject/Rank1/Text").text);
        Assert.Equal("4_1.00%One  ", HudText("GameObject/Rank4/Text").text);
        // The fourth rank's row stays hidden even though its text is filled in.
        Assert.False(HudText("GameObject/Rank4/Text").transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void AZoneWhollyInsideAnotherDiesWithItsOwner()
    {
        Players big = StillBot(new Vector3(0, 0, -0.4f), 3);
        Players inside = StillBot(new Vector3(2, 0, -0.4f), 4);
        Players across = StillBot(new Vector3(4.5f, 0, -0.4f), 5);
        // The map is switched on so the bots' zones exist before encompassing is checked.
        Main.ins.m_Map.gameObject.SetActive(true);
        Play("wait 0.1");
        // The big zone is replaced by an 8 by 8 square around the origin. The bot at x = 2 lies
        // well inside it. The bot at x = 4.5 is past the x = 4 edge, so its zone is not wholly
        // inside.
        big.Zone.mesh_Vertices = new List<Vector3> { new Vector3(-4, 4), new Vector3(4, 4), new Vector3(4, -4), new Vector3(-4, -4) };

        ZoneManager.Instance.CheckEncompass(big.Zone);
        // Unity destroys objects at the end of a frame, so a frame must pass before the result
        // shows.
        Play("wait 0.1");

        Assert.True(inside == null);
        Assert.False(big == null || across == null);
        Assert.DoesNotContain(inside.Zone, ZoneManager.Instance._zones);
    }

    [Fact]
    public void ABotsPathGoesAroundATrailPieceInItsWay()
    {
        StartAlone();
        Players bot = StillBot(new Vector3(-3, 0.5f, -0.4f), 3);
        Play("wait 0.1");
        // The target is 6 units to the right, and the trail piece sits halfway, right on the
        // straight line.
        Vector3 from = bot.transform.position, to = from + new Vector3(6, 0, 0);
        // A piece of the human's trail across the straight way, made and entered into the graph
        // as Players does.
        GameObject piece = Map.CreateObject("collider", Resources.Load<GameObject>("Prefabs/Shadow"), from + new Vector3(3, 0, 0));
        // Owner id 1 is the human's id, so the piece counts as the human's trail.
        piece.GetComponent<TrailCollider>().OwnerID = 1;
        Play("wait 0.1");
        // Only the area under the piece's collider is rescanned, which is enough for the graph to
        // see the new obstacle.
        AstarPath.active.UpdateGraphs(piece.GetComponent<Collider>().bounds);

        Path path = bot.GetComponent<Seeker>().StartPath(from, to, null);
        // BlockUntilCalculated makes the path finish now instead of over later frames.
        path.BlockUntilCalculated();

        Assert.False(path.error);
        // The path must end within 1 unit of the target, and every waypoint must stay more than
        // 0.5 away from the piece's centre.
        Assert.True(Vector2.Distance(path.vectorPath.Last(), to) < 1);
        Assert.All(path.vectorPath, p => Assert.True(Vector2.Distance(p, piece.transform.position) > 0.5f));
    }

    [Fact]
    public void ABotHeadsForTheNodesOfItsPath()
    {
        StartAlone();
        // SpawnPlayer is retried until it reports a successful spawn.
        while (!Main.ins.m_Map.SpawnPlayer(true))
        {
        }
        Play("wait 0.1");
        // The spawned bot is looked up by id 3, the id the first bot receives in this scene.
        IA ia = ZoneManager.Instance.GetPlayerByID(3).GetComponent<IA>();
        var heading = new List<Vector3>();
        // Six samples taken 0.05 seconds apart catch the destination as it moves from node to
        // node.
        for (int i = 0; i < 6; i++)
        {
            Play("wait 0.05");
            heading.Add(ia.GetCurrentDestination());
        }

        // The grid's nodes sit at the centres of its unit cells; the bot's waypoints do not.
        Assert.Contains(heading, d => Mathf.Abs(System.Math.Abs(d.x % 1) - 0.5f) < 0.01f && Mathf.Abs(System.Math.Abs(d.y % 1) - 0.5f) < 0.01f);
    }
}
