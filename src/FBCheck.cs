/*
 * Initializes the Facebook SDK once per app session and records in DataManager.isFBLoggedIn
 * whether the user is logged in. The static flag and DontDestroyOnLoad keep the first instance
 * across scenes, and later instances do nothing. FB.Init answers through InitCallback, which does
 * the same activation and login check as the already-initialized branch.
 */
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FBCheck : MonoBehaviour {

	static bool created = false;

	// Use this for initialization
	void Awake () {
		if (!created) {
			DontDestroyOnLoad(this.gameObject);
			if(!FB.IsInitialized) 
			{
				// Initialize the Facebook SDK
				FB.Init(InitCallback, OnHideUnity);
			} else {
				// Already initialized, signal an app activation App Event
				FB.ActivateApp();
				ShowFacebookButton ();
			}
			created = true;
		}
	}

	void ShowFacebookButton(){
		if (FB.IsLoggedIn) {
			DataManager.isFBLoggedIn = true;
		}else {
			DataManager.isFBLoggedIn = false;
		}
	}

	private void InitCallback ()
	{
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp();
			ShowFacebookButton ();
		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity (bool isGameShown)
	{
	}
}
