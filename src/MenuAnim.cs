/*
 * Runs the main menu's intro and its buttons. Start hides every menu control, then a short fade on
 * the logo (in, then out, 0.1 s each) ends in OnCompleteMountainMove, which reveals the controls.
 * During the first run, a double tap cancels the tweens and reveals the controls at once. Menu
 * state is shared through static DataManager flags, and PlayGame, the way out of the menu, clears
 * isMenuAnimRunningFirstTime so the skip no longer fires.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SceneManagement;

public class MenuAnim : MonoBehaviour
{
	private int clickCount = 0;
	public GameObject fb;
	public GameManager gm;
	[Header("Menu animation")]
	public GameObject BG;
	public GameObject whiteLogo;
	public GameObject playButton;
	public GameObject fbLoginButton;
	public GameObject btnShop;
	public GameObject btnTopRoll;
	public GameObject btnSettings;
	public GameObject btnCustomize;
	public GameObject btnTutorial;
	public GameObject btnTutorialImage;
	public GameObject btnGoogleLogin;

	public GameObject mountain;
	public GameObject mainUI;

	public GameObject menuUI;

	public GameObject highscoreUI;
	public GameObject[] trees;
	public Sprite[] treeSprites;
	public Image profilePic;
	public Text profileName;

	private bool isMenuMoving;
	public GameObject gameBGMusic;

	public GameObject[] playButtons;

	float clicked = 0;
	float clicktime = 0;
	float clickdelay = 0.5f;

	bool isButtonClicked = false;

	/// <summary>
	/// Hides the controls before the fade chain starts, so they appear only when the chain or the
	/// double-tap skip reaches OnCompleteMountainMove; the near-instant alpha tween puts the logo
	/// at zero before it fades in.
	/// </summary>
	void Start()
	{
		btnShop.SetActive (false);
		btnTopRoll.SetActive (false);
		btnSettings.SetActive (false);
		btnCustomize.SetActive (false);
		playButton.SetActive (false);
		fbLoginButton.SetActive (false);

		profilePic.enabled = false;
		profileName.enabled = false;

		btnTutorial.SetActive (false);
		btnTutorialImage.SetActive (false);
		btnGoogleLogin.SetActive (false);

		LeanTween.alpha (whiteLogo, 0f, 0.001f);
		CloseSplash ();

		DisablePlayButtons ();
	}

	public void EnablePlayButtons()
	{
		for (int i = 0; i < playButtons.Length; i++) 
		{
			playButtons [i].SetActive (true);
		}
	}

	public void DisablePlayButtons()
	{
		for (int i = 0; i < playButtons.Length; i++) 
		{
			playButtons [i].SetActive (false);
		}
	}

	private void CloseSplash()
	{
		OnCompleteMenuAnimationAlpha();

	}

	private void Update()
	{
		if(DoubleClick())
		{
			// Only the first menu run can be skipped; the flag is cleared inside, so a later
			// double tap does not call OnCompleteMountainMove again.
			if (DataManager.isMenuAnimRunningFirstTime)
			{
				// Stops every running tween in the scene, not only the logo fade, so the
				// buttons are revealed here instead of by the completion chain.
				LeanTween.cancelAll ();
				if (mountain) {
					mountain.SetActive (false);
				}
				if (BG) {
					BG.SetActive (false);
				}

				whiteLogo.SetActive (false);
				DataManager.isMenuAnimRunningFirstTime = false;
				OnCompleteMountainMove ();
			}
		}
	}

	/// <summary>
	/// Counts mouse-down presses and returns true once when a second press comes less than
	/// clickdelay (0.5 s) after the first. Example: presses at 1.0 s and 1.3 s give clicked 2 and a
	/// gap of 0.3, so it returns true and resets. A second press at 1.7 s fails the gap test, and
	/// the count is cleared once more than 1 s has passed since the first press or a third press
	/// arrives.
	/// </summary>
	bool DoubleClick()
	{
		if(Input.GetMouseButtonDown(0))
		{
			clicked++;
			if(clicked == 1)
				clicktime = Time.time;
		}

		if(clicked > 1 && Time.time - clicktime < clickdelay)
		{
			clicked = 0;
			clicktime = 0;
			return true;
		}
		else if(clicked > 2 || Time.time - clicktime > 1)
			clicked = 0;

		return false;
	}

	private void OnCompleteMenuAnimationAlpha()
	{
		isMenuMoving = true;
		LeanTween.alpha(whiteLogo, 1f, 0.1f).setOnComplete(WhiteLogoAlphaOneComplete);
	}

	public void WhiteLogoAlphaOneComplete()
	{
		LeanTween.alpha(whiteLogo, 0f, 0.1f).setOnComplete(WhiteLogoAlphaZeroComplete);
	}

	public void WhiteLogoAlphaZeroComplete()
	{
		OnCompleteMountainMove();
	}
		
	/// <summary>
	/// Ends both the fade chain and the double-tap skip. The fb object is shown only after Google
	/// Play sign-in has succeeded; otherwise the Google login button is offered instead.
	/// </summary>
	private void OnCompleteMountainMove()
	{
		DataManager.isSplashScreenClosed = false;
		playButton.SetActive (true);
		btnShop.SetActive (true);
		btnTopRoll.SetActive (true);
		btnSettings.SetActive (true);
		btnCustomize.SetActive (true);	
		btnTutorial.SetActive (true);
		btnTutorialImage.SetActive (true);
		EnablePlayButtons ();

		if (DataManager.isGooglePlayAuthenticated) {
			fb.SetActive (true);
		} else {
			btnGoogleLogin.SetActive (true);
		}
	}

	public void GooglePlayClick()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		// The sign-in result goes to OnLoginResponse; a failed attempt changes nothing, so the
		// login button stays available for another try.
		Social.localUser.Authenticate((bool success) => {
			OnLoginResponse(success);
			return;
		});
	}

	private void OnLoginResponse(bool authenticated)
	{
		if (authenticated) 
		{
			DataManager.isGooglePlayAuthenticated = true;
			DataManager.googleID = PlayGamesPlatform.Instance.GetUserId();
			DataManager.googleName = PlayGamesPlatform.Instance.GetUserDisplayName();
			FBManger.Instance.ReloadFB();
			btnGoogleLogin.SetActive (false);
		}
	}

	public void PlayGame()
	{
		DataManager.isGameInPlayMode = true;
		// isHomeClicked chooses between leaving the menu for the first time, which destroys the
		// splash objects, and coming back from the home button, where only the panels are
		// switched.
		if (!DataManager.isHomeClicked) 
		{
			if (!DataManager.isGooglePlayAuthenticated) {
				fbLoginButton.SetActive (false);
			}
			menuUI.SetActive (false);
			UnloadScene ();
		} 
		else 
		{
			DataManager.isHomeClicked = false;
			mainUI.SetActive(true);
			menuUI.SetActive(false);
		}

		gm.OpenGiftBoxesAwarded ();

		// Clearing this also keeps Update away from whiteLogo, which UnloadScene may have
		// destroyed.
		DataManager.isMenuAnimRunningFirstTime = false;
	}

	private void UnloadScene()
	{
		DataManager.isSplashScreenClosed = true;
		Destroy (mountain);
		Destroy (BG);
		Destroy (whiteLogo);

		mainUI.SetActive (true);
		menuUI.SetActive (false);
	}

	public void ShowHighscore()
	{
		highscoreUI.SetActive (true);
		highscoreUI.GetComponent<HighscoreUI>().Initialize ();
	}
}
