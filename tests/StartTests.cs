/*
 * Follows the splash into the menu in three setups: with a Google account, without one, and with a
 * bare Splash component in two scenes registered by hand. The first two check DataManager and the
 * menu buttons on Screen. The third checks only the timing of the scene switch.
 */
using UnityEngine;
using Xunit;

// From the splash to the menu, with and without the Google account.
public class StartTests : GameTest
{
    /// <summary>
    /// All six of these buttons must show whether or not the player is signed in.
    /// </summary>
    static readonly string[] MenuButtons = { "btnPlay", "btnShop", "btnTopRoll", "btnSettings", "btnCustomize", "btnTutorial" };

    [Fact]
    public void SignedInSplashReachesTheMenu()
    {
        StartGame("--google", "g1:Ann");
        Do("wait 6");
        Assert.Equal("Game", Engine.SceneName);
        Assert.True(DataManager.isGooglePlayAuthenticated);
        foreach (string button in MenuButtons) Assert.Contains("button " + button + "\n", Screen);
        Assert.DoesNotContain("btnGoogleLogin", Screen);
    }

    [Fact]
    public void WithoutAnAccountTheSplashGivesUpAfterTwoTriesAndTheMenuOffersSignIn()
    {
        StartGame();
        Do("wait 6");
        Assert.Equal("Game", Engine.SceneName);
        Assert.False(DataManager.isGooglePlayAuthenticated);
        // After the failed sign-in tries, the login attempt counter ends at 3.
        Assert.Equal(3, DataManager.loginAttempt);
        foreach (string button in MenuButtons) Assert.Contains("button " + button + "\n", Screen);
        Assert.Contains("button btnGoogleLogin\n", Screen);
    }

    [Fact]
    public void PlainSplashLoadsTheGameSceneAfterSixSeconds()
    {
        // Registering scenes by name and build index, each with a builder, isolates Splash from
        // the rest of the game. The logo gets a SpriteRenderer before the Splash component uses
        // it.
        Engine.RegisterScene("Splash", 0, () =>
        {
            GameObject logo = new GameObject("logo");
            logo.AddComponent<SpriteRenderer>();
            new GameObject("splash").AddComponent<Splash>().logo = logo;
        });
        Engine.RegisterScene("Game", 1, () => new GameObject("game"));
        Engine.LoadFirstScene();
        // The runs of 5.8 and 0.4 seconds bracket the switch, so it must happen between 5.8 and
        // 6.2 seconds.
        Engine.Run(5.8f);
        Assert.Equal("Splash", Engine.SceneName);
        Engine.Run(0.4f);
        Assert.Equal("Game", Engine.SceneName);
    }
}
