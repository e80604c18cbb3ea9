/*
 * Represents one tree in a customize list. Its lock overlay shows unless isActivated, and this is
 * refreshed on Awake, OnEnable and Start. A click is ignored while the container moves. Otherwise
 * it shows the big tree sprite and tree info, and an activated tree also becomes the selected one.
 * On the first such selection, the tree is marked as used and saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tree : MonoBehaviour {

	public int index;
	public Customize customize;
	public GameObject lockObject;
	public GameObject newObject;

	public bool isActivated;

	void Start () {
		
			if (isActivated) {
				lockObject.SetActive (false);
			} else {
				lockObject.SetActive (true);
			}

	}

	void OnEnable(){
	
		if (isActivated) {
			lockObject.SetActive (false);
		} else {
			lockObject.SetActive (true);
		}
	
	}

	void Awake(){
	
		if (isActivated) {
			lockObject.SetActive (false);
		} else {
			lockObject.SetActive (true);
		}
	
	}

	void OnMouseUp (){

		// Blocks selection while the scrolling container is still in motion.
		if (DataManager.isContainerMoving) {
			return;
		}

		if (isActivated) {

			DataManager.activeTreeIndex = index;
			customize.bigTree.GetComponent<Image> ().sprite = customize.bigTreeSprites [index];	

			customize.UpdateTreeSelection ();

			// A negative entry is set to 1 here, so the exclamation refresh and save run only on
			// the first selection of that tree.
			if (DataManager.arrTreesActivatedItemUsed [index] < 0) {

				DataManager.arrTreesActivatedItemUsed [index] = 1;

				customize.ShowExclamationOnItems ();
				customize.TreeButtonActivation ();

				DataManager.SaveTreesActivatedItemUsed ();

			}

		} else {
			// Locked trees can be previewed but are never selected.
			customize.bigTree.GetComponent<Image> ().sprite = customize.bigTreeSprites [index];	
		}

		customize.ShowTreeInfo (index);

	}

	//Show Tree Info
	void OnTriggerEnter(Collider other){

		if (other.tag == "CenterCollider") {

			// Only trees at scale 1 or below show info on reaching the centre.
			if (transform.localScale.x > 1) {

			} else {
				customize.ShowTreeInfo (index);
			}

		}

	}

}
