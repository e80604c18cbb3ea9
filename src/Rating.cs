/*
 * Shows a rating popup that scales in on start, displays a thanks message and then reloads the
 * game. For a rating above 3 it first opens the game's store page.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rating : MonoBehaviour {

    public Button[] ratingButtons;
    public Text txtThanks;
    public GameManager gm;
    public GameObject container;
	// Use this for initialization
	void Start () {
        txtThanks.gameObject.SetActive(false);
        container.transform.localScale=new Vector3(0, 0, 0);
        LeanTween.scale(container, new Vector3(1f, 1f, 1f), 0.3f).setEase(LeanTweenType.easeOutBack);
       
	}
    public void ShowThanksMessage()
    {
        txtThanks.gameObject.SetActive(true);
        StartCoroutine(CloseWindow());
    }
    public void Exit()
    {
        gm.ratingUI.SetActive(false);
        gm.ReloadGame();
    }
    public void RateGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        gm.ReloadGame();
    }
    IEnumerator CloseWindow()
    {
        yield return new WaitForSeconds(1f);
        // After a 1 s pause, a rating of exactly 3 adds nothing and a rating above 3 opens the
        // store page; every rating then reloads the game.
        if (DataManager.playerRating == 3)
        { 
            
        }
        else if (DataManager.playerRating > 3)
        {           
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        }
        gm.ReloadGame();
    }
}
