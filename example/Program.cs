// The example host: does Unity's part for the game on the stand-ins. It builds the scene, starts
// GameMain, runs frames paced to real time and takes one command a line on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;
using Stubs;

public static class Program
{
    // Frames wait for real time, as on a device; the tests step them unpaced.
    public static bool Paced = true;

    const string m_kUsage = "commands: wait S | click PATH METHOD [true|false] | tap N | back | pause | resume | show";

    public static void Main(string[] args)
    {
        Driver.PlayerPrefsFile = args.Length > 0 ? args[0] : "playerprefs.txt";
        Driver.Output = Console.WriteLine;
        SceneBuilder.Build();
        // One frame runs before any input is read, so the first command finds a scene that has
        // already run a frame.
        Driver.Run(Driver.FrameTime, true);

        // Lines are read on their own thread into this queue, so idle frames keep running while no
        // input has arrived.
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            // From here the queue counts as completed only once every line already added has been
            // taken, so no typed line is skipped.
            lines.CompleteAdding();
        });
        // A background thread does not keep the process alive, so a ReadLine still waiting cannot
        // hold up exit.
        reader.IsBackground = true;
        reader.Start();

        while (!Driver.QuitRequested && !lines.IsCompleted)
        {
            string line;
            if (lines.TryTake(out line))
                Execute(line);
            else
                Driver.Run(Driver.FrameTime, true);
        }
        PlayerPrefs.Save();
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        Console.WriteLine("> " + line);
        float seconds;
        int number;
        switch (words[0])
        {
            case "wait":
                // Invariant culture makes a decimal point parse the same under any machine locale,
                // so "wait 0.5" runs half a second of frames everywhere.
                if (words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    Driver.Run(seconds, Paced);
                else
                    Console.WriteLine(m_kUsage);
                return;
            case "click":
                if (words.Length >= 3)
                    click(words[1], words[2], words.Length > 3 ? (object)(words[3] == "true") : null);
                else
                    Console.WriteLine(m_kUsage);
                break;
            case "tap":
                // A missing or non-integer number and a number on no tile give the same message;
                // the blank tile is never found.
                PuzzleBlock block = words.Length == 2 && int.TryParse(words[1], out number) ? findTile(number) : null;
                if (block == null)
                {
                    Console.WriteLine("tap: no tile " + (words.Length > 1 ? words[1] : string.Empty) + " on the board");
                    return;
                }
                Vector3 point = Camera.main.WorldToScreenPoint(block.transform.position);
                // Press and release go out one frame apart, and the shared frame below then
                // follows the release.
                Driver.MouseDown(point);
                Driver.Run(Driver.FrameTime, Paced);
                Driver.MouseUp(point);
                break;
            case "back":
                Driver.HoldKey(KeyCode.Escape);
                break;
            case "pause":
            case "resume":
                Driver.ApplicationPause(words[0] == "pause");
                break;
            case "show":
                Console.Write(Show());
                return;
            default:
                Console.WriteLine(m_kUsage);
                return;
        }
        // Commands that break out of the switch end with one frame so their effect shows; wait,
        // show, unknown commands and failed taps return above without it.
        Driver.Run(Driver.FrameTime, Paced);
    }

    static void click(string path, string method, object arg)
    {
        Transform target = GameObject.Find("UI Root").transform.FindChild(path);
        // A missing path and an object hidden by itself or by any ancestor both count as off
        // screen, so a hidden button cannot be clicked.
        if (target == null || !target.gameObject.activeInHierarchy)
            Console.WriteLine("click: " + path + " is not on screen");
        else
            target.gameObject.SendMessage(method, arg);
    }

    // The screen: the active UIs, every active label with its text, and the board.
    public static string Show()
    {
        var text = new StringBuilder();
        Transform root = GameObject.Find("UI Root").transform;
        var active = new List<string>();
        for (int n = 0; n < root.childCount; n++)
        {
            if (root.GetChild(n).gameObject.activeSelf)
                active.Add(root.GetChild(n).name);
        }
        text.AppendLine("UI: " + string.Join(", ", active));
        foreach (UILabel label in root.gameObject.GetComponentsInChildren<UILabel>(false))
        {
            string path = label.name;
            for (Transform node = label.transform.parent; node != root; node = node.parent)
                path = node.name + "/" + path;
            text.AppendLine("  " + path + ": " + label.text);
        }
        PuzzleBlock[] blocks = board();
        // The board is taken as square: 16 blocks give width 4, and no board gives width 0 and so
        // no rows.
        int width = (int)Math.Round(Math.Sqrt(blocks.Length));
        for (int y = 0; y < width; y++)
        {
            text.Append("  |");
            for (int x = 0; x < width; x++)
            {
                PuzzleBlock block = Array.Find(blocks, b => b.X == x && b.Y == y);
                // Empty cells and the blank tile print as a dot; numbers are right-aligned in
                // three columns.
                text.Append(block == null || block.IsBlank ? "  ." : block.Num.ToString().PadLeft(3));
            }
            text.AppendLine(" |");
        }
        return text.ToString();
    }

    static PuzzleBlock[] board()
    {
        GameObject board = GameObject.Find("PuzzleBoard(Clone)");
        // Inactive blocks are included; with no object of this name the board is empty and Show
        // prints no rows.
        return board == null ? new PuzzleBlock[0] : board.GetComponentsInChildren<PuzzleBlock>(true);
    }

    static PuzzleBlock findTile(int number)
    {
        return Array.Find(board(), b => b.Num == number && !b.IsBlank);
    }
}
