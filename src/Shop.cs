using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {

	public Text txtCoins;
	public Text txtSuperBallCount;
	public Text txtSpeedBreakerCount;

	public GameManager gm;

	public CanvasGroup cg;

	private bool isVideoAdClicked;

	//-----------------------------------------------
	public void Initialize(){

		isVideoAdClicked = false;
		UpdateCoins ();
		UpdateMagnetAndSuperball ();

		// Starting from zero alpha makes the fade-in visible each time the panel opens.
		cg.alpha = 0;

		FadeIn ();

	}

	public void FadeIn() {

		LeanTween.alphaCanvas (cg, 1f, 0.2f);

	}

	public void FadeOut() {

		// The panel is deactivated only once the fade finishes, so the tween can run to the end.
		LeanTween.alphaCanvas (cg, 0f, 0.2f).setOnComplete (OnCompleteFadeOut);

	}

	void OnCompleteFadeOut(){

		gameObject.SetActive (false);

	}

	//-----------------------------------------------

	// Also refreshes the game's own coin counter, since a video reward only calls this.
	public void UpdateCoins(){

		txtCoins.text = DataManager.coins.ToString ();
		gm.UpdateCoins ();

	}

	public void UpdateMagnetAndSuperball(){

		txtSuperBallCount.text = DataManager.superBallInHand.ToString ();
		txtSpeedBreakerCount.text = DataManager.speedBreakerInHand.ToString ();

	}

	//-----------------------------------------------

	// The flag blocks repeated taps from starting several ad coroutines at once.
	public void VideoAdClicked(){

		if (!isVideoAdClicked) {
			isVideoAdClicked = true;
			MusicHolder.instance.PlaySound ("ButtonClick");
			StartCoroutine (ShowVideoAd ());
		}

	}

	// Polls for a loaded video every 0.2 s and gives up after about 4 s; AdManager adds the coins
	// when a video of status 1 closes with a reward.
	IEnumerator ShowVideoAd(){

		int noOfAttempt = 0;
		while (true) {
			yield return new WaitForSeconds (0.2f);
			noOfAttempt++;
			if (AdManager.Instance.isVideoAdLoaded ()) {
				break;
			}
			if (noOfAttempt > 20) {
				isVideoAdClicked = false;
				yield break;
			}
		}
		isVideoAdClicked = false;
		DataManager.videoAwarded = false;
		DataManager.videoAdStatus = 1;
		AdManager.Instance.ShowRewardBasedVideo ();

	}

}
