/*
 * Drives a settings panel with two-button toggles for music, sound and vibration. Each toggle is
 * stored as a 0 or 1 flag in DataManager, and that flag is used directly as the index of the
 * highlighted button. ShowButtons paints the current state and fades the panel in. FadeOut fades
 * it and then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

	public Color grayColor;
	public Color blueColor;

	public GameObject[] muteMusicButton;
	public GameObject[] muteSoundButton;
	public GameObject[] vibrationModeButton;
	public GameObject storeButton;
	public GameObject backButton;

	public CanvasGroup cg;

	//-----------------------------------------------
	public void ShowButtons(){

		// The two-pass loop requires each toggle array to hold at least two buttons: index 0 and
		// index 1.
		for (int i = 0; i < 2; i++) {
			muteMusicButton [i].GetComponent<Image> ().color = grayColor;
			muteSoundButton [i].GetComponent<Image> ().color = grayColor;
			vibrationModeButton [i].GetComponent<Image> ().color = grayColor;
		}

		// The flag picks the blue button; for example, isMuteMusic of 1 highlights
		// muteMusicButton[1] and leaves [0] gray.
		muteMusicButton [DataManager.isMuteMusic].GetComponent<Image> ().color = blueColor;
		muteSoundButton [DataManager.isMuteSound].GetComponent<Image> ().color = blueColor;
		vibrationModeButton [DataManager.isVibrateActive].GetComponent<Image> ().color = blueColor;

		// Reset to transparent so the 0.2 second fade always starts from invisible.
		cg.alpha = 0;

		FadeIn ();

	}

	public void FadeIn() {

		LeanTween.alphaCanvas (cg, 1f, 0.2f);

	}

	public void FadeOut() {

		// The object is only deactivated once the fade to zero finishes.
		LeanTween.alphaCanvas (cg, 0f, 0.2f).setOnComplete (OnCompleteFadeOut);

	}

	void OnCompleteFadeOut(){

		gameObject.SetActive (false);

	}

	//-----------------------------------------------

	public void MuteMusicClick(){

		MusicHolder.instance.PlaySound ("ButtonClick");

		// Flipping 0 to 1 stops music, and 1 to 0 restarts it, so the flag and playback stay in
		// step.
		if (DataManager.isMuteMusic == 0) {
			DataManager.isMuteMusic = 1;
			MusicHolder.instance.StopMusic ();
		} else {
			DataManager.isMuteMusic = 0;
			MusicHolder.instance.PlayMusic ();
		}

		muteMusicButton [0].GetComponent<Image> ().color = grayColor;
		muteMusicButton [1].GetComponent<Image> ().color = grayColor;

		muteMusicButton [DataManager.isMuteMusic].GetComponent<Image> ().color = blueColor;

	}

	public void MuteSoundClick(){

		MusicHolder.instance.PlaySound ("ButtonClick");

		if (DataManager.isMuteSound == 0) {
			DataManager.isMuteSound = 1;
		} else {
			DataManager.isMuteSound = 0;
		}

		muteSoundButton [0].GetComponent<Image> ().color = grayColor;
		muteSoundButton [1].GetComponent<Image> ().color = grayColor;

		muteSoundButton [DataManager.isMuteSound].GetComponent<Image> ().color = blueColor;

	}

	public void VibrateClick(){

		MusicHolder.instance.PlaySound ("ButtonClick");

		if (DataManager.isVibrateActive == 0) {
			DataManager.isVibrateActive = 1;
			// One vibration is fired only when the mode is switched on.
			Handheld.Vibrate ();
		} else {
			DataManager.isVibrateActive = 0;
		}

		vibrationModeButton [0].GetComponent<Image> ().color = grayColor;
		vibrationModeButton [1].GetComponent<Image> ().color = grayColor;

		vibrationModeButton [DataManager.isVibrateActive].GetComponent<Image> ().color = blueColor;

	}

}
