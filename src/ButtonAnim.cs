/*
 * Cycles the Image sprite through the images array every 0.01 seconds, forever; an empty array
 * leaves the sprite untouched.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

 public class ButtonAnim: MonoBehaviour {

	public Sprite[] images;
	private int imageIndex;

	public void Start(){
	
		imageIndex = 0;

		StartCoroutine(ShowImages()); 

	}

	IEnumerator ShowImages() {
		while (true) {

			yield return new WaitForSeconds (0.01f);

			if (images.Length > 0) {
				GetComponent<Image> ().sprite = images [imageIndex];
				imageIndex++;
		
				// Wrap to the first sprite after the last one.
				if (imageIndex == images.Length) {
					imageIndex = 0;
				}
			
			}

		}
	}

}
