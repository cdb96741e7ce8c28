/*
 * Drives the game from a script. Main loads the scene, steps one 1/30 s frame, then hands each
 * input line to Command until input ends, and finally sends OnApplicationQuit. Command changes UI
 * and input state at once but advances time only on wait. Find and Show both walk
 * UIManger.instance.uiBase, so they see only the panels Scene put there.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the scene, then reads commands from standard input, one a line (see README), and at the
/// end of input sends OnApplicationQuit.
/// </summary>
public static class Program
{
    const float FrameTime = 1 / 30f;

    public static void Main()
    {
        // Invariant culture makes float.Parse and the number formatting in Show use a dot as the
        // decimal mark, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Load();
        Engine.Step(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
        Engine.SendToAll("OnApplicationQuit");
    }

    public static void Command(string line)
    {
        // The line splits into at most two parts, so everything after the first space stays in
        // arg: "type Big Bob" sets the name to "Big Bob". A blank line gives the empty command.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "":
                break;
            case "seed":
                // int.Parse throws on a missing or non-numeric seed.
                UnityEngine.Random.InitState(int.Parse(arg));
                break;
            case "type":
                Find<InputField>("InputName").text = arg;
                break;
            case "click":
                Button button = Find<Button>(arg);
                if (button == null)
                {
                    Console.Error.WriteLine("no active button " + arg);
                    break;
                }
                // The listeners run at once, without stepping a frame.
                button.onClick.Invoke();
                Engine.DestroyPending();
                break;
            case "mouse":
                // Expects "mouse x y", and with fewer than two numbers xy[1] throws. The button
                // stays held until release.
                float[] xy = arg.Split(' ').Select(float.Parse).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1], 0);
                Input.SetMouseButton(0, true);
                break;
            case "release":
                Input.SetMouseButton(0, false);
                break;
            case "wait":
                // Seconds become whole frames by rounding. wait 0.5 gives 15 steps, while wait
                // 0.01 gives 0.3, rounds to 0 and steps nothing.
                for (int frames = (int)Math.Round(float.Parse(arg) / FrameTime); frames > 0; frames--)
                {
                    Engine.Step(FrameTime);
                }
                break;
            case "pause":
            case "resume":
                // pause sends true and resume sends false.
                Engine.SendToAll("OnApplicationPause", words[0] == "pause");
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.Error.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// The active component of that type on an object of that name, in the open panels.
    /// </summary>
    public static T Find<T>(string name) where T : Component
    {
        // GetComponentsInChildren skips inactive objects by default, so a button in a hidden panel
        // or under a hidden parent is not found. When names repeat, the first match in panel order
        // wins.
        return UIManger.instance.uiBase.SelectMany(p => p.GetComponentsInChildren<T>()).FirstOrDefault(c => c.name == name);
    }

    /// <summary>
    /// The open panels with the values of their active widgets, then the live players.
    /// </summary>
    public static string Show()
    {
        var text = new System.Text.StringBuilder();
        foreach (UIBase panel in UIManger.instance.uiBase)
        {
            if (panel.gameObject.activeInHierarchy)
            {
                text.AppendLine("panel " + panel.name);
                ShowWidgets(panel.transform, "", text);
            }
        }
        foreach (Players p in ZoneManager.Instance.Players)
        {
            text.AppendLine(string.Format("player {0} id={1} percent={2:F2} at ({3:F2}, {4:F2})",
                p.name, p.player_Id, p._zonePercent, p.transform.position.x, p.transform.position.y));
        }
        return text.ToString();
    }

    static void ShowWidgets(Transform parent, string path, System.Text.StringBuilder text)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            // An inactive child is skipped with its whole subtree, since the recursion below is
            // never reached.
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            string childPath = path + child.name;
            Text t = child.GetComponent<Text>();
            InputField f = child.GetComponent<InputField>();
            Slider s = child.GetComponent<Slider>();
            Scrollbar b = child.GetComponent<Scrollbar>();
            Image m = child.GetComponent<Image>();
            // Only the first kind that matches, in this order, is shown. An object with both Text
            // and Image shows its text, and a line such as "GameObject/Rank1: 0.5" comes from a
            // Scrollbar's size.
            string value = t != null ? t.text
                : f != null ? string.Format("text \"{0}\" placeholder \"{1}\"", f.text, ((Text)f.placeholder).text)
                : s != null ? s.value.ToString()
                : b != null ? b.size.ToString()
                : m != null ? m.fillAmount.ToString()
                : null;
            if (value != null)
            {
                text.AppendLine(childPath + ": " + value);
            }
            ShowWidgets(child, childPath + "/", text);
        }
    }
}
