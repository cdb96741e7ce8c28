/*
 * Runs the whole game the way a user would. Commands go in on standard input. The screen comes
 * back from standard output, and log lines come back from standard error. Run swaps the console
 * streams in-process around Program.Main. RunIn starts play.dll as a separate dotnet process in a
 * chosen folder, so saved data from one run can be seen by the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// play as a user runs it: commands on standard input, the screen on standard output.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// The console is restored in finally so a throwing Main cannot leave the test runner writing
    /// into these buffers. The screen text is the return value, and the error stream comes back
    /// through log.
    /// </summary>
    static string Run(string commands, out string log)
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out, error = Console.Error;
        var screen = new StringWriter();
        var logged = new StringWriter();
        Console.SetIn(new StringReader(commands));
        Console.SetOut(screen);
        Console.SetError(logged);
        try
        {
            // Clearing PlayerPrefs stops a name or score saved by another test from leaking into
            // this run.
            PlayerPrefs.DeleteAll();
            Program.Main();
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
            Console.SetError(error);
        }
        log = logged.ToString();
        return screen.ToString();
    }

    [Fact]
    public void ShowsTheMenuThenPlaysAsTheTypedNameAmongBots()
    {
        // Splitting on "panel UIGame" must give exactly two parts. The first show printed only the
        // menu, and the second printed the game.
        string screen = Run("show\nseed 3\ntype Alice\nclick StartBtn\nwait 3\npause\nresume\nshow\n", out string log);

        string[] shows = screen.Split("panel UIGame");
        Assert.Equal(2, shows.Length);
        Assert.StartsWith("panel UImain", shows[0]);
        Assert.Contains("ShowScore: 0%", shows[0]);
        Assert.Contains("placeholder \"Guest_5656\"", shows[0]);
        Assert.DoesNotContain("panel UImain", shows[1]);
        Assert.Contains("UpdateProgress/Text: 0.66%", shows[1]);
        Assert.Contains("player Alice id=1 ", shows[1]);
        Assert.Contains(" id=3 ", shows[1]);
        // Carriage returns are stripped so the check holds with either line ending. The pause and
        // resume lines must come in that order.
        Assert.Contains("Umeng: onPause\nUmeng: onResume", log.Replace("\r", ""));
        // The kill-process line must be the last thing logged, written as the program exits.
        Assert.EndsWith("Umeng: onKillProcess", log.TrimEnd());
    }

    /// <summary>
    /// Runs play as its own process in that folder, as a user starts it there.
    /// </summary>
    static string RunIn(string folder, string commands)
    {
        // Standard error is not redirected, so only the screen text is collected.
        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        // play.dll is taken from the test's own output directory and passed to dotnet as its
        // argument.
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "play.dll"));
        using (Process play = Process.Start(start))
        {
            play.StandardInput.Write(commands);
            // Closing standard input gives play an end of input. Reading all output before
            // WaitForExit keeps a full output pipe from stalling the child.
            play.StandardInput.Close();
            string screen = play.StandardOutput.ReadToEnd();
            play.WaitForExit();
            return screen;
        }
    }

    [Fact]
    public void ANewRunInTheSameFolderOffersTheNameTypedBefore()
    {
        // A fresh temporary folder means no earlier run's saved name is present. It is removed
        // recursively in finally, even when an assertion fails.
        string folder = Directory.CreateTempSubdirectory("play").FullName;
        try
        {
            RunIn(folder, "type Alice\nclick StartBtn\n");

            // The second process shows an empty name box with Alice as the placeholder, so the
            // name came from what the first run saved in that folder.
            Assert.Contains("InputName: text \"\" placeholder \"Alice\"", RunIn(folder, "show\n"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
