/*
 * Plays the game through its screens, mostly with Run and short text commands: a click on a
 * screen's handler, a tap on a tile number, a wait in seconds, and a pause or resume of the app.
 * The tests then check which objects are shown, the label texts, the User fields and the lines
 * written to Driver.Log. Some tests set User fields directly to skip ahead or read private fields
 * through reflection. Some call Driver.Reset to check what a restart keeps.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using PelbeLor;
using Stubs;
using Xunit;

// The player's jobs, one test each, through the example host's scene and commands.
public class PlayerJobsTests : GameTest
{
    [Fact]
    public void StartShowsTitleWithMusicAndHowToPlayOnlyOnFirstRun()
    {
        Start();
        Assert.True(Shown("UITitle"));
        Assert.True(GameObject.Find("Sound Root/Fx5").GetComponent<AudioSource>().isPlaying);
        Assert.True(Shown("UIHowToPlay"));
        // playCount is 1 both on the first run and after the restart. The how-to-play screen
        // appears only the first time.
        Assert.Equal(1, User.playCount);

        Restart();
        Assert.True(Shown("UITitle"));
        Assert.False(Shown("UIHowToPlay"));
        Assert.Equal(1, User.playCount);
    }

    [Fact]
    public void HowToPlayTurnsThreePagesAndGivesSettingsItsTouchBack()
    {
        Start();
        Assert.True(Shown("UIHowToPlay/StartPageSet"));
        // Both OnClickNext and a released press turn the page, from the start page to the second
        // and then to the end page. Next on the end page closes the screen.
        Run("click UIHowToPlay OnClickNext");
        Assert.True(Shown("UIHowToPlay/SecondPageSet"));
        Run("click UIHowToPlay OnPress false");
        Assert.True(Shown("UIHowToPlay/EndPageSet"));
        Run("click UIHowToPlay OnClickNext");
        Assert.False(Shown("UIHowToPlay"));

        // Opened from the settings screen, how to play covers settings with TouchDisabled until it
        // closes.
        Run("click UITitle OnClickSetting", "click UISetting OnClickHowToPlay");
        Assert.True(Shown("UIHowToPlay/StartPageSet"));
        Assert.True(Shown("UISetting/TouchDisabled"));
        CloseHowToPlay();
        Assert.False(Shown("UISetting/TouchDisabled"));
    }

    [Fact]
    public void ModeSelectUnlocksTheNextSizeOnlyAndGoesBack()
    {
        StartAtTitle();
        // The one-second wait lets the change of screen finish.
        Run("click UITitle OnClickBtPlay", "wait 1");
        Assert.True(Shown("UIMode"));
        Assert.False(Shown("UIMode/Mode3/Bt/Locked"));
        // With fresh progress only the 3x3 mode is open; sizes 4 to 8 show their lock.
        Assert.All(new[] { 4, 5, 6, 7, 8 }, n => Assert.True(Shown("UIMode/Mode" + n + "/Bt/Locked")));

        // A locked mode leaves the player on the mode screen.
        Run("click UIMode/Mode4/Bt onClick", "wait 1");
        Assert.True(Shown("UIMode"));
        Back();
        Assert.True(Shown("UITitle"));
        Assert.False(Shown("UIMode"));

        // With a best mode of 4, only size 5 opens, not 6.
        User.bestMode = 4;
        Run("click UITitle OnClickBtPlay", "wait 1");
        Assert.False(Shown("UIMode/Mode5/Bt/Locked"));
        Assert.True(Shown("UIMode/Mode6/Bt/Locked"));
        Run("click UIMode OnButtonBack");
        Assert.True(Shown("UITitle"));
    }

    [Fact]
    public void TapsSlideTilesUntilTheBoardIsInOrder()
    {
        StartAtTitle();
        PlayMode(3);
        // Cells reads the board row by row with 0 for the blank, so this string is the solved 3x3.
        Assert.NotEqual("123456780", string.Concat(Cells()));
        Assert.True(Board.IsStart);
        float time = Board.playTime;
        Run("wait 1");
        // The play clock runs once the board has started.
        Assert.True(Board.playTime > time);

        var taps = Solve3x3();
        foreach (int tile in taps)
            Run("tap " + tile);

        Assert.Equal("123456780", string.Concat(Cells()));
        // The move label must equal the number of taps, one move per tap.
        Assert.Equal(taps.Count.ToString(), Label("UIGame/GameBoard/GameLbPanel/LbMove"));
        Assert.Contains("AudioSource Fx4: Play", Driver.Log);
        Assert.Contains("AudioSource Fx6: Play", Driver.Log);
        Assert.Equal(taps.Count, User.bestMove[0]);
        Assert.Equal((long)taps.Count, UM_GameServiceManager.Scores["boardMoves3"]);
        // The time submitted is bestTime cast to int, so 12.9 s would be sent as 12.
        Assert.Equal((long)(int)User.bestTime[0], UM_GameServiceManager.Scores["boardTime3"]);
        Assert.Equal(100f, UM_GameServiceManager.Achievements["Achi3"]);
        // The true argument includes inactive blocks, so every block, shown or not, must have a
        // Rigidbody2D after the clear.
        Assert.All(Board.gameObject.GetComponentsInChildren<PuzzleBlock>(true), block => Assert.NotNull(block.GetComponent<Rigidbody2D>()));
        Assert.Equal(3, User.bestMode);

        Run("wait 2");
        Assert.True(Shown("UIResult"));
        Driver.Reset(1);
        // The best move count was saved, so it survives the reset.
        Assert.Equal(taps.Count, User.bestMove[0]);
    }

    [Fact]
    public void ResultShowsTheClearAndLeadsToNextRetryAndMenu()
    {
        StartAtTitle();
        PlayMode(3);
        ClearWithSwaps();
        // The move count is read before the result screen takes over.
        int moves = Board.moveCount;
        Run("wait 2");

        Assert.True(Shown("UIResult"));
        Assert.Equal("3x3 Clear! Congratulations!", Label("UIResult/InnerPanel/LbTitle"));
        Assert.Equal(moves.ToString(), Label("UIResult/MovePanel/LbMove"));
        Assert.Equal(moves.ToString(), Label("UIResult/InnerPanel/BestMove/LbMove"));
        Assert.True(Shown("UIResult/InnerPanel/BestMove/SpNew"));
        // On a first clear both the best-move mark and the best-record mark read NEW.
        Assert.True(Shown("UIResult/InnerPanel/BestRecord/SpNew"));
        // PaperSet must have gained children.
        Assert.True(UI("UIResult/PaperSet").transform.childCount > 0);

        Run("click UIResult OnClickNext", "wait 4");
        Assert.True(Shown("UIGame"));
        // Next leads to the 4x4 board after the four-second change.
        Assert.Equal(4, Board.Width);
        ClearWithSwaps();
        Run("wait 2", "click UIResult OnClickReTry", "wait 4");
        Assert.Equal(4, Board.Width);
        // Retry keeps the size and starts the move count at 0.
        Assert.Equal(0, Board.moveCount);
        ClearWithSwaps();
        Run("wait 2", "click UIResult OnClickMenu", "wait 1");
        Assert.True(Shown("UIMode"));
    }

    [Fact]
    public void SwapTilesExchangeTwoTilesOrOpenTheStore()
    {
        StartAtTitle();
        PlayMode(3);
        int[] before = Cells();
        // a is the first tile and b the last tile that is not the blank, so they differ on any
        // board.
        int a = before.First(n => n != 0), b = before.Last(n => n != 0);

        Run("click UIGame OnClickSwapTiles");
        Assert.True(Shown("UIGame/UIChange"));
        Run("tap " + a, "tap " + b);
        int[] after = Cells();
        Assert.Equal(Array.IndexOf(before, a), Array.IndexOf(after, b));
        Assert.Equal(Array.IndexOf(before, b), Array.IndexOf(after, a));
        // One swap uses one of the three swap tiles that the store test also sees at start.
        Assert.Equal(2, User.swapTilesNum);
        Assert.Equal("2", Label("UIGame/LbMagicNum"));
        Assert.False(Shown("UIGame/UIChange"));

        // Cancelling after the first pick must leave the board and the swap count as they were.
        Run("click UIGame OnClickSwapTiles", "tap " + a, "click UIGame OnClickSwapTilesCancel", "tap " + b);
        Assert.Equal(after, Cells());
        Assert.Equal(2, User.swapTilesNum);
        Assert.False(Shown("UIGame/UIChange"));

        User.swapTilesNum = 0;
        Run("click UIGame OnClickSwapTiles");
        // With no swap tiles left, the button opens the store instead.
        Assert.True(Shown("UIStore"));
        Driver.Reset(1);
        // The count of 0 was only set in memory and never saved, so the reset brings back the
        // saved 2.
        Assert.Equal(2, User.swapTilesNum);
    }

    [Fact]
    public void ResetStartsTheSameSizeAnew()
    {
        StartAtTitle();
        PlayMode(4);
        int[] first = Cells();
        int blank = Array.IndexOf(first, 0);
        // This taps the blank's neighbour in the same row. A blank in the left column (index % 4
        // == 0) takes the tile to its right, otherwise the one to its left. For example, a blank
        // at 8 taps first[9] and a blank at 6 taps first[5].
        Run("tap " + first[blank % 4 == 0 ? blank + 1 : blank - 1]);
        Assert.Equal(1, Board.moveCount);

        Run("click UIGame OnClickReSet", "wait 4");
        Assert.True(Board.IsStart);
        Assert.Equal(4, Board.Width);
        Assert.Equal(0, Board.moveCount);
        Assert.Equal("0", Label("UIGame/GameBoard/GameLbPanel/LbMove"));
        // The reset board gets a new shuffle.
        Assert.NotEqual(first, Cells());
    }

    [Fact]
    public void PauseStopsTheClockUntilResumeOrMenu()
    {
        StartAtTitle();
        // A best mode of 7 opens size 8 for the later part of this test.
        User.bestMode = 7;
        PlayMode(3);
        Run("click UIGame OnClickBtPause");
        Assert.True(Shown("UIPause"));
        float time = Board.playTime;
        Run("wait 2");
        // The clock does not move while the pause screen is shown.
        Assert.Equal(time, Board.playTime);

        Run("click UIPause OnClickBtResume", "wait 1");
        Assert.False(Shown("UIPause"));
        Assert.True(Board.playTime > time);

        // Leaving the app and coming back opens the pause screen.
        Run("pause", "resume");
        Assert.True(Shown("UIPause"));
        Run("click UIPause OnMenuButton", "wait 1");
        Assert.True(Shown("UIMode"));
        Assert.False(Shown("UIGame"));
        // Time.timeScale must be back at 1 once the game is left through the menu.
        Assert.Equal(1, Time.timeScale);

        // Left during its shuffle, a board stops shuffling; the next board shuffles in full.
        Run("click UIMode/Mode8/Bt onClick", "wait 1.8", "pause", "resume", "click UIPause OnMenuButton", "wait 1");
        Run("click UIMode/Mode3/Bt onClick", "wait 4");
        Assert.NotEqual("123456780", string.Concat(Cells()));
        Assert.True(Board.IsStart);
        // The shuffle cut short must not leave an exception in the log.
        Assert.DoesNotContain(Driver.Log, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void ChallengeScoresEachSizeUpToEightByEight()
    {
        StartAtTitle();
        // Swap tiles are given for all six boards of the challenge to be cleared in one run.
        User.swapTilesNum = 200;
        Run("click UITitle OnClickBtPlay", "wait 1", "click UIMode OnClickChallenge", "wait 4");
        // The private shuffle counter is read through reflection to count how often each new board
        // shuffles.
        FieldInfo shuffleCount = typeof(PuzzleBoard).GetField("m_shuffleCount", BindingFlags.Instance | BindingFlags.NonPublic);
        int total = 0;
        for (int size = 3; size <= 8; size++)
        {
            Assert.Equal(size, Board.Width);
            ClearWithSwaps();
            total += Board.score;
            if (size < 8)
            {
                Assert.Equal("+" + Board.score + " Score", Label("UIGame/ChallengeClear/SpLbBack/LbScore"));
                Run("wait 1.7");
                // The next size shuffles its own count of times; 8x8 a fixed hundred.
                int shuffles = 0;
                // The counter is read before each step, over 360 frames or six seconds of game
                // time. The largest value seen is kept, since the counter may not stay at its
                // peak.
                for (int frame = 0; frame < 360; frame++, Driver.Step())
                    shuffles = Math.Max(shuffles, (int)shuffleCount.GetValue(Board));
                // The expected counts are indexed by size minus 3. After clearing 3x3, the 4x4
                // board expects 80; after 7x7, the 8x8 board expects 100.
                Assert.Equal(new[] { 80, 125, 180, 98, 100 }[size - 3], shuffles);
            }
        }
        Run("wait 2");

        Assert.True(Shown("UIResult"));
        Assert.Equal("Challenge Mode Result!", Label("UIResult/InnerPanel/LbTitle"));
        Assert.Equal(total.ToString(), Label("UIResult/LbScore"));
        Assert.Equal(total.ToString(), Label("UIResult/MovePanel/LbMove"));
        // The summed scores of all six boards become the best score and the submitted bestScore.
        Assert.Equal(total, User.bestScore);
        Assert.Equal((long)total, UM_GameServiceManager.Scores["bestScore"]);
    }

    [Fact]
    public void StoreAnswersUnpaidUnlessATestPays()
    {
        StartAtTitle();
        Run("click UITitle OnClickStore");
        Assert.True(Shown("UIStore"));
        Run("click UIStore OnClickChange", "click UIStore OnClickNoAds", "click UIStore OnClickClose");
        Run("click UITitle OnClickSetting", "click UISetting OnClickReStore", "click UISetting OnClickClose");
        Assert.Equal(3, User.swapTilesNum);
        // With unpaid answers the swap count stays at 3 and the touch ads stay enabled, even after
        // a restore.
        Assert.True(DRABEROAdManager.Instance.IsNoTouchAdsEnable);

        UM_InAppPurchaseManager.MarkPaidForTest("swaptiles");
        UM_InAppPurchaseManager.MarkPaidForTest("noads");
        Run("click UITitle OnClickStore", "click UIStore OnClickChange");
        // Once paid, the swap tile product adds ten, from 3 to 13.
        Assert.Equal(13, User.swapTilesNum);
        Run("click UIStore OnClickNoAds");
        // A paid no-ads product turns the touch ads off.
        Assert.False(DRABEROAdManager.Instance.IsNoTouchAdsEnable);
    }

    [Fact]
    public void SettingsTurnTheSoundOffAndOn()
    {
        StartAtTitle();
        Run("click UITitle OnClickSetting");
        Assert.True(Shown("UISetting/BtSoundOn"));
        Run("click UISetting OnClickSoundOn", "click UISetting OnClickClose");
        // Either the off button is shown or the settings screen has closed.
        Assert.True(Shown("UISetting/BtSoundOff") || !Shown("UISetting"));
        // The close button's sound is the last logged line, and it plays muted.
        Assert.Equal("AudioSource Fx1: Play (muted)", Driver.Log.Last());
        // The choice is stored as 0 under SoundEnable in PlayerPrefs.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnable"));

        Run("click UITitle OnClickSetting");
        Assert.True(Shown("UISetting/BtSoundOff"));
        Run("click UISetting OnClickSoundOff", "click UISetting OnClickClose");
        Assert.Equal("AudioSource Fx1: Play", Driver.Log.Last());
        Assert.Equal(1, PlayerPrefs.GetInt("SoundEnable"));
    }

    [Fact]
    public void GameServiceShowsLeaderboardsAndAchievements()
    {
        StartAtTitle();
        Run("click UITitle OnClickBtGameService");
        Assert.True(Shown("UIGameService"));
        Run("click UIGameService OnClickBtLeaderboard", "click UIGameService OnClickBtAcheievement");
        Assert.Contains("Game service: show leaderboards", Driver.Log);
        Assert.Contains("Game service: show achievements", Driver.Log);
    }

    [Fact]
    public void BackKeyStepsBackFromEachScreen()
    {
        StartAtTitle();
        Back();
        Assert.True(Shown("UIExit"));
        Back();
        Assert.False(Shown("UIExit"));
        // Back on the title opens the exit dialog; a second Back closes it.
        Assert.True(Shown("UITitle/Panel/SetExitObjects"));

        Run("click UITitle OnClickBtPlay", "wait 0.3");
        Assert.True(Shown("UIMode") && Shown("UIFade"));
        // Back pressed during the fade, 0.3 s into the change, still leaves the player on the mode
        // screen.
        Back();
        Run("wait 1");
        Assert.True(Shown("UIMode"));
        Back();
        Assert.True(Shown("UITitle"));

        PlayMode(3);
        Back();
        // Back in a game opens the pause screen, and a second Back closes it.
        Assert.True(Shown("UIPause"));
        Back();
        Assert.False(Shown("UIPause"));
        ClearWithSwaps();
        Run("wait 2");
        Back();
        Run("wait 1");
        // Back on the result screen leads to the mode screen.
        Assert.True(Shown("UIMode"));

        Run("click UIMode OnButtonBack", "click UITitle OnClickBtGameService");
        Back();
        Assert.False(Shown("UIGameService"));
        Assert.True(Shown("UITitle"));
        Back();
        Run("click UIExit OnClickBtExit");
        // The exit button asks the driver to quit, and later frames stop running.
        Assert.True(Driver.QuitRequested);
    }

    [Fact]
    public void FreeGiftAndShareEachGiveOneSwapTileInTenMinutes()
    {
        StartAtTitle();
        PlayMode(3);
        ClearWithSwaps();
        int swaps = User.swapTilesNum, moves = Board.moveCount;
        Run("wait 2");
        Assert.True(Shown("UIResult/InnerPanel/BtFreeGift"));
        Assert.True(Shown("UIResult/InnerPanel/ShareFree"));

        // The share is followed by a pause and resume of the app before the reward is checked.
        Run("click UIResult OnClickShare", "pause", "resume", "wait 1");
        // The shared text names the board size, the move count and a play time written as 00: and
        // two digits.
        Assert.Matches("^I cleared the 3x3 mode by moving " + moves + @" times & 00:\d\d in #SlidetheNUMBER", UM_ShareUtility.Shared.Single());
        Assert.Equal(swaps + 1, User.swapTilesNum);
        Assert.True(Shown("UIResult/GiftBoard"));

        UnityEngine.Advertisements.Advertisement.showResult = UnityEngine.Advertisements.ShowResult.Skipped;
        Run("click UIResult OnClickFreeGift", "wait 1");
        Assert.Equal(swaps + 1, User.swapTilesNum);
        // A skipped ad gives nothing and leaves the gift button shown.
        Assert.True(Shown("UIResult/InnerPanel/BtFreeGift"));
        UnityEngine.Advertisements.Advertisement.showResult = UnityEngine.Advertisements.ShowResult.Finished;
        Run("click UIResult OnClickFreeGift", "wait 1");
        Assert.Contains("Unity Ads: show ad in zone rewardedVideoZone", Driver.Log);
        Assert.Equal(swaps + 2, User.swapTilesNum);
        // A finished ad gives one tile and hides the gift button.
        Assert.False(Shown("UIResult/InnerPanel/BtFreeGift"));

        Run("click UIResult OnClickReTry", "wait 4");
        ClearWithSwaps();
        Run("wait 2");
        Assert.False(Shown("UIResult/InnerPanel/BtFreeGift"));
        // On the next clear, within ten minutes, neither reward is offered.
        Assert.False(Shown("UIResult/InnerPanel/ShareFree"));
        swaps = User.swapTilesNum;
        Run("click UIResult OnClickShare", "wait 1");
        Assert.Equal(2, UM_ShareUtility.Shared.Count);
        // Sharing still posts, but gives no tile.
        Assert.Equal(swaps, User.swapTilesNum);
    }

    [Fact]
    public void MoreAppsCoversTheTitleWhileShown()
    {
        StartAtTitle();
        bool coveredWhileShown = false;
        // The handler records whether TouchDisabled is shown at the moment the more-apps display
        // is reported.
        ChartboostSDK.Chartboost.didDisplayMoreApps += location => coveredWhileShown = Shown("UITitle/TouchDisabled");
        Run("click UITitle OnClickBtMoreApps");
        Assert.Contains("Chartboost: more apps shown at Default", Driver.Log);
        Assert.True(coveredWhileShown);
        // The cover is gone once the display is over.
        Assert.False(Shown("UITitle/TouchDisabled"));
    }

    [Fact]
    public void AnAdShowsAfterThirtyFiveSecondsWithoutATouch()
    {
        StartAtTitle();
        Run("wait 1");
        // One second after start no idle ad has shown.
        Assert.DoesNotContain(Driver.Log, line => line.Contains("defaultVideoAndPictureZone"));

        FieldInfo lastTouch = typeof(TouchManager).GetField("m_lastTouchTime", BindingFlags.Instance | BindingFlags.NonPublic);
        // The private last touch time is set 36 s back in real UTC, just past the 35 s wait.
        lastTouch.SetValue(TouchManager.Instance, DateTime.UtcNow.AddSeconds(-36));
        Run("wait 0.1");
        Assert.Single(Driver.Log, line => line == "Unity Ads: show ad in zone defaultVideoAndPictureZone");
        Run("wait 1");
        // Exactly one ad is shown, and another second adds no second one.
        Assert.Single(Driver.Log, line => line == "Unity Ads: show ad in zone defaultVideoAndPictureZone");
    }
}
