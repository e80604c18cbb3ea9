/*
 * Loads the player's progress once per session: from the game server when Google Play sign-in
 * succeeded, otherwise from DataManager's local store. All state lives in DataManager's static
 * fields. CreateSaveString flattens them into one comma-separated line of 62 fields, and
 * SplitDataAndSave reads that layout back by index. The server path asks is-db-exist, then either
 * fetches the row with get-data or creates it with save-data. After a server load, a changed play
 * streak or unlock is sent back through update-data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class DBManager : MonoBehaviour {

	public Text txtMsg;
	/// <summary>
	/// Set by UpdateDateDifference and UpdateCustomizeItems when they change a value;
	/// SplitDataAndSave clears it before calling them and writes to the server only if it ends
	/// true.
	/// </summary>
	private bool isUpdated;

	// Use this for initialization
	void Start () {
		// The static flag makes the load run once per app session, so a DBManager started again on
		// a later scene load leaves DataManager as it is.
		if (!DataManager.isDBStartCalled) {
			if (DataManager.isGooglePlayAuthenticated) {
				LoadServerData ();
			} else {
				LoadLocalData ();
			}
			DataManager.isDBStartCalled = true;
		}
	}

	public void LoadServerData(){
		StartCoroutine (CheckDatabaseAvailability ());
	}

	/// <summary>
	/// Field order is shared with SplitDataAndSave: googleID and facebookID at 0 and 1, ball flags
	/// at 2 to 7, tree flags at 8 to 16, their item-used flags at 17 to 22 and 23 to 31, scalar
	/// values at 32 to 58, googleName and fbName at 59 and 60, and isDoubleCoinPurchased at 61.
	/// Adding a field means changing both methods and the count of 62 checked in
	/// CheckDatabaseAvailability.
	/// </summary>
	public string CreateSaveString(){
		string data;
		// Commas in the two names become spaces, so a name can't add fields and shift every index
		// after it.
		data = DataManager.googleID + "," + DataManager.facebookID + "," + DataManager.arrBallsActivated [0] + "," + DataManager.arrBallsActivated [1] + "," + DataManager.arrBallsActivated [2] +
			"," + DataManager.arrBallsActivated [3] + "," + DataManager.arrBallsActivated [4] + "," + DataManager.arrBallsActivated [5] + "," + DataManager.arrTreesActivated [0] +
			"," + DataManager.arrTreesActivated [1] + "," + DataManager.arrTreesActivated [2] + "," + DataManager.arrTreesActivated [3] + "," + DataManager.arrTreesActivated [4] +
			"," + DataManager.arrTreesActivated [5] + "," + DataManager.arrTreesActivated [6] + "," + DataManager.arrTreesActivated [7] + "," + DataManager.arrTreesActivated [8] +
			"," + DataManager.arrBallsActivatedItemUsed [0] + "," + DataManager.arrBallsActivatedItemUsed [1] + "," + DataManager.arrBallsActivatedItemUsed [2] + 
			"," + DataManager.arrBallsActivatedItemUsed [3] + "," + DataManager.arrBallsActivatedItemUsed [4] + "," + DataManager.arrBallsActivatedItemUsed [5] +
			"," + DataManager.arrTreesActivatedItemUsed [0] + "," + DataManager.arrTreesActivatedItemUsed [1] + "," + DataManager.arrTreesActivatedItemUsed [2] + 
			"," + DataManager.arrTreesActivatedItemUsed [3] + "," + DataManager.arrTreesActivatedItemUsed [4] + "," + DataManager.arrTreesActivatedItemUsed [5] + 
			"," + DataManager.arrTreesActivatedItemUsed [6] + "," + DataManager.arrTreesActivatedItemUsed [7] + "," + DataManager.arrTreesActivatedItemUsed [8] + 
			"," + DataManager.lastScore + "," + DataManager.bestScore + "," + DataManager.coins + "," + DataManager.noOfDaysPlayedContinuously + "," + DataManager.lastPlayedDate +
			"," + DataManager.numberOfTreesPassedInWholeGame + "," + DataManager.numberOfTimesGamePlayed + "," + DataManager.numberOfTimesReviveUsed + "," 
			+ DataManager.activeBallIndex + "," + DataManager.activeTreeIndex + "," + DataManager.activeBGIndex + "," + DataManager.superBallInHand + "," +
			DataManager.speedBreakerInHand + "," + DataManager.isVibrateActive + "," + DataManager.isMuteMusic + "," + DataManager.isMuteSound
			 + "," + DataManager.isNightModeActive + "," + DataManager.isAdActive + "," + DataManager.playerRating + "," + DataManager.isPlayerRated + 
			"," + DataManager.activeShopPanelIndex + "," + DataManager.magnetProgressIndex + "," + DataManager.superBallProgressIndex
			+ "," + DataManager.isFBInviteComplete + "," + DataManager.isFacebookLiked + "," + DataManager.isYouTubeSubscribed + "," + DataManager.isTwitterFollowed + "," + DataManager.googleName.Replace (",", " ") + "," + DataManager.fbName.Replace (",", " ") +
			"," + DataManager.isDoubleCoinPurchased;

		return data;
	}

	IEnumerator CheckDatabaseAvailability(){
		//check if db exist
		WWWForm form = new WWWForm ();
		form.AddField ("googleId",DataManager.googleID);

		using(WWW web = new WWW(DataManager.dataServerAddress+"is-db-exist",form)){
			yield return web;

			// After trimming, the body must be exactly a quoted 1; any other reply, an error text
			// included, counts as no stored row and leads to SaveDefaultData.
			if (web.text.Trim () == "\"1\"") {

				//load data from db
				WWWForm form2 = new WWWForm ();
				form2.AddField ("googleId",DataManager.googleID);

				using(WWW web2 = new WWW(DataManager.dataServerAddress+"get-data",form2)){
					yield return web2;
					// A failed request or an error body lacks the line's 62 fields: local data is used instead.
					if (web2.text.Split (',').Length >= 62) {
						SplitDataAndSave (web2.text);
					} else {
						LoadLocalData ();
					}
				}

			}else {
				StartCoroutine (SaveDefaultData());
			}
		}
	
	}
	/// <summary>
	/// Reads the get-data line using CreateSaveString's indices. The ids and names at 0, 1, 59 and
	/// 60 are not read back. int.Parse throws on a non-numeric field, which ends the method with
	/// the earlier fields already assigned.
	/// </summary>
	void SplitDataAndSave(string str){
		print ("Checkpoint ... 1");
		print (str);
		string[] arr = str.Split (',');


		DataManager.arrBallsActivated [0] = int.Parse (arr [2]);
		DataManager.arrBallsActivated [1] = int.Parse (arr [3]);
		DataManager.arrBallsActivated [2] = int.Parse (arr [4]);
		DataManager.arrBallsActivated [3] = int.Parse (arr [5]);
		DataManager.arrBallsActivated [4] = int.Parse (arr [6]);
		DataManager.arrBallsActivated [5] = int.Parse (arr [7]);

		DataManager.arrTreesActivated [0] = int.Parse (arr [8]);
		DataManager.arrTreesActivated [1] = int.Parse (arr [9]);
		DataManager.arrTreesActivated [2] = int.Parse (arr [10]);
		DataManager.arrTreesActivated [3] = int.Parse (arr [11]);
		DataManager.arrTreesActivated [4] = int.Parse (arr [12]);
		DataManager.arrTreesActivated [5] = int.Parse (arr [13]);
		DataManager.arrTreesActivated [6] = int.Parse (arr [14]);
		DataManager.arrTreesActivated [7] = int.Parse (arr [15]);
		DataManager.arrTreesActivated [8] = int.Parse (arr [16]);

		DataManager.arrBallsActivatedItemUsed [0] = int.Parse (arr [17]);
		DataManager.arrBallsActivatedItemUsed [1] = int.Parse (arr [18]);
		DataManager.arrBallsActivatedItemUsed [2] = int.Parse (arr [19]);
		DataManager.arrBallsActivatedItemUsed [3] = int.Parse (arr [20]);
		DataManager.arrBallsActivatedItemUsed [4] = int.Parse (arr [21]);
		DataManager.arrBallsActivatedItemUsed [5] = int.Parse (arr [22]);

		DataManager.arrTreesActivatedItemUsed [0] = int.Parse (arr [23]);
		DataManager.arrTreesActivatedItemUsed [1] = int.Parse (arr [24]);
		DataManager.arrTreesActivatedItemUsed [2] = int.Parse (arr [25]);
		DataManager.arrTreesActivatedItemUsed [3] = int.Parse (arr [26]);
		DataManager.arrTreesActivatedItemUsed [4] = int.Parse (arr [27]);
		DataManager.arrTreesActivatedItemUsed [5] = int.Parse (arr [28]);
		DataManager.arrTreesActivatedItemUsed [6] = int.Parse (arr [29]);
		DataManager.arrTreesActivatedItemUsed [7] = int.Parse (arr [30]);
		DataManager.arrTreesActivatedItemUsed [8] = int.Parse (arr [31]);

	print ("Checkpoint ... 2");
		DataManager.lastScore = int.Parse (arr [32]);
		DataManager.bestScore = int.Parse (arr [33]);
		DataManager.coins = int.Parse (arr [34]);
		DataManager.noOfDaysPlayedContinuously = int.Parse (arr [35]);
		DataManager.lastPlayedDate = arr [36];
		DataManager.numberOfTreesPassedInWholeGame = int.Parse (arr [37]);
		DataManager.numberOfTimesGamePlayed = int.Parse (arr [38]);
		DataManager.numberOfTimesReviveUsed = int.Parse (arr [39]);
		DataManager.activeBallIndex = int.Parse (arr [40]);
		DataManager.activeTreeIndex = int.Parse (arr [41]);
		DataManager.activeBGIndex = int.Parse (arr [42]);
		DataManager.superBallInHand = int.Parse (arr [43]);
		DataManager.speedBreakerInHand = int.Parse (arr [44]);
		DataManager.isVibrateActive = int.Parse (arr [45]);
		DataManager.isMuteMusic = int.Parse (arr [46]);
		DataManager.isMuteSound = int.Parse (arr [47]);
		DataManager.isNightModeActive = int.Parse (arr [48]);
		DataManager.isAdActive = int.Parse (arr [49]);
		DataManager.playerRating = int.Parse (arr [50]);
		DataManager.isPlayerRated = int.Parse (arr [51]);
		DataManager.activeShopPanelIndex = int.Parse (arr [52]);
		DataManager.magnetProgressIndex= int.Parse (arr [53]);
		DataManager.superBallProgressIndex = int.Parse (arr [54]);
		DataManager.isFBInviteComplete =  int.Parse (arr [55]);
		DataManager.isFacebookLiked =  int.Parse (arr [56]);
		DataManager.isYouTubeSubscribed =  int.Parse (arr [57]);
		DataManager.isTwitterFollowed =  int.Parse (arr [58]);

	print ("Checkpoint ... 3 "+arr [59]);
		// Only the first character of the last field is parsed, so anything after that value at
		// the end of the body, such as a line break, is dropped; a value of more than one digit
		// would lose its later digits.
		string temp = arr[61].Substring (0,1);
		print ("Checkpoint ... 4 "+temp);
		DataManager.isDoubleCoinPurchased = int.Parse (temp);

		isUpdated = false;
		UpdateDateDifference ();
		UpdateCustomizeItems ();

		print ("Checkpoint ... 4");
		if (isUpdated) {
			UpdateDataToServer ();
		}
		print ("Checkpoint ... 5");
	}

	/// <summary>
	/// Keeps the consecutive-days streak: a gap of one calendar day extends it, a longer gap
	/// restarts it at 1, and the same day or a later stored date leaves both it and lastPlayedDate
	/// unchanged.
	/// </summary>
	void UpdateDateDifference(){
		string temp = string.Empty;
		DateTime currentDate = System.DateTime.Now; 
		DateTime lastDate;
		// If the stored text doesn't parse, lastDate stays at DateTime's default, the first day of
		// year 1, so the gap is large and the streak restarts at 1.
		DateTime.TryParse (DataManager.lastPlayedDate, out lastDate);

		temp += currentDate.ToString () + " | ";
		temp += lastDate.ToString () + " | ";

		print (temp);

		// Calendar days between the two dates, whatever the hours.
		TimeSpan ts = currentDate.Date.Subtract (lastDate.Date);

		// Example: last played at 23:50 and now 00:10 the next day gives Days 1, so a streak of 2
		// becomes 3; after two days off it drops to 1.
		if (ts.Days == 1) {
			DataManager.noOfDaysPlayedContinuously += 1;
			DataManager.lastPlayedDate = System.DateTime.Now.ToString ();
			isUpdated = true;
		}
		else if (ts.Days > 1) {
			DataManager.noOfDaysPlayedContinuously = 1;
			DataManager.lastPlayedDate = System.DateTime.Now.ToString ();
			isUpdated = true;
		}

	}


	/// <summary>
	/// Used when the server holds no row: it fills DataManager from local storage and posts that as
	/// the first row with save-data. The response is not checked, and unlike LoadLocalData this
	/// path does not run UpdateCustomizeItems.
	/// </summary>
	IEnumerator SaveDefaultData(){
		DataManager.LoadData ();

		//save general data
		WWWForm form = new WWWForm ();
		string data = CreateSaveString ();
		form.AddField ("data", data);

		using(WWW web = new WWW(DataManager.dataServerAddress+"save-data",form)){
			yield return web;
		}
	}

	/// <summary>
	/// Sends the current DataManager state with update-data; FBManger calls it after a Facebook
	/// login and after an invite reward.
	/// </summary>
	public void UpdateDataToServer(){
		StartCoroutine (UpdateData ());
	}
	IEnumerator UpdateData(){

		//save general data
		WWWForm form = new WWWForm ();
		string data = CreateSaveString ();
		form.AddField ("data", data);

		using(WWW web = new WWW(DataManager.dataServerAddress+"update-data",form)){
			yield return web;
		}
	}

	/// <summary>
	/// Offline path: takes DataManager's stored values, then applies the launch count and unlocks.
	/// </summary>
	public void LoadLocalData(){
		DataManager.LoadData ();
		UpdateCustomizeItems ();
	}

	/// <summary>
	/// Runs once per load. It counts this launch, then unlocks items whose value below zero marks
	/// them as locked, setting each to 1: tree 3 after 100 launches, tree 4 on a 3-day streak and
	/// ball 2 on a 2-day streak. Only tree 3's unlock is also saved locally here, through
	/// SaveTreesActivated.
	/// </summary>
	void UpdateCustomizeItems(){
		DataManager.numberOfTimesGamePlayed += 1;
		if (DataManager.numberOfTimesGamePlayed >= 100) {
			if (DataManager.arrTreesActivated [3] < 0) {
				DataManager.arrTreesActivated [3] = 1;
				DataManager.SaveTreesActivated ();
				isUpdated = true;
			}
		}

		if (DataManager.noOfDaysPlayedContinuously >= 3) {
			if (DataManager.arrTreesActivated [4] < 0) {
				DataManager.arrTreesActivated [4] = 1;
				isUpdated = true;
			}
		}

		if (DataManager.noOfDaysPlayedContinuously >= 2) {
			if (DataManager.arrBallsActivated [2] < 0) {
				DataManager.arrBallsActivated [2] = 1;
				isUpdated = true;
			}
		}
	}

}
