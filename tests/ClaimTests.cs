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
        float area = human.Zone1.GetMeshArea();

        WalkLoop();

        Assert.False(human._isDead);
        Assert.True(human.Zone1.GetMeshArea() > area + 0.5f);
        Assert.Equal(GroundMesh.ins.GetPercent(human.Zone1.GetMeshArea()), human._zonePercent);
        Assert.Equal(human._zonePercent.ToString("F2") + "%", HudText("Text").text);
        Assert.Equal(human._zonePercent.ToString("F2") + "%", HudText("UpdateProgress/Text").text);
        Assert.Equal(0, human.lineRenderer.positionCount);
    }

    [Fact]
    public void ClaimAcrossARivalZoneCutsIt()
    {
        Players human = StartAlone();
        // A rival that stands still, its zone lying across the top of the human's loop.
        Players rival = StillBot(human.transform.position + new Vector3(0.55f, 2.9f, 0), 9);
        Play("wait 0.1");
        float rivalArea = rival.Zone1.GetMeshArea();

        WalkLoop();

        Assert.True(human._zonePercent > 1);
        Assert.False(rival._isDead);
        Assert.True(rival.Zone1.GetMeshArea() < rivalArea - 0.1f);
        Assert.Equal(GroundMesh.ins.GetPercent(rival.Zone1.GetMeshArea()), rival._zonePercent);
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
        Transform zone = human.Zone1.transform;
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
