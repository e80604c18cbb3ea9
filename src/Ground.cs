/*
 * Exposes the ground piece's spawnTrigger object to other scripts.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
    public GameObject spawnTrigger;
}
