/*
 * Shows one displayMsg sprite at full opacity, holds it 2 s, fades the CanvasGroup out over 2 s,
 * then deactivates the object, so it must be reactivated before the next ShowMessage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MsgContainer : MonoBehaviour 
{
	[SerializeField]
	public CanvasGroup cg;

	[SerializeField]
	public Sprite[] displayMsg;

	public GameObject bg;

	public void ShowMessage(int index){
		cg.alpha = 1;
		bg.GetComponent<Image> ().sprite  = displayMsg [index];
		StartCoroutine (HideMsgWindow ());
	}

	IEnumerator HideMsgWindow(){
		yield return new WaitForSeconds(2);
		LeanTween.alphaCanvas(cg, 0f, 2).setOnComplete(OnComplete);
	}

	void OnComplete(){
		gameObject.SetActive (false);
	}
}
