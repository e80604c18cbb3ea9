/*
 * Builds every overlay panel of the Game scene, mostly inactive. Each panel gets its component,
 * and that component's fields and button callbacks are wired to the GameManager (gm) and to the
 * other panels. BuildPanels reads gm, canvas, player, prefabs, database and menuAnim, which
 * BuildAll and its earlier steps set, so it must run last. Components created here are handed on
 * to later panels: the shop goes to the purchase, Facebook and ad managers, Customize goes to
 * AdManager, and the Facebook manager goes to the highscore panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The Game scene's panels and their managers: level complete, settings, customize, shop (+ PurchaseManager,
// message), rating, gift, highscore, tutorial, quit, sign-in required, the Facebook holder and AdManager.
partial class GameScene
{
    /// <summary>
    /// Colour values passed into the colour fields of Settings, Customize and HighscoreUI.
    /// </summary>
    static readonly Color Gray = new Color(0.6f, 0.6f, 0.6f), Blue = new Color(0.2f, 0.55f, 1f),
        LightBlue = new Color(0.55f, 0.8f, 1f), DarkBlue = new Color(0.1f, 0.25f, 0.6f);

    /// <summary>
    /// Unlike Build.Obj, this creates the object with a RectTransform so that sizeDelta can set its
    /// width and height. The parent is dereferenced at once, so it must not be null. Row uses it
    /// for a 600×80 row placed at y = 300.
    /// </summary>
    static GameObject RectObj(string name, GameObject parent, float w, float h, bool active = true, float y = 0)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(0, y, 0);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the GameObject rather than the Image, for fields typed as GameObject.
    /// </summary>
    static GameObject Img(string name, GameObject parent, bool active = true) => Build.Image(name, parent, active).gameObject;

    // A leaderboard row prefab (kept under the inactive prefabs holder).
    GameObject Row(string name)
    {
        // The row's own Image becomes the Highscore background. Its texts and picture are children
        // named with the row name as a prefix, so the highscoreBox and leaderBox rows get distinct
        // child names.
        GameObject r = RectObj(name, prefabs, 600, 80, true, 300);
        Highscore h = r.AddComponent<Highscore>();
        h.BG = r.AddComponent<Image>();
        h.BG.sprite = Build.Sprite(name);
        h.txtNumber = Build.Text(name + "TxtNumber", r);
        h.profileName = Build.Text(name + "ProfileName", r);
        h.score = Build.Text(name + "Score", r);
        h.profilePic = Build.Image(name + "ProfilePic", r);
        return r;
    }

    // Customize items: 2 world units apart, tappable (BoxCollider), with lock and new markers.
    static GameObject[] Items(string name, int n, GameObject parent, Action<GameObject, int, GameObject, GameObject> add)
    {
        // Item i sits at local x = 2·i, so six balls span x = 0 to 10 in their container. The add
        // callback receives the item, its index, its lock marker and its new marker, and the
        // caller attaches its own component.
        GameObject[] items = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            GameObject go = items[i] = Build.SpriteObj(name + i, parent, true, 2 * i, 0).gameObject;
            go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 1);
            // The lock marker starts active and the new marker inactive. Both are children named
            // from the item, e.g. ball3Lock and ball3New.
            add(go, i, Build.SpriteObj(name + i + "Lock", go).gameObject, Build.SpriteObj(name + i + "New", go, false).gameObject);
        }
        return items;
    }

    // A shop pack button with its title, description and price texts.
    static Text[] Pack(string name, GameObject parent, Action buy, string title, string description)
    {
        // The three texts are children of the button and come back in the fixed order title,
        // description, price. Callers index them as t[0], t[1] and t[2]. The price text starts as
        // "Buy".
        GameObject b = Build.Button("btn" + name, parent, buy);
        return new[] { Build.Text("txt" + name + "Title", b, title), Build.Text("txt" + name + "Description", b, description),
            Build.Text("txt" + name + "Price", b, "Buy") };
    }

    void BuildPanels()
    {
        // Level complete
        GameObject plcObj = Build.Obj("panelLevelComplete", canvas, false), box = Build.Obj("buttonContainer", plcObj);
        PanelLevelComplete plc = plcObj.AddComponent<PanelLevelComplete>();
        plc.gm = gm; plc.buttonContainer = box;
        // Only the revive button is stored on the component. The other buttons need only their
        // callbacks on plc or gm.
        plc.reviveButton = Build.Button("btnRevive", box, plc.ReviveClicked);
        Build.Button("btnRestart", box, plc.RestartClicked);
        Build.Button("btnLevelHome", box, gm.HomeClick);
        Build.Button("btnGetCoins", box, gm.ShopClick2);
        // A 2×20 RectTransform, so its size can be set directly.
        plc.progressImage = RectObj("progressImage", plcObj, 2, 20).AddComponent<Image>();
        plc.progressImage.sprite = Build.Sprite("progressImage");
        gm.panelLevelComplete = plcObj;

        // Settings: index = the stored 0/1 flag (0 music on, sound on, vibration off)
        GameObject setObj = Build.Obj("panelSettings", canvas, false);
        Settings st = setObj.AddComponent<Settings>();
        st.cg = setObj.AddComponent<CanvasGroup>(); st.grayColor = Gray; st.blueColor = Blue;
        // Each array is ordered [On, Off] for music and sound but [Off, On] for vibration. Both
        // buttons of a pair call the same click handler.
        st.muteMusicButton = new[] { Build.Button("btnMusicOn", setObj, st.MuteMusicClick), Build.Button("btnMusicOff", setObj, st.MuteMusicClick) };
        st.muteSoundButton = new[] { Build.Button("btnSoundOn", setObj, st.MuteSoundClick), Build.Button("btnSoundOff", setObj, st.MuteSoundClick) };
        st.vibrationModeButton = new[] { Build.Button("btnVibrateOff", setObj, st.VibrateClick), Build.Button("btnVibrateOn", setObj, st.VibrateClick) };
        st.storeButton = Build.Button("btnAds", setObj, gm.AdsClick);
        st.backButton = Build.Button("btnSettingsBack", setObj, gm.SettingsClicked);
        gm.panelSettings = setObj;

        // Customize: the UI part (customizeWindow) and the world part (customizeWindow2) kept in front of the camera
        GameObject cw = Build.Obj("customizeWindow", canvas, false);
        Customize cz = cw.AddComponent<Customize>();
        cz.cg = cw.AddComponent<CanvasGroup>(); cz.gm = gm; cz.player = player;
        cz.blueColor = Blue; cz.grayColor = Gray; cz.whiteColor = Color.white;
        cz.btnBalls = Build.Button("btnBalls", cw, cz.BallClicked);
        cz.btnTrees = Build.Button("btnTrees", cw, cz.TreeClicked);
        cz.btnBackground = Img("btnBackground", cw, false);
        // btnBackground is only an Image with no Button component, and it starts inactive.
        cz.itemButtons = new[] { cz.btnBalls, cz.btnTrees, cz.btnBackground };
        // Each exclamation image is a child of its button, so it hides together with the button.
        cz.itemExclamations = new[] { Img("ballsExclamation", cz.btnBalls, false), Img("treesExclamation", cz.btnTrees, false) };
        cz.btnVideoAd = Build.Button("btnVideoAd", cw, cz.VideoAdClicked, false);
        Build.Button("btnCustomizeBack", cw, gm.customizeClick);
        cz.txtInfo = Build.Text("customizeTxtInfo", cw); cz.txtInfo2 = Build.Text("customizeTxtInfo2", cw);
        cz.background = Img("customizeBackground", cw); cz.itemSelection = Img("itemSelection", cw);
        // The 6 big-ball sprites and 9 big-tree sprites equal the 6 balls and 9 trees that Items
        // builds below.
        cz.bigBall = Img("bigBall", cw); cz.bigBallSprites = Build.Sprites("bigBall", 6);
        cz.bigBallTick = Img("bigBallTick", cz.bigBall, false); cz.bigBallLock = Img("bigBallLock", cz.bigBall, false); cz.bigBallNew = Img("bigBallNew", cz.bigBall, false);
        cz.bigTree = Img("bigTree", cw, false); cz.bigTreeSprites = Build.Sprites("bigTree", 9);
        cz.bigTreeTick = Img("bigTreeTick", cz.bigTree, false); cz.bigTreeLock = Img("bigTreeLock", cz.bigTree, false); cz.bigTreeNew = Img("bigTreeNew", cz.bigTree, false);
        // Camera.main must already exist; BuildAll makes the tagged camera first. Because the
        // window is a child of the camera, it moves with it. With the camera at z = −10, a local z
        // of 10 places the items at world z = 0, 2 units below the camera centre.
        GameObject cw2 = Build.Obj("customizeWindow2", Camera.main.gameObject, false);
        cw2.transform.localPosition = new Vector3(0, -2, 10);
        cz.ballContainer = Build.Obj("ballContainer", cw2, false); cz.treeContainer = Build.Obj("treeContainer", cw2, false);
        // The lambdas give each Ball or Tree its index, a back-reference to cz, and its lock and
        // new markers.
        cz.balls = Items("ball", 6, cz.ballContainer, (go, i, l, n) => { Ball b = go.AddComponent<Ball>(); b.index = i; b.customize = cz; b.lockObject = l; b.newObject = n; });
        cz.trees = Items("tree", 9, cz.treeContainer, (go, i, l, n) => { Tree t = go.AddComponent<Tree>(); t.index = i; t.customize = cz; t.lockObject = l; t.newObject = n; });
        cz.ballSelectionTick = Build.SpriteObj("ballSelectionTick", cz.ballContainer).gameObject;
        cz.treeSelectionTick = Build.SpriteObj("treeSelectionTick", cz.treeContainer).gameObject;
        GameObject center = Build.Obj("CenterCollider", cw2);
        center.tag = "CenterCollider";
        center.transform.localPosition = new Vector3(0, 0, 1); // behind the items, so a tap on the centred one reaches it
        BoxCollider cc = center.AddComponent<BoxCollider>();
        // With items 2 units apart and colliders 1.2 wide, no two items can both reach this
        // 0.2-wide trigger in the x direction.
        cc.size = new Vector3(0.2f, 0.2f, 1); cc.isTrigger = true;
        gm.customizeWindow = cw; gm.customizeWindow2 = cw2;

        // Shop, PurchaseManager and the purchase message
        GameObject shopObj = Build.Obj("shopUI", canvas, false);
        Shop shop = shopObj.AddComponent<Shop>();
        shop.gm = gm; shop.cg = shopObj.AddComponent<CanvasGroup>();
        shop.txtCoins = Build.Text("shopTxtCoins", shopObj);
        shop.txtSuperBallCount = Build.Text("shopTxtSuperBallCount", shopObj);
        shop.txtSpeedBreakerCount = Build.Text("shopTxtSpeedBreakerCount", shopObj);
        // PurchaseManager is a root object outside the canvas. It shares the shop's coin Text
        // instance, so both refer to the same label.
        PurchaseManager pm = Build.Add<PurchaseManager>("PurchaseManager");
        pm.gm = gm; pm.dbManager = database; pm.txtCoins = shop.txtCoins;
        Text[] t;
        // Each Pack's title, description and price texts go into the matching pm fields. The
        // descriptions here are display text only.
        t = Pack("StarterPack", shopObj, pm.BuyStarterPack, "Starter Pack", "1000 coins, 10 superballs, 10 coin magnets");
        pm.txtStarterPackTitle = t[0]; pm.txtStarterPackDescription = t[1]; pm.txtStarterPackPrice = t[2];
        t = Pack("StackOfCoins", shopObj, pm.BuyStackOfCoins, "Stack of Coins", "5000 coins");
        pm.txtStackOfCoinsTitle = t[0]; pm.txtStackOfCoinsDescription = t[1]; pm.txtStackOfCoinsPrice = t[2];
        t = Pack("PileOfCoins", shopObj, pm.BuyPileOfCoins, "Pile of Coins", "15000 coins");
        pm.txtPileOfCoinsTitle = t[0]; pm.txtPileOfCoinsDescription = t[1]; pm.txtPileOfCoinsPrice = t[2];
        t = Pack("PouchOfCoins", shopObj, pm.BuyPouchOfCoins, "Pouch of Coins", "30000 coins");
        pm.txtPouchOfCoinsTitle = t[0]; pm.txtPouchOfCoinsDescription = t[1]; pm.txtPouchOfCoinsPrice = t[2];
        t = Pack("BagOfCoins", shopObj, pm.BuyBagOfCoins, "Bag of Coins", "60000 coins");
        pm.txtBagOfCoinsTitle = t[0]; pm.txtBagOfCoinsDescription = t[1]; pm.txtBagOfCoinsPrice = t[2];
        t = Pack("DoubleCoins", shopObj, pm.BuyDoubleCoins, "Double Coins", "Double the number of coins you collect");
        pm.txtDoubleCoinsTitle = t[0]; pm.txtDoubleCoinsDescription = t[1]; pm.txtDoubleCoinsPrice = t[2];
        // The remove-ads button builds its texts itself because it also carries two tick images,
        // both of which start inactive.
        GameObject noAds = Build.Button("btnRemoveAds", shopObj, pm.BuyRemoveAds);
        pm.txtNoAds = Build.Text("txtNoAds", noAds, "Remove Ads"); pm.txtNoAdsPrice = Build.Text("txtNoAdsPrice", noAds, "Buy");
        pm.noAdTick = Img("noAdTick", noAds, false); pm.adActiveTick = Img("adActiveTick", noAds, false);
        Build.Button("btnRestore", shopObj, pm.RestorePurchases);
        Build.Button("btnWatchVideo", shopObj, shop.VideoAdClicked);
        Build.Button("btnShopBack", shopObj, gm.ShopClick);
        // The message container sits directly under the canvas, not under shopUI, so its
        // visibility does not depend on the shop panel being active.
        GameObject msg = Build.Obj("msgContainer", canvas, false);
        MsgContainer mc = msg.AddComponent<MsgContainer>();
        mc.cg = msg.AddComponent<CanvasGroup>(); mc.displayMsg = Build.Sprites("msg", 7); mc.bg = Img("msgBG", msg);
        pm.msgContainer = msg;
        gm.shopUI = shopObj;

        // Facebook holder (its Awake keeps it across loads; a later load's holder replaces it)
        GameObject fbHolder = Build.Obj("fbHolder");
        FBManger fbm = fbHolder.AddComponent<FBManger>();
        fbm.profilePic = Build.Image("fbProfilePic", fbHolder); fbm.profileName = Build.Text("fbProfileName", fbHolder);
        fbm.fbButton = Build.Button("btnFBConnect", fbHolder, fbm.LoginFB);
        // The profile picture, name and connect button are direct children of the holder. The
        // second picture, name, score and background sit under fbContainer and start inactive.
        GameObject fbContainer = Build.Obj("fbContainer", fbHolder);
        fbm.fbBG = Img("fbBG", fbContainer, false); fbm.profilePic2 = Build.Image("fbProfilePic2", fbContainer, false);
        fbm.profileName2 = Build.Text("fbProfileName2", fbContainer, "", false); fbm.txtScore = Build.Text("fbTxtScore", fbContainer, "", false);
        fbm.defaultProfilePic = Build.Sprite("defaultProfilePic");
        fbm.gm = gm; fbm.dbManager = database; fbm.shop = shop;
        menuAnim.fbLoginButton.GetComponent<Button>().onClick.AddListener(fbm.LoginFB); // after FacebookLogin (shows the holder): logs in
        // The invite button lives in the shop panel but calls the Facebook manager; the method
        // name is used as it stands.
        Build.Button("btnInvite", shopObj, fbm.InviteFiends);
        gm.fbHolder = fbHolder; gm.fbContainer = fbContainer;

        // Rating
        GameObject rt = Build.Obj("ratingUI", canvas, false);
        Rating rating = rt.AddComponent<Rating>();
        rating.gm = gm; rating.container = Build.Obj("ratingContainer", rt);
        rating.txtThanks = Build.Text("txtThanks", rating.container, "Thank you!");
        rating.ratingButtons = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            // rb is assigned only after Build.Button, because the button must exist before the
            // RatingButton can be added to it. The lambda reads rb at click time, when it is set.
            // rb is declared inside the loop, so each star calls its own component.
            RatingButton rb = null;
            GameObject star = Build.Button("btnStar" + (i + 1), rating.container, () => rb.OnClick());
            // Stars are numbered 1 to 5 while the array index runs 0 to 4.
            rb = star.AddComponent<RatingButton>(); rb.index = i + 1; rb.ratingClass = rating;
            // Yellow with alpha 0, so the star image starts fully transparent.
            star.GetComponent<Image>().color = new Color(1, 0.85f, 0, 0);
            rating.ratingButtons[i] = star.GetComponent<Button>();
        }
        Build.Button("btnRateLater", rt, rating.Exit);
        Build.Button("btnRateNow", rt, rating.RateGame);
        gm.ratingUI = rt;

        // Gift (a tap anywhere opens the box)
        GameObject gf = Build.Obj("giftUI", canvas, false);
        GiftUI gift = gf.AddComponent<GiftUI>();
        gift.gm = gm;
        // Four 10-frame sprite sequences: the box, and the box with coins, with a superball and
        // with a coin magnet.
        gift.boxEnable = Build.Sprites("giftBox", 10); gift.coinInBox = Build.Sprites("giftCoins", 10);
        gift.powerBallInBox = Build.Sprites("giftSuperBall", 10); gift.speedBreakerInBox = Build.Sprites("giftCoinMagnet", 10);
        gift.animImage = Img("giftAnimImage", gf);
        gift.txtInfo = Build.Text("giftTxtInfo", gf); gift.txtTapToOpen = Build.Text("txtTapToOpen", gf);
        gm.giftUI = gf;

        // Highscore (MenuAnim.highscoreUI)
        GameObject hs = Build.Obj("highscoreUI", canvas, false);
        HighscoreUI hui = hs.AddComponent<HighscoreUI>();
        // Both row templates are built under the prefabs holder by Row.
        hui.HighscoreBoxPrefab = Row("highscoreBox"); hui.LeaderBoxPrefab = Row("leaderBox");
        hui.title = Build.Text("highscoreTitle", hs, "HIGH-SCORES");
        hui.container = RectObj("highscoreContainer", hs, 600, 700);
        // The leaderboard container starts inactive while the highscore container is shown. The
        // HighscoreUI tab handlers are the likely switch between them.
        hui.googleLeaderContainer = RectObj("googleLeaderContainer", hs, 600, 700, false);
        hui.googleLeaderContainer.AddComponent<googleLeaderContainer>();
        hui.btnHighScore = Build.Button("btnHighScore", hs, hui.HighScoreClick);
        hui.btnTopRoll = Build.Button("btnTopRollTab", hs, hui.TopRollClick);
        hui.btnFBLogin = Build.Button("btnHighscoreFBLogin", hs, hui.FacebookLoginClick, false);
        Build.Button("btnHighscoreBack", hs, hui.Back);
        hui.grayColor = Gray; hui.lightBlueColor = LightBlue; hui.darkBlueColor = DarkBlue;
        // The highscore panel receives both the manager component and the holder object that
        // carries it.
        hui.fbManager = fbm; hui.FBManagerGameObject = fbHolder;
        menuAnim.highscoreUI = hs;

        // Tutorial, quit, sign-in required
        GameObject tu = Build.Obj("tutorialUI", canvas, false);
        tu.AddComponent<Tutorial>().gm = gm; Img("tutorialPanelImage", tu); Build.Text("txtTutorial", tu, "Tap to turn the ball. Pass close to the trees.");
        gm.tutorialUI = tu;
        GameObject qu = Build.Obj("quitApplicationUI", canvas, false);
        ExitApplication ex = qu.AddComponent<ExitApplication>();
        Build.Text("txtQuit", qu, "Quit the game?");
        // Both buttons call the ExitApplication component added above.
        Build.Button("btnQuit", qu, ex.Quit); Build.Button("btnStay", qu, ex.Stay);
        gm.quitApplicationUI = qu;
        GameObject si = Build.Obj("signInRequiredUI", canvas, false);
        Build.Text("txtSignInRequired", si, "Sign in with Google Play first.");
        // The sign-in panel has no component of its own; both buttons call gm.
        Build.Button("btnSignIn", si, gm.ReloadForSignIn); Build.Button("btnSignInClose", si, gm.CloseloginRequiredUI);
        gm.signInRequiredUI = si;

        // AdManager: kept across loads (DontDestroyOnLoad in its Awake); a later load re-points it
        AdManager ad = AdManager.Instance != null ? AdManager.Instance : Build.Add<AdManager>("AdManager");
        ad.gm = gm; ad.shop = shop; ad.customize = cz;
    }
}
