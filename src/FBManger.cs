/*
 * Shows the Facebook profile and a friend to beat during play. One instance is kept across scenes,
 * and the newest replaces the old one. After login the name and picture are fetched. The name's
 * callback stores the Facebook id, pushes the save through DBManager and starts the friend lookup,
 * whose ids are posted to get-fb-scores. The returned id and score pairs fill fbID and fbScore,
 * pointer marks the friend on show, and Update counts down to that friend's score while the game
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class FBManger : MonoBehaviour {

	public static FBManger Instance{ get; private set;}

	static bool created = false;

	public Image profilePic, profilePic2;
	public Text profileName, profileName2, txtScore;
	public GameObject fbBG, fbButton, dbManager;
	public GameManager gm;
	public Sprite defaultProfilePic;
	public Shop shop;

	int friendsCount;
	GameObject[] topPlayers;

	void Awake () {
		if (!created) {
			DontDestroyOnLoad(this.gameObject);
			created = true;
			Instance = this;
		} else {
			// A later load of the scene brings a new copy wired to its objects: it replaces the kept one.
			Destroy (Instance.gameObject);
			DontDestroyOnLoad(this.gameObject);
			Instance = this;
		}
	}

	// to be called after google authentication complete.
	public void ReloadFB(){
		Start ();
	}

	// Use this for initialization
	void Start () {
		if (DataManager.isFBLoggedIn) {
			fbButton.SetActive (false);
			ShowFBUserDetails ();
		} else {
			fbButton.SetActive (true);
		}
	}

	public void LoginFB(){
		List<string> permissions = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(permissions, AuthCallback);
	}

	private void AuthCallback (ILoginResult result) {
		ShowFBUserDetails ();
	}

	public void ShowFBUserDetails(){
		if (FB.IsLoggedIn) {
			DataManager.isFBLoggedIn = true;
			fbButton.SetActive (false);
			// Both requests answer asynchronously; DisplayName continues the chain, while
			// GetPicture only sets the sprite.
			FB.API ("/me?fields=name,id", HttpMethod.GET, DisplayName);

			FB.API ("me/picture?type=square&height=128&width=128", HttpMethod.GET, GetPicture);
		} else {
			profilePic.enabled = false;
		}
	}

	public void GetFriendsPlayingThisGame(){
		string query = "/me/friends";
		FB.API (query, HttpMethod.GET, GetFriendsID);
	}

	string friendsID = string.Empty;
	List<object> facebookFriends;
	void GetFriendsID(IGraphResult result){
		IDictionary data = Json.Deserialize (result.RawResult) as IDictionary;
		if (data == null || data ["data"] == null) {
			return;
		}
		List<object> friendList = (List<object>)data["data"];

		// The player's own id goes first, and every id, the last included, is followed by a comma;
		// this text is what get-fb-scores receives.
		friendsID = DataManager.facebookID + ",";
		facebookFriends = (List<object>)data ["data"];

		foreach (object obj in friendList) {
			friendsID += ((Dictionary<string, object>)obj) ["id"] + ",";
		}
		StartCoroutine (GetBestPlayerData());
	}
		
	void GetPicture(IGraphResult result){
		if (result.Error == null && result.Texture != null) {
			profilePic.enabled = true;
			profilePic.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
		}
	}

	void GetBestPlayerPicture(IGraphResult result){
		profilePic2.enabled = true;
		fbBG.SetActive (true);
		if (result.Error == null && result.Texture != null) {
			profilePic2.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
		}
	}

	void DisplayName(IResult result){
		profileName.enabled = true;
		if (result.Error != null) {
		} else {
			profileName.text = "Welcome, " + result.ResultDictionary ["name"].ToString ();
			// facebookID must be set here before ShowBestPlayer, because GetFriendsID puts it in
			// the request and the ranking skips the entry equal to it.
			DataManager.facebookID = result.ResultDictionary ["id"].ToString ();
			DataManager.fbName = result.ResultDictionary ["name"].ToString ();
			dbManager.SetActive (true);
			dbManager.GetComponent<DBManager> ().UpdateDataToServer ();
			ShowBestPlayer ();
		}
	}

	void DisplayBestPlayerName(IResult result){
		if (result.Error != null) {
		} else {
			// Rolling resumes only once the next rival's name has arrived, which also covers the
			// branches that left it false.
			isRollingStarted = true;
			profileName2.text =  result.ResultDictionary ["name"].ToString ();
		}
	}

	public void ShowBestPlayer(){
		GetFriendsPlayingThisGame ();
	}

	bool isRollingStarted;
	/// <summary>
	/// While rolling, the label shows the points still needed. Once the score passes the target,
	/// rolling pauses, pointer moves on past the player's own entry, and the next rival loads. When
	/// no one is left, the player's own best becomes the target and the label just shows the score.
	/// </summary>
	void Update(){
		if (isRollingStarted) {
			// txtScore is tested as a Unity object, so a missing or destroyed label stops the
			// update.
			if (!DataManager.isGameOver && txtScore) {
				if (!DataManager.isNoOneOnTop) {
					txtScore.text = (DataManager.scoreToBeat - DataManager.score).ToString ();
					if ((DataManager.scoreToBeat - DataManager.score) < 0) {
						txtScore.text = "0";
						pointer++;
						bool isNext = false;
						isRollingStarted = false;
						if (pointer < fbID.Length) {
							isNext = true;
							if (fbID [pointer].ToString ().Trim () == DataManager.facebookID.ToString ().Trim ()) {
								isNext = false;
								pointer++;
								if (pointer < fbID.Length) {
									isNext = true;
								}
							}
						}

						if (isNext) {
							DataManager.scoreToBeat = int.Parse (fbScore[pointer]);
							GetUserDetails ();
						} else {
							DataManager.isNoOneOnTop = true;
							fbID [0] = DataManager.facebookID;
							fbScore [0] = DataManager.bestScore.ToString ();
							DataManager.scoreToBeat = DataManager.bestScore;
							pointer = 0;
							GetUserDetails ();
						}
					}
				} else {
					txtScore.text = DataManager.score.ToString ();
				}
			}
		}
	}

	IEnumerator ShowNextBestPlayer(){
			yield return new WaitForSeconds (0.2f);
			ShowBestPlayer ();
	}

	void ShowFBBoard(bool state){
		fbBG.SetActive (state);
		profilePic2.gameObject.SetActive (state);
		profileName2.gameObject.SetActive (state);
		txtScore.gameObject.SetActive (state);
	}
	int pointer;
	IEnumerator GetBestPlayerData(){
		ShowFBBoard (true);

		isRollingStarted = false;
		DataManager.bestPlayerID = DataManager.facebookID;
		pointer = 0;
		int bestScore = DataManager.bestScore;
		DataManager.isNoOneOnTop = false;


		WWWForm form = new WWWForm ();
		form.AddField ("data",friendsID);

		WWW web = new WWW(DataManager.dataServerAddress+"get-fb-scores",form);
		yield return web;
		// TrimString drops the first and last character, so a reply of 0 between two enclosing
		// characters means no scores; the fallbacks then set the player against their own best
		// score.
		if (TrimString (web.text) != "0") {

			string[] arr = web.text.Split (',');
			// Pieces pair up as an id at even positions and its score at odd ones; a reply of
			// fewer than three pieces is treated as no friends.
			int length = arr.Length/2; 
			if (arr.Length > 2) {
				
				fbID = new string[length];
				fbScore = new string[length];
				fbID2 = new string[length];
				fbScore2 = new string[length];
				topPlayers = new GameObject[length];
			
				int i = 0;
				for (int j = 0; j < length; j++) {
					fbID [j] = arr [i];
					fbScore [j] = arr [i + 1];
					i += 2;
				}

				// Removes the first character of the first id and the last character of the last
				// score, the ones enclosing the whole list.
				fbID [0] = fbID[0].Remove (0, 1);
				fbScore [length - 1] = fbScore[length - 1].Remove (fbScore[length - 1].Length-1, 1);

				// Reverses both arrays through fbID2 and fbScore2, so the last pair in the reply
				// becomes index 0, the first rival shown.
				int k = fbID.Length-1;
				int m = 0;
				while (k >= 0) {
					fbID2 [m] = fbID [k];
					fbScore2 [m] = fbScore [k];
					k--;
					m++;
				}
				for(int n=0;n<fbID.Length;n++){
					fbID [n] = fbID2 [n];
					fbScore [n] = fbScore2 [n];
				}

				bool isNext = true;
				pointer = 0;
				// Skips the first entry if it is the player; with no one else left, the player is
				// shown against their own best score.
				if (fbID [pointer].ToString ().Trim () == DataManager.facebookID.ToString ().Trim ()) {
					pointer++;
					if (pointer >= fbID.Length) {
						isNext = false;
					}
				}

				if (isNext) {
					DataManager.scoreToBeat = int.Parse (fbScore[pointer]);
					isRollingStarted = true;
					GetUserDetails ();
				} else {
					DataManager.scoreToBeat = DataManager.bestScore;
					fbID [0] = DataManager.facebookID;
					fbScore [0] =DataManager.bestScore.ToString ();
					GetUserDetails ();
				}
			} else {

				fbID = new string[1];
				fbScore = new string[1];

				DataManager.scoreToBeat = DataManager.bestScore;
				fbID [0] = DataManager.facebookID;
				fbScore [0] =DataManager.bestScore.ToString ();
				GetUserDetails ();
			}
		} else {
			fbID = new string[1];
			fbScore = new string[1];

			DataManager.scoreToBeat = DataManager.bestScore;
			fbID [0] = DataManager.facebookID;
			fbScore [0] =DataManager.bestScore.ToString ();
			GetUserDetails ();
		}
	}

	void GetUserDetails(){
		FB.API ("https://graph.facebook.com/" + fbID [pointer] + "/picture?type=square&height=128&width=128", HttpMethod.GET, GetBestPlayerPicture);
		FB.API ("https://graph.facebook.com/" + fbID [pointer] + "?fields=name,id", HttpMethod.GET, DisplayBestPlayerName);
	}

	/// <summary>
	/// Returns a single space for empty text, so an empty reply never equals 0.
	/// </summary>
	private string TrimString(string str){

		if (str.Length < 1) {
			return " ";
		}
		str = str.Remove (0, 1);
		str = str.Remove (str.Length - 1, 1);
		return str;
	}

	private void OnHideUnity (bool isGameShown)
	{
	}

	string[] fbID, fbScore;
	string[] fbID2, fbScore2;

	public void InviteFiends(){
		FB.AppRequest (
			message: "Come play this great game!",
			to:null,
			filters: null,
			excludeIds: null,
			maxRecipients: null,
			data: string.Empty,
			title: "Football Strike Infinity",
			callback: InviteFriendsCallBack
		);
	}

	void InviteFriendsCallBack(IAppRequestResult result){
		// An invite that is sent and not cancelled gives 1000 coins. Both coin labels are
		// refreshed, the server copy is updated only when Google Play is signed in, and the local
		// save always runs.
		if(!result.Cancelled && result.Error == null){
			DataManager.coins += 1000;
			shop.UpdateCoins ();
			gm.UpdateCoins ();
			if (DataManager.isGooglePlayAuthenticated) {
				dbManager.SetActive (true);
				dbManager.GetComponent<DBManager> ().UpdateDataToServer ();
			}
			DataManager.SaveData ();
		}
	}
}
