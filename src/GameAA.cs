using UnityEngine;
using System.Collections.Generic;
using Prime31;
/// <summary>
/// Game manager.
/// 
/// This class contains all the data to save in the local storage, it does not save the data persistently,
/// only holds the data during the execution of the app.
/// </summary>
[System.Serializable]
public	class GameAA
{
		[SerializeField]
		private bool isPaused = true;//If the game is paused.
		[SerializeField]
		private bool firstPlay = true;//Loading screen effect after the splash.
		[SerializeField]
		private bool firstPlayer = true;//Intro on player screen.
		[SerializeField]
		private NinoType ninoType;//Current player.
		/// <summary>
		/// The achievement code reads indexes 0 and 4, so this list needs at least five entries.
		/// </summary>
		[SerializeField]
		private List<Challenge> challenges = new List<Challenge> ();//Game Challenges
		[SerializeField]
		private List<Car> cars = new List<Car> ();//Cars
		[SerializeField]
		private List<Zombie> zombies = new List<Zombie> ();//Zombies
		/// <summary>
		/// The achievement code indexes entries 0 and 1 directly, so this list needs at least two
		/// playable characters.
		/// </summary>
		[SerializeField]
		private List<Nino> ninos = new List<Nino> ();//Playable chars
		[SerializeField]
		private Transform playerObject;//Player object avatar.
		[SerializeField]
		private bool isDead = false;//If the player is dead.
		[SerializeField]
		private List<Level> levels;
		/// <summary>
		/// Thresholds of 1000 and 10000 unlock the coin achievements. The checks read the current
		/// balance, so spent coins no longer count toward them.
		/// </summary>
		[SerializeField]
		private int coins = 0;//Game coins.
		/// <summary>
		/// Any value above zero unlocks the hearts achievement on the next successful sign-in.
		/// </summary>
		[SerializeField]
		private int heart = 0;//Player Lives left.
		/// <summary>
		/// In GPServicesManager this value is submitted as the best distance score and compared
		/// against the 50 and 500 meter achievement thresholds.
		/// </summary>
		[SerializeField]
		private int maxDistance = 0;//Records, maximum distance traveled by the player in the game session.
		/// <summary>
		/// This value is compared against the 1, 25, 100 and 150 kill achievement thresholds and is
		/// added to MaxDistance for the total leaderboard.
		/// </summary>
		[SerializeField]
		private int maxKilledZombies = 0;//Records, maximum killed zombies in the game session.
		[SerializeField]
		private int collectedCoins = 0;//Coins collected during the last play by the player.
		[SerializeField]
		private float coinsMultiplier;//Coins multiplier.
		[SerializeField]
		private float lastClaxon = 0f;
		[SerializeField]
		private int coinsToCollect = 0;
		[SerializeField]
		private float timeLimit = 0;
		[SerializeField]
		private long lastTimeFacebook = 0;//Last time the player clicked the Free GIft button.
		[SerializeField]
		private long lastTimeVideo = 0;//Last time the player watched a video.
		[SerializeField]
		private string language;//Language Selected.
		[SerializeField]
		private bool showHelpTap;//If the Game will show the Help Tap.
		[SerializeField]
		private bool showHelpSwipe;//If the Game will show the Help Swipe.
		[SerializeField]
		private bool supportsShadow = false;//If the current device supports Shadow.
		/// <summary>
		/// When this is false, no leaderboard scores are submitted, although achievements still
		/// unlock.
		/// </summary>
		[SerializeField]
		private bool genuine = true;//If the app is in a verified market.
		[SerializeField]
		private bool sfxOnOff = true;//If the Sound is On or Off.
		[SerializeField]
		private bool x2Coins = false;
		[SerializeField]
		private bool shadowOnOff = true;//If the Shadows are rendered.
		[SerializeField]
		private bool controlSwipeTap = true;//If the Swpie Control is On or Off.
		/// <summary>
		/// This holds the player's sign-in choice. It is set false on a cancelled sign-in or a
		/// sign-out and true after a successful reload, and the field defaults to true, so a fresh
		/// install tries to authenticate.
		/// </summary>
		[SerializeField]
		private bool showGPS = true;//If Google Play Game Services are loaded.
		[SerializeField]
		private bool showIAP = false;
		[SerializeField]
		private int rateTime = 0;

