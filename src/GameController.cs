/*
 * Runs one round of an endless lane-crossing game. Awake loads saved data and spawns the chosen
 * player prefab. Start builds weighted lane and drop lists, pre-spawns lanes, wires the UI
 * buttons, picks the current challenge and opens the pause panel. Each LateUpdate spawns one lane
 * ahead of the camera (its type chosen by GetLane for a level derived from totalSteps), trims old
 * lanes, moves the camera after the player and checks challenge progress. AddStep, ZombieKilled,
 * ChangeScore and AddVida feed the counters and GameManager.AA totals that challenges and the
 * GameOver coroutine read. RebornPlayer ends the GameOver countdown and respawns the player on a
 * safe lane.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Player prefabs indexed by (int)GameManager.AA.NinoType; Awake and RebornPlayer both
	/// instantiate from this array.
	/// </summary>
	public Transform[] players;
	
	/// <summary>
	/// Each Lane is added laneChance times in Start, so a uniform random index gives a weighted
	/// pick. With chances 3 and 1 there are 4 entries and the first lane comes up 75% of the time.
	/// </summary>
	internal List<Lane> lanesList = new List<Lane>();
	/// <summary>
	/// Filled the same way from each ObjectDrop's dropChance, so picking a random index makes
	/// higher-chance drops more frequent.
	/// </summary>
	internal List<Transform> objectDropList = new List<Transform>();
	
	public List<GameObject> flowerDrops = new List<GameObject>();
	
	/// <summary>
	/// Drops are placed at integer z offsets from Random.Range(-objectDropOffset,
	/// objectDropOffset). That is the int overload, whose upper bound is exclusive, so 4 gives
	/// offsets -4 to 3.
	/// </summary>
	public int objectDropOffset = 4;
	/// <summary>
	/// Used both as the number of lanes Start creates and as the look-ahead distance: LateUpdate
	/// adds a lane whenever nextLanePosition is less than this many units ahead of the camera.
	/// </summary>
	public int precreateLanes = 20;
	/// <summary>
	/// X position where the next lane spawns, advanced by each lane's laneWidth. Lanes spawned
	/// below 0 are always safe lanes and get no entry in tempLanesType.
	/// </summary>
	public float nextLanePosition = -5;
	
	public string coinsPlayerPrefs = "Coins";
		
	Transform playerObject;
	public Transform cameraObject;
	public Transform moveLimits;
	
	float lastCamPos;
	
	public List<Lane> lanes;
	public List<ObjectDrop> objectDrops;
	public List<ZombieDrop> zombieDrops;
	public GameObject heartDrops;
	
	int score;
	/// <summary>
	/// totalSteps counts every forward step. The next four counters track per-challenge progress
	/// and are reset by NextChallenge, which leaves totalSteps alone.
	/// </summary>
	int totalSteps;
	int safeSteps;
	int carSteps;
	int posSteps;
	int collectedCoins;
		
	int killedZombies;
	internal bool isGameOver;
	public float gameSpeed = 1;
		
	public Text fpsText;
	
	public string mainMenuLevelName = "MainMenu";
	
	/// <summary>
	/// Loop counter shared by Start's loops and kept as a field.
	/// </summary>
	internal int index;
	
	Challenge currentChallenge;
	
	/// <summary>
	/// Hearts needed for the next reborn. GameOver doubles it and raises it to at least 1, so
	/// successive deaths cost 1, 2, 4, 8.
	/// </summary>
	int rebornHearts;
	
	/// <summary>
	/// Sum of the rewards of zombies killed this round. It is paid into Coins only near the end of
	/// GameOver, doubled when X2Coins is set.
	/// </summary>
	int totalReward;
	
	/// <summary>
	/// Set by the first AddStep; ShowHelp waits on it before it moves past the tap hint.
	/// </summary>
	bool moveForward;
	
	public lbl labels = new lbl();
	public pan panels = new pan();
	public icn icons = new icn();
	public btn buttons = new btn();
	public spr sprites = new spr();
	#region btn

	[System.Serializable]
	public class lbl
	{
		public Text coins, heart, zombies, x2, shadowSupport, steps, heartReborn, totalSteps, highScore, bonusCoinsChallenge, killedZombies, bonusCoins;
		public Text challengeTitle, challengeDescription, challengeCoins, challengeStats, challengeTitle2, challengeDescription2, challengeCoins2, challengeStats2;
	}

	[System.Serializable]
	public class pan
	{
		public GameObject hud, pause, help, reborn, rebornButton, rebornButtonsAds, gameOver, buttons, steps, warning, newRecord;
		public GameObject challenge, challenge2, challengeCoins, killedZombies;
		public GameObject tap, rightSlide, leftSlide, upSlide, downSlide, tapUp, tapDown, tapLeft, tapRight;
	}

	[System.Serializable]
	public class icn
	{
		public Image challenge, challenge2, coins, heart, zombies;
	}

	[System.Serializable]
	public class btn
	{
		public Button pause, restart, restart2, home, home2, sound, controls, shadow, doubler, nextChallenge;
	}

	[System.Serializable]
	public class spr
	{
		public Sprite on, off, disable;
	}

	#endregion
	
	public List<Sprite> challengeIcons;
		
	public GameObject swipeManager;
	public GameObject tapManager;
			
	/// <summary>
	/// Keeps LateUpdate from starting ShowNewRecordPanel more than once per round.
	/// </summary>
	bool newRecordShowed = false;
	
	/// <summary>
	/// Latched true by LateUpdate once the ad service reports ready, and cleared again after a
	/// reborn; GameOver offers the ad reborn only while it is true.
	/// </summary>
	bool adReady = false;
	
	/// <summary>
	/// Difficulty from 0 to 4, recomputed from totalSteps at the end of each LateUpdate and passed
	/// to GetLane.
	/// </summary>
	int currentLevel;
	
	/// <summary>
	/// Caps set by the GetLevelN methods; CreateLane spawns a coin, zombie or heart only while
	/// fewer objects with the matching tag exist in the scene.
	/// </summary>
	int maxCoins;
	int maxZombies;
	int maxHearts;
	
	/// <summary>
	/// When false, the camera stops following the player's x; AddStep and RebornPlayer set it,
	/// NoMove clears it.
	/// </summary>
	bool camMove;
	
	/// <summary>
	/// Kill count per ZombieType. Start adds one key for every enum value, so lookups elsewhere
	/// never miss. The ZombieType.Any entry mirrors the round total.
	/// </summary>
	Dictionary<ZombieType, int> _killedZombies = new Dictionary<ZombieType, int>();
	
	/// <summary>
	/// Advances only while the game is unpaused; the ShowHelp tutorial resets it and uses it as a
	/// pause-aware clock.
	/// </summary>
	float timer = 0f;
	
	/// <summary>
	/// True while a rewarded ad is on screen, so losing focus then does not open the pause panel.
	/// </summary>
	bool adShowing = false;
	
	/// <summary>
	/// A coin drop happens when Random.value &gt;= coinsFreq, so 0.6 means a 40% chance per
	/// eligible lane; heartFreq works the same way.
	/// </summary>
	public float coinsFreq = 0.6f;
	public float heartFreq = 0.9f;
	
	Vector3 lastPlayerPosition;
	
	/// <summary>
	/// Spawned lanes in spawn order, oldest first; used for trimming and for finding a respawn
	/// lane.
	/// </summary>
	List<Transform> tempLanes = new List<Transform>();
	/// <summary>
	/// One entry per unit of forward distance from x = 0: 0 for safe, 1 for car, 2 for pos lanes.
	/// LanePos2 adds two entries and LanePos3 adds three. AddStep reads it by totalSteps.
	/// </summary>
	List<int> tempLanesType = new List<int>();
	/// <summary>
	/// Name of the last spawned lane; the lane rules test it with Contains, so they are substring
	/// matches on the prefab name.
	/// </summary>
	string lastLaneName = string.Empty;
	
	/// <summary>
	/// Any mouse press sets this. The count-up loops in GameOver clear it first and then stop as
	/// soon as it is set again, so a tap skips the animation.
	/// </summary>
	bool stopWhile;
	
	/// <summary>
	/// Makes sure the repeating interstitial checks show at most one ad per loaded scene.
	/// </summary>
	bool isAdShown = false;
	
    /// <summary>
    /// Runs before Start. It loads saved data, clears per-life flags and spawns the selected player
    /// at (-1, 0, 0), publishing it through GameManager.AA.PlayerObject for other scripts.
    /// </summary>
    void Awake()
    {
		DataManager.Load ();
        
        GameManager.AA.LastClaxon = 0;
        GameManager.AA.IsDead = false;
		//Spawn Player
		playerObject = Instantiate (players[(int)GameManager.AA.NinoType], new Vector3(-1,0,0), Quaternion.identity) as Transform;
		GameManager.AA.PlayerObject = playerObject;
    }
    
    void Start()
    {
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		Prime31.ChartboostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true);
		
		panels.rebornButtonsAds.SetActive(false);
		panels.rebornButton.SetActive(false);
		
		GameObject.Find("AudioManager").SendMessage("StopBGM");
        
        panels.gameOver.SetActive(false);
        panels.warning.SetActive(false);
        panels.newRecord.SetActive(false);
        panels.reborn.SetActive(false);
        panels.buttons.SetActive(false);
        buttons.doubler.gameObject.SetActive(false);
        
        labels.coins.text = GameManager.AA.Coins + string.Empty;
		labels.heart.text = GameManager.AA.Heart + string.Empty;
		labels.zombies.text = killedZombies + string.Empty;
		
		if(GameManager.AA.X2Coins) {
			labels.x2.gameObject.SetActive(true);
		} else {
			labels.x2.gameObject.SetActive(false);
		}
		
		int rand = 0;
		int tempChance = 0;
		index = 0;
		
		while (index < lanes.Count) {
			if(lanes[index].laneObject.name.Contains("LaneSafe0")) {
				// The chance of the LaneSafe0 lane is replaced by the selected character's "Trees"
				// property, so the character changes how often that lane appears.
				lanes[index].laneChance = (int) GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NinoProps["Trees"];
			}
			rand += lanes[index].laneChance;
			index++;
		}
		
		// Each frequency is reduced in proportion to a character property. For example, coinsFreq
		// 0.6 with CoinsFreq 0.5 becomes 0.3, raising the coin chance from 40% to 70%.
		coinsFreq -= coinsFreq * GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NinoProps["CoinsFreq"];
		heartFreq -= heartFreq * GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NinoProps["HeartFreq"];
		
		index = 0;
		// Expands the weights into lanesList: each lane is repeated laneChance times.
		while (index < lanes.Count) {
			int i = 0;
			while(i < lanes[index].laneChance) {
				lanesList.Add(lanes[index]); i++; tempChance++;
			}
			index++;
		}
		
		
		
		int tempDropChance = 0;
		int tempObjectDropChance = 0;
		
		index = 0;
		while (index < objectDrops.Count) {
			tempDropChance += objectDrops[index].dropChance;
			index++;
		}
		
		// Expands drop weights into objectDropList in the same way.
		index = 0;
		while (index < objectDrops.Count) {
			int i = 0;
			while(i < objectDrops[index].dropChance) {
				objectDropList.Add(objectDrops[index].droppedObject); i++; tempObjectDropChance++;
			}
			index++;
		}
    	
    	// Falls back to the object tagged CameraOrbit when no camera is assigned in the inspector.
    	if(cameraObject == null) {
        	cameraObject = GameObject.FindGameObjectWithTag("CameraOrbit").transform;
    	}
    	
    	//Save position in X
    	lastCamPos = cameraObject.position.x;
    	
    	// Builds the first lanes before any frame runs. Each of these goes through GetLane at
    	// level 0 and the safe-lane rules for positions below 2.
    	CreateLane(precreateLanes);

		buttons.pause.onClick.AddListener(() => Pause());
		buttons.restart.onClick.AddListener(() => Restart());
		buttons.restart2.onClick.AddListener(() => Restart());
		buttons.home.onClick.AddListener(() => MainMenu(false));
		buttons.home2.onClick.AddListener(() => MainMenu(false));
		buttons.sound.onClick.AddListener(() => SoundOnOff());
		buttons.controls.onClick.AddListener(() => SwipeTap());
		buttons.doubler.onClick.AddListener(() => MainMenu(true));
		
		buttons.nextChallenge.onClick.AddListener(() => NextChallenge());
		
		// Every ZombieType gets a zero entry so ZombieKilled and the stats lookups can index the
		// dictionary directly.
		foreach(ZombieType z in System.Enum.GetValues(typeof(ZombieType))) {
			_killedZombies.Add(z, 0);
		}
		
		// Must run before Pause, because Pause calls GetChallengeStats, which reads
		// currentChallenge.
		GetNextChallenge();
		
		// The round opens paused; the first Unpause also starts the control tutorial.
		Pause();
		
		if(GameManager.AA.ControlSwipeTap) {
			buttons.controls.GetComponent<Image>().sprite = sprites.on;
			swipeManager.SetActive(true);
			tapManager.SetActive(false);
		} else {
			buttons.controls.GetComponent<Image>().sprite = sprites.off;
			swipeManager.SetActive(false);
			tapManager.SetActive(true);
		}
		
		if(GameManager.AA.SfxOnOff) {
			buttons.sound.GetComponent<Image>().sprite = sprites.on;
		} else {
			buttons.sound.GetComponent<Image>().sprite = sprites.off;
		}
		
		
		// On devices without shadow support the button gets the disabled sprite and no listener,
		// so it does nothing.
		if(GameManager.AA.SupportsShadow) {
			labels.shadowSupport.gameObject.SetActive(false);
			buttons.shadow.onClick.AddListener(() => ShadowOnOff());
			if(GameManager.AA.ShadowOnOff) {
				buttons.shadow.GetComponent<Image>().sprite = sprites.on;
			} else {
				buttons.shadow.GetComponent<Image>().sprite = sprites.off;
				GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows = LightShadows.None;
			}
		} else {
			labels.shadowSupport.gameObject.SetActive(true);
			buttons.shadow.GetComponent<Image>().sprite = sprites.disable;
		}
    }
    
    /// <summary>
    /// Seconds between FPS label refreshes in FPSCounter.
    /// </summary>
    private float updateInterval = 0.5f;
    
    void OnApplicationFocus(bool flag)
    {
    	// Opens the pause panel when the app loses focus, but not when it is already paused, the
    	// round is over or a rewarded ad caused the focus loss.
    	if(!flag && !GameManager.AA.IsPaused && !isGameOver && !adShowing) {
    		Pause();
    	}
    }
    
    /// <summary>
    /// Toggles between swipe and tap controls. It first stops both help coroutines, which Unpause
    /// starts by name so they can be stopped by name here, so hints for the old mode don't keep
    /// showing.
    /// </summary>
    void SwipeTap()
    {
    	AudioManager.Play2D("Click");
    	
    	StopCoroutine("ShowHelp");
    	StopCoroutine("ShowHelpTap");
    	if(GameManager.AA.ControlSwipeTap) {
			buttons.controls.GetComponent<Image>().sprite = sprites.off;
			GameManager.AA.ControlSwipeTap = false;
			swipeManager.SetActive(false);
			tapManager.SetActive(true);
		} else {
			GameManager.AA.ControlSwipeTap = true;
			buttons.controls.GetComponent<Image>().sprite = sprites.on;
			swipeManager.SetActive(true);
			tapManager.SetActive(false);
		}
    }
    
    void SoundOnOff()
    {
    	AudioManager.Play2D("Click");
    	
    	if(GameManager.AA.SfxOnOff) {
    		buttons.sound.GetComponent<Image>().sprite = sprites.off;
    		GameManager.AA.SfxOnOff = false;
    	} else {
    		GameManager.AA.SfxOnOff = true;
    		buttons.sound.GetComponent<Image>().sprite = sprites.on;
    	}
    }
    
    /// <summary>
    /// Looks up the Light by tag on each toggle and sets hard shadows or none to match the saved
    /// flag.
    /// </summary>
    void ShadowOnOff()
    {
    	AudioManager.Play2D("Click");
    	
    	if(GameManager.AA.ShadowOnOff) {
			buttons.shadow.GetComponent<Image>().sprite = sprites.off;
			GameManager.AA.ShadowOnOff = false;
			GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows = LightShadows.None;
		} else {
			buttons.shadow.GetComponent<Image>().sprite = sprites.on;
			GameManager.AA.ShadowOnOff = true;
			GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows = LightShadows.Hard;
		}
    }
    
    /// <summary>
    /// Clears the per-challenge counters and per-type kills (not totalSteps), selects the next open
    /// challenge and redraws the game-over challenge panel. The button hides itself because the
    /// newly selected challenge is not yet reached.
    /// </summary>
    void NextChallenge()
    {
    	safeSteps = 0;
		carSteps = 0;
		collectedCoins = 0;
		posSteps = 0;
		
		foreach(ZombieType z in System.Enum.GetValues(typeof(ZombieType))) {
			_killedZombies[z] = 0;
		}
		
    	GetNextChallenge();
    	
    	GetChallengeStats2();
    	
    	buttons.nextChallenge.gameObject.SetActive(false);
    }
    
    void GetNextChallenge()
    {
    	// Picks the first unlocked, unreached challenge in list order and fills both the pause and
    	// game-over labels. c.Id indexes challengeIcons and builds the localization keys. If none
    	// matches, currentChallenge keeps its previous value.
    	foreach(Challenge c in GameManager.AA.Challenges) {
    		if(c.Unlocked && !c.Reached) {
    			labels.challengeTitle.text = ScriptLocalization.Get("Reto" + c.Id);
    			labels.challengeDescription.text = ScriptLocalization.Get("RetoDesc" + c.Id);
    			labels.challengeCoins.text = c.Reward + string.Empty;
    			icons.challenge.sprite = challengeIcons[c.Id];
    			
    			labels.challengeTitle2.text = ScriptLocalization.Get("Reto" + c.Id);
    			labels.challengeDescription2.text = ScriptLocalization.Get("RetoDesc" + c.Id);
    			labels.challengeCoins2.text = c.Reward + string.Empty;
    			icons.challenge2.sprite = challengeIcons[c.Id];
    			currentChallenge = c;
    			
    			Debug.Log(c.Title);
    			break;
    		}
    	}
    }
    
    
    /// <summary>
    /// Shows the challenge-reached banner. It hides the new-record banner first so the two never
    /// overlap, and exits early if that banner's coroutine has hidden this one during the wait.
    /// </summary>
    IEnumerator ShowWarningPanel()
    {
    	panels.newRecord.SetActive(false);
    	
    	AudioManager.Play2D("Plopp");
    	
    	panels.warning.SetActive(true);
    	
    	yield return new WaitForSeconds(2.5f);
    	
    	if(!panels.warning.activeSelf) yield break;
    	
    	panels.warning.GetComponentInChildren<Animator>().SetTrigger("WarningHideDown");
    	AudioManager.Play2D("TakeOff");
    	
    	yield return new WaitForSeconds(0.5f);
    	
    	panels.warning.SetActive(false);
    }
    
    /// <summary>
    /// The flag is set before the first yield, so LateUpdate won't start a second copy on the next
    /// frame.
    /// </summary>
    IEnumerator ShowNewRecordPanel()
    {
    	panels.warning.SetActive(false);
    	
    	newRecordShowed = true;
    	AudioManager.Play2D("NewRecord");
    	
    	panels.newRecord.SetActive(true);
    	
    	yield return new WaitForSeconds(2.5f);
    	
    	if(!panels.newRecord.activeSelf) yield break;
    	
    	panels.newRecord.GetComponentInChildren<Animator>().SetTrigger("WarningHideDown");
    	AudioManager.Play2D("TakeOff");
    	
    	yield return new WaitForSeconds(0.5f);
    	
    	panels.newRecord.SetActive(false);
    }
    
    void CheckChallengeStatus()
    {
    	bool newChallenge = false;
    	
    	// All six counters must meet their thresholds at once, whatever the ChallengeType. Reached
    	// is set inside, so each challenge pays out only once.
    	if(currentChallenge != null && !currentChallenge.Reached &&
    		totalSteps >= currentChallenge.TotalLane &&
    		safeSteps >= currentChallenge.SafeLane &&
    		carSteps >= currentChallenge.CarLane &&
    		posSteps >= currentChallenge.PosLane &&
    		collectedCoins >= currentChallenge.CollectedCoins &&
    		_killedZombies[currentChallenge.ZombieType] >= currentChallenge.KilledZombies) {
    		
    		currentChallenge.Reached = true;
    		// The reward is credited at once. Challenges[Id + 1] is unlocked, so a challenge's Id
    		// must equal its index in the list.
    		GameManager.AA.Coins += currentChallenge.Reward;
    		
    		if (GameManager.AA.Challenges.Count > (currentChallenge.Id+1))
    		{
    			GameManager.AA.Challenges[currentChallenge.Id+1].Unlocked = true;
    		}
    		
    		StartCoroutine(ShowWarningPanel());

    	}
    }
    
    /// <summary>
    /// Updates the pause panel's progress for the counter named by ChallengeType. For example,
    /// safeSteps 7 with SafeLane 20 shows "7/20" and sets the slider to 0.35. A reached challenge
    /// shows COMPLETED and a full slider.
    /// </summary>
    void GetChallengeStats()
    {
    	if(currentChallenge == null) {
			Debug.LogWarning("No available challenge");
			return;
		} 
		
		if(currentChallenge.Reached) {
			labels.challengeStats.text = "COMPLETED";
			panels.challenge.GetComponentInChildren<Slider>().value = 1;
			return;
		}
		
		switch (currentChallenge.ChallengeType)
		{
    		case ChallengeType.TotalLane:
    			labels.challengeStats.text = totalSteps + "/" + currentChallenge.TotalLane;
    			panels.challenge.GetComponentInChildren<Slider>().value = ((float)totalSteps/(float)currentChallenge.TotalLane);
    		break;
    		
    		case ChallengeType.SafeLane:
    			labels.challengeStats.text = safeSteps + "/" + currentChallenge.SafeLane;
    			panels.challenge.GetComponentInChildren<Slider>().value = ((float)safeSteps/(float)currentChallenge.SafeLane);
    		break;
    		
    		case ChallengeType.CarLane:
    			labels.challengeStats.text = carSteps + "/" + currentChallenge.CarLane;
    			panels.challenge.GetComponentInChildren<Slider>().value = ((float)carSteps/(float)currentChallenge.CarLane);
    		break;
    		
    		case ChallengeType.CollectedCoins:
    			labels.challengeStats.text = collectedCoins + "/" + currentChallenge.CollectedCoins;
    			panels.challenge.GetComponentInChildren<Slider>().value = ((float)collectedCoins/(float)currentChallenge.CollectedCoins);
    		break;
    		
    		case ChallengeType.KilledZombies:
    			Debug.Log(currentChallenge.ZombieType);
    			
    			labels.challengeStats.text = _killedZombies[currentChallenge.ZombieType] + "/" + currentChallenge.KilledZombies;
    			panels.challenge.GetComponentInChildren<Slider>().value = ((float)_killedZombies[currentChallenge.ZombieType]/(float)currentChallenge.KilledZombies);
    		break;
    		
    		case ChallengeType.PosLane:
    			labels.challengeStats.text = posSteps + "/" + currentChallenge.PosLane;
    			panels.challenge.GetComponentInChildren<Slider>().value = ((float)posSteps/(float)currentChallenge.PosLane);
    		break;
    	}
    }
    
    /// <summary>
    /// Same as GetChallengeStats but for the game-over panel. The next-challenge button is hidden
    /// first and shown again only when the current challenge is reached.
    /// </summary>
    void GetChallengeStats2()
    {
    	if(currentChallenge == null) {
			Debug.LogWarning("No available challenge");
			return;
		}
		
		buttons.nextChallenge.gameObject.SetActive(false);
		
		if(currentChallenge.Reached) {
			labels.challengeStats2.text = "COMPLETED";
			panels.challenge2.GetComponentInChildren<Slider>().value = 1;
			buttons.nextChallenge.gameObject.SetActive(true);
			return;
		}
		
		switch (currentChallenge.ChallengeType)
		{
    		case ChallengeType.TotalLane:
    			labels.challengeStats2.text = totalSteps + "/" + currentChallenge.TotalLane;
    			panels.challenge2.GetComponentInChildren<Slider>().value = ((float)totalSteps/(float)currentChallenge.TotalLane);
    		break;
    		
    		case ChallengeType.SafeLane:
    			labels.challengeStats2.text = safeSteps + "/" + currentChallenge.SafeLane;
    			panels.challenge2.GetComponentInChildren<Slider>().value = ((float)safeSteps/(float)currentChallenge.SafeLane);
    		break;
    		
    		case ChallengeType.CarLane:
    			labels.challengeStats2.text = carSteps + "/" + currentChallenge.CarLane;
    			panels.challenge2.GetComponentInChildren<Slider>().value = ((float)carSteps/(float)currentChallenge.CarLane);
    		break;
    		
    		case ChallengeType.CollectedCoins:
    			labels.challengeStats2.text = collectedCoins + "/" + currentChallenge.CollectedCoins;
    			panels.challenge2.GetComponentInChildren<Slider>().value = ((float)collectedCoins/(float)currentChallenge.CollectedCoins);
    		break;
    		
    		case ChallengeType.KilledZombies:
    			labels.challengeStats2.text = _killedZombies[currentChallenge.ZombieType] + "/" + currentChallenge.KilledZombies;
    			panels.challenge2.GetComponentInChildren<Slider>().value = ((float)_killedZombies[currentChallenge.ZombieType]/(float)currentChallenge.KilledZombies);
    		break;
    		
    		case ChallengeType.PosLane:
    			labels.challengeStats2.text = posSteps + "/" + currentChallenge.PosLane;
    			panels.challenge2.GetComponentInChildren<Slider>().value = ((float)posSteps/(float)currentChallenge.PosLane);
    		break;
    	}
    }
    
    /// <summary>
    /// The clamps and the stopWhile check run even after game over. GameOver's count-up loops are
    /// still running then and rely on the mouse check.
    /// </summary>
    void LateUpdate()
    {
    	GameManager.AA.Heart = Mathf.Min(GameManager.AA.Heart, 9999);
    	GameManager.AA.Coins = Mathf.Min(GameManager.AA.Coins, 999999);
    	
		if(Input.GetMouseButtonDown(0)) stopWhile = true;
		
        if(isGameOver) return;
        
        if(!adReady && Advertisement.isReady()) {
        	adReady = true;
        }
        
        if(Input.GetKeyDown(KeyCode.Escape)) {
        	if(!GameManager.AA.IsPaused) Pause();
        	else Unpause();
        }
        
        GameManager.AA.LastClaxon -= Time.deltaTime;
        
        if(!GameManager.AA.IsPaused) {
        	timer += Time.deltaTime;
        }
        
        // A new-record banner appears only when an earlier best exists (MaxDistance > 0), so the
        // very first round never shows it.
        if(!newRecordShowed && GameManager.AA.MaxDistance > 0 && totalSteps > GameManager.AA.MaxDistance) {
        	StartCoroutine(ShowNewRecordPanel());
        }
        
		// Keeps the movement limits at the player's x, with y and z left at zero.
		if(playerObject && moveLimits) {
			Vector3 moveLimitTransform = new Vector3();

        	moveLimitTransform.x = playerObject.position.x;
			
			moveLimits.position = moveLimitTransform;
		}
		
		//Comprobacion de creacion de via
		if(nextLanePosition - cameraObject.position.x < precreateLanes) {
			// For example, with the camera at x 10 and nextLanePosition 29, the gap 19 is below
			// 20, so one lane is spawned and the oldest may be removed.
			CreateLane(1);//Instanciamos una via
			DestroyFirstLane();//Eliminamos la primera via
		}
        
        if(cameraObject) {
        	
        	// The camera follows only while it is not ahead of totalSteps. X follows the player
        	// only when camMove is set; z always eases toward the player, and y is pinned to 0.
        	if(totalSteps - cameraObject.position.x >= 0) {
        		float x = cameraObject.position.x;
	        	float z = 0;
	        	if(playerObject) {
	        		if(camMove)
	        			x = Mathf.Lerp(cameraObject.position.x, playerObject.position.x, Time.deltaTime*3);
	        		
	        		z = Mathf.Lerp(cameraObject.position.z, playerObject.position.z, Time.deltaTime*3);
	        		cameraObject.position = new Vector3(x, 0, z);
	        	}
	        	
        		lastCamPos = cameraObject.position.x;
        	} 
        }
        
        CheckChallengeStatus();
        
        // Level thresholds: 0–19 steps gives level 0, 20–49 level 1, 50–99 level 2, 100–199 level
        // 3, 200 and more level 4. It is computed after CreateLane, so a new lane uses the
        // previous frame's level.
        if(totalSteps < 20) {
        	currentLevel = 0;
        } else if(totalSteps < 50) {
        	currentLevel = 1;
        } else if (totalSteps < 100) {
        	currentLevel = 2;
        } else if (totalSteps < 200) {
        	currentLevel = 3;
        } else {
        	currentLevel = 4;
        }
    }
    
    /// <summary>
    /// Maps a level to its lane picker; any value outside 0–4 falls back to level 0.
    /// </summary>
    int GetLane(int level)
    {
    	switch(level)
    	{
    		case 0:
    			return GetLevel0();
    		case 1:
    			return GetLevel1();
    		case 2:
    			return GetLevel2();
    		case 3:
    			return GetLevel3();
    		case 4:
    			return GetLevel4();
    	}
    	
    	return GetLevel0();
    }
   	
    /// <summary>
    /// Rerolls until the picked lane's name is not contained in lastLaneName, so the same safe lane
    /// does not repeat back to back. The result may be any lane type.
    /// </summary>
    int GetRandomUniqueSafeLane()
    {
    	int index = Mathf.FloorToInt(Random.Range(0, lanesList.Count));
    	while(lastLaneName.Contains(lanesList[index].laneObject.name)) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    	
    	return index;
    }
    
    /// <summary>
    /// Rejection sampling over lanesList; it returns only when an entry whose name contains
    /// LaneSafe is drawn.
    /// </summary>
    int GetSafeLane()
    {
    	int index = Mathf.FloorToInt(Random.Range(0, lanesList.Count));
    	while(!lanesList[index].laneObject.name.Contains("LaneSafe")) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    	
    	return index;
    }
    
    /// <summary>
    /// Rules shared by all levels. Until Challenges[0] is reached, and behind the start (x &lt; 0),
    /// only safe lanes are picked. From 0 to below 2 the lanes are also safe. Further on, a safe
    /// pick is rerolled so it does not repeat the previous lane. A pos lane is always followed by a
    /// safe lane, and a pos lane right after a car lane is replaced by a safe lane.
    /// </summary>
    int GetBasicRules()
    {
    	int index = Mathf.FloorToInt(Random.Range(0, lanesList.Count));
    																					//El challengue no ha sido superado?
    	if(nextLanePosition < 0 || !GameManager.AA.Challenges[0].Reached) while(!lanesList[index].laneObject.name.Contains("LaneSafe")) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    	else if (nextLanePosition < 2) { //Calle de Inicio
    		while(!lanesList[index].laneObject.name.Contains("LaneSafe")) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    	} else {
    		if(lanesList[index].laneObject.name.Contains("LaneSafe")) {
    			index = GetRandomUniqueSafeLane();
    		}
    	}
    	
    	if(lastLaneName.Contains("LanePos")) {
    		index = GetSafeLane();
    	}
    													
    	if(lanesList[index].laneObject.name.Contains("LanePos") && lastLaneName.Contains("LaneCar")) {
    		index = GetSafeLane();
    	}
    	
    	return index;
    }
    
    /// <summary>
    /// Level 0 never puts two car lanes in a row and never uses LaneCarFast or LaneCarTruck. Pos
    /// lanes appear only once Challenges[1] is reached, and a LanePos3 is redrawn until a LanePos2
    /// lane comes up.
    /// </summary>
    int GetLevel0()
    {
    	maxCoins = 3; maxZombies = 3; maxHearts = 0;
    	
    	int index = GetBasicRules();
    	
    	if(lastLaneName.Contains("LaneCar")) {
    		index = GetSafeLane();
    	}
    	
    	if(lanesList[index].laneObject.name.Contains("LaneCarFast") || lanesList[index].laneObject.name.Contains("LaneCarTruck")) {
    		index = GetSafeLane();
    	}
    	
    	if(lanesList[index].laneObject.name.Contains("LanePos")) {
    		if(!GameManager.AA.Challenges[1].Reached) {
    			index = GetSafeLane();
    		} else {
    			if(lanesList[index].laneObject.name.Contains("LanePos3")) {
    				while(!lanesList[index].laneObject.name.Contains("LanePos2")) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    			}
    		}
    	}
    	
    	return index;
    }
    
    /// <summary>
    /// Level 1 replaces fast car lanes with safe ones and swaps LanePos3 for LanePos2; trucks are
    /// allowed.
    /// </summary>
    int GetLevel1()
    {
    	maxCoins = 4; maxZombies = 4; maxHearts = 1;
    	
    	int index = GetBasicRules();
    	
    	if(lanesList[index].laneObject.name.Contains("LaneCarFast")) {
    		index = GetSafeLane();
    	}
    	
    	if(lanesList[index].laneObject.name.Contains("LanePos")) {
    		if(lanesList[index].laneObject.name.Contains("LanePos3")) {
    			while(!lanesList[index].laneObject.name.Contains("LanePos2")) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    		}
    	}
    	
    	return index;
    }
    
    /// <summary>
    /// Level 2 only swaps LanePos3 for LanePos2.
    /// </summary>
    int GetLevel2()
    {
    	maxCoins = 5; maxZombies = 5; maxHearts = 1;
    	
    	int index = GetBasicRules();
    	
    	if(lanesList[index].laneObject.name.Contains("LanePos")) {
    		if(lanesList[index].laneObject.name.Contains("LanePos3")) {
    			while(!lanesList[index].laneObject.name.Contains("LanePos2")) { index = Mathf.FloorToInt(Random.Range(0, lanesList.Count)); }
    		}
    	}
    	
    	return index;
    }
    
    /// <summary>
    /// Levels 3 and 4 differ only in their drop caps; all lane types may appear after the basic
    /// rules.
    /// </summary>
    int GetLevel3()
    {
    	maxCoins = 6; maxZombies = 6; maxHearts = 1;
    	
    	int index = GetBasicRules();

    	return index;
    }
    
    int GetLevel4()
    {
    	maxCoins = 10; maxZombies = 10; maxHearts = 2;
    	
    	int index = GetBasicRules();
    	
    	return index;
    }
    

   	/// <summary>
   	/// Spawns laneCount lanes from the "Lanes" pool by prefab name at nextLanePosition, then
   	/// populates safe lanes with optional drops.
   	/// </summary>
   	void CreateLane(int laneCount)
    { 
		while (laneCount > 0) 
		{  //Instanciar X vias
			laneCount--;
			
			//Via aleatoria
			int index = GetLane(currentLevel);
				
			lastLaneName = lanesList[index].laneObject.name;
			
			Transform thisLane = PoolManager.Pools["Lanes"].Spawn(
				lastLaneName, new Vector3(nextLanePosition, 0, 0), Quaternion.identity).transform;
				
			tempLanes.Add(thisLane);
			
			// Only lanes at x >= 0 are recorded, so tempLanesType index 0 matches the first step
			// from the start position.
			if(nextLanePosition >= 0) {
				if(thisLane.name.Contains("LaneSafe")) {
					tempLanesType.Add(0);
				} else if(thisLane.name.Contains("LaneCar")) {
					tempLanesType.Add(1);
				} else if(thisLane.name.Contains("LanePos2")) {
					tempLanesType.Add(2);
					tempLanesType.Add(2);
				} else if(thisLane.name.Contains("LanePos3")) {
					tempLanesType.Add(2);
					tempLanesType.Add(2);
					tempLanesType.Add(2);
				}
			}
			
			if(thisLane.name.Contains("LaneSafe")) {	
				
				// This list is shared with the lane's LaneProps. Coins, zombies and hearts add
				// their z to it so later drops, and RebornPlayer's respawn, avoid that spot.
				// Flowers don't add theirs, so a later drop may share a flower's cell.
				List<int> obstacles = thisLane.GetComponent<LaneProps>().obstaclesPosition;
				
				//Drop for flowers & others
				if(Random.value >= 0.5f && flowerDrops.Count > 0) {
					int r = Mathf.FloorToInt(Random.Range(0, flowerDrops.Count));
					GameObject newFlower = flowerDrops[r];
					
					newFlower = PoolManager.Pools["Extras"].Spawn(
						newFlower.name, Vector3.zero, Quaternion.identity);
					
					//Posicionar en una posicion aleatoria
					Vector3 tempT = thisLane.position;
					
					int newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					while(obstacles.Contains(newPos)) {
						newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					}

					tempT.z += newPos;
					
					newFlower.transform.position = tempT;
					
					newFlower.transform.Rotate(Vector3.up*Random.value*180);
				}
				
				//Drop for coins
				if(tempLanes.Count >= 10 && Random.value >= coinsFreq 
					&& GameManager.AA.Challenges[0].Reached 
					&& maxCoins > GameObject.FindGameObjectsWithTag("Kopek").Length) {
					
					Transform newObj = objectDropList[Mathf.FloorToInt(Random.Range(0, objectDropList.Count))];
					Vector3 tempT = thisLane.position;
					
					newObj = PoolManager.Pools["Extras"].Spawn(
						newObj.name, Vector3.zero, Quaternion.identity).transform;
					
					int newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					while(obstacles.Contains(newPos)) {
						newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					}

					tempT.z += newPos;
					newObj.position = tempT;
					obstacles.Add(newPos);
					
				}
				
				//Drop for enemies
				if( tempLanes.Count >= 10 && Random.value < lanesList[index].itemChance && 
					GameManager.AA.Challenges[0].Reached && 
					maxZombies > GameObject.FindGameObjectsWithTag("Enemy").Length) {
					
					Transform newObj = ObtainZombie();
					Vector3 tempT = thisLane.position;
					
					newObj = PoolManager.Pools["Enemies"].Spawn(
						newObj.name, Vector3.zero, Quaternion.identity).transform;
					
					int newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					while(obstacles.Contains(newPos)) {
						newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					}

					tempT.z += newPos;
					
					newObj.position = tempT;
					
					obstacles.Add(newPos);
				}
				
				if(tempLanes.Count >= 10 && Random.value >= heartFreq &&
					GameManager.AA.Challenges[0].Reached && 
					maxHearts > GameObject.FindGameObjectsWithTag("Heart").Length) {
					
					Vector3 tempT = thisLane.position;
					
					Transform newObj = PoolManager.Pools["Extras"].Spawn(
						heartDrops.name, Vector3.zero, Quaternion.identity).transform;
					
					int newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					while(obstacles.Contains(newPos)) {
						newPos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
					}

					tempT.z += newPos;
					newObj.position = tempT;
					obstacles.Add(newPos);
				}
				
			} 
			
			// Advances the spawn position by the picked lane's width for every lane, safe or not.
			nextLanePosition += lanesList[index].laneWidth;
			
		}
    }
    
    /// <summary>
    /// Draws random zombieDrops entries until one's type has a RequiredDistance at or below
    /// totalSteps. The type's int value indexes both GameManager.AA.Zombies and zombieDrops, so
    /// entry i of zombieDrops must hold type i.
    /// </summary>
    Transform ObtainZombie()
    {
    	int index = (int)zombieDrops[Mathf.FloorToInt(Random.Range(0, zombieDrops.Count))].zombieType;
    	while(true) {
    		
    		if(totalSteps >= GameManager.AA.Zombies[index].RequiredDistance) {
    			return zombieDrops[index].droppedObject;
    		} else {
    			index = (int)zombieDrops[Mathf.FloorToInt(Random.Range(0, zombieDrops.Count))].zombieType;
    		}
    	}
    }
    
    /// <summary>
    /// Removes only one lane per call and runs once per spawned lane. The list therefore stays at
    /// the size Start left it, 20 with the default precreateLanes, instead of shrinking to 15.
    /// </summary>
    void DestroyFirstLane()
    {
    	if(tempLanes.Count > 15) {
    		Destroy(tempLanes[0].gameObject);
			tempLanes.RemoveAt(0);
    	}
    }
    
    /// <summary>
    /// Classifies the lane whose rounded x equals the player's x + 2; if none is found, it returns
    /// 0 (safe).
    /// </summary>
    int GetNextLaneType()
    {
    	foreach(Transform lane in tempLanes) {
    		if(Mathf.RoundToInt(lane.position.x) == Mathf.RoundToInt(playerObject.position.x + 2)) {
    			if(lane.name.Contains("LaneSafe")) {
    				return 0;
    			} else if(lane.name.Contains("LaneCar")) {
    				return 1;
    			} else if(lane.name.Contains("LanePos")) {
    				return 2;
    			}
    		}
    	}
    	
    	return 0;
    }
    
    /// <summary>
    /// Counts the step by lane type, then picks the ambient loop from the current and next unit in
    /// tempLanesType. Car beats pos, and pos beats birds. Reading index totalSteps + 1 needs
    /// tempLanesType to hold at least totalSteps + 2 entries.
    /// </summary>
    void AddStep(int stepType)
    {
    	moveForward = true;
    	
    	switch(stepType)
		{
			case 0: //Safe Lane
				safeSteps ++;
			break;
			
			case 1: //Car Lane (Zombie)
				carSteps ++;
			break;
			
			case 2: //Pos Lane
				posSteps ++;
			break;
		}
    	
    	if(tempLanesType[totalSteps] == 1 || tempLanesType[totalSteps+1] == 1) {
    		AudioManager.PlayLoop ("Traffic");
    	} 
    	else if(tempLanesType[totalSteps] == 2 || tempLanesType[totalSteps+1] == 2) {
    		AudioManager.PlayLoop ("Subway");
    	} 
    	else {
    		AudioManager.PlayLoop ("Birds");
    	}
    	
    	// The increment comes after the ambient check, so that check looks at the lane being left
    	// and the one being entered.
    	totalSteps ++;
    	
    	camMove = true;
    	
    	labels.steps.text = totalSteps.ToString();
    }
    
    void NoMove()
    {
    	camMove = false;
    }
    
    /// <summary>
    /// Keeps the Any entry equal to the round total, so Any challenges count every kill, and also
    /// counts the specific type. The coin reward is only accumulated here.
    /// </summary>
    void ZombieKilled(ZombieType zombieType)
    {
    	killedZombies ++;
    	
    	_killedZombies[ZombieType.Any] = killedZombies;
    	_killedZombies[zombieType] ++;
    	
    	labels.zombies.text = killedZombies + string.Empty;
    	iTween.ScaleFrom(icons.zombies.gameObject, new Vector3(1.2f, 1.2f, 1), 1);
    	
    	totalReward += GameManager.AA.Zombies[(int)zombieType].Reward;
    }
    
    /// <summary>
    /// Coins change at once. collectedCoins rises by one per positive call, whatever the amount.
    /// </summary>
    void ChangeScore(int changeValue )
    {
        GameManager.AA.Coins += changeValue;
        labels.coins.text = GameManager.AA.Coins + string.Empty;
        iTween.ScaleFrom(icons.coins.gameObject, new Vector3(1.2f, 1.2f, 1), 1);
        
        if(changeValue > 0) collectedCoins ++;
    }
    
    void AddVida(int changeValue)
    {
    	GameManager.AA.Heart += changeValue;
        labels.heart.text = GameManager.AA.Heart + string.Empty;
        iTween.ScaleFrom(icons.heart.gameObject, new Vector3(1.2f, 1.2f, 1), 1);
    }
    
    /// <summary>
    /// IsPaused is set immediately, and timer stops advancing, so the ShowHelp tutorial freezes
    /// while paused. Help hints are hidden and challenge stats refreshed.
    /// </summary>
    void Pause()
    {
    	AudioManager.Play2D("Click");
    	
    	GameManager.AA.IsPaused = true;
    	
    	panels.hud.SetActive(false);
    	panels.pause.SetActive(true);
    	
    	panels.pause.GetComponentInChildren<Animator>().SetTrigger("PanelShowUp");
    	GetChallengeStats();
    	
    	HideHelp();
    }
    
    public void Unpause()
    {
    	StartCoroutine(_Unpause());
    	
    	// Each help tutorial runs only once, because its coroutine sets the matching ShowHelp
    	// flag. The coroutines are started by name so SwipeTap can stop them.
    	if(GameManager.AA.ControlSwipeTap && !GameManager.AA.ShowHelpSwipe) {
        	StartCoroutine("ShowHelp");
		} else if (!GameManager.AA.ControlSwipeTap && !GameManager.AA.ShowHelpTap) {
			StartCoroutine("ShowHelpTap");
		}
    }
    
    /// <summary>
    /// IsPaused stays true for the 0.5 s hide animation, so play resumes only after the panel has
    /// gone.
    /// </summary>
    IEnumerator _Unpause()
    {
    	AudioManager.Play2D("Click");
    	
    	panels.pause.GetComponentInChildren<Animator>().SetTrigger("PanelHideIn");
    	
    	yield return new WaitForSeconds(0.5f);
    	
    	GameManager.AA.IsPaused = false;
    	
    	panels.pause.SetActive(false);
    	panels.hud.SetActive(true);
    }
    
    void HideHelp()
    {
    	panels.tap.SetActive(false);
    	panels.rightSlide.SetActive(false);
	    panels.leftSlide.SetActive(false);
	    panels.upSlide.SetActive(false);
	    panels.downSlide.SetActive(false);
	    
	    panels.tapUp.SetActive(false);
	    panels.tapDown.SetActive(false);
	    panels.tapLeft.SetActive(false);
	    panels.tapRight.SetActive(false);
    }
    
    /// <summary>
    /// Timed on timer, which only runs while unpaused. It waits 0.5 s and then shows the tap hint.
    /// The hint stays until the player has moved and at least 3 s have passed since it appeared.
    /// Then it shows the right, left, up and down swipe hints for 3 s each, with 1 s gaps.
    /// </summary>
    IEnumerator ShowHelp()
    {
    	GameManager.AA.ShowHelpSwipe = true;
    	while(timer <= 0.5f) {
    		yield return null;
    	}
    	
    	timer = 0;
    	panels.tap.SetActive(true);
    	
    	while(!moveForward) {
    		yield return null;
    	}
    	
    	while(timer <= 3f) {
    		yield return null;
    	}

    	panels.tap.SetActive(false);
    	
    	timer = 0;
    	while(timer <= 1f) {
    		yield return null;
    	}

    	
	    panels.rightSlide.SetActive(true);
	    
	    timer = 0;
	    while(timer <= 3f) {
    		yield return null;
    	}
    	
	    panels.rightSlide.SetActive(false);
	    
	    timer = 0;
    	while(timer <= 1f) {
    		yield return null;
    	}
	    
	    panels.leftSlide.SetActive(true);
	    
	    timer = 0;
	    while(timer <= 3f) {
    		yield return null;
    	}
    	
	    panels.leftSlide.SetActive(false);
	    
	    timer = 0;
    	while(timer <= 1f) {
    		yield return null;
    	}
	    
	    panels.upSlide.SetActive(true);
	    
	    timer = 0;
	    while(timer <= 3f) {
    		yield return null;
    	}
    	
	    panels.upSlide.SetActive(false);
	    
	    timer = 0;
    	while(timer <= 1f) {
    		yield return null;
    	}
	    
	    panels.downSlide.SetActive(true);
	    
	    timer = 0;
	    while(timer <= 3f) {
    		yield return null;
    	}
    	
	    timer = 0;
	    panels.downSlide.SetActive(false);
    }
    
    /// <summary>
    /// WaitForSeconds keeps counting while paused, so after each 2 s wait the next hint also waits
    /// for unpause. The last hint hides without that check.
    /// </summary>
    IEnumerator ShowHelpTap()
    {
    	GameManager.AA.ShowHelpTap = true;
    	
    	panels.tapUp.SetActive(true);
    	
    	yield return new WaitForSeconds(2f);
    	
    	while(GameManager.AA.IsPaused) yield return null;
	    panels.tapUp.SetActive(false);
	    panels.tapLeft.SetActive(true);
	    
	    yield return new WaitForSeconds(2f);
    	
    	while(GameManager.AA.IsPaused) yield return null;
	    panels.tapLeft.SetActive(false);
	    panels.tapRight.SetActive(true);
	    
	    yield return new WaitForSeconds(2f);
    	
    	while(GameManager.AA.IsPaused) yield return null;
	    panels.tapRight.SetActive(false);
	    panels.tapDown.SetActive(true);
	    
	    yield return new WaitForSeconds(2f);
    	
	    panels.tapDown.SetActive(false);
    }
    
    /// <summary>
    /// Passing true pays rebornHearts hearts and returns with nothing changed if there are too few.
    /// Passing false plays an ad and keeps the game paused until its callback runs, whatever the ad
    /// result. Both paths then resume the round.
    /// </summary>
    public void RebornPlayer (bool flag)
    {
    	if(flag) {
    		if(rebornHearts > GameManager.AA.Heart) {
    			return;
    		} else {
    			GameManager.AA.Heart -= rebornHearts;
    			
    			if(Prime31.PlayGameServices.isSignedIn())
					Prime31.PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID", true);
    			
    			labels.heart.text = GameManager.AA.Heart + string.Empty;
    			
    		}
    	} else {
    		
			adShowing = true;
    		GameManager.AA.IsPaused = true;
    		
			ShowOptions options = new ShowOptions();
			options.resultCallback = result => { 
				adShowing = false;
				GameManager.AA.IsPaused = false;
			};
			
			Advertisement.Show (null, options);
    	}
    	
    	DataManager.Save();
    	
    	//Resume Game
    	StopCoroutine("GameOver");
    	
    	// GameOver is stopped by name first, so the results screen doesn't follow the reborn.
    	isGameOver = false;
    	panels.reborn.SetActive(false);
    	
    	buttons.pause.gameObject.SetActive(true);
    	panels.steps.SetActive(true);
		
		// Respawns on the first safe lane in tempLanes ahead of the death x. The gap is added to
		// totalSteps: a death at x 12 with a safe lane at 14 adds 2. The death z is kept unless it
		// is an obstacle cell, in which case a random free z is used.
		foreach(Transform c in tempLanes) {
			if(c.position.x > lastPlayerPosition.x && c.name.Contains("LaneSafe")) {
				totalSteps += Mathf.RoundToInt(c.position.x - lastPlayerPosition.x);
				
				camMove = true;

				List<int> obstacles = c.GetComponent<LaneProps>().obstaclesPosition;
				
				int newLanePos = Mathf.RoundToInt(lastPlayerPosition.z);
				
				while(obstacles.Contains(newLanePos)) {
						newLanePos = Mathf.RoundToInt(Random.Range(-objectDropOffset, objectDropOffset));
				}

				AudioManager.Play2D("Reborn");
				playerObject = Instantiate(players[(int)GameManager.AA.NinoType], new Vector3(c.position.x, 0, newLanePos), Quaternion.identity) as Transform;
				
				// IsDead is cleared a moment after the new player exists rather than at once.
				Invoke("SetNotDead", 0.1f);
				
				GameManager.AA.PlayerObject = playerObject;
			
				adReady = false;
				break;
			}
		}
		
		// Zombies at or behind one unit past the respawn x are killed with an upward push; the
		// rest are retargeted to the new player.
		GameObject[] killedEnemies = GameObject.FindGameObjectsWithTag("Enemy");
		for(int i = 0; i < killedEnemies.Length; i++)
		{
			if(killedEnemies[i].transform.position.x <= playerObject.transform.position.x + 1)
				killedEnemies[i].SendMessage("Die", new Vector2(0f, 1.5f), SendMessageOptions.DontRequireReceiver);
			else killedEnemies[i].SendMessage("SetTarget", playerObject, SendMessageOptions.DontRequireReceiver);
		}

    	
    }
    
    void SetNotDead()
    {
		GameManager.AA.IsDead = false;
    }
    
    /// <summary>
    /// Polled every 0.2 s by InvokeRepeating from GameOver; it shows the interstitial once it is
    /// loaded, and isAdShown blocks any second showing.
    /// </summary>
    void ShowInterstitial()
    {
    	if(isAdShown || !Prime31.AdMobAndroid.isInterstitalReady()) return;
    	isAdShown = true;
    	Prime31.AdMobAndroid.displayInterstital();
    }
    
    void ShowChartboost()
    {
    	if(isAdShown || !Prime31.ChartboostAndroid.hasCachedInterstitial("ItemStore")) return;
    	
    	isAdShown = true;
    	Prime31.ChartboostAndroid.showInterstitial("ItemStore");
    }
    
    /// <summary>
    /// Runs the reborn countdown and then the results screen. The cost doubles on every game over.
    /// The ad option appears when the cost is 1 or on a 10% roll, and only if an ad is ready.
    /// </summary>
    IEnumerator GameOver(Vector3 _lastPlayerPosition)
    {
    	isGameOver = true;
    	panels.help.SetActive(false);
    	
    	yield return new WaitForSeconds(0.5f);
    	
    	AudioManager.Play2D("RebornPanel");
    	
    	lastPlayerPosition = _lastPlayerPosition;
    	
    	panels.reborn.SetActive(true);
    	buttons.pause.gameObject.SetActive(false);
    	panels.steps.SetActive(false);
    	
    	Slider slider = panels.reborn.GetComponentInChildren<Slider> ();
        slider.value = 1;
    	
    	rebornHearts *= 2;
    	rebornHearts = Mathf.Max(rebornHearts, 1);
    	
    	float sliderSpeed = 0.5f;
    	
    	panels.rebornButtonsAds.SetActive(false);
    	panels.rebornButton.SetActive(true);
    	
    	bool adOffered = false;
    	
    	if(rebornHearts == 1 || Random.value < 0.1f) {
    		if(adReady) {
    			panels.rebornButtonsAds.SetActive(true);
    			panels.rebornButton.SetActive(false);
    			adOffered = true;
    		}
    	}
    	
    	// When the player cannot afford a reborn and no ad is offered, the slider drains at 2 per
    	// second instead of 0.5, so the countdown takes 0.5 s instead of 2 s.
    	if(!adOffered && rebornHearts > GameManager.AA.Heart) {
    		sliderSpeed = 2f;
    	}
    	
    	labels.heartReborn.text = "x" + rebornHearts;
    	
    	while(slider.value > 0) {
    		slider.value -= Time.deltaTime*sliderSpeed;
    		yield return null;
    	}
    	
    	yield return new WaitForSeconds(1.5f);
    	
    	// After Challenges[4] is reached, half of game overs show an interstitial, split evenly
    	// between the two ad sources.
    	if(GameManager.AA.Challenges[4].Reached && Random.value >= 0.5f) {
    		if(Random.value >= 0.5f) {
	    		Prime31.ChartboostAndroid.cacheInterstitial("ItemStore");
	    		
	    		InvokeRepeating("ShowChartboost", 0, 0.2f);
	    	} else {
	    		Prime31.AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
	    		InvokeRepeating("ShowInterstitial", 0, 0.2f);
	    	}
    	}
    	
	    AudioManager.Play2D("GameOver");
    	panels.reborn.SetActive(false);
    	panels.gameOver.SetActive(true);
    	
    	labels.totalSteps.text = totalSteps + string.Empty;
    	
    	// On a first recorded game the distance is stored silently, with the label hidden. A later
    	// game shows either the new best or the stored one.
    	if(GameManager.AA.MaxDistance == 0) {
    		labels.highScore.text = string.Empty;
    		labels.highScore.gameObject.SetActive(false);
    		
    		GameManager.AA.MaxDistance = totalSteps;
    		
    	} else if(totalSteps > GameManager.AA.MaxDistance) {
    		labels.highScore.text = "MAX DISTANCE: " + totalSteps;
    		GameManager.AA.MaxDistance = totalSteps;
    	} else {
    		labels.highScore.text = "MAX DISTANCE: " + GameManager.AA.MaxDistance;
    	}
		
		GetChallengeStats2();
    	
    	if(currentChallenge != null && currentChallenge.Reached) {
    		yield return new WaitForSeconds(1f);
    		
    		labels.bonusCoinsChallenge.text = currentChallenge.Reward + string.Empty;
    		
    		panels.challengeCoins.SetActive(true);
    		yield return new WaitForSeconds(1f);
    		
    		AudioManager.Play2D("Kopek");
    		iTween.ScaleFrom(icons.coins.gameObject, new Vector3(1.2f, 1.2f, 1), 1);
    		
    		// The reward was credited when the challenge was reached, so leaving the round
    		// another way or skipping the count-up with a tap loses nothing.
    		int initCoins = GameManager.AA.Coins - currentChallenge.Reward;
    	
		    stopWhile = false;
		    
	    	while(initCoins < GameManager.AA.Coins && !stopWhile) {
	    		initCoins ++;
	    		labels.coins.text = initCoins + string.Empty;
	    		yield return null;
	    	}
	    	
	    	labels.coins.text = GameManager.AA.Coins + string.Empty;
    	}
    	
    	yield return new WaitForSeconds(1f);
    	
    	// Kill bonus: counts the kills up on screen, then adds totalReward (doubled with X2Coins)
    	// to Coins before the coin count-up, so a tap skipping the animation still keeps the
    	// coins.
    	if(killedZombies > 0) {
    		
    		if(killedZombies > GameManager.AA.MaxKilledZombies) 
				GameManager.AA.MaxKilledZombies = killedZombies;
    		
    		
	    	stopWhile = false;
	    	
	    	int shownZombies = 0;
	    	
	    	while(shownZombies < killedZombies && !stopWhile) {
	    		shownZombies ++;
	    		labels.killedZombies.text = shownZombies + string.Empty;
	    		yield return null;
	    	}
	    	
	    	labels.killedZombies.text = killedZombies + string.Empty;
	    	
	    	yield return new WaitForSeconds(0.5f);
	    	
	    	if(GameManager.AA.X2Coins) { totalReward *= 2; }
	    	
			labels.bonusCoins.text = totalReward + string.Empty;
	    	panels.killedZombies.SetActive(true);
	    	
	    	yield return new WaitForSeconds(1f);
	    		AudioManager.Play2D("Kopek");
	    	iTween.ScaleFrom(icons.coins.gameObject, new Vector3(1.2f, 1.2f, 1), 1);
    	
		    stopWhile = false;
		    
	    	int initCoins = GameManager.AA.Coins;
	    	GameManager.AA.Coins += totalReward;
	    	
	    	while(initCoins < GameManager.AA.Coins && !stopWhile) {
	    		initCoins ++;
	    		labels.coins.text = initCoins + string.Empty;
	    		yield return null;
	    	}
	    	
	    	labels.coins.text = GameManager.AA.Coins + string.Empty;
	    	
	    	yield return new WaitForSeconds(0.5f);
    	}

	    AudioManager.Play2D("TakeOff");
    	panels.buttons.SetActive(true);
    
    	// The doubler offer appears only for players without X2Coins; its button opens the main
    	// menu with ShowIAP set.
    	if(!GameManager.AA.X2Coins) {
    		yield return new WaitForSeconds(0.25f);
    		buttons.doubler.gameObject.SetActive(true);
    	}
    	
	    DataManager.Save();
    }
    
    /// <summary>
    /// Saves before reloading the current scene, so coins and progress from this round persist.
    /// </summary>
    void Restart()
    {
    	AudioManager.Play2D("Click");
    	
    	DataManager.Save();
    	
    	Application.LoadLevel(Application.loadedLevelName);
    }
    
    /// <summary>
    /// The flag is stored in ShowIAP before leaving. The AudioManager object is destroyed before
    /// the menu scene loads.
    /// </summary>
    void MainMenu(bool flag)
    {
    	AudioManager.Play2D("Click");
    	
    	//Show the doubler panel
    	GameManager.AA.ShowIAP = flag;
    	
    	DataManager.Save();
    	Destroy(GameObject.Find ("AudioManager"));
    	
    	Application.LoadLevel(mainMenuLevelName);
    }
    
    /// <summary>
    /// Averages timeScale / deltaTime over the frames of each interval. For example, 30 frames at
    /// 60 fps over 0.5 s give accum 1800, and 1800 / 30 shows 60.00.
    /// </summary>
    void FPSCounter()
    {
        if(!fpsText) return;
        
       	timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0f )
        {
            // display two fractional digits (f2 format)
            fpsText.text = "" + (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
    
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    /// <summary>
    /// Starts at 0, so the first FPSCounter call already ends an interval and refreshes the label.
    /// </summary>
    private float timeleft; // Left time for current interval
}
