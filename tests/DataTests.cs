/*
 * Each test reaches the game's singletons directly and uses Driver.Reset(1) as a restart of the
 * app. Reset drops the scene but keeps PlayerPrefs, so whatever a later assertion still sees must
 * have been stored there.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Data;
using Stubs;
using Xunit;

// The data the jobs rest on: plists, the string bag, graphs, saved progress, bonus share.
public class DataTests : GameTest
{
    [Fact]
    public void PListReadsEachValueTypeInOrder()
    {
        var plist = new PList(XmlReader.Create(Path.Combine(AppContext.BaseDirectory, "Data", "Sample.plist")));

        // The keys must come back in the order the file lists them, so PList enumerates in file
        // order.
        Assert.Equal(new[] { "count", "ratio", "word", "inner" }, plist.Select(pair => pair.Key));
        Assert.Equal(7, (int)plist["count"]);
        Assert.Equal(2.5f, (float)plist["ratio"]);
        Assert.Equal("hello", (string)plist["word"]);
        // A nested dictionary comes back as another PList, read with the same indexer and casts.
        Assert.Equal(-3, (int)((PList)plist["inner"])["n"]);
    }

    [Fact]
    public void StringBagLooksUpKeysAndKeepsTheLanguage()
    {
        StringBagStorage bag = LogicDataManager.Instance.StringBagStorage;
        Assert.Equal("Slide the NUMBER", bag.GetString("GameTitle"));
        // An unknown key gives this fixed text rather than null or an exception.
        Assert.Equal("String Bag Key Not Found", bag.GetString("NoSuchKey"));

        bag.ChangeLanguage(SupportLanguage.kKorean);
        Assert.Equal("숫자를 밀어라", bag.GetString("GameTitle"));
        // The Korean text must still come back after the reset, so the language choice outlives
        // it.
        Driver.Reset(1);
        Assert.Equal("숫자를 밀어라", LogicDataManager.Instance.StringBagStorage.GetString("GameTitle"));

        LogicDataManager.Instance.StringBagStorage.ChangeLanguage(SupportLanguage.kFrench);
        // French expects the same title as the default English one.
        Assert.Equal("Slide the NUMBER", LogicDataManager.Instance.StringBagStorage.GetString("GameTitle"));
    }

    [Fact]
    public void GraphValuesFollowTheirGraphType()
    {
        var graphs = LogicDataManager.Instance.GraphDataStorage.GraphDataDict;

        Assert.Equal(new[] { GraphType.kLinear, GraphType.kQuadratic, GraphType.KPow }, new[] { graphs[1].graphType, graphs[2].graphType, graphs[3].graphType });
        Assert.Equal(6f, graphs[1].parameter.GetValue(3));
        Assert.Equal(13.5f, graphs[2].parameter.GetValue(3));
        Assert.Equal(2.25f, graphs[3].parameter.GetValue(3));
    }

    [Fact]
    public void ProgressAndSoundSurviveARestart()
    {
        StartAtTitle();
        User.bestMode = 5;
        User.bestMove[0] = 21;
        User.bestTime[2] = 12.5f;
        User.bestScore = 900;
        User.swapTilesNum = 7;
        // Progress is saved first. The sound is then turned off through the settings screen, so
        // both must outlive the restart.
        UserManager.Instance.SaveProperty(true);
        Run("click UITitle OnClickSetting", "click UISetting OnClickSoundOn");

        Restart();

        // playCount stays 1 after the restart, as in the first-run test.
        Assert.Equal(new[] { 1, 5, 21, 900, 7 }, new[] { User.playCount, User.bestMode, User.bestMove[0], User.bestScore, User.swapTilesNum });
        Assert.Equal(12.5f, User.bestTime[2]);
        Assert.False(Shown("UIHowToPlay"));
        // The music comes back muted, so the sound setting was kept.
        Assert.Contains("AudioSource Fx5: Play (muted)", Driver.Log);
    }

    [Fact]
    public void BonusShareWaitsThirtyMinutesAcrossRestarts()
    {
        Assert.True(ShareManager.Instance.IsBonusShareEnable());
        ShareManager.Instance.BonusShare(ShareType.kFacebook, "my board", new Texture2D(4, 4, TextureFormat.RGB24, false));
        Assert.Equal(new[] { "my board" }, UM_ShareUtility.Shared);
        // A share turns the bonus off right away.
        Assert.False(ShareManager.Instance.IsBonusShareEnable());

        Driver.Reset(1);
        // The reset keeps the bonus off, so the last share time is read back from what survives
        // it.
        Assert.False(ShareManager.Instance.IsBonusShareEnable());

        // Storing a last share 31 minutes back, just past the thirty-minute wait, makes the bonus
        // available after the next reset.
        PlayerPrefs.SetInt("LastBonusShareKey", Utility.ConvertToUnixTimestamp(DateTime.UtcNow.AddMinutes(-31)));
        Driver.Reset(1);
        Assert.True(ShareManager.Instance.IsBonusShareEnable());
        ShareManager.Instance.CancelBonusShare();
        // Cancelling turns the bonus off again without a share.
        Assert.False(ShareManager.Instance.IsBonusShareEnable());
    }
}
