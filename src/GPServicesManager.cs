/*
 * Keeps Google Play Games sign-in in step with the saved ShowGPS flag, and sends the player's
 * records and achievements once sign-in succeeds. Start either signs in or signs out depending on
 * ShowGPS. The buttons open the leaderboard or achievement views, or start sign-in first. A
 * reload-success event containing "Achievement" or "Leaderboard" counts as successful sign-in and
 * runs GPGSAuthenticationOK. That method submits scores and unlocks, then opens any view whose
 * button was pressed before sign-in finished. Sign-out or a cancelled sign-in turns ShowGPS off
 * and saves it, so a later Start will not prompt again.
 */
using UnityEngine;
using Prime31;

/// <summary>
/// Google Game Sevices Manager
/// Sets Achievements and Leaderboards
/// </summary>
public class GPServicesManager : MonoBehaviour
{
		public UnityEngine.UI.Button leaderboard;
		public UnityEngine.UI.Button achievement;
		public UnityEngine.UI.Button moreApps;
	    
		private bool leaderBoardsButtonPressed;
		private bool achievementsButtonPressed;

		/// <summary>
		/// The handlers are added here and removed in OnDisable, so the static events do not keep
		/// calling a disabled or destroyed component.
		/// </summary>
		void OnEnable ()
		{
				// Listen to all impoprtant events to be notified of success or failure
				GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
				GPGManager.userSignedOutEvent += userSignedOutEvent;
				GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		}

		void OnDisable ()
		{
				// Remove all event handlers
				GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
				GPGManager.userSignedOutEvent -= userSignedOutEvent;
				GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		}

		void authenticationFailedEvent (string error)
		{
				// Only a failure message containing "Canceled" turns Google Play off and saves
				// that choice. Any other failure is only logged, so Start will try to sign in
				// again next time.
				if (error.Contains ("Canceled")) {
						GameManager.AA.ShowGPS = false;
						DataManager.Save ();
				}
		
				Debug.Log ("authenticationFailedEvent: " + error);
		}

		void userSignedOutEvent ()
		{
				GameManager.AA.ShowGPS = false;
				DataManager.Save ();
		
				Debug.Log ("userSignedOutEvent");		
		}

		void reloadDataForKeySucceededEvent (string param)
		{
				// Reloads for other keys are only logged. Only these two keys mark sign-in as
				// done.
				if (param.Contains ("Achievement") || param.Contains ("Leaderboard")) {
						GameManager.AA.ShowGPS = true;
						GPGSAuthenticationOK ();
				}
		
				Debug.Log ("reloadDataForKeySucceededEvent: " + param);
		}

		
		void Start ()
		{
				if (GameManager.AA.ShowGPS) {
						// Sign-in is started when the player is not signed in or the auth token is
						// null or empty. Otherwise nothing is called, since the session is already
						// usable.
						if (!PlayGameServices.isSignedIn () || PlayGameServices.getAuthToken () == null || PlayGameServices.getAuthToken () == string.Empty)
								PlayGameServices.authenticate ();
				} else {
						if (!GameManager.AA.ShowGPS)
								PlayGameServices.signOut ();
				}

				
				//Google Play Services Buttos
				leaderboard.onClick.AddListener (() => { 
						ShowLeaderboards (); });
				
				achievement.onClick.AddListener (() => { 
						ShowAchievements (); });
		}

		private void ShowLeaderboards ()
		{
				// The flag is set before sign-in is attempted, so GPGSAuthenticationOK can open
				// the leaderboard once sign-in finishes.
				leaderBoardsButtonPressed = true;
				if (!PlayGameServices.isSignedIn () || PlayGameServices.getAuthToken () == null || PlayGameServices.getAuthToken () == string.Empty) {

						PlayGameServices.authenticate ();
			
				} else {
						PlayGameServices.showLeaderboards ();
				}
		}

		private void ShowAchievements ()
		{
				achievementsButtonPressed = true;
				if (!PlayGameServices.isSignedIn () || PlayGameServices.getAuthToken () == null || PlayGameServices.getAuthToken () == string.Empty) {
			
						PlayGameServices.authenticate ();
			
				} else {
						PlayGameServices.showAchievements ();		
				}
		}

