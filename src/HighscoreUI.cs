/*
 * Drives a two-tab leaderboard screen: Facebook friends' high scores and a Google-based top-roll
 * list, each shown as rows in a container the player drags vertically. Initialize records the
 * friends container's position as the lower scroll bound. When Facebook is logged in, it starts
 * the friends chain: a Graph request for friends, a POST of their IDs to the game server, then
 * GetUserDetails and GetPicture building rows one at a time through the shared pointer.
 * TopRollClick clears and refetches the Google rows, which fillGoogleData builds in one pass. Both
 * loaders also set barHeight and an upper scroll bound, which Update reads.
 */
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class HighscoreUI : MonoBehaviour {

    public GameObject HighscoreBoxPrefab;
    public GameObject LeaderBoxPrefab;
    public Text title;
    public GameObject container;
    public GameObject googleLeaderContainer;
    public GameObject btnHighScore;
    public GameObject btnTopRoll;
    public GameObject btnFBLogin;
    public Color grayColor;
    public Color lightBlueColor;
    public Color darkBlueColor;

    private GameObject HighScoreBox;
    private GameObject LeaderBox;

    public FBManger fbManager;

    //For scroll container.
    private GameObject[] topPlayers;
    private Vector3 startPos;
    private Vector3 endPos;
    public bool isMouseDown;
    private float smoothingValue;
    private float barHeight;
    private float containerTopLimit;
    private int lineSpace = 10;


    public GameObject FBManagerGameObject;

    private bool isTopRollWindowActive;
    private bool isMouseMoved;

    private int friendsCount;
    private List<object> facebookFriends;
    private string friendsID = string.Empty;

    private string[] fbID;
    private string[] fbScore;

    private int yPos = 1000;
    private int pointer = 0;

    private int containerMoveTarget;
    private int googleContainerMoveTarget;

    private int[] test = new int[20];

    private string[] googleCount;
    private string[] googleName;
    private string[] googleScore;

    private GameObject[] googleTopPlayers;

    /// <summary>
    /// Drag scrolling works in steps. While the button is held, each time the pointer has moved
    /// more than 0.25 world units vertically since the last step, the active list moves 20 units
    /// the same way, so step size does not depend on drag speed. The bound is checked before the
    /// step, so the list can pass it by less than 20.
    /// </summary>
    void Update() {
        if (this.isMouseDown == false) {
            if (Input.GetMouseButtonDown(0)) {
                this.startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                this.isMouseDown = true;

                this.isMouseMoved = false;
            }
        } else {
            this.endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            float yValue = Mathf.Abs(this.startPos.y - this.endPos.y);
            if (yValue > 0.25f) {
                // This shared flag stays set from the first step until the button is released, so
                // other scripts can tell a drag from a tap.
                DataManager.isContainerMoving = true;
                if (this.endPos.y > this.startPos.y) {
                    isMouseMoved = true;
                    if (this.isTopRollWindowActive) {
                        // googleContainerMoveTarget and containerMoveTarget are the upper bounds of
                        // the two lists, each recomputed when its list loads, and containerTopLimit
                        // the lower bound.
                        if (this.googleLeaderContainer.transform.position.y < this.googleContainerMoveTarget) {
                            Vector3 pos = this.googleLeaderContainer.GetComponent<RectTransform>().position;
                            pos.y += 20f;
                            this.googleLeaderContainer.GetComponent<RectTransform>().position = pos;
                        }
                    } else {
                        if (this.container.transform.position.y < this.containerMoveTarget) {
                            Vector3 pos = this.container.GetComponent<RectTransform>().position;
                            pos.y += 20f;
                            this.container.GetComponent<RectTransform>().position = pos;
                        }
                    }                    
                } else {
                    isMouseMoved = true;
                    if (this.isTopRollWindowActive) {
                        if (this.googleLeaderContainer.transform.position.y > this.containerTopLimit) {
                            Vector3 pos = this.googleLeaderContainer.GetComponent<RectTransform>().position;
                            pos.y -= 20f;
                            this.googleLeaderContainer.GetComponent<RectTransform>().position = pos;
                        }
                    } else {
                        if (this.container.transform.position.y > this.containerTopLimit) {
                            Vector3 pos = this.container.GetComponent<RectTransform>().position;
                            pos.y -= 20f;
                            this.container.GetComponent<RectTransform>().position = pos;
                        }
                    }                    
                }
                // Resetting the start point makes each 20-unit step need a fresh 0.25 units of
                // drag.
                this.startPos = this.endPos;
            }

            if (Input.GetMouseButtonUp(0)) {
                this.isMouseDown = false;
                DataManager.isContainerMoving = false;
            }
        }
    }

    public void Initialize() {        
        // Recorded each time the screen opens; Back returns the friends list here, and both lists
        // stop scrolling down at this height.
        this.containerTopLimit = this.container.transform.position.y;

        if (FB.IsLoggedIn) {
            this.btnFBLogin.SetActive(false);
            this.container.SetActive(true);
            GetFriendsPlayingThisGame();
        } else {
            this.btnFBLogin.SetActive(true);
        }

        // Selects the high-score tab, and plays the click sound, on every open.
        this.HighScoreClick();

        // Row spacing is set after the friends request is sent and is read when rows are built in
        // the request callbacks. One device model gets 100 instead of 10.
        lineSpace = 10;

        if (SystemInfo.deviceModel == "Google Pixel 2 XL") {
            lineSpace = 100;
        }
    }
    public void FacebookLoginClick() {
        FBManagerGameObject.SetActive(true);
        MusicHolder.instance.PlaySound("ButtonClick");
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, this.AuthCallback);
    }

    /// <summary>
    /// Called whether the login succeeded, failed or was cancelled; ShowFBUserDetails checks
    /// FB.IsLoggedIn itself.
    /// </summary>
    void AuthCallback(ILoginResult result) {
        this.ShowFBUserDetails();
    }

    public void ShowFBUserDetails() {
        if (FB.IsLoggedIn) {
            DataManager.isFBLoggedIn = true;

            this.btnFBLogin.SetActive(false);
            this.container.SetActive(true);

            this.fbManager.ReloadFB();

            this.GetFriendsPlayingThisGame();
        }
    }

    private void changeColorToGray() {
        this.btnHighScore.GetComponent<Image>().color = this.grayColor;
        this.btnTopRoll.GetComponent<Image>().color = this.grayColor;
    }

    public void HighScoreClick() {
        this.isMouseDown = false;
        this.isMouseMoved = false;

        this.isTopRollWindowActive = false;

        MusicHolder.instance.PlaySound("ButtonClick");
        this.title.text = "HIGH-SCORES";
        // Uses the stored DataManager flag, not FB.IsLoggedIn, to choose between the login button
        // and the friends list.
        if (DataManager.isFBLoggedIn == false) {
            this.btnFBLogin.SetActive(true);
        } else {
            this.btnFBLogin.SetActive(false);
            this.container.SetActive(true);
        }            
        this.googleLeaderContainer.SetActive(false);

        this.changeColorToGray();
        this.btnHighScore.GetComponent<Image>().color = this.lightBlueColor;
    }

    public void GetFriendsPlayingThisGame() {
        string query = "/me/friends";
        FB.API(query, HttpMethod.GET, this.GetFriendsID);
    }
    
    void GetFriendsID(IGraphResult result) {
        // A reply that is not a JSON object, or that has no "data" entry, ends the chain with no
        // rows.
        Dictionary<string, object> data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        if (data == null || !data.ContainsKey("data")) {
            return;
        }

        List<System.Object> friendList = (List<System.Object>)data["data"];
        // Builds a comma-separated list that starts with the player's own ID and ends with a
        // comma; own ID 1 with friends 2 and 3 gives "1,2,3,".
        this.friendsID = DataManager.facebookID + ",";
        this.facebookFriends = (List<System.Object>)data["data"];

        foreach (var friend in friendList) {
            this.friendsID += (friend as Dictionary<string, object>)["id"] + ",";
        }

        StartCoroutine(this.GetFriendsScoreFromServer());
    }

    private IEnumerator GetFriendsScoreFromServer() {
        
        // Reset so a reload writes from the first row again; the one-slot arrays are kept only
        // when the server has no scores.
        this.fbID = new string[1];
        this.fbScore = new string[1];
        this.pointer = 0;
        this.yPos = 1000;

        WWWForm form = new WWWForm();
        form.AddField("data", this.friendsID);
        

        WWW www = new WWW(DataManager.dataServerAddress + "get-fb-scores", form);
        yield return www;

        print("Highscore Data = " + www.text);

        // TrimString is used only for this check. The split runs on the raw text, so the first ID
        // and the last score still carry the wrapping characters, which are removed below.
        if (this.TrimString(www.text) != "0") {
            string[] resultsList = www.text.Split(',');

            // Items are read as ID, score pairs, and an odd last item is dropped. Six items give
            // three rows, with fbID[2] and fbScore[2] taken from items 4 and 5.
            int totalLeaders = resultsList.Length / 2;

            fbID = new string[totalLeaders];
            fbScore = new string[totalLeaders];            
            this.topPlayers = new GameObject[totalLeaders];

            int counter = 0;
            for (int i = 0; i < totalLeaders; i++) {
                this.fbID[i] = resultsList[counter];
                this.fbScore[i] = resultsList[counter + 1];
                counter = counter + 2;
            }

            // Strips the reply's opening character from the first ID and its closing character
            // from the last score.
            this.fbID[0] = this.fbID[0].Remove(0, 1);
            this.fbScore[totalLeaders - 1] = this.fbScore[totalLeaders - 1].Remove(this.fbScore[totalLeaders - 1].Length - 1, 1);
        } else {
            // With no server scores, the list is just the player's own row, using the current
            // DataManager.score.
            this.fbID[0] = DataManager.facebookID;
            this.fbScore[0] = DataManager.score.ToString();
            this.topPlayers = new GameObject[1];
        }        
        www.Dispose();

        // Must run before the scroll bound below, because it measures barHeight from the first
        // row.
        this.GetUserDetails();

        // Upper scroll bound: seven rows fit without scrolling, and each extra row adds one row
        // pitch. With 10 rows, barHeight 80 and lineSpace 10, the bound is 3 × 90 = 270 above the
        // lower bound.
        this.containerMoveTarget = (int)this.containerTopLimit;
        if (this.fbID.Length >= 7) {
            this.containerMoveTarget += (this.fbID.Length-7) * (int)(this.barHeight + this.lineSpace);
        }
    }

    /// <summary>
    /// Builds row number pointer and asks Facebook for that ID's picture and name. Only GetPicture
    /// advances pointer and calls this again, so each row waits for the previous row's picture
    /// reply.
    /// </summary>
    void GetUserDetails() {
        this.HighScoreBox = Instantiate(this.HighscoreBoxPrefab, this.container.transform);
        this.topPlayers[this.pointer] = this.HighScoreBox;

        Vector3 pos = this.HighScoreBox.GetComponent<RectTransform>().position;
        this.barHeight = this.HighScoreBox.GetComponent<RectTransform>().rect.height;
        // Each row is shifted down from the prefab position by one pitch per earlier row; row 2
        // with height 80 and lineSpace 10 sits 180 lower.
        pos.y = pos.y - (this.pointer * (this.HighScoreBox.GetComponent<RectTransform>().rect.height + this.lineSpace));
        this.HighScoreBox.GetComponent<RectTransform>().position = pos;

        FB.API("https://graph.facebook.com/" + this.fbID[this.pointer] + "/picture?type=square&height=128&width=128", HttpMethod.GET, this.GetPicture);
        GameObject box = this.HighScoreBox;
        // The lambda captures this row, so the name lands on it even after HighScoreBox has moved
        // on to a later row.
        FB.API("https://graph.facebook.com/" + this.fbID[this.pointer] + "?fields=name,id", HttpMethod.GET, result => this.DisplayName(result, box));
    }

    private string TrimString(string str) {
        // Removes one character from each end; a reply too short for that (a failed request) counts
        // as no scores.
        if (str.Length < 2) {
            return "0";
        }
        str = str.Remove(0, 1);
        str = str.Remove(str.Length - 1, 1);

        return str;
    }

    void GetPicture(IGraphResult result) {
        // Picture, score and rank go to the newest row at the current pointer. If the reply has an
        // error or no texture, that row keeps them unset, but the chain still moves on.
        if (result.Error == null && result.Texture != null && this.HighScoreBox != null) {
            this.HighScoreBox.GetComponent<Highscore>().profilePic.sprite = Sprite.Create(result.Texture, new Rect(0f, 0f, 128f, 128f), new Vector2());
            this.HighScoreBox.GetComponent<Highscore>().score.text = this.fbScore[this.pointer];
            this.HighScoreBox.GetComponent<Highscore>().txtNumber.text = (this.pointer + 1).ToString() + ".";
        }

        // Advancing only after the reply is what makes rows load one by one; the chain stops once
        // every fbID has a row.
        this.pointer++;

        if (this.pointer < this.fbID.Length) {
            this.GetUserDetails();
        }
    }

    private IEnumerator CallAgainGetUserDetails() {
        yield return new WaitForSeconds(1f);
        this.GetUserDetails();
    }

    void DisplayName(IResult result, GameObject box) {
        if (result.Error != null) {
            return;
        }

        // Matching on the returned ID marks the player's own row; it writes to the row the request
        // was made for, even when the picture reply has already moved on to a later row.
        string id = result.ResultDictionary["id"].ToString();

        if (id == DataManager.facebookID) {
            if (box != null) {
                box.GetComponent<Highscore>().profileName.text = "You";
                box.GetComponent<Highscore>().BG.color = this.darkBlueColor;
            }
            
        } else {
            if (box != null) {
                string str = result.ResultDictionary["name"].ToString();
                // Names longer than 16 characters are cut to 16 plus "...", so a 20-character name
                // shows as 19 characters.
                if (str.Length > 16) {
                    str = str.Substring(0, 16);
                    str += "...";
                }
                box.GetComponent<Highscore>().profileName.text = str;
            }
        }
    }

    public void Back() {
        MusicHolder.instance.PlaySound("ButtonClick");

        // Only the friends rows are destroyed here; Google rows stay until clearGoogleData runs on
        // the next TopRollClick.
        if (this.topPlayers != null) {
            for (int i = 0; i < this.topPlayers.Length; i++) {
                if (this.topPlayers[i] != null) {
                    Destroy(this.topPlayers[i]);

                }
            }
        }

        // The friends list goes back to its lower bound, which the next Initialize reads again.
        Vector3 pos = this.container.GetComponent<RectTransform>().position;
        pos.y = this.containerTopLimit;
        this.container.GetComponent<RectTransform>().position = pos;

        this.gameObject.SetActive(false);

        if (DataManager.isAdActive == 1) {
        }

    }

    private IEnumerator GetGoogleLeadersFromServer() {
        // Old rows are removed first so a refetch does not stack a second set on top.
        this.clearGoogleData();

        googleCount = new string[1];
        googleName = new string[1];
        googleScore = new string[1];
        this.pointer = 0;
        this.yPos = 1000;

        WWWForm form = new WWWForm();
        form.AddField("googleId", DataManager.googleID);


        WWW www = new WWW(DataManager.dataServerAddress + "five-score", form);
        yield return www;
        print(www.text);
        // Unlike the friends reply, the trimmed text is split here, so no item carries the
        // wrapping characters.
        if (this.TrimString(www.text) != "0") {
            string output = this.TrimString(www.text);

            print(output);

            string[] results = output.Split(',');


            googleCount = new string[results.Length];
            googleName = new string[results.Length];
            googleScore = new string[results.Length];
            this.googleTopPlayers = new GameObject[results.Length];

            for (int i = 0; i < results.Length; i++) {
                // Items split on '-'; score and rank are the last two fields, so a name may hold a hyphen.
                string[] tempResults = results[i].Split('-');
                // For the item a-b-900-3, the name is "a-b", the score "900" and the rank "3".
                this.googleName[i] = string.Join("-", tempResults, 0, tempResults.Length - 2);
                this.googleScore[i] = tempResults[tempResults.Length - 2];
                this.googleCount[i] = tempResults[tempResults.Length - 1];
            }            
        } else {
            // The fallback is a single row: rank 1 with the player's Google name and
            // DataManager.bestScore.
            googleCount[0] = "1";
            googleName[0] = DataManager.googleName;
            googleScore[0] = DataManager.bestScore.ToString();
            this.googleTopPlayers = new GameObject[1];
        }
        www.Dispose();
        this.fillGoogleData();

        // Uses the same seven-row rule as the friends list, but the pitch uses lineSpace - 5 to
        // match fillGoogleData's spacing; barHeight now holds the leader row's height.
        this.googleContainerMoveTarget = (int)this.containerTopLimit;
        if (this.googleCount.Length >= 7) {
            this.googleContainerMoveTarget += (this.googleCount.Length - 7) * (int)(this.barHeight + this.lineSpace - 5);
        }

        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Builds every row in one pass because the whole list arrived in one reply; row i sits i ×
    /// (height + lineSpace - 5) below the prefab position.
    /// </summary>
    private void fillGoogleData() {
        for (int i = 0; i < googleCount.Length; i++) {
            this.LeaderBox = Instantiate(this.LeaderBoxPrefab, this.googleLeaderContainer.transform);
            this.googleTopPlayers[i] = this.LeaderBox;

            Vector3 pos = this.LeaderBox.GetComponent<RectTransform>().position;
            this.barHeight = this.LeaderBox.GetComponent<RectTransform>().rect.height;
            pos.y = pos.y - (i * (this.LeaderBox.GetComponent<RectTransform>().rect.height + (this.lineSpace-5)));
            this.LeaderBox.GetComponent<RectTransform>().position = pos;


            this.LeaderBox.GetComponent<Highscore>().txtNumber.text = this.googleCount[i];

            string str = this.googleName[i];
            if (str.Length > 16) {
                str = str.Substring(0, 16);
                str += "...";
            }
            this.LeaderBox.GetComponent<Highscore>().profileName.text = str;
            this.LeaderBox.GetComponent<Highscore>().score.text = this.googleScore[i];
            // The player's own row is found by comparing trimmed display names, then labeled "You"
            // on a dark blue background.
            if (this.googleName[i].Trim() == DataManager.googleName.Trim()) {
                this.LeaderBox.GetComponent<Highscore>().profileName.text = "You";
                this.LeaderBox.GetComponent<Highscore>().BG.color = this.darkBlueColor;
            }

        }
    }

    private void clearGoogleData() {
        if (this.googleTopPlayers != null) {
            for (int i = 0; i < this.googleTopPlayers.Length; i++) {
                    Destroy(this.googleTopPlayers[i]);
            }
        }        
    }

    public void TopRollClick() {
        this.isMouseDown = false;
        this.isMouseMoved = false;

        this.isTopRollWindowActive = true;

        this.clearGoogleData();

        this.googleLeaderContainer.SetActive(true);
        this.container.SetActive(false);
        this.btnFBLogin.SetActive(false);
        MusicHolder.instance.PlaySound("ButtonClick");
        this.title.text = "TOP-ROLL";

        this.changeColorToGray();
        this.btnTopRoll.GetComponent<Image>().color = this.lightBlueColor;

        this.container.SetActive(false);
        this.btnFBLogin.SetActive(false);

        // Without Google Play sign-in, the tab opens with no rows, since the old ones were just
        // cleared.
        if (DataManager.isGooglePlayAuthenticated == true) {
            StartCoroutine(this.GetGoogleLeadersFromServer());
        }
    }
}
