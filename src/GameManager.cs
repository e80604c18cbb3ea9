/*
 * Runs one play session of a ball game scene: Start resets the shared DataManager state, builds
 * the first two ground tiles and shows either the menu or the play UI, and Update handles Escape,
 * taps while paused and the score text. Several coroutines tick once per second during play
 * (snowman spawning, the day, evening and night cycle, and the superball and speed breaker
 * countdowns). Each one clears its running flag when it stops, so that Pause and Revive can
 * restart it. The window toggles (settings, customize, shop, gift, tutorial) flip DataManager
 * flags, and Update reads those flags to decide what Escape closes. Restart and HomeClick fade the
 * game container and then reload scene index 1, which runs Start again on a new instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class GameManager : MonoBehaviour {
	public GameObject googleLoginButton,fbLoginButton;
	public GameObject fbContainer;
	public GameObject database;
	public GameObject panelLevelComplete;
	public GameObject panelSettings;
	public GameObject ground;
	public GameObject GameObjectContainer;
	public Text txtScore;
	public Text txtBestScore;
	public GameObject settingsButton;
	public GameObject customizeWindow;
	public GameObject customizeWindow2;
	public GameObject bgGround;
	public GameObject exclamationIcon;
	public GameObject tapToContinue;
	public GameObject pauseButton;
	public Text txtMsg;
	public Text txtSuperBallCount,txtSpeedBreakerCount;
	public MusicHolder musicHolder;
	public GameObject superBallButton, speedBreakerButton;
	public GameObject fbHolder;
	public GameObject whiteBG;

	[Header("Menu Anim")]
	public GameObject menu;
	public GameObject menuAnimation;
	public GameObject menuUI;
	public GameObject signInRequiredUI;
	public GameObject powerUpContainer;
	public GameObject tutorialUI;
	public GameObject quitApplicationUI;

   	[Header("Count Down")]
	public GameObject countDown;
	public Text txtCountDown;

	[Header("Snowman")]
	public GameObject snowmanPrefab;
   	public GameObject giftBox;
	public GameObject giftUI;

	[Header("Coin hit particle")]
	public GameObject coinHitParticlePrefab;

	[Header("ball hit particle")]
	public GameObject[] ballHitParticlePrefab;

	[Header("Tree Sprites")]
	public Sprite[] treeSprites;

	[Header("Tree Shadow Sprites")]
	public Sprite[] treeShadowSprites;

	[Header("Ball Materials")]
	public Material[] ballMaterials;

	[Header("Background Materials")]
	public Material[] bgMaterials;

	[Header("Special Ball Materials")]
	public Material[] specialBallMaterials;

	[Header("Buttons")]
	public GameObject btnShop;
    public GameObject btnHome;
	public GameObject btnPause;

	[Header("Sprits for Button Mode")]
	public Sprite spriteDayMode;
	public Sprite spriteNightMode;

	[Header("Colors")]
	public Color color1;
	public Color color2;
	public Color color3;
	public Color color4;
	public Color color5;
	public Color color6;
	public Color color7;
	public Color color8;

	private GameObject player;
	public string[] messages;
	/// <summary>
	/// Start rebuilds this array from color1 to color6, and UpdateTextColor indexes it by
	/// DataManager.activeBallIndex, so that index has to stay in 0..5.
	/// </summary>
	public Color[] textColors = new Color[6];
	public Color[] textSpecialColors = new Color[2];

	[Header("Shop")]
	public GameObject shopUI;
	public GameObject ratingUI;

	[Header("Coins")]
	public Text txtCoins;
	public GameObject coinImage;
	public GameObject coinPrefab;
	public GameObject mainUI;
	public GameObject coinAnim;

	[Header("Night Mode")]
	public RuntimeAnimatorController whiteRippleAC;
	public RuntimeAnimatorController normalRippleAC;

	public GameObject sunLight;

	public Text txtSeconds;

	public float dayModeTimeSeconds;
	public float eveningModeTimeSeconds;
	public float nightModeTimeSeconds;
	/// <summary>
	/// Seconds of active play counted by UpdateTimer since the last return to normal mode.
	/// </summary>
	private int noOfSeconds;
	bool isTimerRunning = false;
	bool isClimateChangeRunning = false;
	/// <summary>
	/// Counts SnowGenerationTimer ticks, one per second, and is never reset within a scene, so it
	/// is compared against the absolute thresholds in DataManager.snowGenerationDistance.
	/// </summary>
	private int gameDistance;
	/// <summary>
	/// Set while a SnowGenerationTimer coroutine is alive, so Pause does not start a second one.
	/// </summary>
	private bool isSnowGenerationTimer;
	private LTDescr alphaWindow;

	private Vector3 homeButtonPos, storeButtonPos;

	/// <summary>
	/// Power-up duration in seconds for each progress level, indexed by superBallProgressIndex or
	/// magnetProgressIndex; Start overwrites the seven entries with 5 to 25, so those indices must
	/// stay in 0..6.
	/// </summary>
	public int[] powerTimerSeconds = new int [7] ;// for the power ball and coin magnet
	/// <summary>
	/// Elapsed seconds of the current superball; the value survives pause and revive so the
	/// countdown resumes where it stopped.
	/// </summary>
	private int superBallActiveSeconds;
	/// <summary>
	/// True during the four-second blink after a superball ends; SuperBallClicked refuses
	/// activation while it is set.
	/// </summary>
	private bool isBlinkingButton;
	private int speedBreakerActiveSeconds;
	private bool isSuperballTimerRunning, isSpeedBreakerTimerRunning;
	/// <summary>
	/// Eleven entries, so any index into messages must stay in 0..10.
	/// </summary>
	void FillMessages()
	{
		messages = new string[11];
		messages[0] = "Awesome!";
		messages[1] = "You Rock!";
		messages[2] = "Incredible!";
		messages[3] = "Waow!";
		messages[4] = "Absolutely Stunning!";
		messages[5] = "Champion!";
		messages[6] = "So Pro!";
		messages[7] = "Talented!";
		messages[8] = "Next level play!";
		messages[9] = "Unbeatable!";
		messages[10] = "Unmatched skills!";
	}

	/// <summary>
	/// Once the game has been played at least 7 times and the rating window has not yet been shown,
	/// the next restart shows it if the player has not rated (isPlayerRated 0). In every other case
	/// the scene reloads directly.
	/// </summary>
	public void Restart()
	{
		if(DataManager.noOfTimesGamePlayed >= 7 && !DataManager.isRatingWindowShowed)
		{
			// Should show rating window
			if(DataManager.isPlayerRated == 0)
			{
				// active
				ShowRatingWindow();
			}
			else
			{
				// inactive

				ReloadGame();
			}
		}
		else
		{
			ReloadGame();
		}
	}
	/// <summary>
	/// Setting isRatingWindowShowed stops Restart from showing the window again; this method only
	/// hides the level complete panel and does not reload the scene itself.
	/// </summary>
	public void ShowRatingWindow()
	{
		DataManager.isRatingWindowShowed = true;
		DataManager.noOfSecondsAfterRatingWindowShowed = 0;
		ratingUI.SetActive(true);
		panelLevelComplete.SetActive(false);
	}

	/// <summary>
	/// Slides the container 0.7 units down while fading it out over 0.7 seconds.
	/// isTransitionWorking stays set until Start in the reloaded scene clears it.
	/// </summary>
	public void ReloadGame()
	{
		panelLevelComplete.SetActive(false);
		DataManager.isTransitionWorking = true;
		Vector3 pos = GameObjectContainer.transform.position;
		pos.y -= 0.7f;
		LeanTween.move(GameObjectContainer, pos, 0.7f);
		LeanTween.alpha(GameObjectContainer, 0,0.7f);
		StartCoroutine(FadeOutGameContainer());
	}

	IEnumerator FadeOutGameContainer()
	{
		// Waits 0.8 seconds, slightly longer than the 0.7 second tweens, so the fade finishes
		// before the scene is replaced.
		yield return new WaitForSeconds(0.8f);
		// Scene index 1 is replaced by a fresh copy, which destroys this object and its
		// coroutines; Start then runs again on the new instance.
		SceneManager.UnloadSceneAsync(1);
		SceneManager.LoadScene(1);
	}
	/// <summary>
	/// Toggles the settings panel; closing it activates the database object and uploads data
	/// through DBManager.
	/// </summary>
	public void SettingsClicked()
	{
		MusicHolder.instance.PlaySound("ButtonClick");
		if(!DataManager.isSettingWindowActive)
		{
			DataManager.isSettingWindowActive = true;
			panelSettings.SetActive(true);
			panelSettings.GetComponent<Settings>().ShowButtons();
			settingsButton.SetActive(false);
		}
		else
		{
			DataManager.isSettingWindowActive = false;
			panelSettings.GetComponent<Settings>().FadeOut();
			settingsButton.SetActive(true);
			database.SetActive(true);
			database.GetComponent<DBManager>().UpdateDataToServer();
		}
	}

	/// <summary>
	/// Called once per second. First it destroys the current snowman once the player is more than
	/// 20 units below it. When gameDistance reaches the threshold, it spawns a snowman and picks
	/// the next threshold inside a window of 10. Example: lastGeneratedValue 12 gives
	/// Random.Range(14, 20), so 14 to 19 (the int maximum is exclusive), and the next window
	/// becomes 24 to 29.
	/// </summary>
	private void SnowmanGeneration(){
		gameDistance++;
		if(DataManager.snowMan != null){
			if(player.transform.position.y < DataManager.snowMan.transform.position.y - 20.0f){
				Destroy(DataManager.snowMan);
				DataManager.snowMan = null;
			}
		}
		if(gameDistance >= DataManager.snowGenerationDistance){
			GenerateSnowman();
			int lastMaxValue = DataManager.lastGeneratedValue;
			DataManager.lastGeneratedValue += 10;
			DataManager.snowGenerationDistance = Random.Range(lastMaxValue + 2, DataManager.lastGeneratedValue - 2);
		}
	}

	/// <summary>
	/// Ticks every second and stops only when isGameOver is set after the player has started. Pause
	/// sets isGameOver, so pausing ends the coroutine and resuming starts a new one.
	/// </summary>
	private IEnumerator SnowGenerationTimer(){
		isSnowGenerationTimer = true;
		while(true){
			yield return new WaitForSeconds(1.0f);
			if(DataManager.isGameOver && player.GetComponent<Player>().isGameStarted == true){
				isSnowGenerationTimer = false;
				yield break;
			}
			SnowmanGeneration();
		}
	}

	/// <summary>
	/// Counts a second only while the game is running. The three settings are cumulative marks
	/// compared with ==, so they must be whole, increasing numbers to fire. Example: with 30, 60
	/// and 90, evening starts at 30, night at 60, and normal mode returns at 90 with the count
	/// reset to 0. gameModeState records the phase for changeGroundBGColor.
	/// </summary>
	private IEnumerator UpdateTimer(){
		isTimerRunning = true;
		while(true){
			yield return new WaitForSeconds(1.0f);
			if(DataManager.isGameOver == false && player.GetComponent<Player>().isGameStarted == true){
				noOfSeconds++;
				if(noOfSeconds == dayModeTimeSeconds){
					DataManager.gameModeState = 1;
					ChangeToEveningMode();
				}
				else if(noOfSeconds == eveningModeTimeSeconds){
					DataManager.gameModeState = 2;
					ChangeToNightMode();
				}
				else if(noOfSeconds == nightModeTimeSeconds){
					DataManager.gameModeState = 0;
					ChangeToNormalMode();
					noOfSeconds = 0;
				}
			}
			if(DataManager.isGameOver && player.GetComponent<Player>().isGameStarted == true){
				isTimerRunning = false;
				yield break;
			}
		}
	}

	void Update()
	{
		// BEHAVIOUR OF ESC
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the first open window in this order: settings, customize, shop. Only
			// when none of them is open does it show the quit dialog, and not when that dialog or
			// the level complete panel is already up.
			if(DataManager.isSettingWindowActive)
			{
				SettingsClicked();
				return;
			}
			else if(DataManager.isCustomizeWindowActive)
			{
				customizeClick();
				return;
			}
			else if(DataManager.isShopWindowActive)
			{
				ShopClick();
				return;
			}
			else
			{
				if(!DataManager.isQuitApplicationWindowActive && !DataManager.isLevelCompletePanelActive)
				{
					DataManager.isQuitApplicationWindowActive = true;
					quitApplicationUI.SetActive(true);
				}
			}

		}
		// Any click while paused resumes the game through Pause; the return skips the score update
		// for that frame.
		if(DataManager.isPaused && Input.GetMouseButtonDown(0))
		{
			Pause();
			return;
		}
		// The score text is refreshed only during active play; Pause sets isGameOver, so the score
		// also freezes while paused.
		if(DataManager.isGameOver || player.GetComponent<Player>().isGameStarted == false){
			return;
		}

		UpdateScore();
	}

	/// <summary>
	/// Tweens every queued ground tile and bgGround over 2 seconds toward the color of
	/// bgMaterials[6]. Tree entries can be null because RemoveTreeFromSnowManArea destroys
	/// obstacles in place, so each entry is checked. bgMaterials needs at least eight entries,
	/// because changeGroundBGColor uses index 7.
	/// </summary>
	private void ChangeToEveningMode(){

		foreach(GameObject gO in DataManager.queueGrounds){
			LeanTween.color(gO, bgMaterials[6].color, 2.0f);
			GameObject[] arrTrees = gO.GetComponent<ObstacleSpawning>().arrObstacles;
			if(arrTrees != null) {
				foreach(GameObject tree in arrTrees) {
					if(tree != null) {
						tree.GetComponent<Obstacle>().anim.GetComponent<Animator>().runtimeAnimatorController = whiteRippleAC;
						tree.GetComponent<Obstacle>().shadow.GetComponent<SpriteRenderer>().sprite = treeShadowSprites[1];
					}
				}
			}
		}
		LeanTween.color(bgGround, bgMaterials[6].color, 2.0f);

		// Rotates the sun light to the evening angle; ChangeToNormalMode rotates it back to (20,
		// 0, -60).
		LeanTween.rotateLocal(sunLight, new Vector3(-180, 0, -60), 2.0f);

		ChangeBall();
	}

	private void ChangeBall(){
		player.GetComponent<Player>().ChangeBallSkin();
	}

	/// <summary>
	/// Same tile and tree pass as evening mode, but the tween goes to black and the sun is not
	/// rotated.
	/// </summary>
	private void ChangeToNightMode(){

		foreach(GameObject gO in DataManager.queueGrounds){
			LeanTween.color(gO, Color.black, 2.0f);
			GameObject[] arrTrees = gO.GetComponent<ObstacleSpawning>().arrObstacles;
			if(arrTrees != null) {
				foreach(GameObject tree in arrTrees) {
					if(tree != null) {
						tree.GetComponent<Obstacle>().anim.GetComponent<Animator>().runtimeAnimatorController = whiteRippleAC;
						tree.GetComponent<Obstacle>().shadow.GetComponent<SpriteRenderer>().sprite = treeShadowSprites[1];
					}
				}
			}
		}

		LeanTween.color(bgGround, Color.black, 2.0f);

		ChangeBall();
	}

	/// <summary>
	/// Restores the tile color chosen by DataManager.activeBGIndex, the normal ripple animator and
	/// shadow sprite 0.
	/// </summary>
	private void ChangeToNormalMode(){

		foreach(GameObject gO in DataManager.queueGrounds){
			LeanTween.color(gO, bgMaterials[DataManager.activeBGIndex].color, 2.0f);
			GameObject[] arrTrees = gO.GetComponent<ObstacleSpawning>().arrObstacles;
			if(arrTrees != null) {
				foreach(GameObject tree in arrTrees) {
					if(tree != null) {
						tree.GetComponent<Obstacle>().anim.GetComponent<Animator>().runtimeAnimatorController = normalRippleAC;
						tree.GetComponent<Obstacle>().shadow.GetComponent<SpriteRenderer>().sprite = treeShadowSprites[0];
					}
				}
			}
		}
		LeanTween.color(bgGround, bgMaterials[DataManager.activeBGIndex].color, 2.0f);
		LeanTween.rotateLocal(sunLight, new Vector3(20, 0, -60), 2.0f);
		ChangeBall();
	}

	/// <summary>
	/// Clears isClimateChangeRunning 0.2 seconds after it is started.
	/// </summary>
	IEnumerator resetClimateChangeVariable(){
		yield return new WaitForSeconds(0.2f);
		isClimateChangeRunning = false;
	}


	/// <summary>
	/// Hides home and shop, shows pause, the power-ups and the enlarged score, and starts the
	/// snowman timer for the run.
	/// </summary>
	public void ChangeUIToPlayMode(){
		EnablePowerUpContainer();
		LeanTween.scale(btnHome, new Vector3(0,0,0), 0.2f);
		LeanTween.scale(btnShop, new Vector3(0,0,0), 0.2f);
		LeanTween.scale(btnPause, new Vector3(1,1,1), 0.2f);
		LeanTween.scale(powerUpContainer, new Vector3(1,1,1), 0.2f);
		LeanTween.scale(txtScore.transform.gameObject, new Vector3(1.6f, 1.6f, 1f), 0.2f);
	
		LeanTween.scale(txtBestScore.transform.gameObject, new Vector3(0.6f,0.6f,1.0f), 0.2f);

		StartCoroutine(SnowGenerationTimer());
	}

	public void ChangeUIToNormalMode(){

		// ballState is reset before UpdateTextColor so the score text takes the active ball color
		// rather than a power-up color.
		DataManager.ballState = 0;
		UpdateTextColor();
		txtScore.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
		txtBestScore.transform.localScale = new Vector3(0.6f,0.6f,1.0f);
		// The 0.01 second tweens apply these menu scales almost at once, unlike the 0.2 second
		// tweens in ChangeUIToPlayMode.
		LeanTween.scale(btnHome, new Vector3(1,1,1), 0.01f);
		LeanTween.scale(btnShop, new Vector3(1,1,1), 0.01f);
		LeanTween.scale(btnPause, new Vector3(0,0,0), 0.01f);
		LeanTween.scale(powerUpContainer, new Vector3(0,0,0), 0.01f);
		txtScore.text = "Last : " + DataManager.lastScore.ToString();
		txtBestScore.text = "Top Score : " + DataManager.bestScore.ToString();

		LeanTween.scale(txtScore.transform.gameObject, new Vector3(1,1,1), 0.2f);

		LeanTween.scale(txtBestScore.transform.gameObject, new Vector3(1,1,1), 0.2f);
	}

	/// <summary>
	/// Clears game over and puts the player back at x = 0 with isGameStarted false, so play waits
	/// for a new start. The trail is cleared so it draws no streak from the old position. The
	/// container fades in again, and power-up timers that stopped on game over are restarted with
	/// their elapsed counts kept.
	/// </summary>
	public void Revive()
	{
		LeanTween.resumeAll();
		DataManager.numberOfTimesReviveUsed++;
		DataManager.reviveCount++;
		DataManager.isReviveUsed = true;
		DataManager.isGameOver = false;
		DataManager.isLevelCompletePanelActive = false;
		Vector3 newPos = player.transform.position;
		newPos.x = 0;
		player.transform.position = newPos;
		player.GetComponent<Player>().isGameStarted = false;
		player.GetComponent<Player>().RemoveTreeFromCenter();
		player.SetActive(true);
		panelLevelComplete.SetActive(false);
		player.GetComponent<TrailRenderer>().Clear();
		LeanTween.alpha(GameObjectContainer, 0,0.01f);
		alphaWindow = LeanTween.alpha(GameObjectContainer, 1,0.7f);
		StartPowerUpTimer();
	}

	public void UpdateCoins(){
		txtCoins.text = DataManager.coins.ToString();
	}

	void UpdateScore()
	{

		txtScore.text = DataManager.score.ToString();
		// An entry below 0 marks a locked item; each rule sets the entry to 1 and saves it, so it
		// fires once. Ball 1 unlocks at 1500 points only in a run where revive was used, tree 1 at
		// 2500, and ball 3 at 500.
		if(DataManager.score >= 1500 && DataManager.isReviveUsed && DataManager.arrBallsActivated[1] < 0)
		{
			DataManager.arrBallsActivated[1] = 1;
			DataManager.SaveBallsActivated();
			ShowExclamation();
		}
		if(DataManager.score >= 2500 && DataManager.arrTreesActivated[1] < 0)
		{
			DataManager.arrTreesActivated[1] = 1;
			DataManager.SaveTreesActivated();
			ShowExclamation();
		}
		if(DataManager.score >= 500 && DataManager.arrBallsActivated[3] < 0)
		{
			DataManager.arrBallsActivated[3] = 1;
			DataManager.SaveBallsActivated();
			ShowExclamation();
		}
	}
	/// <summary>
	/// Places the snowman 20 units below the player at x = 0 and parents it to the container, so it
	/// moves and fades with the level.
	/// </summary>
	public void GenerateSnowman()
	{
		Vector3 pos = player.transform.position;
		pos.y -= 20;
		pos.x = 0;
		DataManager.snowMan = Instantiate(snowmanPrefab, pos, Quaternion.identity);
		DataManager.snowMan.transform.parent = GameObjectContainer.transform;
		RemoveTreeFromSnowManArea();
	}

	/// <summary>
	/// Destroys obstacles whose tree lies strictly within a band from 1 unit below to 2 units above
	/// the snowman's inner snowman object. Example: a snowman at y -50 gives a band of -51 to -48.
	/// The trees are collected first and destroyed after the loop.
	/// </summary>
	public void RemoveTreeFromSnowManArea()
	{
		if(DataManager.snowMan == null)
		{
			return;
		}
		ArrayList arrList = new ArrayList();
		foreach(GameObject gO in DataManager.queueGrounds){
			GameObject[] arrTrees = gO.GetComponent<ObstacleSpawning>().arrObstacles;
			if(arrTrees != null) {
				foreach(GameObject tree in arrTrees) {
					if(tree != null) {
						float minY = DataManager.snowMan.GetComponent<Snowman>().snowman.transform.position.y - 1.0f;
						float maxY = minY + 3;
						
						if(tree.GetComponent<Obstacle>().tree.transform.position.y < maxY && 
							tree.GetComponent<Obstacle>().tree.transform.position.y > minY)
						{
							arrList.Add(tree);
						}
					}
				}
			}
		}

		for(int i = 0 ; i < arrList.Count; i++)
		{
			Destroy((GameObject)arrList[i]);
		}
	}
	/// <summary>
	/// ballState 1 and 2 use the two special colors; any other value falls back to the color of the
	/// active ball.
	/// </summary>
	public void UpdateTextColor()
	{
		if(DataManager.ballState == 1) // Yellow
		{
			txtScore.color = textSpecialColors[0];
		}
		else if(DataManager.ballState == 2) // Red
		{
			txtScore.color = textSpecialColors[1];
		}
		else
		{
			txtScore.color = textColors[DataManager.activeBallIndex];
		}
	}

	/// <summary>
	/// Assigns the material directly, not through a tween, so a newly built tile matches the
	/// current mode at once. A gameModeState outside 0..2 leaves the material unchanged.
	/// </summary>
	private void changeGroundBGColor(GameObject ground){
		if(DataManager.gameModeState == 0){
			ground.GetComponent<MeshRenderer>().material = bgMaterials[DataManager.activeBGIndex];
		}
		else if(DataManager.gameModeState == 1){
			ground.GetComponent<MeshRenderer>().material = bgMaterials[6];
		}
		else if(DataManager.gameModeState == 2){
			ground.GetComponent<MeshRenderer>().material = bgMaterials[7];
		}
	}

	public void Start()
	{
		powerTimerSeconds[0] = 5;
		powerTimerSeconds[1] = 8;
		powerTimerSeconds[2] = 11;
		powerTimerSeconds[3] = 14;
		powerTimerSeconds[4] = 17;
		powerTimerSeconds[5] = 20;
		powerTimerSeconds[6] = 25;

		tapToContinue.SetActive(false);
		DataManager.isTransitionWorking = false;
		LeanTween.alpha(GameObjectContainer, 0,0.01f);
		alphaWindow = LeanTween.alpha(GameObjectContainer, 1,0.7f);

		DataManager.noOfTimesGamePlayed++;
		DataManager.isReviveUsed = false;
		DataManager.reviveCount = 0;
		DataManager.isLevelCompletePanelActive = false;

		// A GameObject tagged Player must exist: Update, the timers and Pause all dereference this
		// reference.
		player = GameObject.FindWithTag("Player");
		player.transform.parent = GameObjectContainer.transform;
		FillMessages();

		textColors = new Color[6];
		textSpecialColors = new Color[2];
		textColors[0] = color1;
		textColors[1] = color2;
		textColors[2] = color3;
		textColors[3] = color4;
		textColors[4] = color5;
		textColors[5] = color6;
		textSpecialColors[0] = color7;
		textSpecialColors[1] = color8;

		DataManager.gameModeState = 0;

		// The three queues are recreated before any tile is enqueued. Each ground tile is paired
		// with one empty GameObject in the tree queue and one in the coin queue, keeping the three
		// queues the same length.
		DataManager.queueGrounds = new Queue();
		DataManager.queueTreeContainer = new Queue();
		DataManager.queueCoinContainer = new Queue();
		DataManager.noOfGroundsGenerated = 0;
		DataManager.numberOfTreesPassedInASingleGame = 0;

		customizeWindow.SetActive(false);
		customizeWindow2.SetActive(false);
		panelSettings.SetActive(false);
		countDown.SetActive(false);
		shopUI.SetActive(false);
		ratingUI.SetActive(false);
		giftUI.SetActive(false);

		DataManager.score = 0;
		DataManager.nofTreesPassed = 0;
		DataManager.noOfCoinsToGenerate = 2;
		DataManager.snowGenerationCount = 0;
		DataManager.isSuperBallState = false;
		DataManager.isSpeedBreakerMode = false;
		DataManager.isShopWindowActive = false;

		txtBestScore.text = "Top Score : " +  DataManager.bestScore.ToString();
		txtSuperBallCount.text = DataManager.superBallInHand.ToString();
		txtSpeedBreakerCount.text = DataManager.speedBreakerInHand.ToString();

		DataManager.isGameOver = false;

		// GROUND INITIALISATION
		changeGroundBGColor(bgGround);
		gameDistance = 0;
		// Random.Range(5, 12) returns 5 to 11, which stays below the first window built from
		// lastGeneratedValue 12.
		DataManager.snowGenerationDistance = Random.Range(5,12);
		DataManager.lastGeneratedValue = 12;



		GameObject go = Instantiate(ground);
		// Initialise Queues
		changeGroundBGColor(go);
		DataManager.queueGrounds.Enqueue(go);
		DataManager.queueTreeContainer.Enqueue(new GameObject());
		DataManager.queueCoinContainer.Enqueue(new GameObject());

		// The first tile sits 7 units below the prefab position, and the second 19.78 units below
		// it.
		Vector3 pos = go.transform.position;
		pos.y -= 7;
		go.transform.position = pos;

		go = Instantiate(ground);
		changeGroundBGColor(go);
		DataManager.queueGrounds.Enqueue(go);
		DataManager.queueTreeContainer.Enqueue(new GameObject());
		DataManager.queueCoinContainer.Enqueue(new GameObject());
		// Initialise Queues
		pos = go.transform.position;
		pos.y -= 19.78f;
		go.transform.position = pos;

		UpdateTextColor();
		ChangeUIToNormalMode();
		ShowExclamation();
		UpdateCoins();
		fbHolder.GetComponent<FBManger>().profileName.enabled = false;
		fbHolder.GetComponent<FBManger>().profilePic.enabled = false;
		homeButtonPos = btnHome.transform.position;
		storeButtonPos = btnShop.transform.position;
		// The Facebook best-player panel appears only when both Google Play and Facebook are
		// signed in.
		if(DataManager.isGooglePlayAuthenticated && DataManager.isFBLoggedIn)
		{
			fbHolder.SetActive(true);
			fbHolder.GetComponent<FBManger>().ShowBestPlayer();
		}
		if(!DataManager.isSplashScreenClosed)
		{
			mainUI.SetActive(false);
			menuUI.SetActive(true);
			menu.SetActive(true);
		}
		// After HomeClick reloads the scene, the menu is shown instead of play. The Google login
		// button is shown only when Google Play is not authenticated. Otherwise, pending gift
		// boxes are opened.
		if(DataManager.isHomeClicked)
		{
			mainUI.SetActive(false);
			menuUI.SetActive(true);
			if(!DataManager.isGooglePlayAuthenticated)
			{
				fbLoginButton.SetActive(false);
				googleLoginButton.SetActive(true);
			}
			else
			{
				googleLoginButton.SetActive(false);
			}
		}
		else
		{
			OpenGiftBoxesAwarded();
		}
	}

	/// <summary>
	/// Takes one box and opens it. The isGiftBoxOpeningFromGame flag makes GiftClick open the next
	/// box each time the window closes, until none remain.
	/// </summary>
	public void OpenGiftBoxesAwarded()
	{
		if(DataManager.giftBoxInHand > 0)
		{
			DataManager.giftBoxInHand--;
			DataManager.isGiftBoxOpeningFromGame = true;
			GiftClick();
		}
	}

	/// <summary>
	/// Raises fbContainer by 100 units only if revive has not been used; each call adds another
	/// 100.
	/// </summary>
	public void SetButtonPosition()
	{
		if(!DataManager.isReviveUsed)
		{
			Vector3 pos = fbContainer.transform.position;
			pos.y += 100.0f;
			fbContainer.transform.position = pos;
		}
	}

	public void UpdatePowerUpScore()
	{
		txtSuperBallCount.text = DataManager.superBallInHand.ToString();
		txtSpeedBreakerCount.text = DataManager.speedBreakerInHand.ToString();
	}

	/// <summary>
	/// Re-enables the profile name and picture one second after it starts; Start disables both.
	/// </summary>
	IEnumerator ShowFBUser()
	{
		yield return new WaitForSeconds(1.0f);
		fbHolder.GetComponent<FBManger>().profileName.enabled = true;
		fbHolder.GetComponent<FBManger>().profilePic.enabled = true;
	}
	/// <summary>
	/// Starts the day and night cycle only when night mode is enabled (1) and no cycle coroutine is
	/// already running.
	/// </summary>
	public void StartNightModeTimer()
	{
		if(!isTimerRunning && DataManager.isNightModeActive == 1)
		{
			StartCoroutine(UpdateTimer());
		}
	}

	/// <summary>
	/// Shows the icon if any index 0 to 5 holds a ball or tree that is unlocked (0 or more) but not
	/// yet used (below 0).
	/// </summary>
	public void ShowExclamation()
	{
		exclamationIcon.SetActive(false);
		for(int i = 0 ; i < 6; i ++)
		{
			if(DataManager.arrBallsActivated[i] >= 0 &&
			   DataManager.arrBallsActivatedItemUsed[i] < 0)
			{
				exclamationIcon.SetActive(true);
				break;
			}
			else if(DataManager.arrTreesActivated[i] >= 0 &&
			   		DataManager.arrTreesActivatedItemUsed[i] < 0)
			{
				exclamationIcon.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// isMouseDown is cleared before every toggle. Closing the window uploads data through
	/// DBManager.
	/// </summary>
	public void customizeClick()
	{
		MusicHolder.instance.PlaySound("ButtonClick");
		customizeWindow.GetComponent<Customize>().isMouseDown = false;
		if(!DataManager.isCustomizeWindowActive)
		{
			DataManager.isCustomizeWindowActive = true;
			customizeWindow.SetActive(true);
			customizeWindow.GetComponent<Customize>().Initialize();
			customizeWindow2.SetActive(true);
			menuUI.SetActive(false);
			// With tree 5 still locked (entry below 0), a rewarded video is preloaded; videoAdStatus 2
			// marks it as requested from customize, 1 from the shop.
			if(DataManager.arrTreesActivated[5] < 0)
			{
				DataManager.videoAdStatus = 2;
				AdManager.Instance.RequestRewardBasedVideo();
			}
		}
		else
		{
			DataManager.isCustomizeWindowActive = false;
			customizeWindow.GetComponent<Customize>().FadeOut();
			customizeWindow2.SetActive(false);
			database.SetActive(true);
			database.GetComponent<DBManager>().UpdateDataToServer();
			menuUI.SetActive(true);
		}
	}

	/// <summary>
	/// Does nothing before the player starts. Pausing reuses isGameOver, which stops every
	/// per-second coroutine and the score update. Resuming sets isResumed and restores the yellow
	/// or red trail for ballState 1 or 2.
	/// </summary>
	public void Pause()
	{
		if(player.GetComponent<Player>().isGameStarted == false)
		{
			return;
		}
		if(!DataManager.isPaused)
		{
			DataManager.isGameOver = true;
			DataManager.isPaused = true;
			player.GetComponent<Player>().redTrail.SetActive(false);
			player.GetComponent<Player>().yellowTrail.SetActive(false);
			player.GetComponent<Player>().whiteTrail.SetActive(false);
			tapToContinue.SetActive(true);
			pauseButton.SetActive(false);
		}
		else
		{
			DataManager.isResumed = true;
			DataManager.isGameOver = false;
			DataManager.isPaused = false;
			tapToContinue.SetActive(false);
			pauseButton.SetActive(true);
			if(DataManager.ballState == 1)
			{
				player.GetComponent<Player>().yellowTrail.SetActive(true);
			}
			else if(DataManager.ballState == 2)
			{
				player.GetComponent<Player>().redTrail.SetActive(true);
			}
			// The isSnowGenerationTimer, isTimerRunning and power-up timer flags guard against
			// starting a second copy of a coroutine that is still running, which would double the tick rate.
			if(!isSnowGenerationTimer){
				StartCoroutine(SnowGenerationTimer());
			}
			if(!isTimerRunning && DataManager.isNightModeActive == 1)
			{
				StartCoroutine(UpdateTimer());
			}
			if(DataManager.isSuperBallState && !isSuperballTimerRunning)
			{
				StartCoroutine(StartSuperballTimer());
			}
			if(DataManager.isSpeedBreakerMode && !isSpeedBreakerTimerRunning)
			{
				StartCoroutine(SpeedBreakerTimer());
			}
		}
	}
	/// <summary>
	/// Each tick re-checks pause and game over before waiting, then reschedules itself. Pausing
	/// stops the chain without clearing superBallActiveSeconds, so resuming continues from the same
	/// count. isSuperballTimerRunning stays set while a tick waits, so a resume within that second
	/// starts no second chain.
	/// </summary>
	IEnumerator StartSuperballTimer()
	{
		if(DataManager.isPaused || DataManager.isGameOver)
		{
			isSuperballTimerRunning = false;
			yield break;
		}
		isSuperballTimerRunning = true;
		yield return new WaitForSeconds(1.0f);
		superBallActiveSeconds++;
		// Shows the remaining seconds. Example: with noOfSeconds 8, the first tick shows 7 and
		// then shrinks the label over one second.
		txtCountDown.text = (DataManager.noOfSeconds - superBallActiveSeconds).ToString();
		countDown.transform.localScale = new Vector3(1,1,1);
		LeanTween.scale(countDown, new Vector3(0,0,0), 1.0f);
		// isSuperBallState is cleared before ChangeBallSkin so the player's ball returns to its
		// normal skin. The counter is reset so the next superball starts from zero.
		if(superBallActiveSeconds >= DataManager.noOfSeconds)
		{
			countDown.SetActive(false);
			StartCoroutine(BlinkSuperballButton());
			DataManager.isSuperBallState = false;
			player.GetComponent<Player>().ChangeBallSkin();
			superBallActiveSeconds = 0;
			EnablePowerUpButton();
		}
		else
		{
			StartCoroutine(StartSuperballTimer());
		}
	}
	/// <summary>
	/// Ten cycles of 0.2 seconds off and 0.2 seconds on, about 4 seconds in all.
	/// </summary>
	IEnumerator BlinkSuperballButton()
	{
		isBlinkingButton = true;
		for(int i = 0; i < 10; i++)
		{
			yield return new WaitForSeconds(0.2f);
			superBallButton.GetComponent<Image>().enabled = false;
			yield return new WaitForSeconds(0.2f);
			superBallButton.GetComponent<Image>().enabled = true;
		}
		isBlinkingButton = false;
	}
	/// <summary>
	/// Ignored when no superball is in hand or the button is still blinking.
	/// DataManager.noOfSeconds is shared with the speed breaker; hiding both buttons for the
	/// duration keeps the other button from overwriting it. Example: superBallProgressIndex 2 gives
	/// 11 seconds.
	/// </summary>
	public void SuperBallClicked()
	{
		MusicHolder.instance.PlaySound("ButtonClick");
		if(DataManager.superBallInHand <= 0)
		{
			return;
		}
		if(isBlinkingButton)
		{
			return;
		}
		MusicHolder.instance.PlaySound("superBallActivation");
		superBallActiveSeconds = 0;
		DataManager.noOfSeconds = powerTimerSeconds[DataManager.superBallProgressIndex];
		DataManager.superBallInHand--;
		txtSuperBallCount.text = DataManager.superBallInHand.ToString();
		// The state is set before ChangeBallSkin so the skin change reflects the active superball.
		DataManager.isSuperBallState = true;
		player.GetComponent<Player>().ChangeBallSkin();
		StartCoroutine(StartSuperballTimer());
		countDown.SetActive(true);
		countDown.transform.localScale = new Vector3(1,1,1);
		txtCountDown.text = (DataManager.noOfSeconds - superBallActiveSeconds).ToString();
		LeanTween.scale(countDown, new Vector3(0,0,0), 1.0f);
		DisablePowerUpButton();
		
	}

	private void StartPowerUpTimer()
	{
		// Timer for SpeedBreaker
		if(DataManager.isSpeedBreakerMode && !isSpeedBreakerTimerRunning)
		{
			StartCoroutine(SpeedBreakerTimer());
		}
		// Timer for Superball
		if(DataManager.isSuperBallState && !isSuperballTimerRunning)
		{
			StartCoroutine(StartSuperballTimer());
		}
	}

	/// <summary>
	/// Works like StartSuperballTimer, keeping its own counter speedBreakerActiveSeconds across
	/// pause and resume and its own flag isSpeedBreakerTimerRunning.
	/// </summary>
	IEnumerator SpeedBreakerTimer()
	{
		if(DataManager.isPaused || DataManager.isGameOver)
		{
			isSpeedBreakerTimerRunning = false;
			yield break;
		}
		isSpeedBreakerTimerRunning = true;
		yield return new WaitForSeconds(1.0f);
		speedBreakerActiveSeconds++;
		txtCountDown.text = (DataManager.noOfSeconds - speedBreakerActiveSeconds).ToString();
		countDown.transform.localScale = new Vector3(1,1,1);
		LeanTween.scale(countDown, new Vector3(0,0,0), 1.0f);
		// Unlike the superball timer, this one leaves speedBreakerActiveSeconds as it is when it
		// ends; SpeedBreakerClicked resets it to 0 on the next use.
		if(speedBreakerActiveSeconds >= DataManager.noOfSeconds)
		{
			countDown.SetActive(false);
			DataManager.isSpeedBreakerMode = false;
			player.GetComponent<Player>().coinMagnetAnim.SetActive(false);
			EnablePowerUpButton();
		}
		else
		{
			StartCoroutine(SpeedBreakerTimer());
		}
	}

	/// <summary>
	/// Refuses while the speed breaker is already active or none is in hand; its duration comes
	/// from magnetProgressIndex.
	/// </summary>
	public void SpeedBreakerClicked()
	{
		MusicHolder.instance.PlaySound("ButtonClick");
		if(DataManager.isSpeedBreakerMode || DataManager.speedBreakerInHand <= 0)
		{
			return;
		}
		MusicHolder.instance.PlaySound("coinMagnetActivation");
		player.GetComponent<Player>().coinMagnetAnim.SetActive(true);
		DataManager.speedBreakerInHand -= 1;
		txtSpeedBreakerCount.text = DataManager.speedBreakerInHand.ToString();
		speedBreakerActiveSeconds = 0;
		DataManager.noOfSeconds = powerTimerSeconds[DataManager.magnetProgressIndex];
		DataManager.isSpeedBreakerMode = true;
		StartCoroutine(SpeedBreakerTimer());
		countDown.SetActive(true);
		countDown.transform.localScale = new Vector3(1,1,1);
		txtCountDown.text = (DataManager.noOfSeconds - speedBreakerActiveSeconds).ToString();
		LeanTween.scale(countDown, new Vector3(0,0,0), 1.0f);
		DisablePowerUpButton();
	}
	
	/// <summary>
	/// Clears both count labels and hides both buttons, so no second power-up can start while one
	/// is counting down.
	/// </summary>
	private void DisablePowerUpButton()
	{
		txtSpeedBreakerCount.text = string.Empty;
		txtSuperBallCount.text = string.Empty;
		superBallButton.SetActive(false);
		speedBreakerButton.SetActive(false);
	}

	/// <summary>
	/// Restores the counts and pops both buttons in from zero scale over 0.3 seconds.
	/// </summary>
	private void EnablePowerUpButton()
	{
		txtSpeedBreakerCount.text = DataManager.speedBreakerInHand.ToString();
		txtSuperBallCount.text = DataManager.superBallInHand.ToString();
		superBallButton.SetActive(true);
		speedBreakerButton.SetActive(true);
		superBallButton.transform.localScale = new Vector3(0,0,0);
		speedBreakerButton.transform.localScale = new Vector3(0,0,0);
		LeanTween.scale(superBallButton, new Vector3(1,1,1), 0.3f);
		LeanTween.scale(speedBreakerButton, new Vector3(1,1,1), 0.3f);
	}
	public void AdsClick(){
		MusicHolder.instance.PlaySound("ButtonClick");
	}

	/// <summary>
	/// Sign-in is required only to open the shop; closing it is always allowed. If the shop was
	/// opened from the level complete panel through ShopClick2, closing it restarts that panel's
	/// button animation. Opening it preloads a rewarded video and marks it with videoAdStatus 1.
	/// </summary>
	public void ShopClick(){
		MusicHolder.instance.PlaySound("ButtonClick");
		print("Shop click...");
		if(!DataManager.isGooglePlayAuthenticated && !DataManager.isShopWindowActive)
		{
			print("Sign In required...");
			DataManager.isSignRequiredUIOpened = true;
			signInRequiredUI.SetActive(true);
			return;
		}
		if(!DataManager.isShopWindowActive){
			DataManager.isShopWindowActive = true;
			shopUI.SetActive(true);
			shopUI.GetComponent<Shop>().Initialize();
			DataManager.videoAdStatus = 1;
			AdManager.Instance.RequestRewardBasedVideo();
		}
		else{
			if(DataManager.isStoreClickedToGetCoin)
			{
				DataManager.isStoreClickedToGetCoin = false;
				panelLevelComplete.GetComponent<PanelLevelComplete>().StartButtonAnimation();
			}
			DataManager.isShopWindowActive = false;
			shopUI.GetComponent<Shop>().FadeOut();
		}
	}

	public void ShopClick2(){
		MusicHolder.instance.PlaySound("ButtonClick");
		// isStoreClickedToGetCoin is set before the sign-in check, so CloseloginRequiredUI also
		// restarts the panel animation when sign-in is declined.
		DataManager.isStoreClickedToGetCoin = true;
		if(!DataManager.isGooglePlayAuthenticated)
		{
			DataManager.isSignRequiredUIOpened = true;
			signInRequiredUI.SetActive(true);
			return;
		}
		if(!DataManager.isShopWindowActive){
			DataManager.isShopWindowActive = true;
			shopUI.SetActive(true);
			shopUI.GetComponent<Shop>().Initialize();
			DataManager.videoAdStatus = 1;
		}
		else{
			DataManager.isShopWindowActive = false;
			shopUI.SetActive(false);
		}
	}

	/// <summary>
	/// Closing refreshes the coin and power-up counts, and the shop's counts if it is open. When
	/// boxes are being opened from the game, each close takes one more box and reopens. Example: 3
	/// boxes give three openings before the flag clears.
	/// </summary>
	public void GiftClick(){
		MusicHolder.instance.PlaySound("ButtonClick");
		if(!DataManager.isGiftWindowActive)
		{
			giftUI.SetActive(true);
			DataManager.isGiftWindowActive = true;
			giftUI.GetComponent<GiftUI>().ShowBox();
		}
		else
		{
			giftUI.SetActive(false);
			DataManager.isGiftWindowActive = false;
			UpdateCoins();
			txtSuperBallCount.text = DataManager.superBallInHand.ToString();
			txtSpeedBreakerCount.text = DataManager.speedBreakerInHand.ToString();
			if(DataManager.isShopWindowActive)
			{
				shopUI.GetComponent<Shop>().UpdateMagnetAndSuperball();
			}
			if(DataManager.isGiftBoxOpeningFromGame && DataManager.giftBoxInHand > 0)
			{
				DataManager.giftBoxInHand--;
				GiftClick();
			}
			else
			{
				DataManager.isGiftBoxOpeningFromGame = false;
			}
		}
	}

	public void TutorialClick()
	{
		MusicHolder.instance.PlaySound("ButtonClick");
		if(!DataManager.isTutorialWindowActive)
		{
			tutorialUI.SetActive(true);
			DataManager.isTutorialWindowActive = true;
		}
		else
		{
			tutorialUI.SetActive(false);
			DataManager.isTutorialWindowActive = false;
		}
	}

	/// <summary>
	/// Counts unlocked items at indices 1 to 5 whose entry is exactly 1, for balls and trees, so
	/// the count tops out at 10. Only when all ten count, and Google Play is authenticated, is data
	/// uploaded.
	/// </summary>
	public void CheckAndUnlock10ThemeActivation()
	{
		int noOfTimesNonDefaultActivated = 0;
		for(int i = 1; i < 6; i++)
		{
			if(DataManager.arrBallsActivated[i] == 1)
			{
				noOfTimesNonDefaultActivated++;
			}
			if(DataManager.arrTreesActivated[i] == 1)
			{
				noOfTimesNonDefaultActivated++;
			}
		}
		if(noOfTimesNonDefaultActivated >= 10 && DataManager.isGooglePlayAuthenticated)
		{
			database.SetActive(true);
			database.GetComponent<DBManager>().UpdateDataToServer();
		}
	}

	public void FacebookLogin()
	{
		fbHolder.SetActive(true);
	}

	public void DisablePowerUpContainer()
	{
		powerUpContainer.SetActive(false);
		pauseButton.SetActive(false);
	}
	public void EnablePowerUpContainer()
	{
		powerUpContainer.SetActive(true);
		pauseButton.SetActive(true);
	}
	/// <summary>
	/// Switches to the menu in place without reloading the scene.
	/// </summary>
	public void HomeClick2()
	{
		DataManager.isGameInPlayMode = false;

		MusicHolder.instance.PlaySound("ButtonClick");
		DataManager.isHomeClicked = true;
		mainUI.SetActive(false);
		menuUI.SetActive(true);
		if(DataManager.isGooglePlayAuthenticated)
		{
			googleLoginButton.SetActive(false);
		}
	}
	/// <summary>
	/// Sets isHomeClicked before reloading, so Start in the new scene shows the menu instead of
	/// play.
	/// </summary>
	public void HomeClick()
	{
		DataManager.isGameInPlayMode = false;

		MusicHolder.instance.PlaySound("ButtonClick");
		DataManager.isHomeClicked = true;
		panelLevelComplete.SetActive(false);
		ReloadGame();
	}
	
	/// <summary>
	/// Resets the DataManager defaults and loads scene index 0 asynchronously.
	/// </summary>
	public void ReloadForSignIn(){
		DataManager.ResetDefaultValues();
		SceneManager.UnloadSceneAsync(1);
		SceneManager.LoadSceneAsync(0);
	}

	/// <summary>
	/// Mirrors the shop close path: it restarts the level complete button animation if the shop was
	/// opened from that panel.
	/// </summary>
	public void CloseloginRequiredUI(){
		if(DataManager.isStoreClickedToGetCoin)
		{
			DataManager.isStoreClickedToGetCoin = false;
			panelLevelComplete.GetComponent<PanelLevelComplete>().StartButtonAnimation();
		}
		signInRequiredUI.SetActive(false);
		DataManager.isSignRequiredUIOpened = false;
	}
}
