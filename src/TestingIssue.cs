using UnityEngine;

public class TestingIssue : MonoBehaviour {

	LTDescr lt;
	LTDescr ff ;

	int id;
	int fid;

	// Use this for initialization
	void Start () {
		LeanTween.init();
		lt = LeanTween.move(gameObject, 100.0f * Vector3.one,2.0f);
		id = lt.id;
		// Both moves start paused; A resumes the move to 100 and D the move back to zero.
		LeanTween.pause(id);

		ff = LeanTween.move(gameObject, Vector3.zero, 2.0f);
		fid = ff.id;
		LeanTween.pause(fid);

	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			LeanTween.resume(id);
		}
		if(Input.GetKeyDown(KeyCode.D)){
			LeanTween.resume(fid);
		}

	}
}
