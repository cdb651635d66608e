/*
 * Checks the Intro and MainMenu scenes: quality setup, character choice, upgrades, the store and
 * its purchase answers, the reward buttons, the Play Games hookup, scene loading and the tilting
 * camera. Menu() signs out of PlayGameServices and clears its recorded achievements and scores
 * before loading MainMenu, so each test sees only what its own menu reported. Outside answers are
 * steered through static fields such as GoogleIAB.answer and Advertisement.result, which tests set
 * before a click and restore afterwards. Application.logMessageReceived is used to observe calls
 * whose only visible effect is a log line.
 */
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the first Text child of a button, which holds the price, Max or the ✔ mark.
    /// </summary>
    static string Label(string button) { return GameObject.Find(button).GetComponentInChildren<Text>().text; }

    static void Menu(System.Action<GameAA> change = null)
    {
        PlayGameServices.signOut();
        PlayGameServices.achievements.Clear();
        PlayGameServices.scores.Clear();
        Play.Begin("MainMenu", change);
        // A tenth of a second lets the menu's start-up code run before the test inspects it.
        Program.Run(0.1f);
    }

    [Fact]
    public void IntroSetsQualityFadesSavesAndLoadsTheMenu()
    {
        // Shadow support, a screen width of 700 and the genuine flag are set before Intro loads,
        // so that its quality and genuine checks get known input; they are restored at the end of
        // the test.
        SystemInfo.supportsShadows = false;
        Screen.width = 700;
        Application.genuine = true;
        Play.Begin("Intro", aa => aa.Heart = 9999);
        Program.Run(0.5f);
        // Width 700 selects quality level 0, and the second run at width 1000 selects level 1.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // The first run starts with Heart 9999 and expects Genuine false; the second starts from
        // default data and expects true.
        Assert.False(GameManager.AA.Genuine);
        // Partway through the fade, the background's red channel is expected to lie between 0.3
        // and 0.7.
        Assert.InRange(Play.Find<Image>("Background").color.r, 0.3f, 0.7f);
        Program.Run(8);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Reloading the saved data shows that Intro stored SupportsShadow as false.
        DataManager.Load();
        Assert.False(GameManager.AA.SupportsShadow);

        Screen.width = 1000;
        Play.Begin("Intro");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(GameManager.AA.Genuine);
        Application.genuine = false;
        SystemInfo.supportsShadows = true;
    }

    [Fact]
    public void CharacterChoiceShowsPlayOnlyForAnEnabledOneAndPlayStartsARound()
    {
        Menu();
        Program.Click("nina");
        Assert.Equal(NinoType.Nina, GameManager.AA.NinoType);
        // Nina can be selected but is not enabled by default, so play stays hidden until nino is
        // picked.
        Assert.False(Round.Shown("play"));
        Program.Click("nino");
        Program.Click("play");
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void UpgradeBuysTheNextLevelOrOpensTheStore()
    {
        // With 100 coins, the first speed upgrade costs exactly all of them, so the trees upgrade
        // can no longer be afforded and the store opens.
        Menu(aa => aa.Coins = 100);
        Assert.Equal("100", Label("speed"));
        Program.Click("speed");
        Assert.Equal(0, GameManager.AA.Coins);
        Program.Click("trees");
        Assert.True(Round.Shown("store"));
        // Speed rises from the default 4 to 4.5, the next price reads 250, and only the first of
        // three markers shows the active sprite.
        Assert.Equal(4.5f, GameManager.AA.Ninos[0].NinoProps["Speed"]);
        Assert.Equal("250", Label("speed"));
        Assert.Equal(new[] { "gndik", "gndik_gris", "gndik_gris" }, GameObject.Find("speedUpgrades").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        Assert.StartsWith("Speed 4.5", Play.Find<Text>("upgraded").text);
        Assert.Contains("ACHIEVEMENT_SPEED_UPGRADE_ID", PlayGameServices.achievements);
        DataManager.Load();
        // A NextUpgradeId of 1 after reloading shows the purchase was saved.
        Assert.Equal(1, GameManager.AA.Ninos[0].NextUpgradeId["Speed"]);
    }

    [Fact]
    public void MaxedRowIsDisabledForItsCharacterOnly()
    {
        // Only Ninos[1] is maxed at upgrade 3, so the trees row reads Max and is disabled for
        // nina, while nino still sees price 100 and an enabled button.
        Menu(aa => aa.Ninos[1].NextUpgradeId["Trees"] = 3);
        Program.Click("nina");
        Assert.Equal("Max", Label("trees"));
        Assert.False(Play.Find<Button>("trees").enabled);
        Program.Click("nino");
        Assert.Equal("100", Label("trees"));
        Assert.True(Play.Find<Button>("trees").enabled);
    }

    [Fact]
    public void StoreLabelsPricesAndGrantsOnlyPaidPurchases()
    {
        Menu(aa => aa.NinoType = NinoType.Nina);
        // Clicking speed with no coins opens the store.
        Program.Click("speed");
        Assert.Equal("$0.99", Label("iap3"));
        // While GoogleIAB.answer is Unpaid, none of the four purchase buttons grants anything.
        foreach (int i in new[] { 1, 2, 3, 7 }) Program.Click("iap" + i);
        Assert.False(GameManager.AA.X2Coins);
        Assert.Equal(PlayerState.Disabled, GameManager.AA.Ninos[1].PlayerState);
        Assert.Equal(0, GameManager.AA.Coins);

        // With Paid, the same four buttons grant X2Coins (iap1 then shows ✔), buy the second
        // character, add 500 coins and show 5 hearts. The answer is set back to Unpaid so later
        // tests start unpaid.
        GoogleIAB.answer = GoogleIAB.Answer.Paid;
        foreach (int i in new[] { 1, 2, 3, 7 }) Program.Click("iap" + i);
        GoogleIAB.answer = GoogleIAB.Answer.Unpaid;
        Assert.True(GameManager.AA.X2Coins);
        Assert.Equal("✔", Label("iap1"));
        Assert.Equal(PlayerState.Purchased, GameManager.AA.Ninos[1].PlayerState);
        Assert.True(Round.Shown("play"));
        Assert.Contains("ACHIEVEMENT_HAPPY_COUPLE_ID", PlayGameServices.achievements);
        Assert.Equal(500, GameManager.AA.Coins);
        Assert.Equal("500", Play.Find<Text>("storeCoins").text);
        Assert.Equal("5", Play.Find<Text>("storeHearts").text);
    }

    [Fact]
    public void AlreadyOwnedRestoresX2AndTheCharacter()
    {
        Menu(aa => aa.NinoType = NinoType.Nina);
        Program.Click("speed");
        // An AlreadyOwned answer for iap1 and iap2 restores X2Coins and the second character just
        // as a purchase would.
        GoogleIAB.answer = GoogleIAB.Answer.AlreadyOwned;
        Program.Click("iap1");
        Program.Click("iap2");
        GoogleIAB.answer = GoogleIAB.Answer.Unpaid;
        Assert.True(GameManager.AA.X2Coins);
        Assert.Equal(PlayerState.Purchased, GameManager.AA.Ninos[1].PlayerState);
    }

    [Fact]
    public void VideoAndFacebookRewardOncePerInterval()
    {
        Menu();
        Program.Click("speed");
        Program.Run(0.1f);
        // A skipped video gives no heart, and the result is switched to Finished before the next
        // click.
        Advertisement.result = ShowResult.Skipped;
        Program.Click("video");
        Advertisement.result = ShowResult.Finished;
        Assert.Equal(0, GameManager.AA.Heart);
        Program.Run(0.1f);
        Program.Click("video");
        Program.Click("facebook");
        // One finished video gives one heart and facebook gives 200 coins. Further clicks are
        // ignored until both timestamps are moved back by 86400 + 300, after which each button
        // pays once more.
        Assert.Equal(1, GameManager.AA.Heart);
        Assert.Equal(200, GameManager.AA.Coins);
        Program.Run(0.1f);
        Assert.Equal("✔", Label("video"));
        Assert.Equal("✔", Label("facebook"));
        Program.Click("video");
        Program.Click("facebook");
        Assert.Equal(1, GameManager.AA.Heart);
        GameManager.AA.LastTimeVideo -= 86400 + 300;
        GameManager.AA.LastTimeFacebook -= 86400 + 300;
        Program.Run(0.1f);
        Program.Click("video");
        Program.Click("facebook");
        Assert.Equal(2, GameManager.AA.Heart);
        Assert.Equal(400, GameManager.AA.Coins);
    }

    [Fact]
    public void PlayGamesSignsInSubmitsScoresWhileGenuineAndOpensItsScreens()
    {
        List<string> log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        // MaxDistance 60 plus MaxKilledZombies 2 is submitted as a total of 62.
        Menu(aa => { aa.MaxDistance = 60; aa.MaxKilledZombies = 2; });
        Assert.True(PlayGameServices.isSignedIn());
        Assert.Equal(62, PlayGameServices.scores["LEADERBOARD_ID_MAX_TOTAL"]);
        Assert.Contains("ACHIEVEMENT_ID_PASS_50_METERS", PlayGameServices.achievements);
        Assert.DoesNotContain("ACHIEVEMENT_ID_UNLOCK_BOTH_CHARACTERS", PlayGameServices.achievements);

        // With Genuine false no score is submitted, but achievements still are.
        Menu(aa => { aa.Genuine = false; aa.MaxDistance = 60; });
        Assert.Empty(PlayGameServices.scores);
        Assert.Contains("ACHIEVEMENT_ID_FIRST_TIMER", PlayGameServices.achievements);
        // After sign-out ShowGPS is false; forcing it to true lets the leaderboards and
        // achievements buttons run, and their only visible effect is a log line.
        PlayGameServices.signOut();
        Assert.False(GameManager.AA.ShowGPS);
        GameManager.AA.ShowGPS = true;
        Program.Click("leaderboards");
        Program.Click("achievements");
        Assert.Contains(log, l => l.StartsWith("Leaderboards: "));
        Assert.Contains(log, l => l.StartsWith("Achievements: "));
    }

    [Fact]
    public void OnlyACancelledSignInTurnsPlayGamesOff()
    {
        // A network error keeps ShowGPS true. Only the Canceled by user error turns it off, that
        // value is saved, and a menu begun with ShowGPS false does not sign in.
        PlayGameServices.signInError = "Network error";
        Menu();
        Assert.True(GameManager.AA.ShowGPS);
        PlayGameServices.signInError = "Canceled by user";
        Menu();
        PlayGameServices.signInError = null;
        Assert.False(GameManager.AA.ShowGPS);
        DataManager.Load();
        Assert.False(GameManager.AA.ShowGPS);
        Menu(aa => aa.ShowGPS = false);
        Assert.False(PlayGameServices.isSignedIn());
    }

    [Fact]
    public void LoadLevelLoadsReloadsAndOpensUrls()
    {
        List<string> log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        Menu();
        // moreApps should log an OpenURL line. RestartLevel reloads MainMenu and destroys this
        // loader, and Load with Game switches scene within a tenth of a second.
        LoadLevel loader = Play.Find<LoadLevel>("LoadLevel");
        Program.Click("moreApps");
        Assert.Contains("OpenURL: https://example.com/more-apps", log);
        loader.RestartLevel();
        Program.Run(0.1f);
        Assert.True(loader == null);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Play.Find<LoadLevel>("LoadLevel").Load("Game");
        Program.Run(0.1f);
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void TiltTurnsTheCameraAndTheBillboardFacesIt()
    {
        Menu();
        // Tilting by 10 and -20 for two seconds should leave the camera's pitch between 330 and
        // 340 degrees and its yaw between 320 and 330; the tilt is reset at the end.
        Program.Command("tilt 10 -20");
        Program.Run(2);
        Vector3 angles = Camera.main.transform.eulerAngles;
        Assert.InRange(angles.x, 330, 340);
        Assert.InRange(angles.y, 320, 330);
        Transform billboard = GameObject.Find("Billboard").transform;
        Vector3 toCamera = Camera.main.transform.position - billboard.position;
        // The billboard's forward axis must point at the camera, to within a dot product of 0.999.
        Assert.True(Vector3.Dot(billboard.TransformDirection(Vector3.forward), toCamera / toCamera.magnitude) > 0.999f);
        Program.Command("tilt 0 0");
    }
}
