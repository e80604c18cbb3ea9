/*
 * Drives the game through its menus with scripted input passed to Do, then checks the text dump in
 * Screen, the log in Printed, DataManager's static fields, scene objects found by name, and the
 * line stored on the data server. Each test first calls StartGame; the "--google g1:Ann" arguments
 * sign the player in as g1, so saves reach the server and ServerField can read them back. The
 * "wait 6" that most tests run first lets the intro finish and the menu buttons appear. TapItem
 * and ServerField turn the Screen dump and the server reply into taps and single values.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The menu intro, customize, settings, shop, tutorial, Escape and quit.
public class MenuTests : GameTest
{
    /// <summary>
    /// First throws when no object has the name, so a missing object fails the test right here;
    /// when several objects share a name, the first one in Engine.Objects is used.
    /// </summary>
    static GameObject Obj(string name) => Engine.Objects.First(o => o.name == name);

    static Color ColorOf(string name) => Obj(name).GetComponent<Image>().color;

    static string Sprite(string name) => Obj(name).GetComponent<Image>().sprite.name;

    // Taps a customize item where `show` lists it, then lets its move finish.
    static void TapItem(string name)
    {
        // The pattern looks for a Screen line such as "tap ball1 (120, 576)", whose groups capture
        // 120 and 576, and it accepts negative coordinates. The name goes into the pattern
        // unescaped, so it must not contain regex metacharacters.
        Match m = Regex.Match(Screen, "tap " + name + @" \((-?\d+), (-?\d+)\)");
        Assert.True(m.Success, name + " not on screen");
        Do($"tap {m.Groups[1]} {m.Groups[2]}", "wait 0.4");
    }

    /// <summary>
    /// The get-data reply is one quoted, comma-separated line. The surrounding quotes are trimmed
    /// before the split, so each field comes back bare, as in "1" or "1500". An index past the last
    /// field throws.
    /// </summary>
    static string ServerField(int index) => Post("get-data", "googleId", "g1").Trim('"').Split(',')[index];

    [Fact]
    public void TheIntroRevealsTheButtonsAndADoubleTapSkipsIt()
    {
        StartGame();
        // After 4 s the Game scene is loaded but the play button is not listed yet, so the intro
        // is still running.
        Do("wait 4");
        Assert.Equal("Game", Engine.SceneName);
        Assert.DoesNotContain("btnPlay", Screen);
        // Both taps go in one Do call, which makes them the double tap that skips the rest of the
        // intro.
        Do("tap 540 960", "tap 540 960");
        Assert.False(Obj("whiteLogo").activeSelf);
        // The trailing newline keeps a button name from matching a longer name that begins with
        // it.
        foreach (string b in new[] { "btnPlay", "btnShop", "btnTopRoll", "btnSettings", "btnCustomize", "btnTutorial", "btnGoogleLogin" })
            Assert.Contains("button " + b + "\n", Screen);
    }

    [Fact]
    public void SelectingAnUnlockedBallReskinsThePlayerAndALockedOneShowsItsHint()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6");
        // 1 marks a ball as unlocked and -1 as locked (see ProgressTests). Ball1 is unlocked
        // directly before the customize window opens.
        DataManager.arrBallsActivated[1] = 1;
        Do("press btnCustomize", "wait 0.5");
        Assert.Contains("button btnBalls", Screen);
        // Choosing an unlocked ball sets the active index, swaps the player's skin sprite,
        // recolors the score text to color2 and marks that ball as used.
        TapItem("ball1");
        Assert.Equal(1, DataManager.activeBallIndex);
        Assert.Equal("ball1", Obj("skin").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(Obj("GameManager").GetComponent<GameManager>().color2, Obj("txtScore").GetComponent<Text>().color);
        Assert.Equal(1, DataManager.arrBallsActivatedItemUsed[1]);
        // Ball2 is still locked, so the active index stays at 1 and the window shows the lock
        // together with the day-streak hint.
        TapItem("ball2");
        Assert.Equal(1, DataManager.activeBallIndex);
        Assert.True(Obj("bigBallLock").activeSelf);
        Assert.Contains("text customizeTxtInfo: Play 2 days back to back.\n", Screen);
        // A verbatim string, so the backslash in "(1 \ 2)" is compared literally.
        Assert.Contains(@"text customizeTxtInfo2: (1 \ 2) . 1 days to go.", Screen);
        TapItem("ball1");
        TapItem("ball0");
        Assert.Equal(0, DataManager.activeBallIndex);
        float x = Obj("ballContainer").transform.position.x;
        // A 600-pixel drag to the left, from 732 to 132, moves the ball container 2 world units
        // left. The position is checked to 3 decimal places.
        Do("down 732 576", "move 532 576", "move 332 576", "move 132 576", "up", "wait 0.4");
        Assert.Equal(x - 2, Obj("ballContainer").transform.position.x, 3);
        Do("press btnCustomizeBack", "wait 0.5");
        Assert.False(Obj("customizeWindow").activeSelf);
        Assert.Contains("button btnCustomize\n", Screen);
        // Leaving the customize window saves to the server, and field 18 then reads "1".
        Assert.Equal("1", ServerField(18));
    }

    [Fact]
    public void TheVideoUnlocksTree5WhichThenReskinsTheTrees()
    {
        StartGame();
        Do("wait 6", "press btnCustomize", "press btnTrees", "wait 0.3");
        // Tapping tree1 through tree5 in turn leaves tree5 selected. It is locked, so the window
        // offers the video.
        for (int i = 1; i <= 5; i++) TapItem("tree" + i);
        Assert.Contains("text customizeTxtInfo: Watch a Video ad\n", Screen);
        // The rewarded video sets tree5's state to 1 and removes the video button.
        Do("press btnVideoAd", "wait 0.5");
        Assert.Contains("[ad] rewarded video shown", Printed);
        Assert.Equal(1, DataManager.arrTreesActivated[5]);
        Assert.DoesNotContain("btnVideoAd", Screen);
        TapItem("tree5");
        Assert.Equal(5, DataManager.activeTreeIndex);
        // Collects the obstacles of every queued ground and treats a null arrObstacles as empty.
        // The check therefore covers trees that already exist, not only new ones.
        var trees = DataManager.queueGrounds.Cast<GameObject>().SelectMany(g => g.GetComponent<ObstacleSpawning>().arrObstacles ?? new GameObject[0]).ToList();
        Assert.NotEmpty(trees);
        Assert.All(trees, t => Assert.Equal("tree5", t.GetComponent<Obstacle>().tree.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void WithoutAVideoTheLockedTreeStaysLocked()
    {
        StartGame();
        // Set before the menu loads, so no ad can load. After a 5 s wait no video is logged and
        // tree6 keeps its locked state of -1.
        StandInAds.FailLoads = true;
        Do("wait 6", "press btnCustomize", "press btnTrees", "wait 0.3");
        for (int i = 1; i <= 6; i++) TapItem("tree" + i);
        Do("press btnVideoAd", "wait 5");
        Assert.DoesNotContain("rewarded video shown", Printed);
        Assert.Equal(-1, DataManager.arrTreesActivated[6]);
        Assert.Contains("button btnVideoAd", Screen);
    }

    [Fact]
    public void SettingsShowTheChoicesAndSwitchMusicSoundAndVibration()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6", "press btnSettings");
        // blueColor marks the option that is currently chosen. At the start music and vibration
        // are on.
        Color blue = Obj("panelSettings").GetComponent<Settings>().blueColor;
        Assert.Equal(blue, ColorOf("btnMusicOn"));
        Assert.Equal(blue, ColorOf("btnVibrateOn"));
        Assert.NotEqual(blue, ColorOf("btnMusicOff"));
        Do("press btnMusicOff");
        // EndsWith requires the stop line to be the last thing printed by that press.
        Assert.EndsWith("[music] stop gameMusic\n", Printed);
        Assert.Equal(blue, ColorOf("btnMusicOff"));
        Do("press btnMusicOn");
        Assert.EndsWith("[music] play gameMusic\n", Printed);
        Do("press btnSoundOff");
        // Sound is off from here on, and turning vibration off prints nothing. Turning it on
        // prints exactly one "[vibrate]" line, which is compared against the log tail after this
        // length.
        int length = Printed.Length;
        Do("press btnVibrateOff");
        Assert.Equal(length, Printed.Length);
        Do("press btnVibrateOn");
        Assert.Equal("[vibrate]\n", Printed.Substring(length));
        Do("press btnSettingsBack", "wait 0.5");
        Assert.False(Obj("panelSettings").activeSelf);
        // Closing the settings saves to the server, and field 47 then reads "1".
        Assert.Equal("1", ServerField(47));
    }

    [Fact]
    public void TheShopNeedsSignIn()
    {
        // Started without "--google", so the player is not signed in.
        StartGame();
        Do("wait 6", "press btnShop");
        Assert.Contains("text txtSignInRequired", Screen);
        Assert.DoesNotContain("shopTxtCoins", Screen);
        Do("press btnSignInClose");
        Assert.DoesNotContain("txtSignInRequired", Screen);
        // Choosing sign-in from the shop prompt returns to the Splash scene, which goes back to
        // Game after 6 s.
        Do("press btnShop", "press btnSignIn", "wait 0.1");
        Assert.Equal("Splash", Engine.SceneName);
        Do("wait 6");
        Assert.Equal("Game", Engine.SceneName);
    }

    [Fact]
    public void TheStoreDeclinesUnlessTheTestApprovesThePurchase()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6", "press btnShop", "wait 0.3");
        Assert.Contains("text shopTxtCoins: 500\n", Screen);
        Assert.Contains("text shopTxtSuperBallCount: 2\n", Screen);
        // Without an approval the purchase fails as declined, and the coins stay at 500.
        Do("press btnStarterPack");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'starter_pack_001', PurchaseFailureReason: PaymentDeclined", Printed);
        Assert.Equal(500, DataManager.coins);

        // ApproveNextPurchase is called again before each later purchase, because each approval is
        // for one purchase only.
        StandInStore.ApproveNextPurchase();
        Do("press btnStarterPack");
        // The starter pack adds 1000 coins and 10 of each power-up: 500 + 1000 = 1500 and 2 + 10 =
        // 12.
        Assert.Equal((1500, 12, 12), (DataManager.coins, DataManager.superBallInHand, DataManager.speedBreakerInHand));
        Assert.Contains("text shopTxtCoins: 1500\n", Screen);
        Assert.True(Obj("msgContainer").activeSelf);
        Assert.Equal("msg0", Sprite("msgBG"));
        StandInStore.ApproveNextPurchase();
        Do("press btnDoubleCoins");
        Assert.Equal(1, DataManager.isDoubleCoinPurchased);
        StandInStore.ApproveNextPurchase();
        Do("press btnRemoveAds", "wait 0.1");
        Assert.Equal(0, DataManager.isAdActive);
        Assert.True(Obj("noAdTick").activeSelf);
        // The server line shows the purchases in field 34 (coins 1500), field 49 ("0") and field
        // 61 ("1").
        Assert.Equal(("1500", "0", "1"), (ServerField(34), ServerField(49), ServerField(61)));
        int length = Printed.Length;
        // Items already owned send nothing to the store, so no "[store]" line follows this point
        // in the log.
        Do("press btnRemoveAds", "press btnDoubleCoins");
        Assert.DoesNotContain("[store]", Printed.Substring(length));
    }

    [Fact]
    public void AVideoInTheShopGives500CoinsAndBackCloses()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6", "press btnShop", "press btnWatchVideo", "wait 0.5");
        // The video adds 500 coins, giving 500 + 500 = 1000, and both the shop counter and the
        // main counter show the new total.
        Assert.Equal(1000, DataManager.coins);
        Assert.Contains("text shopTxtCoins: 1000\n", Screen);
        Assert.Equal("1000", Obj("txtCoins").GetComponent<Text>().text);
        Do("press btnShopBack", "wait 0.5");
        Assert.DoesNotContain("shopTxtCoins", Screen);
    }

    [Fact]
    public void TheTutorialClosesOnATap()
    {
        StartGame();
        Do("wait 6", "press btnTutorial");
        Assert.Contains("text txtTutorial", Screen);
        // A tap anywhere closes the tutorial and clears isTutorialWindowActive.
        Do("tap 540 960");
        Assert.DoesNotContain("txtTutorial", Screen);
        Assert.False(DataManager.isTutorialWindowActive);
    }

    [Fact]
    public void EscapeClosesEachPanelThenAsksToQuitAndQuittingSaves()
    {
        StartGame("--google", "g1:Ann");
        // Music is switched off first, so the save made on quitting has a changed value to check.
        // The settings panel is left open for the first pass of the loop.
        Do("wait 6", "press btnSettings", "press btnMusicOff");
        foreach (var (button, panel) in new[] { ("btnSettings", "panelSettings"), ("btnCustomize", "customizeWindow"), ("btnShop", "shopUI") })
        {
            if (button != "btnSettings") Do("press " + button, "wait 0.3");
            Assert.True(Obj(panel).activeSelf);
            // Escape closes only the open panel; the quit prompt must not appear while a panel was
            // open.
            Do("key Escape", "wait 0.3");
            Assert.False(Obj(panel).activeSelf);
            Assert.DoesNotContain("btnQuit", Screen);
        }
        // With no panel open, Escape asks whether to quit instead.
        Do("key Escape");
        Assert.Contains("text txtQuit: Quit the game?", Screen);
        Do("press btnStay");
        Assert.DoesNotContain("btnQuit", Screen);
        Do("key Escape", "press btnQuit");
        Assert.True(Engine.QuitRequested);
        // Quitting writes the prefs file, in which each key is separated from its value by a tab.
        Assert.Contains("isMuteMusic\t1", File.ReadAllText(PrefsPath));
    }
}
