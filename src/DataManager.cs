/*
 * Holds the game's shared state in static fields and moves part of it to and from Unity
 * PlayerPrefs. Every persisted key starts with SAVE_NAME. SaveData writes the scalar values
 * directly, then calls per-value Save helpers, which callers can also use alone to store a single
 * value. LoadData allocates fresh unlock arrays, reads each key or falls back to a fixed default,
 * updates the daily play streak from the stored date, and then fills the arrays through four array
 * Load helpers. ResetDefaultValues touches only session flags, so resetting and loading are
 * separate steps that do not undo each other.
 */
using UnityEngine;

using System.Collections;


using System;

/// <summary>
/// Every member is static, so values belong to the type rather than to any DataManager component
/// and persist across scene loads for the whole run; no instance state is used.
/// </summary>
public class DataManager : MonoBehaviour {



	/// <summary>
	/// The twenty fields from here through isSignRequiredUIOpened, snowMan included, are the ones
	/// ResetDefaultValues sets back to these same initial values; none of them is written to
	/// PlayerPrefs.
	/// </summary>
	public static bool isGameOver = false;

	public static bool isRunningFirstTime = true;

	public static bool isGiftBoxOpeningFromGame = false;

	public static bool isCustomizeWindowActive = false;

	public static bool isReviveUsed = false;

	public static bool isPaused = false;

	public static bool isResumed = false;

	public static bool isSpeedBreakerMode = false;
	
	public static bool isSettingWindowActive = false;
	
	public static bool isShopWindowActive = false;
	
	public static bool isGiftWindowActive = false;

	public static bool isTransitionWorking = false;

	public static bool isFBLoggedIn = false;

	public static GameObject snowMan = null;

	public static bool isSuperBallState = false;

	public static bool isGooglePlayAuthenticated = false;

	public static bool isSplashScreenClosed = false;

	public static bool isDatabaseAvailable = false;

	public static bool isHomeClicked = false;

	public static bool isSignRequiredUIOpened = false;
	
	
	/// <summary>
	/// Has no initializer, so it starts at 0; it is neither persisted nor reset by
	/// ResetDefaultValues.
	/// </summary>
	public static int noOfGroundsGenerated;

	public static int scoreToAward = 3;

	/// <summary>
	/// Non-generic queues hold plain object references, so items must be cast back when dequeued;
	/// nothing in this class fills, clears or saves these three queues.
	/// </summary>
	public static Queue queueGrounds = new Queue ();

	public static Queue queueTreeContainer = new Queue ();

	public static Queue queueCoinContainer = new Queue ();

	public static int nofTreesPassed =  0;
	
	public static float secondsAfterLastTreeApproached = 0;
	
	/// <summary>
	/// Not saved by SaveData; of the score values, only lastScore and bestScore are persisted.
	/// </summary>
	public static int score =  0;
	
	public static int bestScore = 0;

	public static int lastScore =  0;
	
	public static int activeBallIndex =  0;
	
	public static int activeTreeIndex =  0;
	
	public static int activeBGIndex =  0;
	
	public static int giftBoxInHand =  0;

	public static int superBallInHand =  0;

	public static int speedBreakerInHand =  0;

	/// <summary>
	/// Paired with maximumNumberOfTrees as fixed bounds of 10 and 35; neither value is saved or
	/// reset here.
	/// </summary>
	public static int minimumNumberOfTrees = 10;

	public static int maximumNumberOfTrees = 35;

	/// <summary>
	/// Stored as text produced by DateTime.Now.ToString(), so its format follows the current
	/// culture; LoadData parses it back with the culture-dependent DateTime.TryParse.
	/// </summary>
	public static string lastPlayedDate;

	/// <summary>
	/// Has no initializer; LoadData sets it to 1 when no saved value exists.
	/// </summary>
	public static int noOfDaysPlayedContinuously;

	public static int ballState = 0;

	
	/// <summary>
	/// Prefix for every PlayerPrefs key in this class. If it changes, saves made under the old
	/// prefix become unreachable, HasKey returns false for every key, and LoadData falls back to
	/// all defaults, for example 500 coins and a streak of 1.
	/// </summary>
	public static string SAVE_NAME = "Football_Ver_007";

