// The host's part: the three scenes, built from blank named placeholders carrying the game's components,
// as the engine's scene files would lay them out.
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Load runs the named builder every time that scene loads, so a scene is rebuilt from
    /// scratch on each visit. The names must match the ones Program.Start and the menu's play
    /// button ask for.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Game", Game);
    }

    /// <summary>
    /// With no parent the object stays a root. The tag is only set when one is passed, so other
    /// objects keep the GameObject default.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        if (tag != null) g.tag = tag;
        return g;
    }

    /// <summary>
    /// Makes a fresh object holding one component of type T. The builders reach the object through
    /// the returned component's gameObject and transform to add siblings.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, string tag = null) where T : Component, new()
    {
        return Make(name, parent, tag).AddComponent<T>();
    }

    static GameObject Panel(string name, Transform parent, bool animated = false, bool slider = false)
    {
        GameObject g = Make(name, parent);
        if (animated) g.AddComponent<Animator>();
        if (slider) g.AddComponent<Slider>();
        return g;
    }

    // A button with an Image and a child Text named after it.
    static Button Btn(string name, Transform parent, string label = "")
    {
        // Program.Click finds buttons through GameObject.Find by this name, so each button name
        // must be unique within a scene. The label goes on the child "nameText", e.g. "playText"
        // for play.
        GameObject g = Make(name, parent);
        g.AddComponent<Image>();
        Add<Text>(name + "Text", g.transform).text = label;
        return g.AddComponent<Button>();
    }

    static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Marked objects are left out of the scene: they are not woken, updated or checked for
    /// contacts. Everything passed here is only a template for cloning.
    /// </summary>
    static GameObject Prefab(GameObject g)
    {
        Engine.MarkPrefab(g);
        return g;
    }

    static Sprite Sprite(string name) { return new Sprite { name = name }; }

    static void Audio()
    {
        // Both audio sources sit on the AudioManager object, sfx added first and bgm second. The
        // clips are empty AudioClips that carry only a name.
        AudioManager audio = Add<AudioManager>("AudioManager");
        audio.sfx = audio.gameObject.AddComponent<AudioSource>();
        audio.bgm = audio.gameObject.AddComponent<AudioSource>();
        foreach (string clip in new[] { "Click", "NinoRun", "NinoSquish", "NinoDie", "NinoFall", "NinoCached", "Kopek", "Vida",
            "Claxon", "Plopp", "TakeOff", "NewRecord", "RebornPanel", "Reborn", "GameOver", "PlayerUpgrade", "Traffic", "Subway", "Birds" })
            audio.clips.Add(new AudioClip { name = clip });
    }

    static void Intro()
    {
        Intro intro = Add<Intro>("Intro");
        intro.nextScene = "MainMenu";
        // Intro needs only a background Image and the name of the scene to go to next.
        intro.background = Add<Image>("Background");
    }

    static void MainMenu()
    {
        Audio();
        Add<Camera>("Main Camera", null, "MainCamera").gameObject.AddComponent<MouseLook>();
        Add<LookAt>("Billboard").transform.position = new Vector3(2, 1, 5);
        LoadLevel loadLevel = Add<LoadLevel>("LoadLevel");

        GUIManager gui = Add<GUIManager>("GUI", null, "GUI");
        gui.characterButtons = new[] { Btn("nino", gui.transform, "Nino"), Btn("nina", gui.transform, "Nina") };
        Button play = Btn("play", gui.transform, "Play");
        // The listener captures loadLevel, so the LoadLevel object must be built before this line.
        play.onClick.AddListener(() => loadLevel.Load("Game"));
        gui.playButton = play.gameObject;
        gui.upgradedText = Add<Text>("upgraded", gui.transform);

        UpgradesManager upgrades = Add<UpgradesManager>("Upgrades");
        gui.upgradesManager = upgrades.gameObject;
        upgrades.icons.gndik = Sprite("gndik");
        upgrades.icons.gndik_gris = Sprite("gndik_gris");
        Button[] rows = new Button[6];
        GameObject[] levels = new GameObject[6];
        string[] names = { "speed", "trees", "speedZombie", "waitZombie", "coinsFreq", "heartFreq" };
        // Builds six upgrade rows, each a button plus a panel of three level Images. For speed
        // that gives the button speed, the panel speedUpgrades and the images speedLevel0 to
        // speedLevel2.
        for (int i = 0; i < 6; i++)
        {
            rows[i] = Btn(names[i], upgrades.transform);
            levels[i] = Make(names[i] + "Upgrades", upgrades.transform);
            for (int k = 0; k < 3; k++) Add<Image>(names[i] + "Level" + k, levels[i].transform);
        }
        // Rows and panels are assigned by index, so the order of names must match the order of
        // these field assignments.
        upgrades.buttons.speed = rows[0]; upgrades.buttons.trees = rows[1]; upgrades.buttons.speedZombie = rows[2];
        upgrades.buttons.waitZombie = rows[3]; upgrades.buttons.coinsFreq = rows[4]; upgrades.buttons.heartFreq = rows[5];
        upgrades.panels.speedUpgrades = levels[0]; upgrades.panels.treesUpgrades = levels[1]; upgrades.panels.speedZombieUpgrades = levels[2];
        upgrades.panels.waitZombieUpgrades = levels[3]; upgrades.panels.coinsFreqUpgrades = levels[4]; upgrades.panels.heartFreqUpgrades = levels[5];

        GameObject store = Panel("store", gui.transform);
        gui.panelIAP = store;
        IAPManager iap = Add<IAPManager>("IAP");
        iap.panelIAP = store;
        iap.coins = Add<Text>("storeCoins", store.transform);
        iap.hearts = Add<Text>("storeHearts", store.transform);
        iap.videoAd = Btn("video", store.transform).gameObject;
        iap.facebook = Btn("facebook", store.transform).gameObject;
        // skus, amounts and prices are parallel arrays: index i of each describes the same
        // product, so all three must keep their 11 entries in step.
        string[] skus = { "com.zombies.starter", "com.zombies.x2", "com.zombies.player", "com.zombies.coins500", "com.zombies.coins1500",
            "com.zombies.coins5000", "com.zombies.coins15000", "com.zombies.hearts5", "com.zombies.hearts15", "com.zombies.hearts50", "com.zombies.hearts150" };
        int[] amounts = { 50, 0, 0, 500, 1500, 5000, 15000, 5, 15, 50, 150 };
        string[] prices = { "", "$1.99", "$0.99", "$0.99", "$1.99", "$4.99", "$9.99", "$0.99", "$1.99", "$4.99", "$9.99" };
        GoogleIAB.inventory.Clear();   // The store's catalogue: rows 1 to 10 are sold through billing.
        for (int i = 0; i < skus.Length; i++)
        {
            Button b = Btn("iap" + i, store.transform);
            // Indices 7 to 10 are the heart packs and get IAPType.Heart. Every other row is a coin
            // row, including x2 and player, whose amount is 0.
            iap.iaps.Add(new iap { sku = skus[i], button = b, label = b.GetComponentInChildren<Text>(), type = i >= 7 ? IAPType.Heart : IAPType.Coin, amount = amounts[i] });
            // Row 0, the starter, gets a button but no billing entry. Clearing the inventory first
            // keeps each MainMenu load from adding the same ten entries again.
            if (i > 0) GoogleIAB.inventory.Add(new GoogleSkuInfo { productId = skus[i], price = prices[i] });
        }
        // The store is hidden only after its children are built. The engine neither sends enable
        // calls while a builder runs nor wakes inactive objects after the build, so nothing under
        // the store is woken when the scene loads.
        store.SetActive(false);

        GPServicesManager gps = Add<GPServicesManager>("PlayGames");
        gps.leaderboard = Btn("leaderboards", gps.transform);
        gps.achievement = Btn("achievements", gps.transform);
        gps.moreApps = Btn("moreApps", gps.transform);
        gps.moreApps.onClick.AddListener(() => loadLevel.LoadURL("https://example.com/more-apps"));
    }

    static void Game()
    {
        Audio();
        Add<Light>("Directional Light", null, "Light");
        // The Main Camera is a child of CameraOrbit. GameController is given the orbit's
        // transform, not the camera's.
        GameObject orbit = Make("CameraOrbit", null, "CameraOrbit");
        Add<Camera>("Main Camera", orbit.transform, "MainCamera");
        Add<SwipeManager>("SwipeManager");
        Add<TapManager>("TapManager");

        GameController gc = Add<GameController>("GameController", null, "GameController");
        gc.cameraObject = orbit.transform;
        gc.precreateLanes = 10;
        gc.moveLimits = Make("MoveLimits").transform;
        // Makes two trigger blockers at local z -5 and 5 under MoveLimits, named Limit-5 and
        // Limit5. Each carries a CancelMove touch function with parameter 0.2 aimed at the Player
        // tag. They sit inside the ends of an 11-long ground strip, which spans -5.5 to 5.5.
        foreach (int z in new[] { -5, 5 })
        {
            GameObject limit = Make("Limit" + z, gc.moveLimits);
            limit.transform.localPosition = new Vector3(0, 0, z);
            Block(limit, "CancelMove", 0.2f, "Player");
        }
        // These are found by name right after being built, so no other object in the Game scene
        // may take either name.
        gc.swipeManager = GameObject.Find("SwipeManager");
        gc.tapManager = GameObject.Find("TapManager");

        // Effects and the player's prefabs.
        List<Transform> particles = new List<Transform>();
        Transform[] deaths = new Transform[3];
        // The three death effects are shared: the same array goes to both players, and the same
        // transforms fill the Particles pool.
        for (int i = 0; i < 3; i++) particles.Add(deaths[i] = Prefab(Make("DeathEffect" + i)).transform);
        GameObject dust = Prefab(Make("StepDust"));
        gc.players = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // NinoType values 0 and 1 name the two players. Each player is tagged Player and put
            // on layer 8, the layer the cars' toViewMask selects.
            GameObject p = Make(((NinoType)i).ToString(), null, "Player");
            p.layer = 8;
            PlayerController pc = p.AddComponent<PlayerController>();
            pc.ninoType = (NinoType)i;
            pc.deathEffect = deaths;
            pc.poshi = dust;
            pc.warningIcon = Make("WarningIcon", p.transform);
            Make("Model", p.transform).AddComponent<Renderer>();
            // The engine reports contacts only for pairs with a Rigidbody on one side. Blockers,
            // cars, holes and drops have none, so the player's body is what lets them meet the
            // player.
            p.AddComponent<Rigidbody>();
            Box(p, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.8f), false);
            gc.players[i] = Prefab(p).transform;
        }

        // Lanes: the ground, trees, cars, trucks and subway holes.
        gc.lanes = new List<Lane>
        {
            Lane(SafeLane("LaneSafe0", new[] { -3, 2, 4 }), 1, 0.3f, 1),
            Lane(SafeLane("LaneSafe1", new int[0]), 3, 0.3f, 1),
            Lane(CarLane("LaneCar", 5, false), 3, 0, 1),
            Lane(CarLane("LaneCarFast", 2.5f, false), 2, 0, 1),
            Lane(CarLane("LaneCarTruck", 6, true), 2, 0, 1),
            Lane(PosLane("LanePos2", 2), 1, 0, 2),
            Lane(PosLane("LanePos3", 3), 1, 0, 3),
        };

        // Drops: coins and hearts, with the text shown on pick-up.
        GameObject canvas = Prefab(Make("TextCanvas"));
        Add<Text>("AmountText", canvas.transform);
        // Coins are tagged Kopek and call ChangeScore; hearts are tagged Heart and call AddVida.
        // Both use parameter 1 aimed at the GameController tag. Only the coin is in objectDrops,
        // with dropChance 1; the heart has its own heartDrops slot.
        GameObject coin = Prefab(Drop("Coin", "Kopek", "ChangeScore", canvas.transform));
        GameObject heart = Prefab(Drop("Heart", "Heart", "AddVida", canvas.transform));
        gc.objectDrops = new List<ObjectDrop> { new ObjectDrop { droppedObject = coin.transform, dropChance = 1 } };
        gc.heartDrops = heart;

        // Zombies, in ZombieType order.
        gc.zombieDrops = new List<ZombieDrop>();
        List<Transform> enemies = new List<Transform>();
        foreach (ZombieType type in new[] { ZombieType.Zombie, ZombieType.Mariachi })
        {
            GameObject z = Make(type.ToString(), null, "Enemy");
            z.AddComponent<ZombieAI>().zombieType = type;
            z.AddComponent<EnemiesAnimatorController>().animator = z.AddComponent<Animator>();
            z.AddComponent<Rigidbody>();
            Box(z, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f), false);
            enemies.Add(Prefab(z).transform);
            gc.zombieDrops.Add(new ZombieDrop { zombieType = type, droppedObject = z.transform });
        }

        GameObject pools = Make("Pools");
        // Four pools sit under one Pools root. The Lanes pool takes each lane's laneObject
        // transform, in the same order as gc.lanes.
        Pool(pools, "Lanes", gc.lanes.ConvertAll(l => l.laneObject.transform));
        Pool(pools, "Extras", new List<Transform> { coin.transform, heart.transform });
        Pool(pools, "Enemies", enemies);
        Pool(pools, "Particles", particles);

        GameUI(gc);
    }

    /// <summary>
    /// Marks the lane as a prefab and records its pick weight, item chance and width. In Game the
    /// position lanes get widths 2 and 3 to match the rows PosLane builds; the others get width 1.
    /// </summary>
    static Lane Lane(GameObject lane, int chance, float itemChance, float width)
    {
        return new Lane { laneObject = Prefab(lane), laneChance = chance, itemChance = itemChance, laneWidth = width };
    }

    static void Pool(GameObject pools, string name, List<Transform> prefabs)
    {
        SpawnPool pool = Add<SpawnPool>(name, pools.transform);
        pool.poolName = name;
        pool.prefabs = prefabs;
    }

    static BlockController Block(GameObject g, string function, float parameter, string target)
    {
        // Every blocker starts as a 0.8 by 1 by 0.8 trigger standing on the ground, with its
        // centre at y 0.5, and holds a single touch function. Callers that need another shape,
        // such as the subway holes, resize the box afterwards.
        Box(g, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.8f), true);
        BlockController block = g.AddComponent<BlockController>();
        block.touchFunctions = new[] { new TouchFunction { functionName = function, functionParameter = parameter, targetTag = target } };
        return block;
    }

    /// <summary>
    /// The box's centre y of -0.5 puts its top at 0. The x centre (width - 1) / 2 makes a strip
    /// cover cells 0 to width - 1: width 1 centres at 0 and spans -0.5 to 0.5, and width 3 centres
    /// at 1 and spans -0.5 to 2.5.
    /// </summary>
    static GameObject Ground(string name, Transform lane, float width, float z = 0, float length = 11)
    {
        GameObject g = Make(name, lane);
        Box(g, new Vector3((width - 1) / 2, -0.5f, z), new Vector3(width, 1, length), false);
        return g;
    }

    static GameObject SafeLane(string name, int[] trees)
    {
        GameObject lane = Make(name);
        // obstaclesPosition starts empty even when trees are placed, so the trees' positions are
        // not recorded in it.
        lane.AddComponent<LaneProps>().obstaclesPosition = new List<int>();
        Ground("GroundGrass", lane.transform, 1);
        foreach (int z in trees)
        {
            GameObject tree = Make("Tree", lane.transform);
            tree.transform.localPosition = new Vector3(0, 0, z);
            Block(tree, "CancelMove", 0.2f, "Player");
        }
        return lane;
    }

    static GameObject Mover(GameObject g, float seconds)
    {
        // The mover runs along z from -7 to 7 over the given seconds. Its start point in that span
        // is picked at random once, when the scene is built.
        Animation clip = g.AddComponent<Animation>();
        clip.from = new Vector3(0, 0, -7);
        clip.to = new Vector3(0, 0, 7);
        clip.length = seconds;
        clip.time = Random.Range(0f, seconds);
        return g;
    }

    static GameObject CarLane(string name, float seconds, bool truck)
    {
        GameObject lane = Make(name);
        Ground("Pista", lane.transform, 1);
        GameObject car = Mover(Make("Car", lane.transform), seconds);
        Box(car, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 1.6f), true);
        CarController cc = car.AddComponent<CarController>();
        // Touching the car calls Die with 1 on the Player. The car's trigger is 1.6 deep, twice
        // the player's depth.
        cc.touchFunctions = new[] { new TouchFunction { functionName = "Die", functionParameter = 1, targetTag = "Player" } };
        cc.wheels = new Transform[0];
        cc.headLigths = Make("Headlights", car.transform);
        cc.headLigths.SetActive(false);
        // 1 << 8 is 256, the bit for layer 8, where the players are put.
        cc.toViewMask = 1 << 8;
        if (truck)
        {
            // A truck lane adds a second mover whose span is 1.5 times longer, 9 s for the 6 s
            // lane. It carries a solid 3-long box on a child, spanning y -0.5 to 0. The car's own
            // trigger is unchanged.
            GameObject bed = Mover(Make("Truck", lane.transform), seconds * 1.5f);
            Box(Make("TruckCollider", bed.transform), new Vector3(0, -0.25f, 0), new Vector3(0.9f, 0.5f, 3), false);
        }
        return lane;
    }

    // Subway rows: a platform to stand on over cells -1 to 4, holes over cells -4 to -2.
    static GameObject PosLane(string name, int rows)
    {
        GameObject lane = Make(name);
        // Builds one platform and one hole per row, moved to x 0, 1 and so on, so a 2-row PosLane
        // fills cells 0 and 1. Each hole's trigger is then stretched to 2.8 deep and calls Fall
        // with -1 on the Player.
        for (int x = 0; x < rows; x++)
        {
            GameObject platform = Ground("SubwayCollider", lane.transform, 1, 1.5f, 6);
            platform.transform.localPosition = new Vector3(x, 0, 0);
            GameObject hole = Make("Hole", lane.transform);
            hole.transform.localPosition = new Vector3(x, 0, -3);
            Block(hole, "Fall", -1, "Player").GetComponent<BoxCollider>().size = new Vector3(0.8f, 1, 2.8f);
        }
        return lane;
    }

    static GameObject Drop(string name, string tag, string function, Transform canvas)
    {
        GameObject g = Make(name, null, tag);
        BlockController block = Block(g, function, 1, "GameController");
        block.rotateObject = Make(name + "Model", g.transform).transform;
        block.isRotable = true;
        block.textCanvas = canvas;
        return g;
    }

    static void GameUI(GameController gc)
    {
        Transform ui = Make("Canvas").transform;
        // l, p and b are shorthands for gc's label, panel and button holders. Every UI object
        // below hangs under one root Canvas.
        GameController.lbl l = gc.labels;
        GameController.pan p = gc.panels;
        GameController.btn b = gc.buttons;
        gc.sprites.on = Sprite("on");
        gc.sprites.off = Sprite("off");
        gc.sprites.disable = Sprite("disable");
        gc.challengeIcons = new List<Sprite>();
        for (int i = 0; i < 5; i++) gc.challengeIcons.Add(Sprite("challenge" + i));

        p.hud = Panel("hud", ui);
        l.coins = Add<Text>("coins", p.hud.transform);
        l.heart = Add<Text>("hearts", p.hud.transform);
        l.zombies = Add<Text>("zombies", p.hud.transform);
        l.x2 = Add<Text>("x2", p.hud.transform);
        l.x2.text = "x2";
        gc.icons.coins = Add<Image>("coinsIcon", p.hud.transform);
        gc.icons.heart = Add<Image>("heartIcon", p.hud.transform);
        gc.icons.zombies = Add<Image>("zombiesIcon", p.hud.transform);
        p.steps = Panel("stepsPanel", ui);
        l.steps = Add<Text>("steps", p.steps.transform);
        b.pause = Btn("pause", ui, "||");

        p.pause = Panel("pausePanel", ui, true);
        // This play button calls gc.Unpause directly; the other pause buttons are only stored in
        // the button fields.
        Btn("play", p.pause.transform, "Play").onClick.AddListener(gc.Unpause);
        b.sound = Btn("sound", p.pause.transform, "Sound");
        b.controls = Btn("controls", p.pause.transform, "Controls");
        b.shadow = Btn("shadow", p.pause.transform, "Shadows");
        l.shadowSupport = Add<Text>("shadowSupport", p.pause.transform);
        l.shadowSupport.text = "Shadows not supported";
        b.home = Btn("home", p.pause.transform, "Home");
        b.restart = Btn("restart", p.pause.transform, "Restart");
        p.challenge = Panel("challenge", p.pause.transform, false, true);
        l.challengeTitle = Add<Text>("challengeTitle", p.challenge.transform);
        l.challengeDescription = Add<Text>("challengeDescription", p.challenge.transform);
        l.challengeCoins = Add<Text>("challengeCoins", p.challenge.transform);
        l.challengeStats = Add<Text>("challengeStats", p.challenge.transform);
        gc.icons.challenge = Add<Image>("challengeIcon", p.challenge.transform);

        p.help = Panel("help", ui);
        p.tap = Panel("helpTap", p.help.transform);
        p.rightSlide = Panel("helpRight", p.help.transform);
        p.leftSlide = Panel("helpLeft", p.help.transform);
        p.upSlide = Panel("helpUp", p.help.transform);
        p.downSlide = Panel("helpDown", p.help.transform);
        p.tapUp = Panel("helpTapUp", p.help.transform);
        p.tapDown = Panel("helpTapDown", p.help.transform);
        p.tapLeft = Panel("helpTapLeft", p.help.transform);
        p.tapRight = Panel("helpTapRight", p.help.transform);

        p.reborn = Panel("reborn", ui, false, true);
        l.heartReborn = Add<Text>("heartReborn", p.reborn.transform);
        p.rebornButton = Panel("rebornHearts", p.reborn.transform);
        // The two heart revives call RebornPlayer(true) and the ad revive calls
        // RebornPlayer(false). The first sits in rebornHearts, the other two in rebornAds.
        Btn("revive", p.rebornButton.transform, "Revive").onClick.AddListener(() => gc.RebornPlayer(true));
        p.rebornButtonsAds = Panel("rebornAds", p.reborn.transform);
        Btn("reviveHearts", p.rebornButtonsAds.transform, "Revive").onClick.AddListener(() => gc.RebornPlayer(true));
        Btn("reviveAd", p.rebornButtonsAds.transform, "Watch ad").onClick.AddListener(() => gc.RebornPlayer(false));

        p.gameOver = Panel("gameOver", ui);
        l.totalSteps = Add<Text>("distance", p.gameOver.transform);
        l.highScore = Add<Text>("maxDistance", p.gameOver.transform);
        p.challenge2 = Panel("challenge2", p.gameOver.transform, false, true);
        l.challengeTitle2 = Add<Text>("challengeTitle2", p.challenge2.transform);
        l.challengeDescription2 = Add<Text>("challengeDescription2", p.challenge2.transform);
        l.challengeCoins2 = Add<Text>("challengeCoins2", p.challenge2.transform);
        l.challengeStats2 = Add<Text>("challengeStats2", p.challenge2.transform);
        gc.icons.challenge2 = Add<Image>("challengeIcon2", p.challenge2.transform);
        b.nextChallenge = Btn("nextChallenge", p.challenge2.transform, "Next challenge");
        // Both reward panels start hidden. The killedZombies text is parented to gameOver itself,
        // so it stays visible while zombieReward is off.
        p.challengeCoins = Panel("challengeReward", p.gameOver.transform);
        p.challengeCoins.SetActive(false);
        l.bonusCoinsChallenge = Add<Text>("challengeBonus", p.challengeCoins.transform);
        p.killedZombies = Panel("zombieReward", p.gameOver.transform);
        p.killedZombies.SetActive(false);
        l.killedZombies = Add<Text>("killedZombies", p.gameOver.transform);
        l.bonusCoins = Add<Text>("zombieBonus", p.killedZombies.transform);
        p.buttons = Panel("gameOverButtons", p.gameOver.transform);
        b.restart2 = Btn("restart2", p.buttons.transform, "Restart");
        b.home2 = Btn("home2", p.buttons.transform, "Home");
        b.doubler = Btn("doubler", p.gameOver.transform, "x2 coins");

        p.warning = Panel("warning", ui, true);
        Add<Text>("warningText", p.warning.transform).text = "Challenge completed!";
        p.newRecord = Panel("newRecord", ui, true);
        Add<Text>("newRecordText", p.newRecord.transform).text = "New record!";
    }
}
