/*
 * Fills one ground section with trees and coins when its spawner starts. Trees and coins go into
 * two new containers under the game manager's GameObjectContainer, and each container is queued in
 * DataManager. Tree x positions are random between minX and maxX, and y positions fall in a band 5
 * units either side of the spawner's local y. The trees are then sorted by height to set their
 * draw order. Coin counts cycle across sections through a static DataManager counter.
 */
using UnityEngine;

public class ObstacleSpawning : MonoBehaviour 
{
	GameObject player;
	public GameObject obstacle;
	public int amountOfObstacles;
	public float minX, maxX, minY, maxY;
	public GameObject[] arrObstacles;

	public void Start()
	{
		player = GameObject.FindWithTag ("Player");

		GameObject treeContainer = new GameObject("Tree Container");
		treeContainer.transform.parent = player.GetComponent<Player> ().gm.GameObjectContainer.transform;
		treeContainer.transform.position = this.transform.position;
		DataManager.queueTreeContainer.Enqueue (treeContainer);

		minY = this.transform.localPosition.y - 5;
		maxY = this.transform.localPosition.y + 5;

		DataManager.noOfGroundsGenerated++;

		// The tree count grows by one per ground generated. Once it passes the maximum it becomes
		// random in [minimum, maximum); int Range excludes the maximum.
		amountOfObstacles = DataManager.minimumNumberOfTrees + DataManager.noOfGroundsGenerated;

		// Example: with minimum 5 and maximum 12, the third ground gets 8 trees; the eighth would
		// get 13, which is over 12, so its count is drawn from 5 to 11.
		if (amountOfObstacles > DataManager.maximumNumberOfTrees) 
		{
			amountOfObstacles = UnityEngine.Random.Range (DataManager.minimumNumberOfTrees, DataManager.maximumNumberOfTrees);
		} 

		arrObstacles = new GameObject[amountOfObstacles];

		int gameModeState = DataManager.gameModeState;

		for (int i = 0; i < amountOfObstacles; i++) 
		{
			float randomX = Random.Range (minX, maxX);
			float randomY = Random.Range (minY, maxY);

			Vector3 pos = new Vector3 (randomX, randomY,0);

			GameObject obj = Instantiate (obstacle, pos, Quaternion.identity, treeContainer.transform);

			float randomScale = Random.Range (0.20f, 0.20f);
			obj.transform.localScale = new Vector3 (randomScale, randomScale, 0.5f);

			obj.GetComponent<Obstacle> ().tree.GetComponent<SpriteRenderer> ().sprite = player.GetComponent<Player>().gm.treeSprites[DataManager.activeTreeIndex];

			// Mode 0 also activates the tree and uses the normal ripple and the first shadow;
			// modes 1 and 2 use the white ripple and the second shadow. Any other mode keeps the
			// prefab's ripple and shadow.
			if(gameModeState == 0)
			{
				obj.GetComponent<Obstacle> ().tree.SetActive (true);
				obj.GetComponent<Obstacle> ().anim.GetComponent<Animator> ().runtimeAnimatorController = player.GetComponent<Player>().gm.normalRippleAC;
				obj.GetComponent<Obstacle> ().shadow.GetComponent<SpriteRenderer> ().sprite = player.GetComponent<Player>().gm.treeShadowSprites[0];
			}
			else if(gameModeState == 1)
			{
				obj.GetComponent<Obstacle> ().anim.GetComponent<Animator> ().runtimeAnimatorController = player.GetComponent<Player>().gm.whiteRippleAC;
				obj.GetComponent<Obstacle> ().shadow.GetComponent<SpriteRenderer> ().sprite = player.GetComponent<Player>().gm.treeShadowSprites[1];
			}
			else if(gameModeState == 2)
			{
				obj.GetComponent<Obstacle> ().anim.GetComponent<Animator> ().runtimeAnimatorController = player.GetComponent<Player>().gm.whiteRippleAC;
				obj.GetComponent<Obstacle> ().shadow.GetComponent<SpriteRenderer> ().sprite = player.GetComponent<Player>().gm.treeShadowSprites[1];
			}

			// This order is provisional; UpdateTreeSortingOrder overwrites it once all trees
			// exist.
			obj.GetComponent<Obstacle> ().tree.GetComponent<SpriteRenderer> ().sortingOrder = i;

			arrObstacles [i] = obj;
		}

		UpdateTreeSortingOrder ();

		GenerateCoins ();
	}

	void GenerateCoins()
	{
		// Each section adds two coins and wraps back to 2 once past 10: 4, 6, 8, 10, then 12
		// becomes 2.
		DataManager.noOfCoinsToGenerate += 2;

		if (DataManager.noOfCoinsToGenerate > 10) 
		{
			DataManager.noOfCoinsToGenerate = 2;
		}

		minY = this.transform.localPosition.y - 5;
		maxY = this.transform.localPosition.y + 5;

		GameObject coinContainer = new GameObject("Coin Container");
		coinContainer.transform.position = this.transform.position;
		coinContainer.transform.parent = player.GetComponent<Player> ().gm.GameObjectContainer.transform;
		DataManager.queueCoinContainer.Enqueue (coinContainer);


		for (int i = 0; i < DataManager.noOfCoinsToGenerate; i++) 
		{
			float randomX = Random.Range (minX, maxX);
			float randomY = Random.Range (minY, maxY);

			Vector3 pos = new Vector3 (randomX, randomY,0);
			GameObject go = Instantiate (player.GetComponent<Player>().gm.coinAnim, pos, Quaternion.identity,coinContainer.transform);
			go.GetComponent<SpriteRenderer> ().sortingLayerName = "Tree";
		}
	}

	/// <summary>
	/// Bubble-sorts by y with the highest first, so index 0 is the tree farthest up. Sorting orders
	/// then rise down the screen, so lower trees draw over the ones behind them; mode 2 starts at 0
	/// instead of 1. The snowman-area cleanup runs after the orders are set.
	/// </summary>
	private void UpdateTreeSortingOrder()
	{
		for (int i = 0; i < amountOfObstacles; i++) 
		{
			for (int j = 0; j < amountOfObstacles - 1; j++) 
			{
				if (arrObstacles [j].transform.position.y < arrObstacles [j + 1].transform.position.y) 
				{
					GameObject temp = arrObstacles [j];
					arrObstacles [j] = arrObstacles [j + 1];
					arrObstacles [j + 1] = temp;
				}
			}
		}

		for (int i = 0; i < amountOfObstacles; i++) 
		{
			arrObstacles [i].GetComponent<Obstacle> ().tree.GetComponent<SpriteRenderer> ().sortingOrder = i + 1;

			if (DataManager.gameModeState == 0) 
			{
				arrObstacles [i].GetComponent<Obstacle> ().tree.GetComponent<SpriteRenderer> ().sortingOrder = i + 1;
			}
			else if (DataManager.gameModeState == 2) 
			{
				arrObstacles [i].GetComponent<Obstacle> ().tree.GetComponent<SpriteRenderer> ().sortingOrder = i;
			}
		}

		player.GetComponent<Player> ().gm.RemoveTreeFromSnowManArea ();
	}

	/// <summary>
	/// Every spawner present saves on quit, so SaveData runs once per spawner.
	/// </summary>
	void OnApplicationQuit()
	{
		DataManager.SaveData ();
	}
}