	public static int activeButtonPointer =  1;

	public static int numberOfTreesPassedInASingleGame = 0;

	/// <summary>
	/// This counter is the one SaveData persists; noOfTimesGamePlayed below is a separate field
	/// that is never saved or loaded.
	/// </summary>
	public static int numberOfTimesGamePlayed = 0;

	public static int numberOfTreesPassedInWholeGame = 0;

	/// <summary>
	/// Starts at 0 here, but LoadData sets it to 500 when no saved coins exist, so a new profile's
	/// balance comes from LoadData.
	/// </summary>
	public static int coins = 0;

	public static int numberOfTimesReviveUsed = 0;
	
	
	/// <summary>
	/// Length 6 must match the fixed indexes 0 to 5 used in SaveBallsActivated and
	/// LoadBallsActivated. A shorter array throws IndexOutOfRangeException there, and extra entries
	/// would be neither saved nor loaded.
	/// </summary>
	public static int[] arrBallsActivated = new int[6];
	
	/// <summary>
	/// Length 9 must match the fixed indexes 0 to 8 in SaveTreesActivated and LoadTreesActivated.
	/// </summary>
	public static int[] arrTreesActivated = new int[9];

	/// <summary>
	/// Sized to match arrBallsActivated and saved under its own key name, so the two arrays persist
	/// independently.
	/// </summary>
	public static int[] arrBallsActivatedItemUsed = new int[6];
	
	public static int[] arrTreesActivatedItemUsed = new int[9];
	
	
	public static int noOfCoinsToGenerate = 2;
	
	
	public static int gameModeState = 0 ;
	
	public static int snowGenerationCount = 0;
	
	public static int snowGenerationDistance = 0;

	public static int lastGeneratedValue = 0;


	/// <summary>
	/// Settings are kept as ints because PlayerPrefs stores only int, float and string values;
	/// LoadData defaults each of them to 0 or 1.
	/// </summary>
	public static int isVibrateActive = 0;

	public static int isMuteMusic = 0;

	public static int isMuteSound = 0;

	public static int isNightModeActive = 0;

	public static int isAdActive = 0;

	public static int isPlayerRated = 0;

	public static int playerRating = 0 ;

	/// <summary>
	/// Separate from numberOfTimesGamePlayed; this field is not saved or loaded.
	/// </summary>
	public static int noOfTimesGamePlayed = 0;


	public static int loginAttempt = 0;

	public static string facebookID = "NA";

	public static string googleID;

	public static string bestPlayerID;

	public static bool isDBStartCalled = false;


	public static string googleAdID = 	"YOUR_ADMOB_APP_ID";

	public static string bannerAdID = "YOUR_ADMOB_BANNER_UNIT_ID";

	public static string interstitialAdID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    public static string videoAdID = 	"YOUR_ADMOB_VIDEO_UNIT_ID";

	public static string leaderBoardID = "YOUR_LEADERBOARD_ID";

	public static string googleName = "ss";

	public static string fbName = "NA";

	/// <summary>
	/// The flags from here through isRestartButtonClicked are neither persisted nor touched by
	/// ResetDefaultValues, so they keep their values until other code changes them.
	/// </summary>
	public static bool isContainerMoving = false;

	public static bool isStoreClickedToGetCoin = false;

	public static bool  isNoOneOnTop = true;

	public static bool isMenuAnimRunningFirstTime = true;

	public static int reviveCount = 0;

	public static int videoAdStatus = 0 ;

	public static bool videoAwarded = false;

	public static bool isVideoAdStartedPlaying = false;

	public static bool isVideoFailedToLoad = false;

	public static bool isInterstitialAdStartedPlaying = false;

	public static int scoreToBeat = 0 ;

	public static bool isTutorialWindowActive = false;

	public static bool isQuitApplicationWindowActive = false;

	public static bool isMusicPaused = false;

	public static bool isGameInPlayMode = false;

	public static bool isLevelCompletePanelActive = false;

	public static bool isReviveButtonClicked = false;

