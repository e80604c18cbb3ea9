/*
 * Plays a gift box's opening as sprite-frame animations and grants a random reward. ShowBox plays
 * the closed-box frames. After that, Update waits for a tap, rolls the reward, saves it through
 * DataManager, and plays the frames for that reward. isButtonAnimating blocks taps while any
 * sequence runs. finalAnimation marks the reward sequence, whose end starts CloseWindow; after one
 * second CloseWindow hands control back through gm.GiftClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftUI : MonoBehaviour {

    public Sprite[] boxEnable;

    public Sprite[] coinInBox;

    public Sprite[] powerBallInBox;

    public Sprite[] speedBreakerInBox;

    private Sprite[] animImages;
    public GameObject animImage;

    public Text txtInfo;
    public Text txtTapToOpen;

    /// <summary>
    /// Marks the reward sequence: it stops Update from rolling again and makes the end of that
    /// animation close the window.
    /// </summary>
    private bool finalAnimation;

    public GameManager gm;
    private bool isButtonAnimating;
    private int imageCount;

    public void ShowBox() {
        MusicHolder.instance.PlaySound("getGift");

        this.txtInfo.text = string.Empty;
        this.txtTapToOpen.text = "Tap to open";
        this.finalAnimation = false;

        this.animImages = this.boxEnable;
        StartCoroutine(this.AnimateButton());
    }

    /// <summary>
    /// Shows one frame per step, each after waiting at least 0.01 seconds, so a 30-frame array
    /// plays for at least 0.3 seconds.
    /// </summary>
    private IEnumerator AnimateButton() {
        this.isButtonAnimating = true;
        this.imageCount = 0;

        while (true) {
            yield return new WaitForSeconds(0.01f); 
            this.animImage.GetComponent<Image>().sprite = this.animImages[this.imageCount];

            this.imageCount++;

            // Clearing the flag lets Update read taps again; only the reward sequence goes on to
            // close the window.
            if (this.imageCount >= this.animImages.Length) {
                this.isButtonAnimating = false;
                if (this.finalAnimation) {
                    StartCoroutine(this.CloseWindow());
                }
                yield break;
            }
        }
    }

    private IEnumerator CloseWindow() {
        yield return new WaitForSeconds(1f);
        gm.GiftClick();
    }

    void Update() {
        if (this.isButtonAnimating == true) {
            return;
        }

        if (this.finalAnimation == false) {
            if (Input.GetMouseButtonDown(0)) {
                MusicHolder.instance.PlaySound("giftOpen");

                this.txtTapToOpen.text = string.Empty;
                this.isButtonAnimating = true;
                // finalAnimation stays true until the next ShowBox, so each shown box can be
                // opened only once.
                this.finalAnimation = true;
                if (DataManager.isGiftBoxOpeningFromGame == true) {
                    // Range(0, 1000) gives 0 to 999. Rolls of 0 to 200 (201 values) give super
                    // balls. Rolls of 201 to 500 (300 values, because 200 is already caught by the
                    // first test) give coins. Rolls of 501 to 999 (499 values) add to
                    // speedBreakerInHand.
                    int rnd = UnityEngine.Random.Range(0, 1000);

                    if (rnd >= 0 && rnd <= 200) {
                        DataManager.superBallInHand += 5;
                        DataManager.SaveSuperBallInHand();

                        this.txtInfo.text = "You got 5 super balls!";
                        this.animImages = this.powerBallInBox;
                        StartCoroutine(this.AnimateButton());
                    } else if (rnd >= 200 && rnd <= 500) {
                        // w is 1 to 5, so the award is 100 to 500 coins; w = 3 adds 300.
                        int w = UnityEngine.Random.Range(1, 6);
                        DataManager.coins += (w * 100);
                        DataManager.SaveCoins();

                        this.txtInfo.text = "You got " + (w * 100) + " coins!";
                        this.animImages = this.coinInBox;
                        StartCoroutine(this.AnimateButton());
                    } else {
                        DataManager.speedBreakerInHand += 3;
                        DataManager.SaveSpeedBreakerInHand();

                        this.txtInfo.text = "You got 3 coin magnets!";
                        this.animImages = this.speedBreakerInBox;
                        StartCoroutine(this.AnimateButton());
                    }
                } else {
                    // Outside the game, rolls of 0 to 500 (501 values) give super balls and 501 to
                    // 999 add to speedBreakerInHand; coins are not offered on this path.
                    int rnd = UnityEngine.Random.Range(0, 1000);

                    if (rnd >= 0 && rnd <= 500) {
                        DataManager.superBallInHand += 5;
                        DataManager.SaveSuperBallInHand();

                        this.txtInfo.text = "You got 5 super balls!";
                        this.animImages = this.powerBallInBox;
                        StartCoroutine(this.AnimateButton());
                    } else {
                        DataManager.speedBreakerInHand += 3;
                        DataManager.SaveSpeedBreakerInHand();

                        this.txtInfo.text = "You got 3 coin magnets!";
                        this.animImages = this.speedBreakerInBox;
                        StartCoroutine(this.AnimateButton());
                    }
                }
            }
        }

    }
}
