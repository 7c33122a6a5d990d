/*
 * Checks the puzzle's rules by driving the game through GameTest's helpers. Most tests reach a
 * shuffled board with StartAtTitle and PlayMode, then send commands with Run and check the board,
 * the saved user bests and the UI labels. Arrange sets exact layouts so each case is fixed. The
 * touch test builds its own small scene instead of the game's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelbeLor;
using Stubs;
using Xunit;

// The rules the jobs rest on: order, slides, challenge score, bests, unlocks, the back key, touch routing.
public class RuleTests : GameTest
{
    // Puts the tiles where the given cells say (0 is the blank), as swap tiles would.
    static void Arrange(params int[] cells)
    {
        // The true flag includes inactive children, so the blank is found even when it is hidden.
        PuzzleBlock[] blocks = Board.gameObject.GetComponentsInChildren<PuzzleBlock>(true);
        for (int pos = 0; pos < cells.Length; pos++)
        {
            // Single throws unless exactly one block matches, so every cell value must name one
            // tile. The blank is matched by IsBlank alone, whatever its Num.
            PuzzleBlock wanted = blocks.Single(block => cells[pos] == 0 ? block.IsBlank : block.Num == cells[pos] && !block.IsBlank);
            // Only cells not yet holding their tile are swapped. Each pass settles one position,
            // so later passes work with the cells after it.
            if (wanted.Pos != pos)
                Board.FindBlock(pos).Swap(wanted);
        }
    }

    [Fact]
    public void CheckOrderWantsEveryTileInPlaceAndTheBlankLast()
    {
        StartAtTitle();
        PlayMode(3);
        // The cases are the solved board, two tiles exchanged, the blank not last, and the whole
        // order reversed.
        Arrange(1, 2, 3, 4, 5, 6, 7, 8, 0);
        Assert.True(Board.CheckOrder());
        Arrange(1, 2, 3, 4, 6, 5, 7, 8, 0);
        Assert.False(Board.CheckOrder());
        Arrange(1, 2, 3, 4, 5, 6, 7, 0, 8);
        Assert.False(Board.CheckOrder());
        Arrange(8, 7, 6, 5, 4, 3, 2, 1, 0);
        Assert.False(Board.CheckOrder());
    }

    [Fact]
    public void ATapSlidesTheRunBetweenTheTileAndTheBlankInEachDirection()
    {
        StartAtTitle();
        PlayMode(3);
        Arrange(1, 2, 3, 4, 5, 6, 7, 8, 0);

        // Tracing the taps: tile 7 shares the blank's row, so 7 and 8 slide right. Tile 1 shares
        // its column, so 1 and 4 slide down. Tile 3 is in the blank's row and 8 in its column. The
        // last tap on 1 shares neither and changes nothing.
        Run("tap 7");
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 0, 7, 8 }, Cells());
        Run("tap 1");
        Assert.Equal(new[] { 0, 2, 3, 1, 5, 6, 4, 7, 8 }, Cells());
        Run("tap 3");
        Assert.Equal(new[] { 2, 3, 0, 1, 5, 6, 4, 7, 8 }, Cells());
        Run("tap 8");
        Assert.Equal(new[] { 2, 3, 6, 1, 5, 8, 4, 7, 0 }, Cells());
        Run("tap 1");
        Assert.Equal(new[] { 2, 3, 6, 1, 5, 8, 4, 7, 0 }, Cells());
        // Four taps moved eight tiles, so moveCount counts taps, not tiles.
        Assert.Equal(4, Board.moveCount);
    }

    [Fact]
    public void ChallengeStageScoresMovesLeftTimeLeftAndSizeAndEightByEightEndsTheRun()
    {
        StartAtTitle();
        Run("click UITitle OnClickBtPlay", "wait 1", "click UIMode OnClickChallenge", "wait 4");
        Board.moveCount = 120;
        Board.playTime = 20.4f;
        GameManager.Instance.ResultChallengeStage();
        // The expected 178 is also the text of the clear popup's label.
        Assert.Equal(39 * 2 + 100, Board.score);
        Assert.Equal("+178 Score", Label("UIGame/ChallengeClear/SpLbBack/LbScore"));

        // After the popup the next stage is one size larger, 3 to 4.
        Run("wait 1.7", "wait 4");
        Assert.Equal(4, Board.Width);
        // Forcing mode 8 makes this clear the final stage.
        GameManager.Instance.m_mode = 8;
        Board.moveCount = 10;
        Board.playTime = 50;
        GameManager.Instance.ResultChallengeStage();
        // Scores add up across stages: 790 + 500 + 600 = 1890, and 1890 + 178 = 2068, the total
        // shown in the result.
        Assert.Equal(790 + 250 * 2 + 600, Board.score);
        Run("wait 2");
        Assert.True(Shown("UIResult"));
        Assert.Equal("2068", Label("UIResult/LbScore"));
        Assert.Equal(2068, User.bestScore);
        Assert.True(Shown("UIResult/InnerPanel/SpScoreNew"));
    }

    [Fact]
    public void ChallengeTimeOutOffersOneContinueWithASixthMoreTime()
    {
        StartAtTitle();
        // Waiting 65 s outlasts the 60 s limit, and the game-over popup pauses time.
        Run("click UITitle OnClickBtPlay", "wait 1", "click UIMode OnClickChallenge", "wait 65");
        Assert.True(Shown("UIGame/GameOverPopUp"));
        Assert.Equal(0, Time.timeScale);

        // A skipped ad grants nothing and the popup stays.
        UnityEngine.Advertisements.Advertisement.showResult = UnityEngine.Advertisements.ShowResult.Skipped;
        Run("click UIGame OnClickContinueGame", "wait 3");
        Assert.True(Shown("UIGame/GameOverPopUp"));
        Assert.False(Board.IsStart);
        UnityEngine.Advertisements.Advertisement.showResult = UnityEngine.Advertisements.ShowResult.Finished;
        Run("click UIGame OnClickContinueGame", "wait 3");
        Assert.False(Shown("UIGame/GameOverPopUp"));
        Assert.Contains("Unity Ads: show ad in zone rewardedVideoZone", Driver.Log);
        Assert.Equal(60 * 1.1667f, Board.limitTime, 3);
        Assert.True(Board.IsStart);

        // After a continue, another 10 s does not yet run out the clock.
        Run("wait 10");
        Assert.False(Shown("UIGame/GameOverPopUp"));
        // The second timeout goes straight to the result. No stage was cleared, so the score is 0.
        Run("wait 2");
        Assert.True(Shown("UIResult"));
        Assert.Equal("0", Label("UIResult/LbScore"));
    }

    [Fact]
    public void BestsAreKeptOnlyWhenBetter()
    {
        StartAtTitle();
        // These seeded bests are too good to beat, and a best of 0 still counts as set.
        User.bestMove[0] = 0;
        User.bestTime[0] = 0.1f;
        User.bestScore = 5000;
        PlayMode(3);
        ClearWithSwaps();
        Run("wait 2");
        Assert.Equal(new[] { 0f, 0.1f }, new[] { User.bestMove[0], User.bestTime[0] });
        Assert.False(Shown("UIResult/InnerPanel/BestMove/SpNew"));
        Assert.False(Shown("UIResult/InnerPanel/BestRecord/SpNew"));
        // A result that is not better submits nothing to the leaderboards.
        Assert.False(UM_GameServiceManager.Scores.ContainsKey("boardMoves3") || UM_GameServiceManager.Scores.ContainsKey("boardTime3"));

        Run("click UIResult OnClickMenu", "wait 1", "click UIMode OnClickChallenge", "wait 65", "click UIGame OnClickShowResult", "wait 2");
        Assert.True(Shown("UIResult"));
        Assert.Equal(5000, User.bestScore);
        // The result shows the kept best of 5000 rather than this run's 0.
        Assert.Equal("5000", Label("UIResult/MovePanel/LbMove"));
        Assert.False(Shown("UIResult/InnerPanel/SpScoreNew"));
    }

    [Fact]
    public void BackClosesTheDeepestOpenUIFirst()
    {
        StartAtTitle();
        Run("click UITitle OnClickSetting", "click UISetting OnClickHowToPlay");
        // Back opens the exit prompt at the title only, so none of these presses should show it.
        Back();
        Assert.False(Shown("UIHowToPlay"));
        Assert.False(Shown("UISetting/TouchDisabled"));
        Back();
        Assert.False(Shown("UISetting"));
        Assert.False(Shown("UIExit"));
        Run("click UITitle OnClickStore");
        Back();
        Assert.False(Shown("UIStore"));
        Assert.False(Shown("UIExit"));
        Assert.True(Shown("UITitle"));
    }

    [Fact]
    public void TouchesGoByPriorityAndStopAtAForcedTaker()
    {
        var calls = new List<string>();
        Driver.LoadScene(() =>
        {
            // Camera.main is needed for the screen-point conversions below.
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject box = new GameObject("Box");
            box.AddComponent<BoxCollider2D>();
            box.AddComponent<TouchColliderObject>();
            new GameObject("All").AddComponent<TouchAllObject>();
        });
        TouchUtility.SetCallback("Box", (phase, pos) => calls.Add("box " + phase), 1);
        TouchUtility.SetCallback(GameObject.Find("All"), (phase, pos) => calls.Add("all " + phase), 2);
        TouchManager.Instance.isTouchEnabled = true;
        Vector3 onBox = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0));
        Vector3 offBox = Camera.main.WorldToScreenPoint(new Vector3(2, 2, 0));

        Driver.MouseDown(onBox);
        Driver.Step();
        // Only All, at priority 2, receives the press while it is forced.
        Assert.Equal(new[] { "all Began" }, calls);

        GameObject.Find("All").GetComponent<TouchAllObject>().SetForce(false);
        Driver.MouseUp(onBox);
        Driver.Step();
        Driver.MouseDown(offBox);
        Driver.Step();
        // Once All is no longer forced, a release over Box reaches All first, then Box. A press
        // off Box reaches All alone.
        Assert.Equal(new[] { "all Began", "all Ended", "box Ended", "all Began" }, calls);

        TouchUtility.SetCallback("Box", (phase, pos) => calls.Add("box first " + phase), 3);
        Driver.MouseDown(onBox);
        Driver.Step();
        Assert.Equal("box first Began", calls.Last());
        // Box now goes ahead of All. Only one new call is logged, by the new callback, so delivery
        // stopped at Box.
        Assert.Equal(5, calls.Count);
    }
}