	public static bool isRestartButtonClicked = false;


	/// <summary>
	/// This field and the ones through isTwitterFollowed, plus isDoubleCoinPurchased, each have
	/// their own Save helper, which SaveData also calls.
	/// </summary>
	public static int activeShopPanelIndex = 0;

	public static int magnetProgressIndex = 0;

	public static int superBallProgressIndex = 0;

	public static int isFBInviteComplete = 0;

	public static int isFacebookLiked = 0;

	public static int isYouTubeSubscribed = 0;

	public static int isTwitterFollowed = 0;


	public static string dataServerAddress = "http://games.example/football/web/v1/players/";

	public static int noOfSeconds;


	public static int isDoubleCoinPurchased = 0;

	public static bool isRatingWindowShowed = false;

	public static int noOfSecondsAfterRatingWindowShowed = 0;

	public static bool isInterstitialShowedFirstTime = false;

	/// <summary>
	/// Resets only the session flags, the sign-in attempts, the database start flag and the snowMan reference. Scores, coins,
	/// unlocks and settings are left unchanged, so call LoadData to restore the persisted state.
	/// </summary>
	public static void ResetDefaultValues(){

		isGameOver = false;
		
		isRunningFirstTime = true;
		
		isGiftBoxOpeningFromGame = false ;
		
		isCustomizeWindowActive = false ;
		
		isReviveUsed = false ;
		
		isPaused = false ;
		
		isResumed = false ;
		
		isSpeedBreakerMode = false;
		
		isSettingWindowActive = false;
		
		isShopWindowActive = false ;
		
		isGiftWindowActive = false;

		isTransitionWorking = false ;

		isFBLoggedIn = false;

		// Dropping the reference does not destroy the GameObject; it only stops this class from
		// pointing to it.
		snowMan = null;

		isSuperBallState = false;

		isGooglePlayAuthenticated = false;

		isSplashScreenClosed = false;

		isDatabaseAvailable = false;

		isHomeClicked = false;

		isSignRequiredUIOpened = false;

		// The login attempt counter and the database start flag are cleared along with the session
		// flags, so later checks against 0 or false see a fresh session.
		loginAttempt = 0;

		isDBStartCalled = false;

	}


	/// <summary>
	/// Writes the scalar values first, then calls the grouped helpers; every write is a
	/// PlayerPrefs.SetInt or SetString under a SAVE_NAME-prefixed key. Fields that are not listed,
	/// such as score, giftBoxInHand and all session flags, are not persisted.
	/// </summary>
	public static void SaveData(){


		// LoadData does not read this key; it records that a save was made under the current
		// prefix.
		PlayerPrefs.SetString(SAVE_NAME,SAVE_NAME);

		PlayerPrefs.SetInt(SAVE_NAME + "lastScore",lastScore);

		PlayerPrefs.SetInt(SAVE_NAME + "bestScore",bestScore);

		PlayerPrefs.SetInt(SAVE_NAME + "noOfDaysPlayedContinuously",noOfDaysPlayedContinuously);

		// On a first run LoadData sets lastPlayedDate without writing it, so this write is where a
		// first-run date gets stored.
		PlayerPrefs.SetString(SAVE_NAME + "lastPlayedDate",lastPlayedDate);
		
		PlayerPrefs.SetInt(SAVE_NAME + "numberOfTreesPassedInWholeGame",numberOfTreesPassedInWholeGame);
		
		PlayerPrefs.SetInt(SAVE_NAME + "numberOfTimesGamePlayed",numberOfTimesGamePlayed);
		
		PlayerPrefs.SetInt(SAVE_NAME + "numberOfTimesReviveUsed",numberOfTimesReviveUsed);
		
		PlayerPrefs.SetInt(SAVE_NAME + "activeBallIndex",activeBallIndex);
		
		PlayerPrefs.SetInt(SAVE_NAME + "activeTreeIndex",activeTreeIndex);
		
		PlayerPrefs.SetInt(SAVE_NAME + "activeBGIndex",activeBGIndex);

		// The key spelling isVibtateActive must stay identical to the key LoadData reads;
		// otherwise the setting loads as its default of 1.
		PlayerPrefs.SetInt(SAVE_NAME + "isVibtateActive",isVibrateActive);

		PlayerPrefs.SetInt(SAVE_NAME + "isMuteMusic",isMuteMusic);

		PlayerPrefs.SetInt(SAVE_NAME + "isMuteSound",isMuteSound);

		PlayerPrefs.SetInt(SAVE_NAME + "isNightModeActive",isNightModeActive);

		PlayerPrefs.SetInt(SAVE_NAME + "isAdActive",isAdActive);

		// The remaining values are written through helpers, which callers can also invoke on their
		// own to store just one value without a full save.
		SavePlayerRating();

		SaveCoins();
		
		SaveSuperBallInHand();
		
		SaveSpeedBreakerInHand();
		
		SaveBallsActivated();
		
		SaveTreesActivated();
		
		SaveBallsActivatedItemUsed();
		
		SaveTreesActivatedItemUsed();

		SaveActiveShopPanelIndex();

		SaveMagnetProgressIndex();

		SaveSuperBallProgressIndex();

		SaveisFBInviteComplete();

		SaveisFacebookLiked();

		SaveisYouTubeSubscribed();

		SaveisTwitterFollowed();

		SaveisDoubleCoinPurchased();

	}

