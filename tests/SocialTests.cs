/*
 * Drives the game through text commands to check Google sign-in, Facebook login, the leaderboard,
 * the friend to beat, invites and the friends list. The helpers seed the server by briefly
 * overwriting the static DataManager identity and score fields, posting what DBManager builds, and
 * then putting the fields back. StartAsAnn starts the game with account flags, seeds the lines and
 * waits past the splash. Rows then reads the texts of the active Highscore clones. Each test reads
 * Screen, Printed, DataManager fields and server replies after a sequence of commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Google Play sign-in and leaderboard, Facebook login, friend to beat, invite, highscore panel.
public class SocialTests : GameTest
{
    // Saves a server line for each player "N:NAME:BEST" (Google ID gN, Facebook ID fN), built by the game's DBManager.
    static void SaveLines(params string[] players)
    {
        // The fields are static and shared with the running game, so they are saved here and
        // restored after the loop, and the seeding leaves Ann's own values untouched.
        var kept = (DataManager.googleID, DataManager.facebookID, DataManager.googleName, DataManager.bestScore);
        // "3:Cid:900" splits into ["3", "Cid", "900"], giving the IDs "g3" and "f3". A part
        // missing from an entry throws on w[2], and a score that is not a number throws in
        // int.Parse.
        foreach (string[] w in players.Select(p => p.Split(':')))
        {
            (DataManager.googleID, DataManager.facebookID, DataManager.googleName, DataManager.bestScore) = ("g" + w[0], "f" + w[0], w[1], int.Parse(w[2]));
            // CreateSaveString reads the fields set just above, so each posted line carries that
            // player's IDs, name and best score.
            Post("save-data", "data", new DBManager().CreateSaveString());
        }
        (DataManager.googleID, DataManager.facebookID, DataManager.googleName, DataManager.bestScore) = kept;
    }

    // Ann, signed in to Google, with Facebook friends "N:NAME"; the menu shown. Lines are saved first.
    void StartAsAnn(string[] friends, params string[] lines)
    {
        // Friend IDs get an "f" prefix and are joined by commas, so { "2:Bob", "3:Cid" } becomes
        // "--friends f2:Bob,f3:Cid". With no friends the flag is left out entirely.
        StartGame(new[] { "--google", "g1:Ann", "--facebook", "f1:Ann" }.Concat(friends.Length > 0
            ? new[] { "--friends", string.Join(",", friends.Select(f => "f" + f)) } : new string[0]).ToArray());
        SaveLines(lines);
        // Six seconds covers the splash, which StartTests shows switching to the Game scene at
        // about that time.
        Do("wait 6");
    }

    // The leaderboard rows of a prefab as "RANK NAME SCORE", top to bottom.
    static string[] Rows(string prefab) => Engine.Objects.Where(o => o.name == prefab + "(Clone)" && o.activeInHierarchy)
        .Select(o => o.GetComponent<Highscore>()).Select(h => $"{h.txtNumber.text} {h.profileName.text} {h.score.text}").ToArray();

    /// <summary>
    /// The short wait comes after the press so the login's effects are in place before the caller
    /// asserts.
    /// </summary>
    static void Login() => Do("press btnFacebookLogin", "wait 0.2");

    [Fact]
    public void AGivenUpSignInSucceedsLaterFromTheMenu()
    {
        StartGame();
        // No Google account has been given yet, so this press fails and the sign-in button stays.
        Do("wait 6", "press btnGoogleLogin");
        Assert.False(DataManager.isGooglePlayAuthenticated);
        Assert.Contains("button btnGoogleLogin\n", Screen);
        // The google command supplies the account, so the same button now signs in and then
        // disappears.
        Do("google g1:Ann", "press btnGoogleLogin");
        Assert.True(DataManager.isGooglePlayAuthenticated);
        Assert.Equal("Ann", DataManager.googleName);
        Assert.DoesNotContain("btnGoogleLogin", Screen);
    }

    [Fact]
    public void TheSignInPanelReloadsTheSplashSignsInAndLoadsTheServerLine()
    {
        StartGame();
        int coins = DataManager.coins;
        // The 4321 coins exist only in the saved server line and the local value is restored, so
        // seeing 4321 in the shop later proves the server line was loaded.
        DataManager.coins = 4321;
        SaveLines("1:Ann:8");
        DataManager.coins = coins;
        // Pressing btnSignIn goes back through the splash, and the six-second wait lets it return
        // to the Game scene.
        Do("wait 6", "press btnShop", "google g1:Ann", "press btnSignIn", "wait 6");
        Assert.Equal("Game", Engine.SceneName);
        Assert.True(DataManager.isGooglePlayAuthenticated);
        Assert.Equal("g1", DataManager.googleID);
        Do("press btnShop");
        Assert.Contains("text shopTxtCoins: 4321\n", Screen);
    }

    [Fact]
    public void AGameOverReportsTheBestScoreAndATapOnTheTopListShowsTheLeaderboard()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6", "press btnPlay", "tap 540 200", "wait 0.3");
        // Each tap at 540,200 plays. Eight taps with pauses give a score above zero, which the
        // next asserts depend on.
        for (int i = 0; i < 8; i++) Do("tap 540 200", "wait 0.6");
        Do("wait 3");
        int best = DataManager.bestScore;
        Assert.True(best > 0);
        Assert.Contains($"[leaderboard] report YOUR_LEADERBOARD_ID g1 {best}\n", Printed);
        Do("press btnLevelHome", "wait 2", "press btnTopRoll", "press btnTopRollTab", "wait 0.2");
        Assert.Equal(new[] { $"1 You {best}" }, Rows("leaderBox"));
        // A 200-pixel drag over the list must not count as a tap, so no leaderboard is opened.
        Do("down 540 900", "move 540 1100", "up");
        Assert.DoesNotContain("[leaderboard] YOUR", Printed);
        Do("tap 540 900");
        Assert.Contains($"[leaderboard] YOUR_LEADERBOARD_ID: Ann {best}\n", Printed);
    }

    [Fact]
    public void FacebookLoginWelcomesThePlayerWithThePicture()
    {
        StartGame("--google", "g1:Ann");
        // No Facebook account is set yet, so the press prints a cancellation and the connect
        // button stays.
        Do("wait 6", "press btnFBConnect");
        Assert.Contains("[facebook] login cancelled", Printed);
        Assert.Contains("button btnFBConnect\n", Screen);
        (StandInAccounts.FacebookId, StandInAccounts.FacebookName) = ("f1", "Ann");
        Login();
        Assert.Contains("text fbProfileName: Welcome, Ann\n", Screen);
        Assert.DoesNotContain("btnFBConnect", Screen);
        Assert.Equal("f1", DataManager.facebookID);
        Assert.True(FBManger.Instance.profilePic.enabled);
        Assert.Equal("picture f1", FBManger.Instance.profilePic.sprite.name);
    }

    [Fact]
    public void TheFriendToBeatIsTheLowestScoringFriendThenTheNextOncePassed()
    {
        // Bob's score of 1 is the lowest among the friends, so he is shown first as the friend to
        // beat.
        StartAsAnn(new[] { "2:Bob", "3:Cid" }, "3:Cid:900", "2:Bob:1");
        Login();
        Assert.Contains("text fbProfileName2: Bob\ntext fbTxtScore: 1\n", Screen);
        Do("press btnPlay", "tap 540 200", "wait 0.3");
        // The loop stops as soon as the score reaches 2, which is just past Bob's 1.
        for (int i = 0; i < 8 && DataManager.score < 2; i++) Do("tap 540 200", "wait 0.6");
        Assert.True(DataManager.score > 1);
        // Cid is next, and the shown number is the gap left. At a score of 2 it reads 898.
        Assert.Contains($"text fbProfileName2: Cid\ntext fbTxtScore: {900 - DataManager.score}\n", Screen);
    }

    [Fact]
    public void AnInviteAddsAThousandCoinsAndSavesThem()
    {
        StartAsAnn(new[] { "2:Bob" });
        Do("press btnShop");
        int coins = DataManager.coins;
        Do("press btnInvite");
        // Before the Facebook login an invite changes nothing.
        Assert.Equal(coins, DataManager.coins);
        Login();
        Do("press btnInvite", "wait 0.2");
        Assert.Equal(coins + 1000, DataManager.coins);
        Assert.Equal(coins + 1000, PlayerPrefs.GetInt("Football_Ver_007coins"));
        // Field 34 of the comma-separated get-data reply holds the coins, so the reward also
        // reached the server.
        Assert.Equal((coins + 1000).ToString(), Post("get-data", "googleId", "g1").Split(',')[34]);
    }

    [Fact]
    public void TheFriendsTabLogsInThenListsBestFirstWithYouAndCutNames()
    {
        // The friend list names "Maximilian Alexander" while the server line says "Max". The row
        // uses the long name cut to 16 characters plus "...". Ann has no line and is listed last
        // with 0.
        StartAsAnn(new[] { "2:Bob", "3:Maximilian Alexander" }, "2:Bob:5", "3:Max:12");
        Do("press btnTopRoll");
        Assert.Contains("button btnHighscoreFBLogin\n", Screen);
        Assert.Empty(Rows("highscoreBox"));
        Do("press btnHighscoreFBLogin", "wait 0.2");
        Assert.Equal(new[] { "1. Maximilian Alexa... 12", "2. Bob 5", "3. You 0" }, Rows("highscoreBox"));
    }

    [Fact]
    public void TheTopRollTabListsTheFiveBestFromTheServer()
    {
        // Of the six lines only the best five show. Eve's 3 drops off, and Ann's own line appears
        // as "You".
        StartAsAnn(new string[0], "1:Ann:8", "2:Bob:5", "3:Jean-Luc:12", "4:Dee:7", "5:Eve:3", "6:Fay:9");
        Do("press btnTopRoll", "press btnTopRollTab", "wait 0.2");
        Assert.Equal(new[] { "1 Jean-Luc 12", "2 Fay 9", "3 You 8", "4 Dee 7", "5 Bob 5" }, Rows("leaderBox"));
    }

    [Fact]
    public void ADragScrollsTheFriendRowsAndBackRemovesThem()
    {
        // Range(2, 8) gives P2 through P9, eight friends each scored with its own number, which
        // makes nine rows with Ann.
        string[] friends = Enumerable.Range(2, 8).Select(i => i + ":P" + i).ToArray();
        StartAsAnn(friends, friends.Select(f => f + ":" + f.Split(':')[0]).ToArray());
        Login();
        Do("press btnTopRoll", "wait 0.3");
        Assert.Equal(9, Rows("highscoreBox").Length);
        Transform list = GameObject.Find("highscoreContainer").transform;
        float y = list.position.y;
        Do("down 540 900", "move 540 1000", "move 540 1100", "up");
        // Two upward moves of 100 pixels each shift the list by 40 units.
        Assert.Equal(y + 40, list.position.y, 3);
        Do("down 540 900", "move 540 800", "up");
        // A 100-pixel move back down takes away 20 units.
        Assert.Equal(y + 20, list.position.y, 3);
        Do("press btnTopRollTab", "wait 0.2", "press btnHighScore", "down 540 900", "move 540 1000", "move 540 1100", "up");
        // The offset carries across the tab switch, so a further 200-pixel drag reaches +60.
        Assert.Equal(y + 60, list.position.y, 3);
        Do("press btnHighscoreBack", "wait 0.1");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "highscoreBox(Clone)");
        Do("press btnTopRoll", "wait 0.3");
        // After Back removes the rows, opening the list again puts it back at its first position.
        Assert.Equal(y, list.position.y, 3);
    }
}
