/*
 * Each tree checks every frame how far away the Player-tagged object is and scores the pass the
 * first time it comes within 0.5 units. A combo is kept in DataManager.nofTreesPassed: passes at
 * most 2.5 s apart raise it, a slower one resets it, and the award is the combo times
 * scoreToAward. A pass also pulses the tree's scale, shows a ripple for 0.5 s, upgrades the ball
 * skin at combos 3 and 6, and unlocks trees or balls at count thresholds. At combo 3 or more it
 * pops up a random message through a scale tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Obstacle : MonoBehaviour
{
	public GameObject tree;
	public GameObject anim;
	public GameObject shadow;
	public GameObject popupScorePrefab;
	private bool isPlayerReached = false;
	private GameObject player;

	public GameObject fireAnim;
	// Shared by every tree, since the message they show is one.
	private static LTDescr tweenPointer;

	void Start()
	{
		player = GameObject.FindWithTag ("Player");

		anim.SetActive (false);
		fireAnim.SetActive (false);

	}

	public void ShowFireAnim()
	{
		if (fireAnim == null)
			return;
		fireAnim.SetActive (true);
		tree.SetActive (false);
		shadow.SetActive (false);
		fireAnim.GetComponent<Animator> ().SetInteger("TreeValue",DataManager.activeTreeIndex);
	}

	void ScaleComplete()
	{
		LeanTween.scale (tree.gameObject, new Vector3 (5f, 5f, 2), 0.15f);
	}

	void Update()
	{
		float dist = Vector3.Distance (this.transform.position, player.transform.position);

		if (dist < 0.5f) {
			if (isPlayerReached == false) {

				DataManager.numberOfTreesPassedInASingleGame++;
				DataManager.numberOfTreesPassedInWholeGame++;

				if (DataManager.numberOfTreesPassedInASingleGame >= 30) {
					// A negative entry marks a locked item; setting it to 1 unlocks it once, saves
					// it and flags the game UI, so later passes skip this.
					if (DataManager.arrTreesActivated [2] < 0) {
						DataManager.arrTreesActivated [2] = 1;
						DataManager.SaveTreesActivated ();
						player.GetComponent<Player> ().gm.ShowExclamation ();
					}
				}

				if (DataManager.numberOfTreesPassedInWholeGame >= 1500) {
					if (DataManager.arrBallsActivated [5] < 0) {
						DataManager.arrBallsActivated [5] = 1;
						DataManager.SaveBallsActivated ();
						player.GetComponent<Player> ().gm.ShowExclamation ();
					}
				}

				isPlayerReached = true;
				anim.SetActive (true);
				StartCoroutine (HideAnim ());
				LTDescr l = LeanTween.scale (tree.gameObject, new Vector3 (7.5f, 7.5f, 2), 0.15f);
				l.setOnComplete (ScaleComplete);

				// Combo example: with scoreToAward 10, a third tree reached within 2.5 s of the
				// second gives combo 3 and 30 points. A slower pass inside the snowman area leaves
				// the combo and speed as they are.
				if (DataManager.secondsAfterLastTreeApproached <= 2.5f) {
					DataManager.nofTreesPassed++;
				} else {
					if(!player.GetComponent<Player>().isPlayerInSnowMan())
					{
						DataManager.nofTreesPassed = 1;
						player.GetComponent<Player>().ResetMovementSpeedToDefault();
					}
				}

				int scoreAwarded = DataManager.nofTreesPassed * DataManager.scoreToAward;
				DataManager.score += scoreAwarded;
				DataManager.secondsAfterLastTreeApproached = 0;

				ShowScore (this.transform.position, scoreAwarded);

				if (DataManager.nofTreesPassed == 3) {
					if (DataManager.isVibrateActive == 1)
						Handheld.Vibrate ();
					DataManager.ballState = 1;
					player.GetComponent<Player> ().ChangeBallSkin ();
				}

				if (DataManager.nofTreesPassed == 6) {
					if (DataManager.isVibrateActive == 1)
						Handheld.Vibrate ();
					DataManager.ballState = 2;
					player.GetComponent<Player> ().ChangeBallSkin ();
				}

				if (DataManager.nofTreesPassed >= 10) {
					if (DataManager.arrBallsActivated [4] < 0) {
						DataManager.arrBallsActivated [4] = 1;
						DataManager.SaveBallsActivated ();
						player.GetComponent<Player> ().gm.ShowExclamation ();
					}
				}

				player.GetComponent<Player> ().gm.UpdateTextColor ();

				if (DataManager.nofTreesPassed >= 3) {

					// Random.Range with ints excludes 11, so the index runs from 0 to 10 and
					// messages needs at least 11 entries.
					player.GetComponent<Player>().gm.txtMsg.text = player.GetComponent<Player>().gm.messages[Random.Range(0,11)];
					// Resets the running shrink tween so a new message does not get hidden by an
					// earlier one; a finished tween's descriptor may already serve another tween.
					if (tweenPointer != null && LeanTween.isTweening (tweenPointer.id))
						tweenPointer.reset ();
					LeanTween.alpha (player.GetComponent<Player> ().gm.txtMsg.gameObject, 1f, 0.01f);
					player.GetComponent<Player> ().gm.txtMsg.transform.localScale = new Vector3 (0, 0, 0);

					tweenPointer = LeanTween.scale (player.GetComponent<Player> ().gm.txtMsg.gameObject, new Vector3 (1, 1, 1), 0.2f);
					if (tweenPointer != null)
						tweenPointer.setOnComplete (OnComplete);
				}

			}
		}
	}

	void OnComplete()
	{
		// Shrinks the message back to zero after a 2 s hold; storing the descriptor lets the next
		// pass reset this tween.
		tweenPointer = LeanTween.scale (player.GetComponent<Player> ().gm.txtMsg.gameObject, new Vector3 (0, 0, 0), 0.2f);
		tweenPointer.delay = 2;
	}

	/// <summary>
	/// The popup colour follows the ball state: the two special colours for states 1 and 2,
	/// otherwise the active ball's own colour. The popup is parented to mainUI without keeping its
	/// world position, then placed at the tree's screen point.
	/// </summary>
	public void ShowScore(Vector3 pos,int score)
	{
		GameObject go = Instantiate (popupScorePrefab, pos, Quaternion.identity);

		if (DataManager.ballState == 1) {
			go.GetComponent<Text> ().color = player.GetComponent<Player> ().gm.textSpecialColors [0];
		} else if (DataManager.ballState == 2) {
			go.GetComponent<Text> ().color = player.GetComponent<Player> ().gm.textSpecialColors [1];
		} else {
			go.GetComponent<Text> ().color = player.GetComponent<Player> ().gm.textColors [DataManager.activeBallIndex];
		}

		go.GetComponent<Text> ().text = "+ \n" + score.ToString ();
		go.transform.SetParent (GameObject.Find ("mainUI").transform, false);
		go.GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint (pos);
	}

	IEnumerator HideAnim()
	{
		yield return new WaitForSeconds (0.5f);
		anim.SetActive (false);
	}
}
