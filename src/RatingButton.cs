using UnityEngine;

public class RatingButton : MonoBehaviour {

	public int index;
	public Rating ratingClass;

	public void OnClick(){

		MusicHolder.instance.PlaySound ("ButtonClick");

		//add check to prevent second pressing Rating Star buttons
		if(DataManager.playerRating > 0) return;

		//make colored some stars depends on index
		for (int i = 0; i < ratingClass.ratingButtons.Length; i++) {

			ratingClass.ratingButtons [i].GetComponent<RatingButton> ().SetVisible (true);

			// Stars 1..index are lit: with index 3, elements 0, 1 and 2 are made visible, then the
			// loop stops.
			if (index - 1 == i) {
				break;
			}
		}

		//save player rating
		DataManager.playerRating = index;
		// Saving happens only on the first press; a later press returns early while playerRating
		// is above zero.
		DataManager.isPlayerRated = 1;
		DataManager.SavePlayerRating ();

		//call thank's message
		ratingClass.ShowThanksMessage();

	}


	public void SetVisible(bool val){

		if (val == true) {
			Color temp = GetComponent<UnityEngine.UI.Image> ().color;
			// Color channels run from 0 to 1, so any alpha of 1 or more renders fully opaque.
			temp.a = 255;
			GetComponent<UnityEngine.UI.Image> ().color = temp;
			return;
		} else {
			Color temp = GetComponent<UnityEngine.UI.Image> ().color;
			temp.a = 0;
			GetComponent<UnityEngine.UI.Image> ().color = temp;

		}

	}

}