		private void GPGSAuthenticationOK ()
		{
				// Only the leaderboard submissions depend on Genuine. Achievements are sent either
				// way.
				if (GameManager.AA.Genuine)
						SetLeaderBoards ();
				SetAchievements ();
		
				// The leaderboard has priority. If both flags are set, only the leaderboard flag
				// is cleared, and the achievement view opens on the next successful sign-in.
				if (leaderBoardsButtonPressed) {
						PlayGameServices.showLeaderboards ();
						leaderBoardsButtonPressed = false;
				} else if (achievementsButtonPressed) {
						PlayGameServices.showAchievements ();
						achievementsButtonPressed = false;
				}
		
		}

		private void SetLeaderBoards ()
		{
				PlayGameServices.submitScore ("LEADERBOARD_ID_MAX_DISTANCE", (long)GameManager.AA.MaxDistance, string.Empty);
				PlayGameServices.submitScore ("LEADERBOARD_ID_MAX_KILLED_ZOMBIES", (long)GameManager.AA.MaxKilledZombies, string.Empty);
				// The total is the sum of the two records. For example, 420 meters plus 37 kills
				// submits 457.
				PlayGameServices.submitScore ("LEADERBOARD_ID_MAX_TOTAL", (long)(GameManager.AA.MaxDistance + GameManager.AA.MaxKilledZombies), string.Empty);
		}

		private void SetAchievements ()
		{
				//First Timer.
				PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_FIRST_TIMER", true);
		
				// The challenge list needs at least five entries, because index 4 is also read
				// further down.
				if (GameManager.AA.Challenges [0].Reached) {//Pass 21 days
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_PASS_21_DAYS", true);
				}
				// These thresholds stack. With 30 kills, the first-kill and 25-kill achievements
				// unlock, but the 100-kill one does not.
				if (GameManager.AA.MaxKilledZombies > 0) {//Kill first zombie
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_FIRST_KILL", true);
				}
				if (GameManager.AA.MaxKilledZombies >= 25) {//Kill 25 zombies
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_KILL_25", true);
				}			
				if (GameManager.AA.MaxKilledZombies >= 100) {//Kill 100 zombies
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_KILL_100", true);
				}			
		
				if (GameManager.AA.MaxDistance >= 50) {//Pass 50 Meters
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_PASS_50_METERS", true);
				}			
				if (GameManager.AA.MaxDistance >= 500) {//Pass 500 meters
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_PASS_500_METERS", true);
				}			
		
				// This needs both conditions. For example, 600 meters with 120 kills does not
				// unlock it.
				if (GameManager.AA.MaxDistance >= 500 && GameManager.AA.MaxKilledZombies >= 150) {//Reach 500 meters and kill 150 zombies
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_500_METERS_150_KILLS", true);
				}			
		
				// Requires at least two entries in Ninos, each with a "Speed" key in
				// NextUpgradeId, or the dictionary lookup or list index throws and the
				// achievements after this one are never sent.
				if (GameManager.AA.Ninos [0].NextUpgradeId ["Speed"] > 0 || GameManager.AA.Ninos [1].NextUpgradeId ["Speed"] > 0) {
						//Some Speed Upgrade.
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_SOME_SPEED_UPGRADE", true);
				}
				// The upgrade counts as complete when the next upgrade index equals the number of
				// upgrades. For example, with 3 speed upgrades, NextUpgradeId 3 means all of them
				// are bought.
				if ((GameManager.AA.Ninos [0].NextUpgradeId ["Speed"] == GameManager.AA.Ninos [0].Upgrades ["Speed"].Count || GameManager.AA.Ninos [1].NextUpgradeId ["Speed"] == GameManager.AA.Ninos [1].Upgrades ["Speed"].Count)) {
						//Complete Speed Upgrade
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_COMPLETE_SPEED_UPGRADE", true);
				}

				if (GameManager.AA.Ninos [0].PlayerState != PlayerState.Disabled && GameManager.AA.Ninos [1].PlayerState != PlayerState.Disabled) {
						//Unlock both Characters
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_UNLOCK_BOTH_CHARACTERS", true);
				}
				// With 5000 coins, this one unlocks but the 10000-coin one does not.
				if (GameManager.AA.Coins >= 1000) {
						//Spare 1000 coins.
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_1000_COINS", true);
				}
				if (GameManager.AA.Coins >= 10000) {
						//Spare 10000 coins.
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_10000_COINS", true);
				}
				if (GameManager.AA.Challenges [4].Reached) {
						//Kill 100 zombies in 1 hour
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_KILL_100_IN_1_HOUR", true);
				}
				// Any Heart count above zero unlocks this achievement.
				if (GameManager.AA.Heart > 0) {
						//Cash some hearts at least once.
						PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_CASH_HEARTS", true);
				}
		}
}
