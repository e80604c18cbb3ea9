/*
 * When the player enters this trigger, a new ground piece is spawned 25 units below the parent.
 * Its material is chosen by game mode. Shared DataManager queues are then trimmed so only recent
 * grounds and tree and coin containers remain.
 */
using UnityEngine;

public class SpawnGround : MonoBehaviour {

	private GameObject gameManagerObject;
	private GameManager gm;

	/// <summary>
	/// Set after the first spawn, so each trigger adds at most one ground.
	/// </summary>
	private bool spawned;

	void Start(){

		gameManagerObject = GameObject.FindWithTag ("GameManager");
		gm = gameManagerObject.GetComponent<GameManager> ();
	}

	void OnTriggerEnter(Collider other){

		if (other.tag == "Player" && !spawned) {

			Vector3 spawnPosition = new Vector3 (transform.parent.position.x, transform.parent.position.y - 25, transform.parent.position.z);

			GameObject go = Instantiate (gm.ground, spawnPosition, transform.parent.rotation);

			if(DataManager.gameModeState == 0){
				go.GetComponent<MeshRenderer>().material = gm.bgMaterials[DataManager.activeBGIndex];	
			}else if (DataManager.gameModeState == 1){
				go.GetComponent<MeshRenderer>().material = gm.bgMaterials[6];
			}else if (DataManager.gameModeState == 2){
				go.GetComponent<MeshRenderer>().material = gm.bgMaterials[7];
			}

			spawned = true;

			DataManager.queueGrounds.Enqueue (go);
			// The check runs after enqueueing, so reaching four removes the oldest and leaves
			// three grounds alive.
			if (DataManager.queueGrounds.Count >= 4) {
				Destroy ((GameObject)DataManager.queueGrounds.Dequeue ());
			}

			if (DataManager.queueTreeContainer.Count >= 2) {
				Destroy ((GameObject)DataManager.queueTreeContainer.Dequeue ());
				// Tree and coin containers are dequeued in pairs, which assumes both queues grow
				// together.
				Destroy ((GameObject)DataManager.queueCoinContainer.Dequeue ());
			}

		}

	}

}
