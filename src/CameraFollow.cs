using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public GameObject player;
    float offsetY;

    // Use this for initialization
    void Start()
    {
        // Keeps the starting vertical gap; only y follows the player, and x and z stay fixed.
        offsetY = transform.position.y - player.transform.position.y;
    }


    void LateUpdate()
    {
        if (player == null) return;
        // Following pauses during transitions.
        if (DataManager.isTransitionWorking) return;


        Vector3 pos = transform.position;
        pos.y = player.transform.position.y + offsetY;
        transform.position = pos;
    }
}
