using UnityEngine;
using UnityEngine.UI;

public class Testing243 : MonoBehaviour {

	public GameObject cube1;
	public Light light;
	public RectTransform imageRectTransform;

	// Use this for initialization
	void Start () {
		// scale of cube click
		LeanTween.sequence ().append (LeanTween.scale (cube1, Vector3.one * 3.0f, 0.1f))
			.append (LeanTween.scale (cube1, Vector3.one * 5.6f, 0.2f));

		// Pulses the light's range from 8 to 12 and back over 0.3 seconds, alongside the cube's
		// 0.1 + 0.2 second scale sequence.
		LeanTween.sequence ().append (LeanTween.value (light.gameObject, (float f) => {
			light.range = f;
		}, 8.0f, 12.0f, 0.1f))
			.append (LeanTween.value (light.gameObject, (float f) => {
			light.range = f;
		}, 12.0f, 8.0f, 0.2f));

	}

	// Update is called once per frame
	void Update () {
	
	}
}
