/*
 * Drives a customization screen where the player browses ball and tree skins in two horizontally
 * scrolling containers, sees a large preview with a tick, lock or new badge, and reads unlock
 * conditions. Item state comes from DataManager arrays: a negative entry in arrBallsActivated or
 * arrTreesActivated means locked, and a negative ItemUsed entry on an unlocked item marks it new.
 * Initialize fills the info text, resets the containers and opens the ball tab. BallClicked and
 * TreeClicked choose which container the shared container field, targetPos and the drag handling
 * in Update act on. Selection updates push the active skin to the player or to spawned obstacles,
 * and ShowVideoAd polls AdManager before showing a rewarded video for locked trees.
 */
using UnityEngine;
using UnityEngine.UI;

public class Customize : MonoBehaviour
{
    /// <summary>
    /// Ball items indexed like DataManager.arrBallsActivated; each needs a Ball component and is
    /// also used to place the ball selection tick.
    /// </summary>
    public GameObject[] balls;

    /// <summary>
    /// Tree items indexed like DataManager.arrTreesActivated; each needs a Tree component, and
    /// entry 5 is the one VideoCompletedForTreeUnlock updates.
    /// </summary>
    public GameObject[] trees;

    [Header("Small images")]
    public GameObject[] itemButtons;

    /// <summary>
    /// Entry 0 is the ball tab badge and entry 1 the tree tab badge, both driven by
    /// ShowExclamationOnItems.
    /// </summary>
    public GameObject[] itemExclamations;

    public GameObject ballContainer;

    public GameObject treeContainer;

    public GameObject player;

    public GameObject ballSelectionTick;

    public GameObject treeSelectionTick;

    public GameObject itemSelection;

    /// <summary>
    /// Unlock condition text per ball index, filled by FillInfoArray and shown only while that ball
    /// is locked.
    /// </summary>
    private string[] ballInfo;

    private string[] treeInfo;

    private float ballXPos;

    private float ballYPos;

    /// <summary>
    /// Whichever of ballContainer or treeContainer is open; MoveContainer and Update move this
    /// object.
    /// </summary>
    private GameObject container;

    public GameManager gm;

    public Text txtInfo;

    public Text txtInfo2;

    /// <summary>
    /// Set to 0 when the ball tab opens and 1 when the tree tab opens.
    /// </summary>
    private int containerState;

    public GameObject btnVideoAd;

    public Color blueColor;

    public Color grayColor;

    public Color whiteColor;

    public GameObject btnBalls;

    public GameObject btnTrees;

    public GameObject btnBackground;

    [Header("Big Items")]
    public GameObject bigBall;

    public GameObject bigTree;

    public GameObject background;

    public Sprite[] bigBallSprites;

    public Sprite[] bigTreeSprites;

    public GameObject bigBallTick;

    public GameObject bigBallLock;

    public GameObject bigBallNew;

    public GameObject bigTreeTick;

    public GameObject bigTreeLock;

    public GameObject bigTreeNew;

    /// <summary>
    /// Last index passed to ShowBallInfo or ShowTreeInfo; ShowVideoAd copies it when it starts.
    /// </summary>
    private int selectedIndex;

    public CanvasGroup cg;

    private Vector3 startPos;

    private Vector3 endPos;

    /// <summary>
    /// True from a press until release while Update tracks a drag.
    /// </summary>
    public bool isMouseDown;

    private float smoothingValue;

    private bool isContainerMoving;

    /// <summary>
    /// Lowest x that Update lets a leftward drag reach; reassigned in BallClicked and TreeClicked.
    /// </summary>
    private int targetPos = -10;

    /// <summary>
    /// Decremented for each 0.6 step right and incremented for each step left in Update;
    /// ResetContainer sets it back to 1.
    /// </summary>
    private int pointer = 1;

    private LTDescr tweenPointer;

    /// <summary>
    /// Blocks VideoAdClicked from starting a second ShowVideoAd run; cleared when polling ends or
    /// ResetContainer runs.
    /// </summary>
    private bool isDailyVideoAdClicked;

    private int noOfAttempt;

