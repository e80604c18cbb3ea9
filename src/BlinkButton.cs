using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkButton : MonoBehaviour
{

    public void Start()
    {
        StartCoroutine(Resize());
    }

    /// <summary>
    /// The two coroutines start each other, switching the scale between 1 and 0.8 every 0.1 seconds
    /// until the object is disabled.
    /// </summary>
    IEnumerator Resize()
    {
        yield return new WaitForSeconds(0.1f);

        this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        StartCoroutine(ResizeToNormal());
    }

    IEnumerator ResizeToNormal()
    {
        yield return new WaitForSeconds(0.1f);

        this.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        StartCoroutine(Resize());
    }


}
