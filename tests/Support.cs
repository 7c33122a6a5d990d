using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using PelbeLor;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a new stand-in scene, empty PlayerPrefs and a fixed random seed, and
// drives the game through the example host's own scene and commands, with frames unpaced.
public abstract class GameTest
{
    /// <summary>
    /// Tests share static state and run one at a time, so each resets it first.
    /// </summary>
    protected GameTest()
    {
        Driver.Output = null;
        Driver.PlayerPrefsFile = null;
        PlayerPrefs.DeleteAll();
        Driver.Reset(1);
        Program.Paced = false;
    }

    // Starts the game as the host does: the scene is built, GameMain wakes, a first frame runs.
    protected static void Start()
    {
        SceneBuilder.Build();
        Driver.Step();
    }

    // A new run of the program over the same PlayerPrefs.
    protected static void Restart()
    {
        Driver.Reset(1);
        Start();
    }

    protected static void StartAtTitle()
    {
        Start();
        CloseHowToPlay();
    }

    protected static void CloseHowToPlay()
    {
        Run("click UIHowToPlay OnClickNext", "click UIHowToPlay OnClickNext", "click UIHowToPlay OnClickNext");
    }

    // The back key is read at most every 0.2 s of real time.
    protected static void Back()
    {
        // Sleeps a little past the 0.2 s window, so the back press is never dropped by timer
        // slack.
        Thread.Sleep(250);
        Run("back");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    protected static UserProperty User
    {
        get { return UserManager.Instance.userProperty; }
    }

    protected static GameObject UI(string path)
    {
        return GameObject.Find("UI Root").transform.FindChild(path).gameObject;
    }

    protected static bool Shown(string path)
    {
        return UI(path).activeInHierarchy;
    }

    protected static string Label(string path)
    {
        return UI(path).GetComponent<UILabel>().text;
    }

    protected static PuzzleBoard Board
    {
        get { return GameObject.Find("PuzzleBoard(Clone)").GetComponent<PuzzleBoard>(); }
    }

    protected static PuzzleBlock Blank
    {
        get { return Board.gameObject.GetComponentsInChildren<PuzzleBlock>(true).Single(block => block.IsBlank); }
    }

    // The board as the player sees it, row by row; 0 is the blank.
    protected static int[] Cells()
    {
        PuzzleBlock[] blocks = Board.gameObject.GetComponentsInChildren<PuzzleBlock>(true);
        var cells = new int[blocks.Length];
        foreach (PuzzleBlock block in blocks)
            cells[block.Pos] = block.IsBlank ? 0 : block.Num;
        return cells;
    }

    // From the title to a shuffled board of the given size, its clock running.
    protected static void PlayMode(int size)
    {
        User.bestMode = Math.Max(User.bestMode, size - 1);
        Run("click UITitle OnClickBtPlay", "wait 1", "click UIMode/Mode" + size + "/Bt onClick", "wait 4");
    }

    // Clears the board as a player may: the blank slides to the corner, then swap tiles order it.
    protected static void ClearWithSwaps()
    {
        int width = Board.Width;
        // At most width*width-1 swaps are used, one per position, so this many always suffices.
        User.swapTilesNum = Math.Max(User.swapTilesNum, width * width);
        if (Blank.Y != width - 1)
            Run("tap " + Cells()[(width - 1) * width + Blank.X]);
        if (Blank.X != width - 1)
            Run("tap " + Cells()[width * width - 1]);
        for (int pos = 0; pos < width * width - 1 && Board.IsStart; pos++)
        {
            int[] cells = Cells();
            if (cells[pos] != pos + 1)
                Run("click UIGame OnClickSwapTiles", "tap " + cells[pos], "tap " + (pos + 1));
        }
    }

    // The shortest run of taps that orders a 3x3 board.
    protected static List<int> Solve3x3()
    {
        // One digit per tile, so this holds only for 3x3.
        string goal = "123456780", start = string.Concat(Cells());
        var previous = new Dictionary<string, Tuple<string, int>> { { start, null } };
        var queue = new Queue<string>(new[] { start });
        // Breadth first, so the goal's first path is a shortest one. If the goal is unreachable,
        // the queue empties and Dequeue throws.
        while (!previous.ContainsKey(goal))
        {
            string state = queue.Dequeue();
            int blank = state.IndexOf('0');
            // Left and right give -1 at the row's edge so a move never wraps to the next row; up
            // and down off the board are dropped below.
            foreach (int next in new[] { blank - 3, blank + 3, blank % 3 > 0 ? blank - 1 : -1, blank % 3 < 2 ? blank + 1 : -1 })
            {
                if (next < 0 || next > 8)
                    continue;
                char[] cells = state.ToCharArray();
                cells[blank] = cells[next];
                cells[next] = '0';
                string moved = new string(cells);
                if (!previous.ContainsKey(moved))
                {
                    // The tapped tile is the one the blank swaps with, e.g. '5' gives tap 5.
                    previous[moved] = Tuple.Create(state, state[next] - '0');
                    queue.Enqueue(moved);
                }
            }
        }
        var taps = new List<int>();
        // Walks back from the goal to the start's null entry. Inserting at the front yields play
        // order; an ordered start yields no taps.
        for (string state = goal; previous[state] != null; state = previous[state].Item1)
            taps.Insert(0, previous[state].Item2);
        return taps;
    }
}
