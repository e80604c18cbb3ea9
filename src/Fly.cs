/*
 * A floating UI effect: it starts at a random offset of up to 0.5 units on each axis, rises 5
 * units every frame and destroys itself after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fly : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Vector3 temp = GetComponent<RectTransform> ().position;
		temp.x = Random.Range (temp.x - 0.5f, temp.x + 0.5f);
		temp.y = Random.Range (temp.y - 0.5f, temp.y + 0.5f);
		GetComponent<RectTransform> ().position = temp;
		StartCoroutine (HideAnim ());
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 temp = GetComponent<RectTransform> ().position;
		temp.y += 5;
		GetComponent<RectTransform> ().position = temp;

	}

	IEnumerator HideAnim(){
		yield return new WaitForSeconds (1);
		Destroy (gameObject);
	}
}
