using UnityEngine;

public class TestingColorTweening : MonoBehaviour {

    public TestingColorTweening() {
    }

    void Start() {

        // The update parameter is a one-element array holding "2"; OnTweenUpdate reads element 0
        // on every update.
        LeanTween.value(this.gameObject, Color.red, Color.green, 1.0f).setOnUpdate(OnTweenUpdate).setOnUpdateParam(new object[1] { "" + 2 });

    }

    void OnTweenUpdate(Color update, object obj) {
        object[] booObj = obj as object[];
        Debug.Log("update:" + update + " obj:" + booObj[0]);
    }
}
