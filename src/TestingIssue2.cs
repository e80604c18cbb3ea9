using UnityEngine;

public class TestingIssue2 : MonoBehaviour {

	public RectTransform rect;

	public GameObject go;
	public GameObject go2;

	LTDescr descr ;
	bool set;
	
	// Use this for initialization
	void Start () {
		descr = LeanTween.move(go, new Vector3(0.0f,0.0f, 100.0f), 10.0f);
		// Jumps the ten-second move to its halfway point and applies it at once, so go holds that
		// position while paused.
		descr.passed = 5.0f;
		descr.updateNow();
		descr.pause();
		LeanTween.scaleX(go2,(go2.transform.localScale * 1.5f).x, 15.0f).setEase(LeanTweenType.punch);
		LeanTween.scaleY(go2,(go2.transform.localScale * 1.5f).y, 15.0f).setEase(LeanTweenType.punch);
		LeanTween.scaleZ(go2,(go2.transform.localScale * 1.5f).z, 15.0f).setEase(LeanTweenType.punch);
	}
	
	// Update is called once per frame
	void Update () {
		// Unscaled time ignores Time.timeScale; the set flag makes the resume happen only once.
		if(Time.unscaledTime > 5.0f && set == false){
			set = true;
			descr.resume();
			Debug.Log("resuming");

		}
	}
}
