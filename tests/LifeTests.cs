/*
 * Follows a lone human through death, the revive offer, the end panel and back to the menu. It
 * drives the game with GameTest's StartAlone, CrossOwnTrail, Steer, WalkLoop and Play. Panel
 * visibility is read from UIManger.instance.dicUI. The first death opens UIAD with a countdown,
 * and Relive returns to UIGame. A second death, or letting the countdown run out, opens UIEnd.
 * HomeBtn then leads to UImain for a new life.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Dying, the revive ad, the end panel and the way back to the main menu.
/// </summary>
public class LifeTests : GameTest
{
    /// <summary>
    /// A panel counts as open when its GameObject in UIManger's dicUI is active.
    /// </summary>
    static bool Open(string panel)
    {
        return UIManger.instance.dicUI[panel].activeSelf;
    }

    [Fact]
    public void FirstDeathOffersTheVideoAndReliveRevives_TheNextDeathEndsTheGame()
    {
        Players human = StartAlone();

        CrossOwnTrail();

        Assert.True(human._isDead);
        Assert.True(Open("UIAD"));
        Assert.False(Open("UIGame"));
        // One second into the offer, the Hp fill has dropped below 0.6 and the countdown reads 3.
        Play("wait 1");
        Assert.True(Program.Find<Image>("Hp").fillAmount < 0.6f);
        Assert.Equal("3", Program.Find<Text>("Text").text);

        Play("click Relive");

        Assert.False(Open("UIAD"));
        Assert.True(Open("UIGame"));
        Assert.False(human._isDead);
        // The revived human must stand inside its own zone.
        Assert.True(human.Zone.IsPointInside(human.transform.position));

        // Out to the left and straight back into the trail.
        Steer(-1, 0, 1.5f);
        // The second death skips the offer and ends the game. A destroyed Unity object compares
        // equal to null, which is why the human is checked with == null.
        Steer(1, 0, 0.5f);

        Assert.False(Open("UIAD"));
        Assert.True(Open("UIEnd"));
        Assert.True(human == null);
    }

    [Fact]
    public void GameOverCameraFramesTheCopyOfTheHumansZone()
    {
        Players human = StartAlone();
        WalkLoop();
        // The zone bounds are read before the death, while the zone's mesh still belongs to a
        // living player.
        Bounds zone = human.Zone.GetComponent<MeshFilter>().mesh.bounds;

        CrossOwnTrail();

        GameObject endZone = UIManger.instance.EndZone;
        Assert.Equal(zone.size, endZone.GetComponent<BoxCollider>().size);
        Camera camera = UIManger.instance.GameOverCamera.GetComponent<Camera>();
        // The end camera's orthographic size is 0.8 times the larger side of the zone. For
        // example, a 5 by 3 zone gives 4.
        Assert.Equal(Mathf.Max(zone.size.x, zone.size.y) * 0.8f, camera.orthographicSize, 4);
        // Only x and y are compared, so the camera may sit at any depth.
        Assert.Equal((Vector2)endZone.transform.position, (Vector2)camera.transform.position);
    }

    [Fact]
    public void CountdownEndsTheGameAndHomeShowsTheBestScoreThenANewLifeCountingFromFive()
    {
        Play("type Alice");
        Players human = StartAlone();
        WalkLoop();
        // Score and colour are read before dying. The score uses "F2" to match the two-decimal
        // texts on the end and menu panels.
        string score = human._zonePercent.ToString("F2");
        int colour = ColorManager.Instance.PlayerColorIndex;
        CrossOwnTrail();

        // Four seconds without clicking Relive lets the countdown expire, and that alone ends the
        // game.
        Play("wait 4");

        Assert.True(Open("UIEnd"));
        Assert.Equal(score + "%", Program.Find<Text>("Score").text);
        Assert.Equal(human._killNum.ToString(), Program.Find<Text>("KillNum").text);

        Play("click HomeBtn");

        Assert.True(Open("UImain"));
        Assert.False(Open("UIEnd"));
        Assert.Equal(score + "%", Program.Find<Text>("ShowScore").text);
        Assert.Equal("Alice", Program.Find<InputField>("InputName").text);
        // Going home hands the human a different colour than the one it had.
        Assert.NotEqual(colour, ColorManager.Instance.PlayerColorIndex);

        // Typing an empty name still starts as Alice, because the name kept from before is used.
        Play("type ", "click StartBtn", "wait 0.1");

        Assert.Equal("Alice", Human.name);
        Assert.Equal(ColorManager.Instance.PlayerColorIndex, Human.Zone.IndexColor);
        Assert.Equal("0.66%", HudText("UpdateProgress/Text").text);

        CrossOwnTrail();

        Assert.True(Open("UIAD"));
        // The offer in the new life counts from 5 again and reaches 3 one second later.
        Assert.Equal("5", Program.Find<Text>("Text").text);
        Play("wait 1");
        Assert.Equal("3", Program.Find<Text>("Text").text);
    }
}
