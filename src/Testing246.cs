using UnityEngine;

public class Testing246: MonoBehaviour {

    private float nextElapsed = 0.0f;
    public GameObject tweenAlpha;
    public float gameScale = 1.0f;

    // Use this for initialization
    void Start() {
        object obj = "hi";

        // The object passed here is handed to tweenFinished when the two-second move to x = 5
        // completes.
        LeanTween.moveX(gameObject, 5.0f, 2.0f).setOnComplete(tweenFinished, obj);

    }

    void tweenFinished(object obj) {
        string str = obj as string;
    }
}
