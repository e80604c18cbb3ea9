using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level-complete panel after a crash (revive, restart, the full bar),
// the rating panel, the ads and the way home.
public class AfterRoundTests : GameTest
{
    /// <summary>
    /// Each button is checked as the line "button name\n" in Screen, and the newline keeps a name
    /// from matching a longer name that starts with it.
    /// </summary>
    static readonly string[] PanelButtons = { "btnRevive", "btnRestart", "btnLevelHome", "btnGetCoins" };

    // From the splash to a crash: a run started and left alone leaves the screen in about 1 s.
    void FirstCrash(params string[] args)
    {
        StartGame(args);
        Do("wait 6", "press btnPlay");
        Crash();
    }

    static void Crash() => Do("tap 540 200", "wait 2");

    static Player Ball => GameObject.FindWithTag("Player")?.GetComponent<Player>();
    /// <summary>
    /// The line is escaped, so "[ad] banner shown" is counted literally, because unescaped "[ad]"
    /// would be a character class matching a single a or d.
    /// </summary>
    static int Count(string text, string line) => Regex.Matches(text, Regex.Escape(line)).Count;
    static float Alpha(string star) => GameObject.Find(star).GetComponent<Image>().color.a;

    [Fact]
    public void ReviveShowsTheVideoAndPutsTheBallBackWaitingForATap()
    {
        FirstCrash();
        Assert.True(DataManager.isGameOver);
        foreach (string button in PanelButtons) Assert.Contains("button " + button + "\n", Screen);
        RectTransform bar = GameObject.Find("progressImage").GetComponent<RectTransform>();
        float width = bar.sizeDelta.x;
        Do("wait 1");
        // One second after the crash the bar has grown by 15 to 25 units, so it keeps filling
        // while the panel stays open.
        Assert.InRange(bar.sizeDelta.x, width + 15, width + 25);

        Do("press btnRevive", "wait 4");
        Assert.Contains("[ad] rewarded video shown", Printed);
        Assert.Equal(1, DataManager.noOfTimesGamePlayed);
        Assert.Equal(1, DataManager.numberOfTimesReviveUsed);
        // Revive counts as the same game: the played count stays 1, the revive count becomes 1 and
        // the panel closes.
        Assert.DoesNotContain("btnRevive", Screen);
        Vector3 at = Ball.transform.position;
        Assert.Equal(0, at.x);
        Assert.False(Ball.isGameStarted);
        // The ball comes back at x 0, not started, with no active TreeObstacle within 1 unit of
        // it.
        Assert.DoesNotContain(Engine.Objects, o => o.tag == "TreeObstacle" && o.activeInHierarchy && Vector3.Distance(o.transform.position, at) < 1);

        Do("tap 540 200", "wait 0.3");
        Assert.True(Ball.isGameStarted);
        Assert.False(DataManager.isGameOver);
        Assert.True(Ball.transform.position.y < at.y);
        Assert.DoesNotContain("[exception]", Printed);
    }

    [Fact]
    public void WithoutAVideoReviveRestartsTheRound()
    {
        // FailLoads is set before the game starts, so no rewarded video loads, and revive then
        // restarts the round instead, somewhere between 3 and 5.5 s as the two counts show.
        StandInAds.FailLoads = true;
        FirstCrash();
        Do("press btnRevive", "wait 3");
        Assert.Equal(1, DataManager.noOfTimesGamePlayed);
        Do("wait 2.5");
        Assert.Equal(2, DataManager.noOfTimesGamePlayed);
        Assert.Equal(0, DataManager.numberOfTimesReviveUsed);
        Assert.DoesNotContain("rewarded video shown", Printed);
        Assert.Contains("button btnPause\n", Screen);

        Crash();
        Do("press btnRestart", "wait 1");
        // On this path the second restart asks for an interstitial, and its failed load still lets
        // the third game start.
        Assert.Contains("[ad] interstitial failed to load", Printed);
        Assert.Equal(3, DataManager.noOfTimesGamePlayed);
        Assert.DoesNotContain("[exception]", Printed);
    }

    [Fact]
    public void RestartShowsTheInterstitialOnTheSecondGameOnly()
    {
        FirstCrash();
        Do("press btnRestart", "wait 1");
        Assert.Equal(2, DataManager.noOfTimesGamePlayed);
        // There is no interstitial on the first restart; the second restart shows one within 0.5 s
        // and the third shows none, so the log holds it once.
        Assert.DoesNotContain("interstitial shown", Printed);
        Assert.Contains("button btnPause\n", Screen);

        Crash();
        Do("press btnRestart", "wait 0.5");
        Assert.Contains("[ad] interstitial shown", Printed);
        Do("wait 1");
        Assert.Equal(3, DataManager.noOfTimesGamePlayed);
        Assert.Equal(0, DataManager.score);

        Crash();
        Do("press btnRestart", "wait 1.5");
        Assert.Equal(4, DataManager.noOfTimesGamePlayed);
        Assert.Equal(1, Count(Printed, "interstitial shown"));
    }

