using UnityEngine;

public class TestingDescr : MonoBehaviour {

	int tweenId;
	public GameObject go;

	public void startTween () {
		// perform a tween and record the tweenId ( returned on all part. and complete tween actions, but here we're just using the object )
		tweenId = LeanTween.moveX(go, 10f, 1f).id;
		Debug.Log("tweenId:"+tweenId);
	}
	
	public void checkTweenDescr(){
		// Looks up the tween by the id saved in startTween; before startTween runs, tweenId is
		// still 0.
		LTDescr d = LeanTween.descr(tweenId); // get the tween object
		Debug.Log("descr:"+d);
		Debug.Log("isTweening:"+LeanTween.isTweening(tweenId));
	}
}