    private void FillInfoArray()
    {
        // Sizes 6 and 9 match the fixed loop bounds in ShowExclamationOnItems; entry 0 of each
        // array is empty.
        ballInfo = new string[6];
        ballInfo[0] = string.Empty;
        ballInfo[1] = "Achieve 1500 score or more with Revive.";
        ballInfo[2] = "Play 2 days back to back.";
        ballInfo[3] = "Achieve 500 score or more.";
        ballInfo[4] = "Achieve +60 perfect pass.";
        ballInfo[5] = "Pass 1500 flags in total.";
        treeInfo = new string[9];
        treeInfo[0] = string.Empty;
        treeInfo[1] = "Achieve 2500 score or more.";
        treeInfo[2] = "Pass 30 flags in a single try.";
        treeInfo[3] = "Play Football Strike Infinity 100 times.";
        treeInfo[4] = "Play 3 days back to back.";
        treeInfo[5] = "Watch a Video ad";
        treeInfo[6] = "Watch a Video ad";
        treeInfo[7] = "Watch a Video ad";
        treeInfo[8] = "Watch a Video ad";
    }

    /// <summary>
    /// Both badges start hidden, and a badge turns on if any item of its kind is unlocked (entry
    /// &gt;= 0) yet unused (entry &lt; 0). The loops are fixed at 6 and 9, so the DataManager
    /// arrays need at least that many entries.
    /// </summary>
    public void ShowExclamationOnItems()
    {
        itemExclamations[0].SetActive(false);
        itemExclamations[1].SetActive(false);
        for (int i = 0; i < 6; i++)
        {
            if (DataManager.arrBallsActivated[i] >= 0 && DataManager.arrBallsActivatedItemUsed[i] < 0)
            {
                itemExclamations[0].SetActive(true);
            }
        }
        for (int j = 0; j < 9; j++)
        {
            if (DataManager.arrTreesActivated[j] >= 0 && DataManager.arrTreesActivatedItemUsed[j] < 0)
            {
                itemExclamations[1].SetActive(true);
            }
        }
    }

    public void Initialize()
    {
        // The info arrays must be filled before BallClicked, since later Show*Info calls read
        // them.
        FillInfoArray();
        ResetContainer();
        container = ballContainer;
        ShowExclamationOnItems();
        BallClicked();
        // Starting at zero alpha makes the 0.2-second FadeIn visible every time the screen opens.
        cg.alpha = 0f;
        FadeIn();
    }

    public void FadeIn()
    {
        LeanTween.alphaCanvas(cg, 1f, 0.2f);
    }

    public void FadeOut()
    {
        // The screen object is deactivated only once the fade tween completes.
        LeanTween.alphaCanvas(cg, 0f, 0.2f).setOnComplete(OnCompleteFadeOut);
    }

    private void OnCompleteFadeOut()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides both containers and the video button and snaps both containers to x 0, so a tab always
    /// opens at its first item.
    /// </summary>
    private void ResetContainer()
    {
        ResetVideoAdClicked();
        pointer = 0;
        ballContainer.SetActive(false);
        treeContainer.SetActive(false);
        btnVideoAd.SetActive(false);
        // Both containers take the ball container's y and z, with x zeroed.
        Vector3 position = ballContainer.transform.position;
        position.x = 0f;
        ballContainer.transform.position = position;
        treeContainer.transform.position = position;
        pointer = 1;
    }

    /// <summary>
    /// Clears both info lines and hides the video button before a new item's details are written.
    /// </summary>
    private void ScaleAllToNormal()
    {
        btnVideoAd.SetActive(false);
        txtInfo.text = string.Empty;
        txtInfo2.text = string.Empty;
    }

    /// <summary>
    /// Shows at most one badge, with priority tick (active item), then lock, then new; index 0
    /// never gets the new badge. The preview sprite is set in every case.
    /// </summary>
    private void BallInfo(int index)
    {
        bigBallLock.SetActive(false);
        bigBallNew.SetActive(false);
        bigBallTick.SetActive(false);
        if (DataManager.activeBallIndex == index)
        {
            bigBallTick.SetActive(true);
        }
        else if (DataManager.arrBallsActivated[index] < 0)
        {
            bigBallLock.SetActive(true);
        }
        else if (DataManager.arrBallsActivatedItemUsed[index] < 0 && index > 0)
        {
            bigBallNew.SetActive(true);
        }
        bigBall.GetComponent<Image>().sprite = bigBallSprites[index];
    }

