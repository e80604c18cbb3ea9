/*
 * Handles the quit dialog's buttons: exit the app, or hide the dialog.
 */
using UnityEngine;

public class ExitApplication : MonoBehaviour {

	public void Quit () {
		Application.Quit ();
	}

	public void Stay(){
		DataManager.isQuitApplicationWindowActive = false;
		gameObject.SetActive(false);
	}
}