    [Fact]
    public void AFullBarRestartsTheRoundByItselfUnlessTheStoreIsOpen()
    {
        FirstCrash();
        // While the panel opened by btnGetCoins stays up, the count stays at 1. After it closes,
        // the level panel is still up at 11 s, and by 14 s the round has restarted by itself.
        Do("press btnGetCoins", "wait 15");
        Assert.Contains("button btnSignInClose\n", Screen);
        Assert.Equal(1, DataManager.noOfTimesGamePlayed);
        Do("press btnSignInClose", "wait 11");
        Assert.Equal(1, DataManager.noOfTimesGamePlayed);
        Assert.Contains("button btnRestart\n", Screen);
        Do("wait 3");
        Assert.Equal(2, DataManager.noOfTimesGamePlayed);
        Assert.DoesNotContain("btnRestart", Screen);
        Assert.DoesNotContain("[exception]", Printed);
    }

    [Fact]
    public void FourStarsAreSavedOpenTheStorePageAndReload()
    {
        FirstCrash();
        // Making the crashed game the seventh sends the restart to the rating panel instead of a
        // new round, and the level panel is gone.
        DataManager.noOfTimesGamePlayed = 7;
        Do("press btnRestart");
        for (int i = 1; i <= 5; i++) Assert.Contains("button btnStar" + i + "\n", Screen);
        Assert.DoesNotContain("btnRevive", Screen);

        // The second press is ignored: four stars stay lit and 4 is saved under SAVE_NAME plus
        // playerRating.
        Do("press btnStar4", "press btnStar2");
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(1, 5).Select(i => Alpha("btnStar" + i) > 0));
        Assert.Equal(4, DataManager.playerRating);
        Assert.Equal(4, PlayerPrefs.GetInt(DataManager.SAVE_NAME + "playerRating"));
        Assert.Contains("text txtThanks: Thank you!", Screen);
        Assert.DoesNotContain("[url]", Printed);
        // The store page opens only after 1.1 s, and the round restarts about a second later as
        // game 8.
        Do("wait 1.1");
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=", Printed);
        Do("wait 1");
        Assert.Equal(8, DataManager.noOfTimesGamePlayed);
        Assert.DoesNotContain("btnStar", Screen);
    }

    // Rated players never see the panel; it comes once a session, and the 8th game after it brings
    // the first interstitial.
    [Theory]
    [InlineData(0, "btnRateLater")]
    [InlineData(0, "btnRateNow")]
    [InlineData(1, null)]
    public void TheRatingPanelComesOnceAndOnlyToAnUnratedPlayer(int rated, string button)
    {
        // The flag is saved before FirstCrash starts the game: with rated 1 the panel must stay
        // hidden, and with 0 it shows, whichever button then closes it.
        PlayerPrefs.SetInt(DataManager.SAVE_NAME + "isPlayerRated", rated);
        PlayerPrefs.Save();
        FirstCrash();
        DataManager.noOfTimesGamePlayed = 7;
        Do("press btnRestart");
        Assert.Equal(button != null, Screen.Contains("button btnRateLater\n"));
        if (button != null) Do("press " + button);
        Do("wait 1");
        Assert.Equal(8, DataManager.noOfTimesGamePlayed);
        Assert.Equal(button == "btnRateNow", Printed.Contains("[url] "));
        Crash();
        Do("press btnRestart");
        Assert.DoesNotContain("btnRateLater", Screen);
        Do("wait 1.5");
        Assert.Equal(9, DataManager.noOfTimesGamePlayed);
        Assert.Equal(button != null, Printed.Contains("[ad] interstitial shown"));
        Assert.Equal(0, DataManager.playerRating);
    }

    [Fact]
    public void AdsStopOnceTheyWereRemoved()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6", "press btnPlay");
        Assert.Equal(1, Count(Printed, "[ad] banner shown"));
        Crash();
        Do("press btnRestart", "wait 1", "press btnStore");
        StandInStore.ApproveNextPurchase();
        Do("press btnRemoveAds", "press btnShopBack");
        Assert.Equal(0, DataManager.isAdActive);
        Crash();
        // The restart into game 3 is where the interstitial appeared in the restart test; with
        // isAdActive at 0 none is shown.
        Do("press btnRestart", "wait 1.5");
        Assert.Equal(3, DataManager.noOfTimesGamePlayed);
        Assert.DoesNotContain("interstitial", Printed);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HomeBringsBackTheMenuAndPlayPlaysAgain(bool signedIn)
    {
        FirstCrash(signedIn ? new[] { "--google", "g1:Ann" } : new string[0]);
        Do("press btnLevelHome", "wait 1");
        Assert.Equal(2, DataManager.noOfTimesGamePlayed);
        // Home counts as a new game, and exactly one FBManger remains, now pointing at the new
        // GameManager.
        Assert.Single(Engine.Objects, o => o.GetComponent<FBManger>() != null);
        Assert.Equal(GameObject.FindWithTag("GameManager").GetComponent<GameManager>(), FBManger.Instance.gm);
        Assert.Contains("button btnPlay\n", Screen);
        Assert.Equal(!signedIn, Screen.Contains("button btnGoogleLogin\n"));
        Assert.Equal(signedIn, Screen.Contains("button btnFacebookLogin\n"));
        Do("press btnPlay");
        Assert.Contains("button btnStore\n", Screen);
        Do("press btnHome");
        Assert.Contains("button btnPlay\n", Screen);
        Assert.Equal(!signedIn, Screen.Contains("button btnGoogleLogin\n"));
        Do("press btnPlay", "tap 540 200", "wait 0.3");
        Assert.True(Ball.isGameStarted);
        Assert.DoesNotContain("btnPlay", Screen);
        Assert.DoesNotContain("[exception]", Printed);
    }
}
