/*
 * Builds the Game scene's objects in code, in a fixed order. The camera, the GameManager and its
 * assets come first, then music, player, prefabs, main UI, menu and finally the panels. The
 * instance fields carry objects between steps. Prefabs and database are set before BuildPlayer
 * uses them, canvas and mainUI are set by BuildMainUI before BuildMenu and BuildPanels, and
 * menuAnim is set by BuildMenu before BuildPanels adds a listener to its button. Reordering the
 * calls in BuildAll would leave later steps reading null fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// What the Game scene file holds (build index 1): camera, player, managers, prefabs, the main UI and
// the menu. The panels are built in GameScene.Panels.cs.
partial class GameScene
{
    /// <summary>
    /// Shared by all the build steps. Each Create makes a new instance, so the fields hold only
    /// this build's objects.
    /// </summary>
    GameManager gm;
    MenuAnim menuAnim;
    MusicHolder musicHolder;
    GameObject canvas, mainUI, menuUI, prefabs, player, database, container;

    /// <summary>
    /// Program.Start registers this as the builder for the Game scene.
    /// </summary>
    public static void Create() { new GameScene().BuildAll(); }

    /// <summary>
    /// The MainCamera tag lets Camera.main find it. With orthographic size 5 the view is 10 world
    /// units tall.
    /// </summary>
    public static Camera MainCamera()
    {
        GameObject cam = Build.Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5;
        return camera;
    }

    /// <summary>
    /// Fully opaque colour, alpha 1.
    /// </summary>
    static Color Rgb(float r, float g, float b) => new Color(r, g, b, 1);

    void BuildAll()
    {
        Camera camera = MainCamera();
        gm = Build.Add<GameManager>("GameManager");
        // Setting tag through the component sets the tag of the GameManager's GameObject.
        gm.tag = "GameManager";
        container = Build.Obj("GameObjectContainer");
        gm.GameObjectContainer = container;
        // The holder is inactive, so templates parented to it neither run nor render. The
        // templates themselves stay active, so copies placed under an active parent are active.
        prefabs = Build.Obj("Prefabs", null, false);
        // Inactive like the prefabs holder; its message Text is a child.
        database = Build.Obj("DBManager", null, false);
        database.AddComponent<DBManager>().txtMsg = Build.Text("dbTxtMsg", database);
        gm.database = database;
        gm.bgGround = Build.Obj("bgGround");
        gm.bgGround.AddComponent<MeshRenderer>();
        gm.sunLight = Build.Add<Light>("sunLight").gameObject;

        // 9 tree sprites and 6 ball materials, the same counts as the trees and balls in the
        // customize window.
        gm.treeSprites = Build.Sprites("tree", 9);
        gm.treeShadowSprites = Build.Sprites("treeShadow", 2);
        gm.ballMaterials = new Material[6];
        for (int i = 0; i < 6; i++) gm.ballMaterials[i] = Build.Material("ball" + i, Color.white);
        gm.bgMaterials = new Material[8];
        for (int i = 0; i < 8; i++) gm.bgMaterials[i] = Build.Material("bg" + i, Rgb(0.9f, 0.95f, 1f));
        gm.specialBallMaterials = new[] { Build.Material("yellowBall", Rgb(1, 0.9f, 0)), Build.Material("redBall", Rgb(1, 0, 0)) };
        gm.spriteDayMode = Build.Sprite("dayMode");
        gm.spriteNightMode = Build.Sprite("nightMode");
        gm.color1 = Rgb(0.2f, 0.4f, 0.8f); gm.color2 = Rgb(0.8f, 0.2f, 0.2f); gm.color3 = Rgb(0.2f, 0.7f, 0.3f);
        gm.color4 = Rgb(0.6f, 0.3f, 0.7f); gm.color5 = Rgb(0.9f, 0.5f, 0.1f); gm.color6 = Rgb(0.3f, 0.3f, 0.3f);
        gm.color7 = Rgb(1, 0.85f, 0); gm.color8 = Rgb(1, 0, 0);
        gm.whiteRippleAC = Build.Controller("whiteRipple");
        gm.normalRippleAC = Build.Controller("normalRipple");
        // Three times in seconds, in increasing order: 60, 120 and 180.
        gm.dayModeTimeSeconds = 60; gm.eveningModeTimeSeconds = 120; gm.nightModeTimeSeconds = 180;

        BuildMusic();
        BuildPlayer();
        // CameraFollow needs the player, so it is added only after BuildPlayer.
        camera.gameObject.AddComponent<CameraFollow>().player = player;
        BuildPrefabs();
        BuildMainUI();
        BuildMenu();
        BuildPanels();
    }

    void BuildMusic()
    {
        musicHolder = Build.Add<MusicHolder>("MusicHolder");
        musicHolder.gm = gm;
        gm.musicHolder = musicHolder;
        // A local function, so each source gets its own child GameObject under the music holder.
        AudioSource Source(string name) => Build.Add<AudioSource>(name, musicHolder.gameObject);
        musicHolder.audioSourceMusic1 = Source("music");
        musicHolder.audioSourceMusic1.clip = Build.Clip("gameMusic");
        // Only the music source is given a clip and set to loop. The sound, drag and tree sources
        // start without a clip.
        musicHolder.audioSourceMusic1.loop = true;
        musicHolder.audioSourceSound = Source("sound");
        musicHolder.audioSourceDrag = Source("drag");
        musicHolder.audioSourceTree = Source("tree");
        musicHolder.buttonClick = Build.Clip("ButtonClick");
        musicHolder.ballHittingTree = Build.Clip("ballHittingTree");
        musicHolder.ballSideCrash = Build.Clip("ballSideCrash");
        musicHolder.collectCoin = Build.Clip("collectCoin");
        musicHolder.coinMagnetActivation = Build.Clip("coinMagnetActivation");
        musicHolder.superBallActivation = Build.Clip("superBallActivation");
        musicHolder.drag = Build.Clip("drag");
        musicHolder.getGift = Build.Clip("getGift");
        musicHolder.giftOpen = Build.Clip("giftOpen");
        musicHolder.snowManHit = Build.Clip("snowManHit");
        musicHolder.treeFalling = Build.Clip("treeFalling");
    }

    void BuildPlayer()
    {
        // The player is a child of the object container and starts at local (0, 2).
        player = Build.Obj("Player", container, true, 0, 2);
        player.tag = "Player";
        Player p = player.AddComponent<Player>();
        player.AddComponent<SphereCollider>().radius = 0.2f;
        player.AddComponent<TrailRenderer>();
        p.gm = gm;
        p.dbManager = database;
        // Eight skin sprites and eight animator controllers, so an index from 0 to 7 is valid for
        // both arrays.
        p.spritePlayerSkin = Build.Sprites("ball", 8);
        p.spritePlayerAnim = new RuntimeAnimatorController[8];
        for (int i = 0; i < 8; i++) p.spritePlayerAnim[i] = Build.Controller("ballAnim" + i);
        p.skin = Build.SpriteObj("skin", player).gameObject;
        p.skin.AddComponent<Animator>();
        // Each trail is a separate child of the player with its own particle system.
        GameObject Trail(string name) { GameObject t = Build.Obj(name, player); t.AddComponent<ParticleSystem>(); return t; }
        p.yellowTrail = Trail("yellowTrail");
        p.redTrail = Trail("redTrail");
        p.whiteTrail = Trail("whiteTrail");
        p.superTrail = Trail("superTrail");
        p.coinMagnetAnim = Build.SpriteObj("coinMagnetAnim", player).gameObject;
        p.superBallAnim = Build.SpriteObj("superBallAnim", player).gameObject;
        // Placed under the inactive prefabs holder so it stays a dormant template.
        p.goalEffectPrefab = Build.Obj("goalEffect", prefabs);
        p.goalEffectPrefab.AddComponent<ParticleSystem>();
        p.popupTextPrefab = PopupText();
    }

    GameObject PopupText()
    {
        // A UI template, with a RectTransform, a Text and Fly, kept under prefabs. Each call makes
        // a new template, so the player and the tree obstacle each get their own.
        GameObject popup = new GameObject("popupScore", typeof(RectTransform));
        popup.transform.SetParent(prefabs.transform, false);
        popup.AddComponent<Text>();
        popup.AddComponent<Fly>();
        return popup;
    }

    /// <summary>
    /// A dormant particle template under the prefabs holder.
    /// </summary>
    GameObject Particle(string name)
    {
        GameObject go = Build.Obj(name, prefabs);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    void BuildPrefabs()
    {
        // A tree: a trigger of world radius 0.1 once ObstacleSpawning scales it to 0.2.
        GameObject tree = Build.Obj("tree obstacle", prefabs);
        tree.tag = "TreeObstacle";
        SphereCollider treeCollider = tree.AddComponent<SphereCollider>();
        treeCollider.radius = 0.5f;
        treeCollider.isTrigger = true;
        // The tree sprite, animation object, shadow and fire animation are children of the
        // obstacle, and two of them carry Animators.
        Obstacle obstacle = tree.AddComponent<Obstacle>();
        obstacle.tree = Build.SpriteObj("tree", tree).gameObject;
        obstacle.anim = Build.Obj("anim", tree);
        obstacle.anim.AddComponent<Animator>();
        obstacle.shadow = Build.SpriteObj("shadow", tree).gameObject;
        obstacle.fireAnim = Build.SpriteObj("fireAnim", tree).gameObject;
        obstacle.fireAnim.AddComponent<Animator>();
        obstacle.popupScorePrefab = PopupText();

        // A ground 25 units tall that spawns trees and coins, and the next ground when the ball
        // passes its middle.
        GameObject ground = Build.Obj("ground", prefabs);
        ground.AddComponent<MeshRenderer>();
        ObstacleSpawning spawning = ground.AddComponent<ObstacleSpawning>();
        spawning.obstacle = tree;
        // Trees are spread over 5 units of x, from −2.5 to 2.5.
        spawning.minX = -2.5f;
        spawning.maxX = 2.5f;
        GameObject trigger = Build.Obj("spawnTrigger", ground);
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        // 20 units wide and 0.5 tall, far wider than the ±2.5 spawn range. It sits at the ground's
        // local origin.
        box.size = new Vector3(20, 0.5f, 1);
        box.isTrigger = true;
        trigger.AddComponent<SpawnGround>();
        // Ground keeps a reference to its own trigger child.
        ground.AddComponent<Ground>().spawnTrigger = trigger;
        gm.ground = ground;

        GameObject coin = Build.SpriteObj("coin", prefabs).gameObject;
        SphereCollider coinCollider = coin.AddComponent<SphereCollider>();
        // The same radius, 0.2, as the player's sphere collider.
        coinCollider.radius = 0.2f;
        coinCollider.isTrigger = true;
        coin.AddComponent<Coin>();
        gm.coinAnim = coin;

        GameObject snowman = Build.Obj("snowman", prefabs);
        GameObject snowmanBody = Build.SpriteObj("snowmanBody", snowman).gameObject;
        // The tag and collider are on the body, not the root. The Snowman component on the root
        // holds a reference to the body.
        snowmanBody.tag = "Snowman";
        SphereCollider snowCollider = snowmanBody.AddComponent<SphereCollider>();
        snowCollider.radius = 0.5f;
        snowCollider.isTrigger = true;
        snowman.AddComponent<Snowman>().snowman = snowmanBody;
        gm.snowmanPrefab = snowman;

        gm.giftBox = Build.SpriteObj("giftBox", prefabs).gameObject;
        gm.coinHitParticlePrefab = Particle("coinHitParticle");
        // Nine hit-particle templates, indexed 0 to 8.
        gm.ballHitParticlePrefab = new GameObject[9];
        for (int i = 0; i < 9; i++) gm.ballHitParticlePrefab[i] = Particle("ballHitParticle" + i);
        // A UI coin, with a RectTransform, an Image and Fly. It is separate from the world coin
        // template stored in coinAnim.
        GameObject flyingCoin = new GameObject("flyingCoin", typeof(RectTransform));
        flyingCoin.transform.SetParent(prefabs.transform, false);
        flyingCoin.AddComponent<Image>().sprite = Build.Sprite("coin");
        flyingCoin.AddComponent<Fly>();
        gm.coinPrefab = flyingCoin;
    }

    void BuildMainUI()
    {
        // A plain object named Canvas; every UI element in the scene is parented beneath it.
        canvas = Build.Obj("Canvas");
        mainUI = Build.Obj("mainUI", canvas);
        gm.mainUI = mainUI;
        gm.txtScore = Build.Text("txtScore", mainUI);
        gm.txtBestScore = Build.Text("txtBestScore", mainUI);
        gm.txtCoins = Build.Text("txtCoins", mainUI);
        gm.coinImage = Build.Image("coinImage", mainUI).gameObject;
        gm.txtMsg = Build.Text("txtMsg", mainUI);
        gm.txtSeconds = Build.Text("txtSeconds", mainUI);
        gm.btnPause = Build.Button("btnPause", mainUI, gm.Pause);
        // Both fields refer to the same button object.
        gm.pauseButton = gm.btnPause;
        gm.btnHome = Build.Button("btnHome", mainUI, gm.HomeClick2);
        gm.btnShop = Build.Button("btnStore", mainUI, gm.ShopClick);
        gm.powerUpContainer = Build.Obj("powerUpContainer", mainUI);
        gm.superBallButton = Build.Button("btnSuperBall", gm.powerUpContainer, gm.SuperBallClicked);
        gm.speedBreakerButton = Build.Button("btnCoinMagnet", gm.powerUpContainer, gm.SpeedBreakerClicked);
        gm.txtSuperBallCount = Build.Text("txtSuperBallCount", gm.superBallButton);
        gm.txtSpeedBreakerCount = Build.Text("txtSpeedBreakerCount", gm.speedBreakerButton);
        // The countdown and tap-to-continue overlays start inactive.
        gm.countDown = Build.Obj("countDown", mainUI, false);
        gm.txtCountDown = Build.Text("txtCountDown", gm.countDown);
        gm.tapToContinue = Build.Obj("tapToContinue", mainUI, false);
        Build.Text("txtTapToContinue", gm.tapToContinue, "Tap to continue");
        gm.tapToContinue.AddComponent<BlinkButton>();
        // The white background sits directly under the canvas, outside mainUI, and starts
        // inactive.
        gm.whiteBG = Build.Image("whiteBG", canvas, false).gameObject;
    }

    void BuildMenu()
    {
        // A root object for the world-space menu art, starting inactive. gm.menu and
        // gm.menuAnimation refer to the same object.
        GameObject menu = Build.Obj("menu", null, false);
        gm.menu = menu;
        gm.menuAnimation = menu;
        menuUI = Build.Obj("menuUI", canvas, false);
        gm.menuUI = menuUI;
        menuAnim = menu.AddComponent<MenuAnim>();
        menuAnim.gm = gm;
        menuAnim.mainUI = mainUI;
        menuAnim.menuUI = menuUI;
        menuAnim.BG = Build.SpriteObj("menuBG", menu).gameObject;
        menuAnim.whiteLogo = Build.SpriteObj("whiteLogo", menu).gameObject;
        menuAnim.mountain = Build.SpriteObj("mountain", menu).gameObject;
        menuAnim.treeSprites = Build.Sprites("menuTree", 9);
        menuAnim.trees = new GameObject[3];
        // Three menu trees at x = −1, 0 and 1, all at y = −2.
        for (int i = 0; i < 3; i++) menuAnim.trees[i] = Build.SpriteObj("menuTree" + i, menu, true, i - 1, -2).gameObject;
        menuAnim.gameBGMusic = musicHolder.gameObject;
        CreateBlinkingStar stars = menu.AddComponent<CreateBlinkingStar>();
        // The star template sits under prefabs and carries Blink. CreateBlinkingStar is given a
        // count of 10.
        stars.starCount = 10;
        stars.blinkingStarPrefab = Build.SpriteObj("blinkingStar", prefabs).gameObject;
        stars.blinkingStarPrefab.AddComponent<Blink>();

        menuAnim.playButton = Build.Button("btnPlay", menuUI, menuAnim.PlayGame);
        ButtonAnim playAnim = menuAnim.playButton.AddComponent<ButtonAnim>();
        // Four animation frames for the play button, which is also the only entry in playButtons.
        playAnim.images = Build.Sprites("btnPlay", 4);
        menuAnim.playButtons = new[] { menuAnim.playButton };
        menuAnim.btnShop = Build.Button("btnShop", menuUI, gm.ShopClick);
        menuAnim.btnTopRoll = Build.Button("btnTopRoll", menuUI, menuAnim.ShowHighscore);
        menuAnim.btnSettings = Build.Button("btnSettings", menuUI, gm.SettingsClicked);
        gm.settingsButton = menuAnim.btnSettings;
        menuAnim.btnCustomize = Build.Button("btnCustomize", menuUI, gm.customizeClick);
        // A child of the customize button, so it hides together with that button.
        gm.exclamationIcon = Build.Image("exclamationIcon", menuAnim.btnCustomize).gameObject;
        menuAnim.btnTutorial = Build.Button("btnTutorial", menuUI, gm.TutorialClick);
        menuAnim.btnTutorialImage = Build.Image("tutorialImage", menuUI).gameObject;
        menuAnim.btnGoogleLogin = Build.Button("btnGoogleLogin", menuUI, menuAnim.GooglePlayClick);
        gm.googleLoginButton = menuAnim.btnGoogleLogin;
        // One button held in three fields. BuildPanels later adds a second listener to it that
        // calls fbm.LoginFB after gm.FacebookLogin.
        menuAnim.fbLoginButton = Build.Button("btnFacebookLogin", menuUI, gm.FacebookLogin);
        gm.fbLoginButton = menuAnim.fbLoginButton;
        menuAnim.fb = menuAnim.fbLoginButton;
        menuAnim.profilePic = Build.Image("menuProfilePic", menuUI);
        menuAnim.profileName = Build.Text("menuProfileName", menuUI);
    }
}
