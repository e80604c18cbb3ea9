/*
 * Checks how the game syncs progress with the data server and the prefs file. Post seeds or reads
 * the server line directly, then the game is started and DataManager's fields are compared with
 * it. Field positions in the server line are fixed: 33 is the best score and 34 the coins.
 */
using System;
using UnityEngine;
using Xunit;

// Progress kept on the data server stand-in and in the prefs file.
public class ServerSyncTests : GameTest
{
    // Starts a run and zigzags for a few seconds, then lets the ball run into the side.
    static void PlayARound()
    {
        // After the start, 8 taps 0.6 s apart keep the ball moving. The final 3 s without a tap
        // let it run off to the side and end the round.
        Do("wait 6", "press btnPlay", "tap 540 200", "wait 0.3");
        for (int i = 0; i < 8; i++) Do("tap 540 200", "wait 0.6");
        Do("wait 3");
    }

    [Fact]
    public void AnUnknownSignedInPlayerGetsTheDefaultsSavedOnTheServer()
    {
        StartGame("--google", "g1:Ann");
        // Before the menu has loaded, the server has no record for g1; after the load it has one
        // with 500 coins in field 34.
        Assert.Equal("\"0\"", Post("is-db-exist", "googleId", "g1"));
        Do("wait 6");
        Assert.Equal("\"1\"", Post("is-db-exist", "googleId", "g1"));
        Assert.Equal("500", Post("get-data", "googleId", "g1").Split(',')[34]);
    }

    [Fact]
    public void AKnownSignedInPlayerGetsTheSavedLineBack()
    {
        StartGame("--google", "g1:Ann");
        DataManager.LoadData();
        DataManager.googleID = "g1";
        DataManager.coins = 1234;
        DataManager.bestScore = 77;
        DataManager.arrBallsActivated[2] = 1;
        DataManager.isDoubleCoinPurchased = 1;
        // CreateSaveString builds the line from DataManager's current values for g1. Those values
        // are then cleared, so the assertions can only pass if the game loads them back from the
        // server.
        Post("save-data", "data", new DBManager().CreateSaveString());
        DataManager.coins = DataManager.bestScore = DataManager.isDoubleCoinPurchased = 0;
        DataManager.arrBallsActivated[2] = -1;

        Do("wait 6");
        Assert.Equal(1234, DataManager.coins);
        Assert.Equal(77, DataManager.bestScore);
        Assert.Equal(1, DataManager.arrBallsActivated[2]);
        Assert.Equal(1, DataManager.isDoubleCoinPurchased);
        Do("press btnPlay");
        Assert.Contains("text txtBestScore: Top Score : 77", Screen);
    }

    [Fact]
    public void AServerLineThatCannotBeReadLeavesTheLocalData()
    {
        StartGame("--google", "g1:Ann");
        // A line too short to parse: the local defaults stay in place and no exception is logged.
        Post("save-data", "data", "g1,NA,0");
        Do("wait 6");
        Assert.DoesNotContain("[exception]", Printed);
        Assert.Equal(500, DataManager.coins);
        Assert.Equal(1, DataManager.numberOfTimesGamePlayed);
    }

    [Fact]
    public void AGameOverPostsTheNewBestScore()
    {
        StartGame("--google", "g1:Ann");
        PlayARound();
        Assert.True(DataManager.isGameOver);
        Assert.True(DataManager.bestScore > 0);
        Assert.Equal(DataManager.bestScore.ToString(), Post("get-data", "googleId", "g1").Split(',')[33]);
    }

    [Fact]
    public void ALocalPlayerGetsTheUnlocksForPlaysAndDays()
    {
        // 99 plays and a streak of 2 ending yesterday. Loading raises the streak to 3 and unlocks
        // trees 3 and 4 and ball 2.
        PlayerPrefs.SetInt("Football_Ver_007numberOfTimesGamePlayed", 99);
        PlayerPrefs.SetInt("Football_Ver_007noOfDaysPlayedContinuously", 2);
        PlayerPrefs.SetString("Football_Ver_007lastPlayedDate", DateTime.Today.AddDays(-1).ToString());
        PlayerPrefs.Save();
        Engine.Reset();
        StartGame();
        Do("wait 6");
        Assert.Equal(3, DataManager.noOfDaysPlayedContinuously);
        Assert.Equal(1, DataManager.arrTreesActivated[3]);
        Assert.Equal(1, DataManager.arrTreesActivated[4]);
        Assert.Equal(1, DataManager.arrBallsActivated[2]);
    }

    [Fact]
    public void CoinsAndBestScoreSurviveAQuitAndARestart()
    {
        StartGame();
        PlayARound();
        int best = DataManager.bestScore;
        Assert.True(best > 0);
        DataManager.coins = 321;
        // The quit command saves the prefs. After the reset, the zeroed fields and isDBStartCalled
        // = false make the next start load everything again.
        Do("quit");
        Assert.Contains("[quit]", Printed);

        Engine.Reset();
        DataManager.coins = DataManager.bestScore = 0;
        DataManager.isDBStartCalled = false;
        StartGame();
        Do("wait 6");
        Assert.Equal(best, DataManager.bestScore);
        Assert.Equal(321, DataManager.coins);
    }
}
