using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads play's scene afresh for each test, with a fixed seed, and drives it with play's commands.
/// </summary>
public abstract class GameTest
{
    /// <summary>
    /// The tests run in a folder of their own, so PlayerPrefs.txt is not left in the checkout.
    /// </summary>
    [ModuleInitializer]
    internal static void EnterTempFolder()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game-tests").FullName);
    }

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerPrefs.DeleteAll();
        Input.SetMouseButton(0, false);
        // The game's static listeners and Map's static pool outlive the scene; they are emptied
        // as a new run of the game would start them.
        ((IDictionary)typeof(EventCenter).GetField("_events", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        while (!ReferenceEquals(Map.PullFromPool("collider"), null))
        {
        }
        UnityEngine.Random.InitState(7);
        Scene.Load();
        Engine.Step(1 / 30f);
    }

    protected static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    /// <summary>
    /// Starts a game with the human alone unless bots are asked for.
    /// </summary>
    protected static Players StartAlone()
    {
        Main.ins.m_Map.NbPlayers = 1;
        Play("click StartBtn", "wait 0.1");
        return Human;
    }

    protected static Players Human { get { return ZoneManager.Instance.GetPlayerByID(1); } }

    /// <summary>
    /// A bot that stands still (it has no IA), made as Map makes players.
    /// </summary>
    protected static Players StillBot(Vector3 position, int id)
    {
        Players bot = Main.ins.m_Map.CreateTracker(Main.ins.m_Map._playPrefabs, position, "Bot" + id, true, id);
        bot.start_Game = false;
        return bot;
    }

    /// <summary>
    /// A Text of the game's HUD by its path under the UIGame panel.
    /// </summary>
    protected static Text HudText(string path)
    {
        return UIManger.instance.dicUI["UIGame"].transform.Find(path).GetComponent<Text>();
    }

    /// <summary>
    /// Holds the mouse toward (x, y) from the screen's centre, where the camera keeps the human.
    /// </summary>
    protected static void Steer(float x, float y, float seconds)
    {
        Play(string.Format("mouse {0} {1}", 540 + x * 400, 960 + y * 400), "wait " + seconds);
    }

    /// <summary>
    /// Walks the human out of its zone and back in a little to the right: up, right, then down.
    /// </summary>
    protected static void WalkLoop()
    {
        Steer(0, 1, 1.2f);
        Steer(1, 0, 0.3f);
        Steer(0, -1, 1.2f);
        Play("release");
    }

    /// <summary>
    /// Walks the human far out of its zone to the left, then turns back up across that trail.
    /// </summary>
    protected static void CrossOwnTrail()
    {
        Steer(-1, 0, 2f);
        Steer(0, -1, 0.5f);
        Steer(1, 0, 0.5f);
        Steer(0, 1, 1f);
        Play("release");
    }
}
