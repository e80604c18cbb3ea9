/*
 * Each frame, forwards a new left mouse press to the tutorial handler.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public GameManager gm;

	void Start () {
	
	}

	void Update () {
	
		if (Input.GetMouseButtonDown (0)) {

			//Call Tap touch here
			gm.TutorialClick ();

		}

	}

}