		//Publisher actions
		[SerializeField]
		private string admobId = "YOUR_ADMOB_AD_UNIT_ID";
		[SerializeField]
		private string admobIdPiracy = "YOUR_ADMOB_AD_UNIT_ID";
		[SerializeField]
		private string adColonyId = "YOUR_ADCOLONY_APP_ID";
		/// <summary>
		/// This is the only ad id that defaults to empty rather than a placeholder text.
		/// </summary>
		[SerializeField]
		private string zoneId1 = string.Empty;
		[SerializeField]
		private string zoneId2 = "YOUR_ADCOLONY_ZONE_ID";

		public NinoType NinoType {
				get { return ninoType; }
				set { ninoType = value; }
		}

		public Transform PlayerObject {
				get { return playerObject; }
				set { playerObject = value; }
		}

		public bool IsDead {
				get { return isDead; }
				set { isDead = value; }
		}

		public List<Level> Levels {
				get { return levels; }
				set { levels = value; }
		}

		public int Coins {
				get { return coins; }
				set { coins = value; }
		}

		public int Heart {
				get { return heart; }
				set { heart = value; }
		}

		public int MaxDistance {
				get { return maxDistance; }
				set { maxDistance = value; }
		}

		public int MaxKilledZombies {
				get { return maxKilledZombies; }
				set { maxKilledZombies = value; }
		}

		public int CollectedCoins {
				get { return collectedCoins; }
				set { collectedCoins = value; }
		}

		public float CoinsMultiplier {
				get { return coinsMultiplier; }
				set { coinsMultiplier = value; }
		}

		public float LastClaxon {
				get { return lastClaxon; }
				set { lastClaxon = value; }
		}

		public int CoinsToCollect {
				get { return coinsToCollect; }
				set { coinsToCollect = value; }
		}

		public float TimeLimit {
				get { return timeLimit; }
				set { timeLimit = value; }
		}

		public long LastTimeFacebook {
				get { return lastTimeFacebook; }
				set { lastTimeFacebook = value; }
		}

		public long LastTimeVideo {
				get { return lastTimeVideo; }
				set { lastTimeVideo = value; }
		}

		public string Language {
				get { return language; }
				set { language = value; }
		}

		public bool IsPaused {
				get { return isPaused; }
				set { isPaused = value; }
		}

		public bool FirstPlay {
				get { return firstPlay; }
				set { firstPlay = value; }
		}

		public bool FirstPlayer {
				get { return firstPlayer; }
				set { firstPlayer = value; }
		}

		public bool Genuine {
				get { return genuine; }
				set { genuine = value; }
		}

		public bool SfxOnOff {
				get { return sfxOnOff; }
				set { sfxOnOff = value; }
		}

		public bool ShadowOnOff {
				get { return shadowOnOff; }
				set { shadowOnOff = value; }
		}

		public bool ControlSwipeTap {
				get { return controlSwipeTap; }
				set { controlSwipeTap = value; }
		}

		public bool ShowHelpTap {
				get { return showHelpTap; }
				set { showHelpTap = value; }
		}

		public bool ShowHelpSwipe {
				get { return showHelpSwipe; }
				set { showHelpSwipe = value; }
		}

		public bool SupportsShadow {
				get { return supportsShadow; }
				set { supportsShadow = value; }
		}

		public bool X2Coins {
				get { return x2Coins; }
				set { x2Coins = value; }
		}

		public bool ShowGPS {
				get { return showGPS; }
				set { showGPS = value; }
		}

		public bool ShowIAP {
				get { return showIAP; }
				set { showIAP = value; }
		}

		public List<Challenge> Challenges {
				get { return challenges; }
				set { challenges = value; }
		}

		public List<Car> Cars {
				get { return cars; }
				set { cars = value; }
		}

		public List<Zombie> Zombies {
				get { return zombies; }
				set { zombies = value; }
		}

		public List<Nino> Ninos {
				get { return ninos; }
				set { ninos = value; }
		}

		public int RateTime {
				get { return rateTime; }
				set { rateTime = value; }
		}

		public string AdmobId {
				get { return admobId; }
				set { admobId = value; }
		}

		public string AdmobIdPiracy {
				get { return admobIdPiracy; }
				set { admobIdPiracy = value; }
		}

		public string AdColonyId {
				get { return adColonyId; }
				set { adColonyId = value; }
		}

		public string ZoneId1 {
				get { return zoneId1; }
				set { zoneId1 = value; }
		}

		public string ZoneId2 {
				get { return zoneId2; }
				set { zoneId2 = value; }
		}
}
