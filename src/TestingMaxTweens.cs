using UnityEngine;

public class TestingMaxTweens : MonoBehaviour {


	int tweenIter;

	void Awake(){
		LeanTween.init(20);
	}

	void Update () {
		if(tweenIter < 20){
			var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
			Destroy(go.GetComponent<BoxCollider>());
			LeanTween.moveX(go, 100f,2f).setUseEstimatedTime(true).setOnComplete(()=>{
				Debug.Log("finishes Time:"+Time.timeScale);
			}).setDelay(0.1f);
			tweenIter++;
		}
		// Time stops after the first frame; estimated time lets the 20 delayed tweens still run,
		// matching the pool size from Awake.
		Time.timeScale = 0;
	}
}
