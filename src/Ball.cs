using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// A selectable ball on the customize screen; isActivated decides whether its lock shows.
/// </summary>
public class Ball : MonoBehaviour {

    public int index;
    public Customize customize;
    public GameObject lockObject;
    public GameObject newObject;
    public bool isActivated;

    // Use this for initialization
    void Start ()
    {
        if (isActivated)
        {
            lockObject.SetActive(false);
        }
        else
        {
            lockObject.SetActive(true);
        }
    }

    void OnEnable ()
    {
        if (isActivated)
        {
            lockObject.SetActive(false);
        }
        else
        {
            lockObject.SetActive(true);
        }
    }

    /// <summary>
    /// The lock state is applied in Awake, OnEnable and Start, so it matches isActivated whenever
    /// the ball is shown again.
    /// </summary>
    void Awake ()
    {
        if (isActivated)
        {
            lockObject.SetActive(false);
        }
        else
        {
            lockObject.SetActive(true);
        }
    }


    void OnMouseUp ()
    {
        // Taps are ignored while the container is moving.
        if (DataManager.isContainerMoving) return;

        if (isActivated)
        {
            DataManager.activeBallIndex = index;
            customize.UpdateBallSelection();

            customize.bigBall.GetComponent<Image>().sprite = customize.bigBallSprites[index];

            // A negative entry means the unlocked ball was never used; the first pick sets it to
            // 1, refreshes the exclamation marks and saves.
            if (DataManager.arrBallsActivatedItemUsed[index] < 0)
            {
                DataManager.arrBallsActivatedItemUsed[index] = 1;
                customize.ShowExclamationOnItems();
                customize.BallButtonActivation();
                DataManager.SaveBallsActivatedItemUsed();
            }
        }
        else
        {

            customize.bigBall.GetComponent<Image>().sprite = customize.bigBallSprites[index];
        }

        customize.ShowBallInfo(index);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "CenterCollider")
        {
            // Only balls at scale 1 or below report their info on reaching the center.
            if (this.transform.localScale.x > 1) return;

            customize.ShowBallInfo(index);
        }
    }
}