    private void MoveContainer(int index)
    {
        DataManager.isContainerMoving = true;
        // Each item is 2 units apart, so index 3 tweens the container to x -6 over 0.2 seconds;
        // DataManager.isContainerMoving stays true until OnCompleteMove.
        LeanTween.moveX(container, -index * 2, 0.2f).setOnComplete(OnCompleteMove);
    }

    private void OnCompleteMove()
    {
        DataManager.isContainerMoving = false;
    }

    /// <summary>
    /// Changes only the visuals of tree 5 and the big lock; no DataManager array is written here.
    /// </summary>
    public void VideoCompletedForTreeUnlock()
    {
        bigTreeLock.SetActive(false);
        trees[5].GetComponent<Tree>().lockObject.SetActive(false);
        trees[5].GetComponent<Tree>().newObject.SetActive(true);
        btnVideoAd.SetActive(false);
    }

    public void ShowBallInfo(int index)
    {
        MoveContainer(index);
        selectedIndex = index;
        ScaleAllToNormal();
        // Condition text appears only for a locked ball; an unlocked one leaves txtInfo empty
        // after ScaleAllToNormal.
        if (DataManager.arrBallsActivated[index] < 0)
        {
            txtInfo.text = ballInfo[index];
        }
        BallInfo(index);
        // For locked ball 2 a streak line is added, e.g. 1 day played gives "(1 \ 2) . 1 days to
        // go.".
        if (index == 2 && DataManager.arrBallsActivated[index] < 0)
        {
            txtInfo2.text = "(" + DataManager.noOfDaysPlayedContinuously + " \\ 2) . " + (2 - DataManager.noOfDaysPlayedContinuously) + " days to go.";
        }
    }

    private void TreeInfo(int index)
    {
        bigTreeLock.SetActive(false);
        bigTreeNew.SetActive(false);
        bigTreeTick.SetActive(false);
        if (DataManager.activeTreeIndex == index)
        {
            bigTreeTick.SetActive(true);
        }
        else if (DataManager.arrTreesActivated[index] < 0)
        {
            bigTreeLock.SetActive(true);
        }
        else if (DataManager.arrTreesActivatedItemUsed[index] < 0 && index > 0)
        {
            bigTreeNew.SetActive(true);
        }
        bigTree.GetComponent<Image>().sprite = bigTreeSprites[index];
    }

    public void ShowTreeInfo(int index)
    {
        MoveContainer(index);
        selectedIndex = index;
        ScaleAllToNormal();
        if (DataManager.arrTreesActivated[index] < 0)
        {
            txtInfo.text = treeInfo[index];
            // Trees from index 5 up are the video-ad entries in treeInfo, so the ad button appears
            // only for those while locked.
            if (index >= 5)
            {
                btnVideoAd.SetActive(true);
            }
        }
        TreeInfo(index);
        // For locked tree 4 the same streak line is built against 3, e.g. 2 days gives "(2 \ 3) .
        // 1 days to go.".
        if (index == 4 && DataManager.arrTreesActivated[index] < 0)
        {
            txtInfo2.text = "(" + DataManager.noOfDaysPlayedContinuously + " \\ 3) . " + (3 - DataManager.noOfDaysPlayedContinuously) + " days to go.";
        }
    }

    private void OnComplete()
    {
        isContainerMoving = false;
        isMouseDown = false;
    }

