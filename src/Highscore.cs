/*
 * Holds the UI parts of one leaderboard row, which HighscoreUI fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highscore : MonoBehaviour {

    public Image BG;
    public Text txtNumber;
    public Text profileName;
    public Text score;
    public Image profilePic;
}
