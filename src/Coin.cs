using UnityEngine;

public class Coin : MonoBehaviour {

	private GameObject gameManagerObject;
	private GameManager gm;
	private GameObject player;

	// Units per second a coin within magnetRange travels toward the ball while the coin magnet runs.
	public float magnetSpeed = 10f;
	public float magnetRange = 2f;

	void Start(){

		gameManagerObject = GameObject.FindWithTag ("GameManager");
		gm = gameManagerObject.GetComponent<GameManager> ();
		player = GameObject.FindWithTag ("Player");
	}

	void Update(){

		if (DataManager.isSpeedBreakerMode && player != null && !DataManager.isGameOver && !DataManager.isPaused) {
			if (Vector3.Distance (transform.position, player.transform.position) < magnetRange) {
				transform.position = Vector3.MoveTowards (transform.position, player.transform.position, magnetSpeed * Time.deltaTime);
			}
		}
	}

	void OnTriggerEnter(Collider other){

		if (other.tag == "Player") {

			// The double-coins purchase makes every coin worth two.
			if (DataManager.isDoubleCoinPurchased == 1) {
				DataManager.coins += 2;
			} else {
				DataManager.coins += 1;
			}

			MusicHolder.instance.PlaySound ("collectCoin");

			GameObject particle = Instantiate (gm.coinHitParticlePrefab, transform.position, Quaternion.identity);
			Destroy (particle, 1f);

			// A flying coin starts at the coin counter of the main UI; Fly moves it up and removes it.
			Instantiate (gm.coinPrefab, gm.coinImage.transform.position, Quaternion.identity, gm.mainUI.transform);

			gm.UpdateCoins ();

			Destroy (gameObject);
		}

	}

}
