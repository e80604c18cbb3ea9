/*
 * Drives the game-over panel's revive countdown and the ads behind its two buttons.
 * StartButtonAnimation grows a progress bar until it fills, which restarts the game. ReviveClicked
 * waits for a rewarded video, and RestartClicked may show an interstitial first. Each wait gives
 * up and calls gm.Restart after a bounded number of polls, and a 3 s check restarts if the ad has
 * not started playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelLevelComplete : MonoBehaviour {

	public GameObject reviveButton;
	public Image progressImage;
	public GameManager gm;
	public GameObject buttonContainer;
	private bool reviveButtonClicked= false;
	private bool restartButtonClicked= false;
	private int numberOfTimesReviveTried = 0;
	private int numberOfTimesRestartTried = 0;

	public float animationSpeed = 0.1f; 

	/// <summary>
	/// Grows the bar by 2 units per step, with animationSpeed between steps; starting from width 2,
	/// it reaches 264 after 131 steps, about 13 s at 0.1 s. The chain stops if the store is opened,
	/// either button is pressed or the revive was used.
	/// </summary>
	public IEnumerator AnimateReviveButton()
	{
		Vector2 size = progressImage.GetComponent<RectTransform> ().sizeDelta;
		
		size.x = size.x + 2;

		progressImage.GetComponent<RectTransform> ().sizeDelta = size;
		yield return new WaitForSeconds (animationSpeed);

		if (DataManager.isStoreClickedToGetCoin)
			yield break;

		if(reviveButtonClicked || restartButtonClicked)
			yield break;

		if (DataManager.isReviveUsed) {
			yield break;
		}

		if (size.x >= 264) 
		{
			RestartClicked ();
		}
		else {
			StartCoroutine (AnimateReviveButton ());
		}

	}

	public void StartButtonAnimation()
	{
		DataManager.isVideoAdStartedPlaying = false;
		DataManager.isInterstitialAdStartedPlaying = false;
		reviveButtonClicked = false;
		restartButtonClicked = false;
		Vector2 size = progressImage.GetComponent<RectTransform> ().sizeDelta;

		size.x = 2;
		progressImage.GetComponent<RectTransform> ().sizeDelta = size;

		StartCoroutine (AnimateReviveButton ());
	}

	public void RestartClicked()
	{
		DataManager.isRestartButtonClicked = true;
		restartButtonClicked = true;
		buttonContainer.SetActive (false);
		numberOfTimesRestartTried = 0;

		// Interstitial rule: the second game always shows one. From game 8, once the rating window
		// has shown, the first one is marked as shown. After that, every game count divisible by 5
		// shows one. Example: game 10 shows an ad, while game 11 restarts at once.
		if (DataManager.isAdActive == 1) 
		{			
			if (DataManager.noOfTimesGamePlayed == 2)
			{
				AdManager.Instance.RequestInterstitial ();
				StartCoroutine (ShowInterstitial ());
			}
			else if (DataManager.noOfTimesGamePlayed >= 8 && DataManager.isRatingWindowShowed && DataManager.isInterstitialShowedFirstTime == false)
			{
				DataManager.isInterstitialShowedFirstTime = true;
				AdManager.Instance.RequestInterstitial ();
				StartCoroutine (ShowInterstitial ());
			}
			else 
			{
				if (DataManager.isInterstitialShowedFirstTime) 
				{
					if (DataManager.noOfTimesGamePlayed % 5 == 0 )
					{
						AdManager.Instance.RequestInterstitial ();
						StartCoroutine (ShowInterstitial ());
					}
					else 
					{
						gm.Restart ();
					}
				} else 
				{
					gm.Restart ();
				}
			}
		}
		else 
		{
			gm.Restart ();
		}

	}

	/// <summary>
	/// Polls every 0.2 s; if no interstitial has loaded by the eleventh poll, about 2.2 s, it
	/// restarts without one.
	/// </summary>
	private IEnumerator ShowInterstitial()
	{
		while (true) 
		{
			yield return new WaitForSeconds (0.2f);
			numberOfTimesRestartTried++;

			if (AdManager.Instance.isInterstitialAdLoaded ()) 
			{
				AdManager.Instance.ShowInterstitial ();
				StartCoroutine(CheckInterstitialStuck());
				yield break;
			}

			if (numberOfTimesRestartTried > 10) 
			{
				gm.Restart ();
				yield break;
			}
		}
	}

	public void ReviveClicked()
	{
		DataManager.isReviveButtonClicked = true;
		reviveButtonClicked = true;
		DataManager.isReviveUsed = true;
		buttonContainer.SetActive (false);
		numberOfTimesReviveTried = 0;

		if (DataManager.isVideoFailedToLoad)
		{
			gm.Restart ();
		}
		else 
		{
			StartCoroutine (ShowVideoAd ());
		}

	}

	/// <summary>
	/// Checks once before its first wait, then every 0.2 s, and gives up after 21 waits, about 4.2
	/// s.
	/// </summary>
	private IEnumerator ShowVideoAd()
	{
		while (true) 
		{			
			if (AdManager.Instance.isVideoAdLoaded()) 
			{
				DataManager.videoAdStatus = 0;
				AdManager.Instance.ShowRewardBasedVideo();
				StartCoroutine(CheckVideoStuck());
				yield break;
			} else if(numberOfTimesReviveTried > 20) {
				gm.Restart ();
				yield break;
			}
			yield return new WaitForSeconds (0.2f);
			numberOfTimesReviveTried++;
		}
	}

	/// <summary>
	/// Restarts unless isVideoAdStartedPlaying, which StartButtonAnimation clears, has become true
	/// within 3 s.
	/// </summary>
	private IEnumerator CheckVideoStuck()
	{
		yield return new WaitForSeconds (3f);
		if (!DataManager.isVideoAdStartedPlaying) {
			gm.Restart ();
		}
	}

	private IEnumerator CheckInterstitialStuck()
	{
		yield return new WaitForSeconds (3f);
		if (!DataManager.isInterstitialAdStartedPlaying) {
			gm.Restart ();
		}
	}

}