    /// <summary>
    /// Drag scrolling: a press records its world point, then while held each horizontal move past
    /// 0.25 world units shifts the container 0.6 in the drag direction, limited by x 0 on the right
    /// and targetPos on the left.
    /// </summary>
    private void Update()
    {
        if (!isMouseDown)
        {
            if (Input.GetMouseButtonDown(0))
            {
                startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                isMouseDown = true;
            }
            return;
        }
        endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Only horizontal distance counts; vertical movement never scrolls.
        float value = Mathf.Abs(startPos.x - endPos.x);
        if (value > 0.25f)
        {
            DataManager.isContainerMoving = true;
            if (endPos.x > startPos.x)
            {
                // Position 0 is the left bound (first item visible); targetPos is the right bound,
                // -10 for balls and -16 for trees.
                if (container.transform.position.x < 0f)
                {
                    Vector3 position = container.transform.position;
                    position.x += 0.6f;
                    container.transform.position = position;
                    pointer--;
                }
            }
            else if (container.transform.position.x > targetPos)
            {
                Vector3 position2 = container.transform.position;
                position2.x -= 0.6f;
                container.transform.position = position2;
                pointer++;
            }
            // Moving the reference point means each further 0.6 step needs another 0.25 units of
            // movement, so a long drag steps several times.
            startPos = endPos;
        }
        // Release is checked only while a drag is tracked, after any step for this frame.
        if (Input.GetMouseButtonUp(0))
        {
            isMouseDown = false;
            DataManager.isContainerMoving = false;
        }
    }

