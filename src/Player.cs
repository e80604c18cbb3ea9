/*
 * Runs the player's ball in a Unity scene. On the start screen it waits for a tap below the ball
 * while no menu window is open. It then moves the ball downward every frame and flips its sideways
 * direction on each tap. State is shared through static DataManager fields. The half-second
 * StartTimer coroutine advances the score and the time since the last tree. Update reads the
 * trees-passed count to swap skins, start stepwise speed-ups and reset the streak. Hitting an
 * obstacle or leaving the screen sides calls GameOver, which saves scores and then shows the
 * level-complete panel or reloads.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.UI;

public class Player : MonoBehaviour
{

    /// <summary>
    /// Scales the downward part of the motion. Start copies it into originalMovementSpeed, which is
    /// the base for resets and for the 0.5% speed-up steps.
    /// </summary>
    public float movementSpeed = 0.06f;
    /// <summary>
    /// Scales the sideways target. It grows by 0.3 per second while the button is held and goes
    /// back to rotationSpeedValue on every press and release.
    /// </summary>
    public float rotationSpeed = 0.12f;
    /// <summary>
    /// The value rotationSpeed returns to on each press and release, so every hold starts its
    /// sideways ramp from the same base.
    /// </summary>
    private float rotationSpeedValue = 0.1f;
    public Sprite[] spritePlayerSkin;
    public RuntimeAnimatorController[] spritePlayerAnim;
    public GameObject skin;
    public GameObject goalEffectPrefab;
    /// <summary>
    /// Adds the seconds played in LateUpdate; GameOver records DataManager.score instead.
    /// </summary>
    float score = 0f;
    /// <summary>
    /// Sets the sign of the sideways target. The starting tap sets it to true, but LateUpdate still
    /// sees that same press in the same frame and flips it, so the ball first heads right.
    /// </summary>
    bool movingLeft = false;
    float velocityYSmoothing;
    float velocityXSmoothing;
    /// <summary>
    /// The smoothed step applied each frame; the two smoothing floats hold Mathf.SmoothDamp's
    /// internal rate for y and x.
    /// </summary>
    Vector3 velocity;
    public GameObject popupTextPrefab;
    public GameManager gm;
    int treeCount = 0;

    float timerToScore = 0;
    /// <summary>
    /// Stays false until a valid starting tap; until then Update only listens for that tap and
    /// LateUpdate does not move the ball.
    /// </summary>
    public bool isGameStarted = false;
    /// <summary>
    /// Inspector values captured in Start so that speed-ups and slow-downs can always be undone.
    /// </summary>
    float originalMovementSpeed;
    float originalRotationSpeed;

    /// <summary>
    /// The yellow trail goes with ballState 1, the red trail with ballState 2 and the super trail
    /// with the super ball state. The white trail is the tap particle effect.
    /// </summary>
    public GameObject yellowTrail;
    public GameObject redTrail;
    public GameObject whiteTrail;
    public GameObject superTrail;
    /// <summary>
    /// Activated before UpdateDataToServer is called on its DBManager.
    /// </summary>
    public GameObject dbManager;

    public GameObject coinMagnetAnim;
    public GameObject superBallAnim;





    // Use this for initialization
    void Start()
    {
        score = 0f;
        originalMovementSpeed = movementSpeed;
        originalRotationSpeed = rotationSpeed;
        // activeBallIndex indexes three parallel arrays: animators, sprites and the GameManager's
        // ball materials. All three need an entry at that index.
        skin.GetComponent<Animator>().runtimeAnimatorController = spritePlayerAnim[DataManager.activeBallIndex];
        skin.GetComponent<SpriteRenderer>().sprite = spritePlayerSkin[DataManager.activeBallIndex];
        GetComponent<TrailRenderer>().material = gm.ballMaterials[DataManager.activeBallIndex];

        // All trail and power-up effects start hidden; ChangeBallSkin turns the right ones on
        // during play.
        yellowTrail.SetActive(false);
        redTrail.SetActive(false);
        whiteTrail.SetActive(false);
        superTrail.SetActive(false);
        coinMagnetAnim.SetActive(false);
        superBallAnim.SetActive(false);
       
        // ballState 0 means the normal skin; 1 and 2 select skin slots 6 and 7 in ChangeBallSkin.
        DataManager.ballState = 0;

        // The animator stays off on the start screen and is turned back on by the starting tap.
        skin.GetComponent<Animator>().enabled = false;

        



    }
    // Update is called once per frame
    void Update()
    {
        if (!isGameStarted)
        {
            // The mouse position is converted to world space so it can be compared with the ball's
            // y.
            Vector3 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                // The tap must land below the ball and every menu or window flag must be clear, so
                // taps on open panels never start a run.
                if (dragPos.y < gameObject.transform.position.y &&
                    !DataManager.isCustomizeWindowActive && !DataManager.isSettingWindowActive &&
                    !DataManager.isGiftWindowActive && !DataManager.isGiftBoxOpeningFromGame &&
                    DataManager.isSplashScreenClosed && !DataManager.isHomeClicked &&
                    !DataManager.isShopWindowActive && !DataManager.isSignRequiredUIOpened &&
                    !DataManager.isQuitApplicationWindowActive)
                {
                    isGameStarted = true;
                    movingLeft = true;
                    gm.StartNightModeTimer();
                    // Starts the half-second clock that drives the score and the no-tree timeout.
                    StartCoroutine(StartTimer());
                    gm.ChangeUIToPlayMode();
                    ChangeBallSkin();
                    gm.SetButtonPosition();
                    skin.GetComponent<Animator>().enabled = true;
                    if (DataManager.isAdActive == 1)
                    {
                    }
                    // A rewarded video is requested on every run start, whatever isAdActive holds.
                    AdManager.Instance.RequestRewardBasedVideo();

                }
            }
            return;
        }
        if (DataManager.isGameOver)
        {
            return;
        }
        // While the count stays at exactly 3, the skin is reapplied every frame from the current
        // DataManager.ballState.
        if (DataManager.nofTreesPassed == 3)
        {

            ChangeBallSkin();


        }
        // The flag lets only one speed-up chain start per streak. In speed-breaker mode the flag
        // is never set, so this block only reapplies the skin every frame.
        if (DataManager.nofTreesPassed >= 6 && !isSpeedIncrementStarted)
        {
            ChangeBallSkin();
            if (!DataManager.isSpeedBreakerMode)
            {
                isSpeedIncrementStarted = true;
                StartCoroutine(WaitForHalfSecond());
            }
        }
        // StartTimer adds 0.5 to the timeout every half second. Once it passes 2.5 and the ball is
        // not near the snowman, the streak drops to 1 and speed and skin reset. This repeats every
        // frame while the condition holds.
        if (DataManager.secondsAfterLastTreeApproached > 2.5f && !isPlayerInSnowMan())
        {
            DataManager.nofTreesPassed = 1;
            ResetMovementSpeedToDefault();
        }
        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

        // Leaving the screen on either side ends the run.
        if (screenPos.x < 0 || screenPos.x > Screen.width)
        {
            if (!DataManager.isGameOver)
            {
                MusicHolder.instance.PlaySound("ballSideCrash");
                GameOver();
            }
        }

    }
    /// <summary>
    /// Uses vertical distance only. Example: snowman at y -100 and ball at y -97 gives 3, which is
    /// under 5, so the result is true. A null snowman always gives false.
    /// </summary>
    public bool isPlayerInSnowMan()
    {
        if (DataManager.snowMan == null)
            return false;

        float distance = Mathf.Abs(transform.position.y - DataManager.snowMan.transform.position.y);

        if (distance < 5f)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Waits half a second, then checks whether the streak is still above six before the first
    /// speed-up.
    /// </summary>
    IEnumerator WaitForHalfSecond()
    {
        yield return new WaitForSeconds(0.5f);

        // ResetMovementSpeedToDefault or DecreaseMovementSpeed may clear the flag during the wait;
        // then nothing changes.
        if (!isSpeedIncrementStarted)
        {
            yield break;
        }

        if (DataManager.nofTreesPassed > 6)
        {
            noOfTimeSpeedIncreased++;
            speedIncreaseTimer = 5;
            // Each step adds 0.5% of the base speed: with base 0.06 that is 0.0003, giving 0.0603
            // after the first step.
            movementSpeed += originalMovementSpeed * 0.5f / 100;
            StartCoroutine(TimerForSpeedIncrease());
        }
        else
        {
            // Update waits again for the next tree while the streak lasts.
            noOfTimeSpeedIncreased = 0;
            isSpeedIncrementStarted = false;
        }
    }
    /// <summary>
    /// Restores both speeds to the values captured in Start, in one step.
    /// </summary>
    public void GradualIncreaseSpeed()
    {
        movementSpeed = originalMovementSpeed;
        rotationSpeed = originalRotationSpeed;
    }
    /// <summary>
    /// Sets fixed slow speeds and clears the flag, so any pending speed-up coroutine stops at its
    /// next check.
    /// </summary>
    public void DecreaseMovementSpeed()
    {
        movementSpeed = 0.04f;
        rotationSpeed = 0.04f;
        isSpeedIncrementStarted = false;
    }
    /// <summary>
    /// Repeats every speedIncreaseTimer seconds. The first step in WaitForHalfSecond brings the
    /// count to 1; this chain adds steps while the count is at most 4, so there are at most 5 steps
    /// (0.06 rises to 0.0615). When it ends here, the flag stays set and Update starts no new chain
    /// until something clears it.
    /// </summary>
    IEnumerator TimerForSpeedIncrease()
    {
        yield return new WaitForSeconds(speedIncreaseTimer);

        if (!isSpeedIncrementStarted)
        {
            yield break;
        }

        if (DataManager.nofTreesPassed > 6)
        {
            speedIncreaseTimer = 5;
            if (noOfTimeSpeedIncreased <= 4)
            {
                noOfTimeSpeedIncreased++;
                movementSpeed += originalMovementSpeed * 0.5f / 100;
                StartCoroutine(TimerForSpeedIncrease());
            }

        }

    }
    void OnCompleteWhiteTrailAlpha()
    {
        whiteTrail.SetActive(false);

    }
    private void LateUpdate()
    {
        // After a resume, the half-second clock restarts only if its last loop has ended, and this
        // frame does no movement.
        if (DataManager.isResumed == true)
        {
            DataManager.isResumed = false;
            if (!isStartTimerRunning)
            {
                StartCoroutine(StartTimer());
            }
            return;
        }
        if (DataManager.isGameOver || !isGameStarted || DataManager.isPaused)
            return;

        score += Time.deltaTime;
        // A constant downward drift along local down, added on top of the smoothed velocity below.
        transform.Translate(Vector3.down * Time.deltaTime * movementSpeed);
        Vector3 dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            // Steering taps count up to 2 units above the ball, a looser rule than the start tap's
            // "below the ball".
            if (dragPos.y < gameObject.transform.position.y + 2f)
            {
                movingLeft = !movingLeft;
                rotationSpeed = rotationSpeedValue;
                MusicHolder.instance.PlaySound("drag");
                whiteTrail.GetComponent<ParticleSystem>().Play();
                whiteTrail.SetActive(true);
            }
        }
        // Release stops the drag sound and the particle emission; the white trail object itself
        // stays active.
        if (Input.GetMouseButtonUp(0))
        {
            rotationSpeed = rotationSpeedValue;
            MusicHolder.instance.StopDragSound();
            whiteTrail.GetComponent<ParticleSystem>().Stop();
        }
        // The target direction is y -1 scaled by movementSpeed and x ±0.5 scaled by rotationSpeed.
        Vector3 targetVelocity = new Vector3(0f, -1f, 0f);
        if (movingLeft)
        {
            targetVelocity.x = -0.5f;
        }
        else
        {
            targetVelocity.x = 0.5f;
        }
        if (Input.GetMouseButton(0))
        {
            // Holding ramps the turn rate. From the base 0.1, a 0.5 s hold reaches 0.25, so the x
            // target grows from 0.05 to 0.125.
            rotationSpeed += 0.3f * Time.deltaTime;
        }
        float targetVelocityY = targetVelocity.y * movementSpeed;
        // Vertical speed settles within about 0.1 s, while turns ease in over about 0.3 s.
        // Example: movementSpeed 0.06 gives a y target of -0.06.
        velocity.y = Mathf.SmoothDamp(velocity.y, targetVelocityY, ref velocityYSmoothing, 0.1f);
        float targetVelocityX = targetVelocity.x * rotationSpeed;
        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, 0.3f);
        // velocity is a step per frame at 60 frames a second, scaled to this frame's length.
        transform.Translate(velocity * Time.deltaTime * 60f);
    }
    /// <summary>
    /// Unity 3D trigger callback; the other collider's tag decides the outcome. In the super ball
    /// state, plain obstacles are ignored and trees are knocked down instead of ending the run.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Obstacle" && !DataManager.isSuperBallState)
        {
            // Vibration happens only when the setting equals 1.
            if (DataManager.isVibrateActive == 1)
            {
                Handheld.Vibrate();
            }
            MusicHolder.instance.PlaySound("ballHittingTree");
            GameOver();

        }
        if (other.tag == "TreeObstacle")
        {

            if (!DataManager.isSuperBallState)
            {
                if (DataManager.isVibrateActive == 1)
                {
                    Handheld.Vibrate();
                }
                MusicHolder.instance.PlaySound("ballHittingTree");
                GameOver();
            }
            else
            {
                MusicHolder.instance.PlaySound("treeFalling");
                other.GetComponent<Obstacle>().ShowFireAnim();
            }


        }
        if (other.tag == "Snowman")
        {
            MusicHolder.instance.PlaySound("snowManHit");

            // The effect is placed at the camera's x and y with z -2 and parented to the camera so
            // it stays in view; it is destroyed after 1 s.
            Vector3 cameraPos =Camera.main.transform.position;
            cameraPos.z = -2;
            GameObject goalEffect = Instantiate(goalEffectPrefab, cameraPos, Quaternion.identity,Camera.main.transform);
            Destroy(goalEffect, 1f);
            GiveGift();

            

        }

    }

    /// <summary>
    /// Adds to the gift counter, then plays a visual: a box spawned at zero scale moves 6 units
    /// down and grows to full size over 1 s, and is destroyed as the tween ends.
    /// </summary>
    void GiveGift()
    {
        DataManager.giftBoxInHand++;
            GameObject obj = Instantiate(gm.giftBox, transform.position, Quaternion.identity);
            obj.transform.localScale = new Vector3(0, 0, 0);
            Vector3 giftPos = obj.transform.position;
            giftPos.y -= 6;
            LeanTween.move(obj, giftPos, 1f);
            LeanTween.scale(obj, new Vector3(1f, 1f, 1f), 1f);
            Destroy(obj, 1f);        
    }

    /// <summary>
    /// Chooses the prefab index as follows: ballState 1 gives 6 and ballState 2 gives 7; otherwise
    /// mode 0 uses the chosen ball index and any other mode uses 8. The array therefore needs at
    /// least 9 entries.
    /// </summary>
    void ShowBallHitParticle()
    {
        if (DataManager.ballState == 1)
        {
            Instantiate(gm.ballHitParticlePrefab[6], transform.position, Quaternion.identity);
            return;
        }
        else if (DataManager.ballState == 2)
        {
            Instantiate(gm.ballHitParticlePrefab[7], transform.position, Quaternion.identity);
            return;
        }
        if (DataManager.gameModeState == 0)
        {
            Instantiate(gm.ballHitParticlePrefab[DataManager.activeBallIndex], transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(gm.ballHitParticlePrefab[8], transform.position, Quaternion.identity);
        }

    }

    void GameOver()
    {
        // The particle is spawned while the ball is still active. Then all LeanTween tweens pause
        // and isGameOver is set, which ends StartTimer's loop and makes Update and LateUpdate
        // return early.
        ShowBallHitParticle();
        LeanTween.pauseAll();

        DataManager.isGameOver = true;

        // Deactivating the object stops this component's Update, LateUpdate and running
        // coroutines.
        gameObject.SetActive(false);
        yellowTrail.SetActive(false);
        redTrail.SetActive(false);

        // Scores come from DataManager.score, the value StartTimer advances, and are saved before
        // any online call.
        DataManager.lastScore = DataManager.score;
        if (DataManager.score > DataManager.bestScore)
        {
            DataManager.bestScore = DataManager.score;
        }
        DataManager.SaveData();

        // The leaderboard post and the server sync happen only when signed in to Google Play.
        if (DataManager.isGooglePlayAuthenticated)
        {

            GooglePlay.AddScoreToLeaderBoard(DataManager.leaderBoardID, DataManager.bestScore);
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
        }
        // The panel opens when no revive was used or reviveCount is at most 5. Example:
        // isReviveUsed true with reviveCount 6 reloads the game instead.
        if (!DataManager.isReviveUsed || DataManager.reviveCount <= 5)
        {
            DataManager.isReviveUsed = false;
            ShowLevelCompletePanel();
        }
        else
        {
            gm.ReloadGame();
        }
    }
    /// <summary>
    /// Clears the revive, restart and video-ad flags before showing the panel, so it always opens
    /// in its initial state.
    /// </summary>
    void ShowLevelCompletePanel()
    {
        DataManager.isReviveButtonClicked = false;
        DataManager.isRestartButtonClicked = false;
        DataManager.isLevelCompletePanelActive = true;
        DataManager.videoAdStatus = 0;
        DataManager.isVideoFailedToLoad = false;
        gm.DisablePowerUpContainer();
        gm.panelLevelComplete.SetActive(true);
        gm.panelLevelComplete.GetComponent<PanelLevelComplete>().buttonContainer.SetActive(true);
        gm.panelLevelComplete.GetComponent<PanelLevelComplete>().StartButtonAnimation();
    }

    /// <summary>
    /// Every 0.5 s it adds to the no-tree timeout and to localTimer. localTimer goes 0.5, 1, 1.5,
    /// 2; at 2 the score gains 1 and the timer resets. Halves add up exactly in float, so the
    /// equality test holds.
    /// </summary>
    IEnumerator StartTimer()
    {
        isStartTimerRunning = true;
        while (!DataManager.isGameOver)
        {
            yield return new WaitForSeconds(0.5f);

            DataManager.secondsAfterLastTreeApproached += 0.5f;
            localTimer += 0.5f;
            if (localTimer == 2)
            {
                DataManager.score += 1;
                localTimer = 0;
            }

        }
        isStartTimerRunning = false;

    }




    float localTimer;
    /// <summary>
    /// Lets LateUpdate's resume path avoid starting a second clock.
    /// </summary>
    bool isStartTimerRunning;
    float speedIncreaseTimer = 0;

    int noOfTimeSpeedIncreased = 0;
    /// <summary>
    /// Public gate shared by Update, both speed-up coroutines and the speed resets.
    /// </summary>
    public bool isSpeedIncrementStarted = false;
    LTDescr whiteTailTweenRef;


    /// <summary>
    /// The super ball state takes priority: it switches to the super trail, shows its animation and
    /// widens the collider from 0.2 to 0.5. Otherwise ballState 1 or 2 picks skin 6 or 7 with the
    /// yellow or red trail; in modes 0 to 2 the chosen ball skin is restored. Any other mode leaves
    /// the skin unchanged.
    /// </summary>
    public void ChangeBallSkin()
    {
        if (DataManager.isSuperBallState)
        {
            GetComponent<TrailRenderer>().material = gm.specialBallMaterials[1];
            yellowTrail.SetActive(false);
            redTrail.SetActive(false);
            superTrail.SetActive(true);
            superBallAnim.SetActive(true);
            GetComponent<SphereCollider>().radius = 0.5f;
            if (DataManager.ballState == 1)
            {
                skin.GetComponent<SpriteRenderer>().sprite = spritePlayerSkin[6];
                skin.GetComponent<Animator>().runtimeAnimatorController = spritePlayerAnim[6];
            }
            else if (DataManager.ballState == 2)
            {
                skin.GetComponent<SpriteRenderer>().sprite = spritePlayerSkin[7];
                skin.GetComponent<Animator>().runtimeAnimatorController = spritePlayerAnim[7];
            }
        }
        else
        {
            superBallAnim.SetActive(false);
            GetComponent<SphereCollider>().radius = 0.2f;
            if (DataManager.ballState == 1)
            {
                skin.GetComponent<SpriteRenderer>().sprite = spritePlayerSkin[6];
                skin.GetComponent<Animator>().runtimeAnimatorController = spritePlayerAnim[6];
                GetComponent<TrailRenderer>().material = gm.specialBallMaterials[0];
                yellowTrail.SetActive(true);
                redTrail.SetActive(false);
                superTrail.SetActive(false);
                return;
            }
            else if (DataManager.ballState == 2)
            {
                skin.GetComponent<SpriteRenderer>().sprite = spritePlayerSkin[7];
                skin.GetComponent<Animator>().runtimeAnimatorController = spritePlayerAnim[7];
                GetComponent<TrailRenderer>().material = gm.specialBallMaterials[1];
                yellowTrail.SetActive(false);
                superTrail.SetActive(false);
                redTrail.SetActive(true);
                return;
            }
            else if (DataManager.gameModeState == 0 || DataManager.gameModeState == 1 || DataManager.gameModeState == 2)
            {
                skin.GetComponent<SpriteRenderer>().sprite = spritePlayerSkin[DataManager.activeBallIndex];
                skin.GetComponent<Animator>().runtimeAnimatorController = spritePlayerAnim[DataManager.activeBallIndex];
                GetComponent<TrailRenderer>().material = gm.ballMaterials[DataManager.activeBallIndex];
                yellowTrail.SetActive(false);
                redTrail.SetActive(false);
                superTrail.SetActive(false);
            }
        }
    }

    /// <summary>
    /// In speed-breaker mode the speeds are left as they are. ballState always returns to 0 and the
    /// skin is reapplied, and clearing the flag stops a pending speed-up chain.
    /// </summary>
    public void ResetMovementSpeedToDefault()
    {
        if (!DataManager.isSpeedBreakerMode)
        {
            movementSpeed = originalMovementSpeed;
            rotationSpeed = originalRotationSpeed;
        }
        DataManager.ballState = 0;
        ChangeBallSkin();
        isSpeedIncrementStarted = false;
        yellowTrail.SetActive(false);
        redTrail.SetActive(false);
        gm.UpdateTextColor();
    }

    /// <summary>
    /// Destroys every obstacle within 1 unit of the ball, in 3D distance, across all queued ground
    /// segments. Null arrays and entries are skipped, including objects already destroyed.
    /// </summary>
    public void RemoveTreeFromCenter()
    {
        foreach (GameObject ground in DataManager.queueGrounds)
        {
            GameObject[] obstacles = ground.GetComponent<ObstacleSpawning>().arrObstacles;
            if (obstacles != null)
            {
                for (int i = 0; i < obstacles.Length; i++)
                {
                    GameObject obst = obstacles[i];
                    if (obst != null)
                    {
                        float dist = Vector3.Distance(obst.transform.position, transform.position);
                        if (dist < 1f)
                        {
                            Destroy(obst);
                        }
                    }
                }
            }
        }
    }
}
