/*
 * Runs the splash screen: it signs in to Google Play Games, fades the logo out and loads the Game
 * scene. It keeps itself alive across scenes as the static Instance. Start initializes the
 * platform and calls ConnectToGoogle, which retries sign-in through OnConnectionResponse until it
 * succeeds or the shared DataManager.loginAttempt counter reaches 3. Either way FadeOutLogo runs
 * once, and its tween ends in CloseSplash. GoogleLogin is a separate sign-in path that also
 * reloads the Facebook manager on success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using Facebook.Unity;

public class GooglePlay : MonoBehaviour {
    public static GooglePlay Instance { get; private set; }

    private static bool created = false;

    public GameObject logo;
    public Text info;
    public GameObject database;
    DBManager dBManager = new DBManager();

    private bool isFadeOutCalled;
    private static Action<bool> tf;

    public static void AddScoreToLeaderBoard(string leaderboardId, long score) {
        // The result callback is empty, so a failed report is not noticed or retried.
        Social.ReportScore(score, leaderboardId, (success) => {

        });
    }

    public static void ShowLeaderboardUI() {
        Social.ShowLeaderboardUI();
    }

    void Awake() {
        // Only the first instance is stored and kept across scene loads; a later one leaves
        // Instance pointing at the first.
        if (!created) {
            Instance = this;
            created = true;
            DontDestroyOnLoad(this.transform.gameObject);
        }
    }

    // Use this for initialization
    void Start() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        this.ConnectToGoogle();

        LeanTween.alpha(this.logo, 1f, 2f);

    }

    public void GoogleLogin() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) => {
            this.OnLoginResponse(success);
        });
    }

    private void OnLoginResponse(bool authenticated) {
        if (authenticated) {
            DataManager.isGooglePlayAuthenticated = true;
            DataManager.googleID = PlayGamesPlatform.Instance.GetUserId();
            DataManager.googleName = PlayGamesPlatform.Instance.GetUserDisplayName();

            FBManger.Instance.ReloadFB();


        }
    }

    private void FadeOutLogo() {
        // Both the success path and the give-up path call this, and the fade and scene switch must
        // start only once.
        if (this.isFadeOutCalled) {
            return;
        }

        this.database.SetActive(true);

        // Fades the logo to transparent over 3 seconds after a 1-second delay, then calls
        // CloseSplash.
        LTDescr desc = LeanTween.alpha(this.logo, 0f, 3f);
        desc.delay = 1f;
        desc.setOnComplete(CloseSplash);

        this.isFadeOutCalled = true;
    }

    private void CloseSplash() {
        DataManager.isSplashScreenClosed = false;

        SceneManager.UnloadSceneAsync("Splash");
        SceneManager.LoadSceneAsync("Game");
    }

    /// <summary>
    /// The counter is static in DataManager and only grows. If it starts from 0, the first two
    /// calls each start a sign-in; if both fail, the third call reaches 3 and goes on without
    /// Google Play. Returns true when the splash is released at once and false while a sign-in
    /// request is pending.
    /// </summary>
    private bool ConnectToGoogle() {
        DataManager.loginAttempt += 1;
        
        if (DataManager.isGooglePlayAuthenticated == true) {
            this.FadeOutLogo();
            return true;
        }

        if (DataManager.loginAttempt >= 3) {
            DataManager.isGooglePlayAuthenticated = false;
            this.FadeOutLogo();
            return true;
        }

        Social.localUser.Authenticate((bool success) => {
            this.OnConnectionResponse(success);
        });

        return false;
    }

    private void OnConnectionResponse(bool authenticated) {
        if (authenticated) {
            DataManager.isGooglePlayAuthenticated = true;
            DataManager.googleID = PlayGamesPlatform.Instance.GetUserId();
            DataManager.googleName = PlayGamesPlatform.Instance.GetUserDisplayName();            

            this.FadeOutLogo();

        } else {
            // A failed sign-in loops back into ConnectToGoogle, which counts the attempt and stops
            // retrying at 3.
            if (DataManager.isGooglePlayAuthenticated == false) {
                ConnectToGoogle();
            }            
        }
    }
}
