/*
 * Plays rounds in the Game scene and checks scoring, combos, power-ups, pickups, ground spawning
 * and the day-evening-night cycle. StartRun fills the gm and ball fields, and Put, Tree and Zigzag
 * all read them, so StartRun (or the same steps written out) has to come first. Put places a
 * prefab at an offset from the ball's current position, Tree uses it to make a ground's obstacle,
 * and Zigzag keeps the ball alive for a while.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A round in the example's Game scene. Trees, coins and snowmen a test needs are the scene's
// own prefabs put next to the ball; the seed's trees start 4 units below the ball's start.
public class RoundTests : GameTest
{
    /// <summary>
    /// Set by StartRun. Tree reads gm.ground to get the obstacle prefab.
    /// </summary>
    GameManager gm;
    GameObject ball;

    // From the splash to a started run (the starting tap also flips the ball to the right).
    void StartRun()
    {
        StartGame();
        Do("wait 6", "press btnPlay");
        gm = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        ball = GameObject.FindWithTag("Player");
        Do("tap 540 200");
    }

    GameObject Put(GameObject prefab, float dx, float dy, float scale = 1)
    {
        // The offset is taken from the ball's position at the moment of the call, so a prefab
        // placed slightly below the ball is met a moment later.
        GameObject go = Object.Instantiate(prefab, ball.transform.position + new Vector3(dx, dy, 0), Quaternion.identity);
        go.transform.localScale = new Vector3(scale, scale, 0.5f);
        return go;
    }

    // A tree as ObstacleSpawning makes it (scale 0.2: a trigger of world radius 0.1).
    GameObject Tree(float dx, float dy = -0.06f) => Put(gm.ground.GetComponent<ObstacleSpawning>().obstacle, dx, dy, 0.2f);

    /// <summary>
    /// Trees that are not active in the hierarchy are left out.
    /// </summary>
    static GameObject[] Trees => Engine.Objects.Where(o => o.tag == "TreeObstacle" && o.activeInHierarchy).ToArray();

    // Taps every 0.6 s (the ball zigzags around x = 0); the seed's trees near the ball are cleared first.
    void Zigzag(float seconds)
    {
        // Each pass is one tap plus a 0.57 s wait, so the ball changes direction about every 0.6 s
        // for roughly the given number of seconds.
        for (float t = 0; t < seconds; t += 0.6f)
        {
            // Every tree within 4 units above or below the ball is destroyed, including ones
            // placed by Tree. Tests therefore place trees only after a Zigzag has ended.
            foreach (GameObject tree in Trees.Where(o => Mathf.Abs(o.transform.position.y - ball.transform.position.y) < 4)) Object.Destroy(tree);
            Do("tap 540 200", "wait 0.57");
        }
    }

    [Fact]
    public void ARunStartsBelowTheBallScoresEachTwoSecondsAndATreeEndsIt()
    {
        StartGame();
        // The tap at y 1800 does not move the ball: after 0.5 s it is still at (0, 2).
        Do("wait 6", "press btnPlay", "tap 540 1800", "wait 0.5");
        Assert.Contains("player (0.00, 2.00) screen (540, 1344)\n", Screen);
        gm = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        ball = GameObject.FindWithTag("Player");
        Do("tap 540 200");
        Zigzag(2.4f);
        // After 2.4 s of play the ball is below y -6 and the score is 1.
        Assert.True(ball.transform.position.y < -6);
        // The ball stays at screen y 1344 while its world y falls.
        Assert.Matches(@"player \(-?0\.\d\d, -\d+\.\d\d\) screen \(\d+, 1344\)", Screen);
        Assert.Contains("text txtScore: 1\n", Screen);
        // A tree placed right on the ball ends the run, and the best score of 1 is saved under
        // SAVE_NAME.
        Tree(0, 0);
        Do("wait 0.1");
        Assert.True(DataManager.isGameOver);
        Assert.DoesNotContain("player (", Screen);
        Assert.Contains("button btnRestart\n", Screen);
        Assert.Equal(1, PlayerPrefs.GetInt(DataManager.SAVE_NAME + "bestScore"));
        Assert.Contains("[sound] ballHittingTree", Printed);
    }

    [Fact]
    public void TreesPassedCloseInARowScoreThreeSixNineTurnTheBallYellowAndAGapRestartsTheCombo()
    {
        StartRun();
        // A tree 0.4 to the side is passed closely rather than hit. The first close pass scores 3.
        Tree(0.4f);
        Do("wait 0.1");
        Assert.Equal(3, DataManager.score);
        // "\\n" in a normal C# string is a backslash followed by n, so the dump shows those two
        // characters.
        Assert.Contains("text popupScore(Clone): + \\n3\n", Screen);
        Tree(0.4f);
        Do("wait 0.1");
        Tree(-0.4f);
        Do("wait 0.1");
        // Close passes in a row score 3, 6 and 9, so 3 + 6 + 9 = 18. The third one turns the ball
        // yellow (ballState 1, first special material, score text in color7).
        Assert.Equal(18, DataManager.score);
        Assert.Equal(1, DataManager.ballState);
        Assert.Equal(gm.specialBallMaterials[0].color, ball.GetComponent<TrailRenderer>().material.color);
        Assert.Equal(gm.color7, gm.txtScore.color);
        Assert.Contains("text txtMsg: " + gm.txtMsg.text + "\n", Screen);
        Assert.Contains(gm.txtMsg.text, gm.messages);
        // 1.7 s later the combo is still running, and 0.6 s after the next pass the message scale
        // is back to one.
        Zigzag(1.7f);
        Tree(0.4f);
        Do("wait 0.6");
        Assert.Equal(Vector3.one, gm.txtMsg.transform.localScale);
        // After 3 s without a pass the popups are gone and the ball is back to state 0. The next
        // close pass scores 3 again, so the combo has restarted.
        Zigzag(3);
        Assert.DoesNotContain("popupScore", Screen);
        Assert.Equal(0, DataManager.ballState);
        int score = DataManager.score;
        Tree(0.4f);
        Do("wait 0.1");
        Assert.Equal(score + 3, DataManager.score);
    }

    [Fact]
    public void TenInARowTurnTheBallRedUnlockBallFourAndFiveHundredPointsUnlockBallThree()
    {
        StartRun();
        Assert.False(gm.exclamationIcon.activeSelf);
        // Six trees at the same spot are passed together in the same 0.1 s, each counting as the
        // next pass in the combo.
        for (int i = 0; i < 6; i++) Tree(0.4f);
        Do("wait 0.1");
        Zigzag(0.5f);
        Player player = ball.GetComponent<Player>();
        float speed = player.movementSpeed;
        // The seventh close pass makes the ball faster.
        Tree(0.4f);
        Do("wait 0.6");
        Assert.True(player.movementSpeed > speed);
        for (int i = 0; i < 3; i++) Tree(0.4f);
        Do("wait 0.1");
        // Ten passes score 3 × (1 + 2 + … + 10) = 3 × 55 = 165. The tenth turns the ball red,
        // unlocks ball4 and shows the exclamation icon.
        Assert.Equal(3 * 55, DataManager.score);
        Assert.Equal(2, DataManager.ballState);
        Assert.Equal(gm.specialBallMaterials[1].color, ball.GetComponent<TrailRenderer>().material.color);
        Assert.Equal(1, DataManager.arrBallsActivated[4]);
        Assert.True(gm.exclamationIcon.activeSelf);
        Assert.True(DataManager.arrBallsActivated[3] < 0);
        // A score of 500 unlocks ball3 within 0.1 s.
        DataManager.score = 500;
        Do("wait 0.1");
        Assert.Equal(1, DataManager.arrBallsActivated[3]);
    }

    [Fact]
    public void GroundsSpawnAsTheBallPassesTheirTriggersAndTheSnowmanComesWithTreesAroundItCleared()
    {
        StartRun();
        Zigzag(6.6f);
        // After 6.6 s of play the ball is below y -20.
        Assert.True(ball.transform.position.y < -20);
        var grounds = Engine.Objects.Where(o => o.GetComponent<ObstacleSpawning>() != null && o.activeInHierarchy).ToList();
        // Three grounds are active, at y -19.78, -32 and -44.78, while noOfGroundsGenerated reads
        // 4.
        Assert.Equal(new[] { -19.78f, -32f, -44.78f }, grounds.Select(g => (float)System.Math.Round(g.transform.position.y, 2)));
        Assert.Equal(4, DataManager.noOfGroundsGenerated);
        // The third ground has 14 obstacles, and the newest coin container holds 10 coins.
        Assert.Equal(14, grounds[2].GetComponent<ObstacleSpawning>().arrObstacles.Length);
        Assert.Equal(10, ((GameObject)DataManager.queueCoinContainer.ToArray().Last()).transform.childCount);
        Assert.Contains("text txtScore: " + DataManager.score + "\n", Screen);
        Vector3 snowman = DataManager.snowMan.transform.position;
        Assert.Equal(0, snowman.x);
        // The snowman stands at x 0. No tree is between 1 unit below it and 2 units above it, but
        // there are trees further down.
        Assert.DoesNotContain(Trees, t => t.transform.position.y > snowman.y - 1 && t.transform.position.y < snowman.y + 2);
        Assert.Contains(Trees, t => t.transform.position.y < snowman.y - 1);
    }

    [Fact]
    public void SixtySecondsOfPlayTurnTheGroundsToEveningOneHundredTwentyToNightAndOneHundredEightyBackToDay()
    {
        StartRun();
        // Pairs of expected game mode state and ground material index: evening uses material 6,
        // night uses 7, and day uses activeBGIndex again.
        foreach (var (state, material) in new[] { (1, 6), (2, 7), (0, DataManager.activeBGIndex) })
        {
            // The first wait is 64 s so that the 60 s mark has passed. Each later 60 s reaches the
            // next mark, at about 124 s and 184 s.
            Zigzag(state == 1 ? 64 : 60);
            Assert.False(DataManager.isGameOver);
            Assert.Equal(state, DataManager.gameModeState);
            // Only the newest queued ground is checked for the new material.
            GameObject newest = (GameObject)DataManager.queueGrounds.ToArray().Last();
            Assert.Same(gm.bgMaterials[material], newest.GetComponent<MeshRenderer>().sharedMaterial);
        }
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 2)]
    public void ATouchedCoinAddsToTheCounter(int doubleCoins, int added)
    {
        StartRun();
        DataManager.isDoubleCoinPurchased = doubleCoins;
        GameObject coin = Put(gm.coinAnim, 0, -0.1f);
        Do("wait 0.1");
        Assert.Equal(500 + added, DataManager.coins);
        Assert.Contains("text txtCoins: " + (500 + added) + "\n", Screen);
        Assert.Contains("[sound] collectCoin", Printed);
        // The touched coin is destroyed and a flying coin is spawned in its place.
        Assert.True(coin == null);
        Assert.NotNull(GameObject.Find("flyingCoin(Clone)"));
    }

    [Fact]
    public void HittingTheSnowmanGivesAGiftBoxThatOpensAtTheNextRound()
    {
        StartRun();
        Put(gm.snowmanPrefab, 0, -0.2f);
        Do("wait 0.1");
        Assert.Equal(1, DataManager.giftBoxInHand);
        Assert.Contains("[sound] snowManHit", Printed);
        Tree(0, 0);
        // Restarting after a snowman hit turns the gift box in hand into an unopened gift on the
        // next start screen.
        Do("wait 0.1", "press btnRestart", "wait 2");
        gm = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        Assert.Equal(0, DataManager.giftBoxInHand);
        Assert.Contains("text txtTapToOpen: Tap to open\n", Screen);
        int superBalls = DataManager.superBallInHand, coins = DataManager.coins, magnets = DataManager.speedBreakerInHand;
        Do("tap 540 960", "wait 0.5");
        string info = gm.giftUI.GetComponent<GiftUI>().txtInfo.text;
        Assert.Contains("text giftTxtInfo: " + info + "\n", Screen);
        // The gift gives either 5 super balls, 3 magnets, or 100 to 500 coins in steps of 100. Its
        // info text is passed as the assertion message.
        Assert.True(DataManager.superBallInHand == superBalls + 5 || DataManager.speedBreakerInHand == magnets + 3
            || DataManager.coins - coins is 100 or 200 or 300 or 400 or 500, info);
        Do("wait 1.5");
        // The gift UI closes within 1.5 s, and the run has not started yet.
        Assert.False(gm.giftUI.activeSelf);
        Assert.False(GameObject.FindWithTag("Player").GetComponent<Player>().isGameStarted);
    }

    [Fact]
    public void TheSuperBallBurnsATreeInsteadOfEndingTheRunUntilItsCountdownEnds()
    {
        StartRun();
        Do("press btnSuperBall");
        // Using the super ball lowers the count from 2 to 1, starts a 5 s countdown and hides the
        // button.
        Assert.Equal(1, DataManager.superBallInHand);
        Assert.Contains("text txtCountDown: 5\n", Screen);
        Assert.DoesNotContain("button btnSuperBall", Screen);
        GameObject tree = Tree(0, -0.1f);
        Do("wait 0.1");
        Assert.False(DataManager.isGameOver);
        // While the super ball is active, the tree catches fire instead of ending the run.
        Assert.True(tree.GetComponent<Obstacle>().fireAnim.activeSelf);
        Zigzag(5);
        Assert.False(DataManager.isSuperBallState);
        Assert.Contains("button btnSuperBall", Screen);
        Assert.Contains("text txtSuperBallCount: 1\n", Screen);
    }

    [Fact]
    public void TheCoinMagnetPullsCoinsWithinTwoUnits()
    {
        StartRun();
        Do("press btnCoinMagnet");
        Assert.Equal(1, DataManager.speedBreakerInHand);
        // The near coin is sqrt(1.5² + 1²) ≈ 1.80 units away, inside the 2-unit pull. The far coin
        // is 2.6 units away and stays where it was placed.
        GameObject near = Put(gm.coinAnim, -1.5f, -1f), far = Put(gm.coinAnim, -2.6f, 0);
        Vector3 farAt = far.transform.position;
        Do("wait 0.3");
        Assert.True(near == null);
        Assert.Equal(501, DataManager.coins);
        Assert.Equal(farAt, far.transform.position);
    }

    [Fact]
    public void WithNoPowerUpsLeftTheButtonsDoNothing()
    {
        StartRun();
        // With both counts at 0, neither press activates anything or logs a line containing
        // "Activation".
        DataManager.superBallInHand = DataManager.speedBreakerInHand = 0;
        Do("press btnSuperBall", "press btnCoinMagnet");
        Assert.False(DataManager.isSuperBallState);
        Assert.False(DataManager.isSpeedBreakerMode);
        Assert.Contains("button btnSuperBall", Screen);
        Assert.DoesNotContain("Activation", Printed);
    }

    [Fact]
    public void PauseFreezesTheBallAndMagnetCoinsAndATapResumesTheBallAndItsClock()
    {
        StartRun();
        Do("press btnCoinMagnet", "press btnPause");
        Vector3 at = ball.transform.position;
        GameObject coin = Put(gm.coinAnim, -1.5f, -1f);
        Vector3 coinAt = coin.transform.position;
        // During the 2.5 s pause neither the ball nor the magnet-pulled coin moves, and no points
        // are scored.
        Do("wait 2.5");
        Assert.Equal(at, ball.transform.position);
        Assert.Equal(coinAt, coin.transform.position);
        Assert.Equal(0, DataManager.score);
        Assert.Contains("text txtTapToContinue: Tap to continue\n", Screen);
        Do("tap 540 960", "wait 0.2");
        Assert.True(ball.transform.position.y < at.y);
        Assert.Contains("button btnPause", Screen);
        Do("press btnPause", "tap 540 960");
        Zigzag(1);
        // "3" is checked after the run has been paused a second time and then played for about 1
        // s.
        Assert.Equal("3", gm.txtCountDown.text);
        Zigzag(3);
        Assert.Equal(2, DataManager.score);
        Tree(0.4f);
        Do("wait 0.1");
        Tree(0.4f);
        Do("wait 0.1");
        // Two close passes in a row make nofTreesPassed 2. After 3 s without a pass it drops to 1.
        Assert.Equal(2, DataManager.nofTreesPassed);
        Zigzag(3);
        Assert.Equal(1, DataManager.nofTreesPassed);
    }
}