    public void TreeClicked()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        // Both tab buttons go gray first, then the tree tab is highlighted blue.
        DisableBigItems();
        bigTree.SetActive(true);
        btnTrees.GetComponent<Image>().color = blueColor;
        txtInfo.text = string.Empty;
        // ResetContainer hides both containers, so it must run before treeContainer is shown
        // again.
        ResetContainer();
        treeContainer.SetActive(true);
        // DataManager.activeTreeIndex must be a valid index into trees.
        treeSelectionTick.transform.position = trees[DataManager.activeTreeIndex].transform.position;
        container = treeContainer;
        TreeButtonActivation();
        containerState = 1;
        targetPos = -16;
        TreeInfo(0);
    }

    public void BallClicked()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        DisableBigItems();
        bigBall.SetActive(true);
        btnBalls.GetComponent<Image>().color = blueColor;
        txtInfo.text = string.Empty;
        ResetContainer();
        ballContainer.SetActive(true);
        ballSelectionTick.transform.position = balls[DataManager.activeBallIndex].transform.position;
        container = ballContainer;
        BallButtonActivation();
        containerState = 0;
        targetPos = -10;
        BallInfo(0);
    }

    public void BallButtonActivation()
    {
        // Loops over the DataManager array length, so balls needs at least that many entries; a
        // locked ball never shows the new badge.
        for (int i = 0; i < DataManager.arrBallsActivated.Length; i++)
        {
            if (DataManager.arrBallsActivated[i] >= 0)
            {
                balls[i].GetComponent<Ball>().lockObject.SetActive(false);
                balls[i].GetComponent<Ball>().isActivated = true;
                if (DataManager.arrBallsActivatedItemUsed[i] >= 0)
                {
                    balls[i].GetComponent<Ball>().newObject.SetActive(false);
                }
                else
                {
                    balls[i].GetComponent<Ball>().newObject.SetActive(true);
                }
            }
            else
            {
                balls[i].GetComponent<Ball>().lockObject.SetActive(true);
                balls[i].GetComponent<Ball>().isActivated = false;
                balls[i].GetComponent<Ball>().newObject.SetActive(false);
            }
        }
    }

    public void TreeButtonActivation()
    {
        // Same rules as BallButtonActivation, applied to trees and their Tree components.
        for (int i = 0; i < DataManager.arrTreesActivated.Length; i++)
        {
            if (DataManager.arrTreesActivated[i] >= 0)
            {
                trees[i].GetComponent<Tree>().lockObject.SetActive(false);
                trees[i].GetComponent<Tree>().isActivated = true;
                if (DataManager.arrTreesActivatedItemUsed[i] >= 0)
                {
                    trees[i].GetComponent<Tree>().newObject.SetActive(false);
                }
                else
                {
                    trees[i].GetComponent<Tree>().newObject.SetActive(true);
                }
            }
            else
            {
                trees[i].GetComponent<Tree>().lockObject.SetActive(true);
                trees[i].GetComponent<Tree>().isActivated = false;
                trees[i].GetComponent<Tree>().newObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reads DataManager.activeBallIndex at call time, moving the tick and reskinning the player to
    /// match it.
    /// </summary>
    public void UpdateBallSelection()
    {
        ballSelectionTick.transform.position = balls[DataManager.activeBallIndex].transform.position;
        ChangeBall();
    }

    public void UpdateTreeSelection()
    {
        treeSelectionTick.transform.position = trees[DataManager.activeTreeIndex].transform.position;
        ChangeTree();
    }

    /// <summary>
    /// Sets the tree sprite of every obstacle in every queued ground to gm.treeSprites at the
    /// active index; grounds whose arrObstacles is null are skipped.
    /// </summary>
    private void ChangeTree()
    {
        foreach (GameObject item in DataManager.queueGrounds)
        {
            GameObject[] arrObstacles = item.GetComponent<ObstacleSpawning>().arrObstacles;
            if (arrObstacles == null)
            {
                continue;
            }
            foreach (GameObject obstacle in arrObstacles)
            {
                obstacle.GetComponent<Obstacle>().tree.GetComponent<SpriteRenderer>().sprite = gm.treeSprites[DataManager.activeTreeIndex];
            }
        }
    }

    private void DisableBigItems()
    {
        bigBall.SetActive(false);
        bigTree.SetActive(false);
        btnTrees.GetComponent<Image>().color = grayColor;
        btnBalls.GetComponent<Image>().color = grayColor;
    }

    private void ChangeBall()
    {
        // Trail material, animator controller and skin sprite all come from arrays indexed by
        // activeBallIndex, so each needs an entry for every ball.
        player.GetComponent<TrailRenderer>().material = gm.ballMaterials[DataManager.activeBallIndex];
        player.GetComponent<Player>().skin.GetComponent<Animator>().runtimeAnimatorController = player.GetComponent<Player>().spritePlayerAnim[DataManager.activeBallIndex];
        // With the Animator disabled, the sprite assigned on the next line is what the skin shows.
        player.GetComponent<Player>().skin.GetComponent<Animator>().enabled = false;
        player.GetComponent<Player>().skin.GetComponent<SpriteRenderer>().sprite = player.GetComponent<Player>().spritePlayerSkin[DataManager.activeBallIndex];
        gm.UpdateTextColor();
    }

    /// <summary>
    /// Taps are ignored while a ShowVideoAd run is still polling.
    /// </summary>
    public void VideoAdClicked()
    {
        if (!isDailyVideoAdClicked)
        {
            isDailyVideoAdClicked = true;
            MusicHolder.instance.PlaySound("ButtonClick");
            StartCoroutine(ShowVideoAd());
        }
    }

    public void ResetVideoAdClicked()
    {
        isDailyVideoAdClicked = false;
    }

    /// <summary>
    /// Polls every 0.2 seconds; if no video has loaded by the 21st check (about 4.2 seconds) it
    /// clears the guard and gives up without showing anything.
    /// </summary>
    private System.Collections.IEnumerator ShowVideoAd()
    {
        // The tree tapped for the video, kept while polling in case another item is selected.
        int videoIndex = selectedIndex;
        noOfAttempt = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            noOfAttempt++;
            if (AdManager.Instance.isVideoAdLoaded())
            {
                break;
            }
            if (noOfAttempt > 20)
            {
                isDailyVideoAdClicked = false;
                yield break;
            }
        }
        isDailyVideoAdClicked = false;
        // videoAwarded is reset before the video is shown, and videoAdStatus records which tree
        // the reward belongs to.
        DataManager.videoAwarded = false;
        // Tree 5 maps to status 2, trees 6 to 8 store their own index, and other indexes leave
        // videoAdStatus unchanged.
        if (videoIndex == 5)
        {
            DataManager.videoAdStatus = 2;
        }
        else if (videoIndex > 5)
        {
            DataManager.videoAdStatus = videoIndex;
        }
        AdManager.Instance.ShowRewardBasedVideo();
    }
}
