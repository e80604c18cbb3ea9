using UnityEngine;
using System;

public class Blink : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        LeanTween.alpha(gameObject, UnityEngine.Random.Range(0.1f, 1.0f), UnityEngine.Random.Range(0.1f, 1.0f)).setOnComplete(OnComplete);
    }

    private void OnComplete()
    {
        // Each finished fade starts another with random alpha and duration between 0.1 and 1, so
        // it blinks endlessly.
        LeanTween.alpha(gameObject, UnityEngine.Random.Range(0.1f, 1.0f), UnityEngine.Random.Range(0.1f, 1.0f)).setOnComplete(OnComplete);
    }
}
