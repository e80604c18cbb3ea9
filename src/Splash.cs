/*
 * Fades the logo in over two seconds, then fades it out over three after a one-second delay.
 * Finally it unloads Splash and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour {

	public GameObject logo;

	void Start(){
	
		LeanTween.alpha (logo, 1f, 2f).setOnComplete(OnCompleteFade);	
	
	}


	void OnCompleteFade(){

		LTDescr ltObj = LeanTween.alpha (logo, 0f, 3f);
		ltObj.delay = 1f;
		ltObj.setOnComplete (CloseSplash);

	}

	void CloseSplash(){

		DataManager.isSplashScreenClosed = false;

		SceneManager.UnloadSceneAsync ("Splash");
		SceneManager.LoadSceneAsync ("Game");

	}

}