	public static void SaveisDoubleCoinPurchased(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "isDoubleCoinPurchased",isDoubleCoinPurchased);
		
	}

	public static void SaveisFBInviteComplete(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "isFBInviteComplete",isFBInviteComplete);
		
	}

	public static void SaveisFacebookLiked(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "isFacebookLiked",isFacebookLiked);
		
	}

	public static void SaveisYouTubeSubscribed(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "isYouTubeSubscribed",isYouTubeSubscribed);
		
	}

	public static void SaveisTwitterFollowed(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "isTwitterFollowed",isTwitterFollowed);
		
	}

	public static void SaveActiveShopPanelIndex(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "activeShopPanelIndex",activeShopPanelIndex);
		
	}

	public static void SaveMagnetProgressIndex(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "magnetProgressIndex",magnetProgressIndex);
		
	}

	public static void SaveSuperBallProgressIndex(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "superBallProgressIndex",superBallProgressIndex);
		
	}

	
	/// <summary>
	/// Writes only the coins key, for callers that change the balance and do not need a full
	/// SaveData.
	/// </summary>
	public static void SaveCoins(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "coins",coins);
		
	}
	
	public static void SaveSuperBallInHand(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "superBallInHand",superBallInHand);
		
	}
	
	public static void SaveSpeedBreakerInHand(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "speedBreakerInHand",speedBreakerInHand);
		
	}



	/// <summary>
	/// Reads every persisted value, using a fixed default when a key is missing, so a first run or
	/// a changed SAVE_NAME produces a fresh profile. When the calendar day has changed, it also
	/// writes the streak and the date back right away.
	/// </summary>
	public static void LoadData(){


		// Fresh arrays replace the current ones before loading, so any reference kept elsewhere to
		// the old arrays will not see the loaded values.
		arrBallsActivated = new int[6];
		
		arrTreesActivated = new int[9];
		
		arrBallsActivatedItemUsed = new int[6];

		arrTreesActivatedItemUsed = new int[9];

		if(PlayerPrefs.HasKey(SAVE_NAME + "lastScore")){

			lastScore = PlayerPrefs.GetInt(SAVE_NAME + "lastScore");

		}else {

			lastScore = 0;

		}


		if(PlayerPrefs.HasKey(SAVE_NAME + "bestScore")){
			
			bestScore = PlayerPrefs.GetInt(SAVE_NAME + "bestScore");
			
		}else {
			
			bestScore = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "coins")){
			
			coins = PlayerPrefs.GetInt(SAVE_NAME + "coins");
			
		}else {
			
			// A new profile starts with 500 coins, not 0.
			coins = 500;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "noOfDaysPlayedContinuously")){
			
			noOfDaysPlayedContinuously = PlayerPrefs.GetInt(SAVE_NAME + "noOfDaysPlayedContinuously");
			
		}else {
			
			// A first run counts as day one of the streak.
			noOfDaysPlayedContinuously = 1;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "lastPlayedDate")){
			
			lastPlayedDate = PlayerPrefs.GetString(SAVE_NAME + "lastPlayedDate");
			
		}else {


			// On a first run the date is set to now but not written. Days below then comes out as
			// 0, so the streak stays at 1, and the date is stored only when SaveData runs later.
			lastPlayedDate = DateTime.Now.ToString();
			
		}

		DateTime _now = DateTime.Now;

		DateTime _last;

		// The return value of TryParse is ignored. If parsing fails, for example because the
		// culture's date format changed, _last stays DateTime.MinValue, Days is far above 1, and
		// the streak resets to 1 with the date rewritten.
		DateTime.TryParse(lastPlayedDate, out _last);

		// Subtracting only the Date parts drops the time of day. If the stored date is later than
		// now, for instance after the device clock was set back, Days is negative, neither branch
		// below runs, and the streak and date stay unchanged.
		TimeSpan _difference = _now.Date.Subtract(_last.Date);

		// Days counts calendar days, whatever the hours. With the last play at 22:00 and now 08:00
		// the next day, Days is 1, so the streak goes up by one. Two or more days later Days is 2
		// or more, so the streak resets to 1. On the same day Days is 0 and lastPlayedDate is not
		// moved forward.
		if(_difference.Days == 1){




			noOfDaysPlayedContinuously++;
			
			// The streak and date are written at once instead of waiting for SaveData, so a
			// restart on the same day computes Days as 0 and does not count that day twice.
			PlayerPrefs.SetInt(SAVE_NAME + "noOfDaysPlayedContinuously",noOfDaysPlayedContinuously);

			lastPlayedDate = DateTime.Now.ToString();
			PlayerPrefs.SetString(SAVE_NAME + "lastPlayedDate",lastPlayedDate);


		}else if(_difference.Days > 1){

			noOfDaysPlayedContinuously = 1;

			PlayerPrefs.SetInt(SAVE_NAME + "noOfDaysPlayedContinuously",noOfDaysPlayedContinuously);
			
			lastPlayedDate = DateTime.Now.ToString();
			PlayerPrefs.SetString(SAVE_NAME + "lastPlayedDate",lastPlayedDate);


		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "numberOfTreesPassedInWholeGame")){
			
			numberOfTreesPassedInWholeGame = PlayerPrefs.GetInt(SAVE_NAME + "numberOfTreesPassedInWholeGame");
			
		}else {
			
			numberOfTreesPassedInWholeGame = 0;
			
		}
		
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "numberOfTimesGamePlayed")){
			
			numberOfTimesGamePlayed = PlayerPrefs.GetInt(SAVE_NAME + "numberOfTimesGamePlayed");
			
		}else {
			
			numberOfTimesGamePlayed = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "numberOfTimesReviveUsed")){
			
			numberOfTimesReviveUsed = PlayerPrefs.GetInt(SAVE_NAME + "numberOfTimesReviveUsed");
			
		}else {
			
			numberOfTimesReviveUsed = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "activeBallIndex")){
			
			activeBallIndex = PlayerPrefs.GetInt(SAVE_NAME + "activeBallIndex");
			
		}else {
			
			activeBallIndex = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "activeTreeIndex")){
			
			activeTreeIndex = PlayerPrefs.GetInt(SAVE_NAME + "activeTreeIndex");
			
		}else {
			
			activeTreeIndex = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "activeBGIndex")){
			
			activeBGIndex = PlayerPrefs.GetInt(SAVE_NAME + "activeBGIndex");
			
		}else {
			
			activeBGIndex = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "superBallInHand")){
			
			superBallInHand = PlayerPrefs.GetInt(SAVE_NAME + "superBallInHand");
			
		}else {
			
			// A new profile starts with 2 super balls; speedBreakerInHand below gets the same
			// default.
			superBallInHand = 2;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "speedBreakerInHand")){
			
			speedBreakerInHand = PlayerPrefs.GetInt(SAVE_NAME + "speedBreakerInHand");
			
		}else {
			
			speedBreakerInHand = 2;
			
		}


		if(PlayerPrefs.HasKey(SAVE_NAME + "isVibtateActive")){
			
			isVibrateActive = PlayerPrefs.GetInt(SAVE_NAME + "isVibtateActive");
			
		}else {
			
			// Defaults to 1, as isNightModeActive and isAdActive do below; the other int flags
			// loaded here default to 0.
			isVibrateActive = 1;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isMuteMusic")){
			
			isMuteMusic = PlayerPrefs.GetInt(SAVE_NAME + "isMuteMusic");
			
		}else {
			
			isMuteMusic = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isMuteSound")){
			
			isMuteSound = PlayerPrefs.GetInt(SAVE_NAME + "isMuteSound");
			
		}else {
			
			isMuteSound = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isNightModeActive")){
			
			isNightModeActive = PlayerPrefs.GetInt(SAVE_NAME + "isNightModeActive");
			
		}else {
			
			isNightModeActive = 1;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isAdActive")){
			
			isAdActive = PlayerPrefs.GetInt(SAVE_NAME + "isAdActive");
			
		}else {
			
			isAdActive = 1;
			
		}

		// playerRating and isPlayerRated are read separately here but written together by
		// SavePlayerRating.
		if(PlayerPrefs.HasKey(SAVE_NAME + "playerRating")){
			
			playerRating = PlayerPrefs.GetInt(SAVE_NAME + "playerRating");
			
		}else {
			
			playerRating = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "isPlayerRated")){
			
			isPlayerRated = PlayerPrefs.GetInt(SAVE_NAME + "isPlayerRated");
			
		}else {
			
			isPlayerRated = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "activeShopPanelIndex")){
			
			activeShopPanelIndex = PlayerPrefs.GetInt(SAVE_NAME + "activeShopPanelIndex");
			
		}else {
			
			activeShopPanelIndex = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "magnetProgressIndex")){
			
			magnetProgressIndex = PlayerPrefs.GetInt(SAVE_NAME + "magnetProgressIndex");
			
		}else {
			
			magnetProgressIndex = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "superBallProgressIndex")){
			
			superBallProgressIndex = PlayerPrefs.GetInt(SAVE_NAME + "superBallProgressIndex");
			
		}else {
			
			superBallProgressIndex = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isFBInviteComplete")){
			
			isFBInviteComplete = PlayerPrefs.GetInt(SAVE_NAME + "isFBInviteComplete");

		}else {
			
			isFBInviteComplete = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isFacebookLiked")){
			
			isFacebookLiked = PlayerPrefs.GetInt(SAVE_NAME + "isFacebookLiked");
			
		}else {
			
			isFacebookLiked = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isYouTubeSubscribed")){
			
			isYouTubeSubscribed = PlayerPrefs.GetInt(SAVE_NAME + "isYouTubeSubscribed");
			
		}else {
			
			isYouTubeSubscribed = 0;
			
		}

		if(PlayerPrefs.HasKey(SAVE_NAME + "isTwitterFollowed")){
			
			isTwitterFollowed = PlayerPrefs.GetInt(SAVE_NAME + "isTwitterFollowed");
			
		}else {
			
			isTwitterFollowed = 0;
			
		}


		if(PlayerPrefs.HasKey(SAVE_NAME + "isDoubleCoinPurchased")){
			
			isDoubleCoinPurchased = PlayerPrefs.GetInt(SAVE_NAME + "isDoubleCoinPurchased");
			
		}else {
			
			isDoubleCoinPurchased = 0;
			
		}


		// Must run after the arrays are reallocated at the top of this method, because these
		// helpers write into the current arrays and do not create them.
		LoadBallsActivated();

		LoadTreesActivated();

		LoadBallsActivatedItemUsed();

		LoadTreesActivatedItemUsed();
	}



	/// <summary>
	/// Writes both rating keys together, and SaveData calls it as part of a full save.
	/// </summary>
	public static void SavePlayerRating(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "isPlayerRated",isPlayerRated);
		
		PlayerPrefs.SetInt(SAVE_NAME + "playerRating",playerRating);
		
	}
	
	/// <summary>
	/// Writes one key per index by appending the index to the name: index 3 becomes SAVE_NAME +
	/// "arrBallsActivated3". The indexes 0 to 5 are fixed to match the array length of 6.
	/// </summary>
	public static void SaveBallsActivated(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivated"+0,arrBallsActivated[0]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivated"+1,arrBallsActivated[1]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivated"+2,arrBallsActivated[2]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivated"+3,arrBallsActivated[3]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivated"+4,arrBallsActivated[4]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivated"+5,arrBallsActivated[5]);

		
	}
	
	/// <summary>
	/// Index 0 defaults to 0 and indexes 1 to 5 default to -1, so in a new profile only the first
	/// entry is 0. Each index is checked on its own, so a partly written set keeps its stored
	/// entries and defaults the others.
	/// </summary>
	public static void LoadBallsActivated(){
		
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivated"+0)){
			
			arrBallsActivated[0] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivated"+0);
			
		}else {
			
			arrBallsActivated[0] = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivated"+1)){
			
			arrBallsActivated[1] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivated"+1);
			
		}else {
			
			arrBallsActivated[1] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivated"+2)){
			
			arrBallsActivated[2] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivated"+2);
			
		}else {
			
			arrBallsActivated[2] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivated"+3)){
			
			arrBallsActivated[3] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivated"+3);
			
		}else {
			
			arrBallsActivated[3] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivated"+4)){
			
			arrBallsActivated[4] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivated"+4);
			
		}else {
			
			arrBallsActivated[4] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivated"+5)){
			
			arrBallsActivated[5] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivated"+5);
			
		}else {
			
			arrBallsActivated[5] = -1;
			
		}
	
		
	}
	
	/// <summary>
	/// Uses the same key scheme as the ball list, over the fixed indexes 0 to 8 of the nine-entry
	/// array.
	/// </summary>
	public static void SaveTreesActivated(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+0,arrTreesActivated[0]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+1,arrTreesActivated[1]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+2,arrTreesActivated[2]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+3,arrTreesActivated[3]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+4,arrTreesActivated[4]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+5,arrTreesActivated[5]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+6,arrTreesActivated[6]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+7,arrTreesActivated[7]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivated"+8,arrTreesActivated[8]);
		
	}
	
	/// <summary>
	/// Defaults follow the ball list: 0 for index 0 and -1 for indexes 1 to 8, each read
	/// independently of the others.
	/// </summary>
	public static void LoadTreesActivated(){
		
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+0)){
			
			arrTreesActivated[0] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+0);
			
		}else {
			
			arrTreesActivated[0] =  0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+1)){
			
			arrTreesActivated[1] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+1);
			
		}else {
			
			arrTreesActivated[1] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+2)){
			
			arrTreesActivated[2] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+2);
			
		}else {
			
			arrTreesActivated[2] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+3)){
			
			arrTreesActivated[3] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+3);
			
		}else {
			
			arrTreesActivated[3] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+4)){
			
			arrTreesActivated[4] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+4);
			
		}else {
			
			arrTreesActivated[4] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+5)){
			
			arrTreesActivated[5] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+5);
			
		}else {
			
			arrTreesActivated[5] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+6)){
			
			arrTreesActivated[6] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+6);
			
		}else {
			
			arrTreesActivated[6] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+7)){
			
			arrTreesActivated[7] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+7);
			
		}else {
			
			arrTreesActivated[7] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivated"+8)){
			
			arrTreesActivated[8] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivated"+8);
			
		}else {
			
			arrTreesActivated[8] =  -1;
			
		}
		
	}
	
	
	/// <summary>
	/// The key name arrBallsActivatedItemUsed plus an index never collides with the
	/// arrBallsActivated keys, even though both cover indexes 0 to 5.
	/// </summary>
	public static void SaveBallsActivatedItemUsed(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+0,arrBallsActivatedItemUsed[0]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+1,arrBallsActivatedItemUsed[1]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+2,arrBallsActivatedItemUsed[2]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+3,arrBallsActivatedItemUsed[3]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+4,arrBallsActivatedItemUsed[4]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+5,arrBallsActivatedItemUsed[5]);
		
		
	}
	
	/// <summary>
	/// Uses the same 0-then-minus-1 defaults as LoadBallsActivated but reads its own keys, so the
	/// two arrays can hold different values after loading.
	/// </summary>
	public static void LoadBallsActivatedItemUsed(){
		
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivatedItemUsed"+0)){
			
			arrBallsActivatedItemUsed[0] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+0);
			
		}else {
			
			arrBallsActivatedItemUsed[0] = 0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivatedItemUsed"+1)){
			
			arrBallsActivatedItemUsed[1] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+1);
			
		}else {
			
			arrBallsActivatedItemUsed[1] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivatedItemUsed"+2)){
			
			arrBallsActivatedItemUsed[2] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+2);
			
		}else {
			
			arrBallsActivatedItemUsed[2] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivatedItemUsed"+3)){
			
			arrBallsActivatedItemUsed[3] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+3);
			
		}else {
			
			arrBallsActivatedItemUsed[3] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivatedItemUsed"+4)){
			
			arrBallsActivatedItemUsed[4] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+4);
			
		}else {
			
			arrBallsActivatedItemUsed[4] = -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrBallsActivatedItemUsed"+5)){
			
			arrBallsActivatedItemUsed[5] = PlayerPrefs.GetInt(SAVE_NAME + "arrBallsActivatedItemUsed"+5);
			
		}else {
			
			arrBallsActivatedItemUsed[5] = -1;
			
		}
	
		
	}



	/// <summary>
	/// Writes the fixed indexes 0 to 8, so the array must keep at least nine entries.
	/// </summary>
	public static void SaveTreesActivatedItemUsed(){
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+0,arrTreesActivatedItemUsed[0]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+1,arrTreesActivatedItemUsed[1]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+2,arrTreesActivatedItemUsed[2]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+3,arrTreesActivatedItemUsed[3]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+4,arrTreesActivatedItemUsed[4]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+5,arrTreesActivatedItemUsed[5]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+6,arrTreesActivatedItemUsed[6]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+7,arrTreesActivatedItemUsed[7]);
		
		PlayerPrefs.SetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+8,arrTreesActivatedItemUsed[8]);
		
	}
	
	/// <summary>
	/// Index 0 defaults to 0 and indexes 1 to 8 default to -1, read independently of
	/// arrTreesActivated.
	/// </summary>
	public static void LoadTreesActivatedItemUsed(){
		
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+0)){
			
			arrTreesActivatedItemUsed[0] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+0);
			
		}else {
			
			arrTreesActivatedItemUsed[0] =  0;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+1)){
			
			arrTreesActivatedItemUsed[1] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+1);
			
		}else {
			
			arrTreesActivatedItemUsed[1] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+2)){
			
			arrTreesActivatedItemUsed[2] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+2);
			
		}else {
			
			arrTreesActivatedItemUsed[2] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+3)){
			
			arrTreesActivatedItemUsed[3] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+3);
			
		}else {
			
			arrTreesActivatedItemUsed[3] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+4)){
			
			arrTreesActivatedItemUsed[4] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+4);
			
		}else {
			
			arrTreesActivatedItemUsed[4] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+5)){
			
			arrTreesActivatedItemUsed[5] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+5);
			
		}else {
			
			arrTreesActivatedItemUsed[5] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+6)){
			
			arrTreesActivatedItemUsed[6] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+6);
			
		}else {
			
			arrTreesActivatedItemUsed[6] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+7)){
			
			arrTreesActivatedItemUsed[7] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+7);
			
		}else {
			
			arrTreesActivatedItemUsed[7] =  -1;
			
		}
		
		if(PlayerPrefs.HasKey(SAVE_NAME + "arrTreesActivatedItemUsed"+8)){
			
			arrTreesActivatedItemUsed[8] = PlayerPrefs.GetInt(SAVE_NAME + "arrTreesActivatedItemUsed"+8);
			
		}else {
			
			arrTreesActivatedItemUsed[8] =  -1;
			
		}
		
	}



}
