using UnityEngine;


public class CreateBlinkingStar : MonoBehaviour
{
    public GameObject blinkingStarPrefab;
    public int starCount;

    void Start ()
    {
        CreateStars();
    }

    private void CreateStars()
    {
        for (int i = 0; i <starCount; i++)
        {
            // Stars are spread over x from -3 to 3 and y from -3 to 6 at z 0, and parented here so
            // they move with this object.
            GameObject blinkingStar = Instantiate(blinkingStarPrefab, new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 6f), 0.0f), Quaternion.identity);
            blinkingStar.transform.parent = this.gameObject.transform;
        }
    }
}
