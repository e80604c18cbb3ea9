/*
 * Calls DataManager's load and save directly against PlayerPrefs, without starting a scene, and
 * checks the first-run defaults, a save and reload through the prefs file, and how the day streak
 * follows the stored lastPlayedDate.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// DataManager's first-run defaults, the prefs file round trip and the day streak.
public class ProgressTests : GameTest
{
    /// <summary>
    /// Prefix put in front of every prefs key that the test writes itself.
    /// </summary>
    const string Key = "Football_Ver_007";

    [Fact]
    public void FirstRunGivesTheStartingBalanceAndOnlyTheFirstBallAndTree()
    {
        DataManager.LoadData();
        Assert.Equal(500, DataManager.coins);
        Assert.Equal(2, DataManager.superBallInHand);
        Assert.Equal(2, DataManager.speedBreakerInHand);
        // Ball0 has state 0 and every other ball starts at -1.
        Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, DataManager.arrBallsActivated);
        Assert.True(DataManager.arrTreesActivated[0] >= 0);
        Assert.All(DataManager.arrTreesActivated.Skip(1), state => Assert.True(state < 0));
    }

    [Fact]
    public void SavedProgressComesBackFromThePrefsFile()
    {
        DataManager.LoadData();
        DataManager.coins = 1234;
        DataManager.bestScore = 77;
        DataManager.arrBallsActivated[2] = 1;
        DataManager.SaveData();
        DataManager.SaveBallsActivated();
        // PlayerPrefs.Save writes the file. Engine.Reset and the zeroed fields then make sure the
        // values can only come back through LoadData reading PrefsPath.
        PlayerPrefs.Save();

        Engine.Reset();
        DataManager.coins = 0;
        DataManager.bestScore = 0;
        Engine.PrefsFile = PrefsPath;
        DataManager.LoadData();
        Assert.Equal(1234, DataManager.coins);
        Assert.Equal(77, DataManager.bestScore);
        Assert.Equal(1, DataManager.arrBallsActivated[2]);
    }

    [Theory]
    [InlineData(1, 4)]
    [InlineData(24 * 60 + 1, 1)]
    [InlineData(0, 3)]
    public void TheDayStreakFollowsTheCalendarDaysSinceTheLastPlay(int minutesBeforeToday, int streak)
    {
        PlayerPrefs.SetInt(Key + "noOfDaysPlayedContinuously", 3);
        // The date is written with ToString in the current culture, so LoadData must parse it in
        // the same culture.
        PlayerPrefs.SetString(Key + "lastPlayedDate", DateTime.Today.AddMinutes(-minutesBeforeToday).ToString());
        DataManager.LoadData();
        Assert.Equal(streak, DataManager.noOfDaysPlayedContinuously);
    }
}
