using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Claiming area, cutting rivals and killing through trails, in play's scene.
/// </summary>
public class ClaimTests : GameTest
{
    [Fact]
    public void WalkingOutAndBackInClaimsTheLoop()
    {
        Players human = StartAlone();
        float area = human.Zone.GetMeshArea();

        WalkLoop();

        Assert.False(human._isDead);
        Assert.True(human.Zone.GetMeshArea() > area + 0.5f);
        Assert.Equal(GroundMesh.ins.GetPercent(human.Zone.GetMeshArea()), human._zonePercent);
        Assert.Equal(human._zonePercent.ToString("F2") + "%", HudText("Text").text);
        Assert.Equal(human._zonePercent.ToString("F2") + "%", HudText("UpdateProgress/Text").text);
        Assert.Equal(0, human.lineRenderer.positionCount);
    }

    /// <summary>
    /// Out at the top, round the right and the bottom, and back in at the bottom (exactly half of
    /// the zone's 40 vertices from the exit) or on the left (the long way round).
    /// </summary>
    [Theory]
    [InlineData(2.2f, 1.15f, 1f, 0f)]
    [InlineData(2f, 2f, 1.2f, 0.6f)]
    public void ALoopRoundTheZoneClaimsAllItEncloses(float down, float left, float up, float right)
    {
        Players human = StartAlone();
        Vector3 centre = human.Zone.transform.position;
        Steer(0, 1, 0.8f);
        Steer(1, 0, 1f);
        Steer(0, -1, down);
        Steer(-1, 0, left);
        Steer(0, 1, up);
        Steer(1, 0, right);
        Play("release");

        MeshZone zone = human.Zone;
        Assert.False(human._isDead);
        Assert.True(zone.GetMeshArea() > 10);
        Assert.True(zone.IsPointInside(centre));
        Assert.Equal(zone.GetMeshArea(), MathUtils.GetPolygonSurface(zone.mesh_Vertices.Select(v => (Vector2)v).ToList()), 3);
    }

    [Fact]
    public void ClaimAcrossARivalZoneCutsIt()
    {
        Players human = StartAlone();
        // A rival that stands still, its zone lying across the top of the human's loop.
        Players rival = StillBot(human.transform.position + new Vector3(0.55f, 2.9f, 0), 9);
        Play("wait 0.1");
        float rivalArea = rival.Zone.GetMeshArea();

        WalkLoop();

        Assert.True(human._zonePercent > 1);
        Assert.False(rival._isDead);
        Assert.True(rival.Zone.GetMeshArea() < rivalArea - 0.1f);
        Assert.Equal(GroundMesh.ins.GetPercent(rival.Zone.GetMeshArea()), rival._zonePercent);
    }

    [Fact]
    public void ARivalStandingInsideTheLoopDies()
    {
        Players human = StartAlone();
        Players rival = StillBot(human.transform.position + new Vector3(0.55f, 2f, 0), 9);
        Play("wait 0.1");

        WalkLoop();

        Assert.True(rival == null);
        Assert.Null(ZoneManager.Instance.GetPlayerByID(9));
    }

    [Fact]
    public void ABotsLoopRoundABotThatLeftItsZoneKillsIt()
    {
        Players human = StartAlone();
        Vector3 h = human.transform.position;
        Players cutter = StillBot(h + new Vector3(-4, 0, 0), 9);
        Players other = StillBot(h + new Vector3(-2, 1.2f, 0), 10);
        Play("wait 0.1");
        // The other bot left its zone at the top, as Players records it.
        other.Zone.SetPlayerExitPosition(other.transform.position + new Vector3(0, 0.9f, 0));

        // The cutter's trail, as Players hands it over on coming back in: out of its zone on the
        // right and round the other bot.
        var trail = new[] { new Vector3(-3.1f, 0.4f), new Vector3(-2.9f, 2.8f), new Vector3(-1.2f, 2.8f), new Vector3(-1.2f, -2.8f), new Vector3(-2.9f, -2.8f), new Vector3(-3.1f, -0.4f) };
        cutter.Zone.BornMeshVertexPoint(trail.Select(p => p + h).ToList());
        Play("wait 0.1");

        Assert.True(other == null);
    }

    [Fact]
    public void ACutZoneKeepsTheSideItsOwnerLeftFrom()
    {
        Players human = StartAlone();
        Vector3 h = human.transform.position;
        Players cutter = StillBot(h + new Vector3(-4, 0, 0), 9);
        Steer(0, 1, 0.8f);
        MeshZone zone = human.Zone;
        Assert.True(Vector2.Distance(zone.playerExitPosition + zone.transform.position, h + Vector3.up) < 0.2f);

        // The cutter's trail across the human's zone, as Players hands it to the zones it crossed.
        zone.CutZone(cutter.Zone, Enumerable.Range(0, 17).Select(i => (Vector2)(h + new Vector3(i * 0.25f - 2, -0.2f, 0))).ToList());

        Assert.True(zone.IsPointInside(h + new Vector3(0, 0.6f, 0)));
        Assert.False(zone.IsPointInside(h + new Vector3(0, -0.7f, 0)));
    }

    [Fact]
    public void RunningIntoABotsTrailKillsTheBotAndCountsForTheHuman()
    {
        Players human = StartAlone();
        while (!Main.ins.m_Map.SpawnPlayer(true))
        {
        }
        Play("wait 0.1");
        Players bot = ZoneManager.Instance.GetPlayerByID(3);
        // A piece of the bot's trail, made as Players makes them, just ahead of the human.
        GameObject piece = Map.CreateObject("collider", Resources.Load<GameObject>("Prefabs/Shadow"), human.transform.position + new Vector3(0.4f, 0, 0));
        piece.GetComponent<TrailCollider>().OwnerID = 3;

        Play("wait 0.5");

        Assert.True(bot == null);
        Assert.Equal(1, human._killNum);
        Assert.Equal("1", HudText("UpdateKillNum").text);
        Assert.Equal("Kill", HudText("textKill").text);
    }

    [Fact]
    public void TrailPiecesComeBackFromThePool()
    {
        Players human = StartAlone();
        WalkLoop();
        Transform zone = human.Zone.transform;
        TrailCollider[] first = Pieces(zone);
        Assert.NotEmpty(first);
        Assert.All(first, t => Assert.False(t.gameObject.activeSelf));

        Steer(0, -1, 1f);

        TrailCollider[] second = Pieces(zone);
        Assert.True(first.ToHashSet().SetEquals(second));
        Assert.Contains(second, t => t.gameObject.activeSelf);
    }

    /// <summary>
    /// The trail pieces under a zone, switched on or off.
    /// </summary>
    static TrailCollider[] Pieces(Transform zone)
    {
        return Enumerable.Range(0, zone.childCount).Select(i => zone.GetChild(i).GetComponent<TrailCollider>()).Where(t => t != null).ToArray();
    }
}
