/*
 * Checks a round's progress rules: the first challenge and its reward, the new-record banner,
 * heart-paid revives, leaving the round and the pause-panel settings. Walk(n) sends n up commands,
 * each moving the player one row forward. Rewards are read only after Program.Run has given the
 * game over screen time to run.
 */
using UnityEngine;
using Xunit;

public class RoundTests
{
    static void Walk(int steps)
    {
        for (int i = 0; i < steps; i++) Program.Command("up");
    }

    [Fact]
    public void ReachedChallengeWarnsUnlocksTheNextAndPaysAtGameOver()
    {
        Round.Begin();
        // Ten steps meet the first challenge, which shows the warning and unlocks the second
        // challenge.
        Walk(10);
        Assert.True(Round.Shown("warning"));
        Assert.True(GameManager.AA.Challenges[0].Reached && GameManager.AA.Challenges[1].Unlocked);
        Round.Die();
        // The 50-coin reward appears only after the game over screen has run.
        Program.Run(10);
        Assert.Equal(50, GameManager.AA.Coins);
        Assert.Equal("COMPLETED", Round.Text("challengeStats2"));
        Program.Click("nextChallenge");
        Assert.Equal("Road runner", Round.Text("challengeTitle2"));

        Round.Begin();
        Walk(10);
        Program.Click("pause");
        // After the challenge is reached again and the round is restarted from the pause panel,
        // the saved coins are still 50.
        Program.Click("restart");
        DataManager.Load();
        Assert.Equal(50, GameManager.AA.Coins);
    }

    [Fact]
    public void ChallengeNeedsItsUnusedThresholdsAtZero()
    {
        // Setting SafeLane to 20 adds a threshold that the walk does not meet, so ten steps no
        // longer reach the challenge.
        Round.Begin(aa => aa.Challenges[0].SafeLane = 20);
        Walk(10);
        Assert.False(Round.Shown("warning"));
        Assert.False(GameManager.AA.Challenges[0].Reached);
    }

    [Fact]
    public void NewRecordBannerShowsOncePastMaxDistance()
    {
        Round.Begin(aa => aa.MaxDistance = 2);
        // With a record of 2, the banner appears on step 3 rather than step 2, and one more step
        // after three seconds does not bring it back.
        Walk(2);
        Assert.False(Round.Shown("newRecord"));
        Walk(1);
        Assert.True(Round.Shown("newRecord"));
        Program.Run(3);
        Walk(1);
        Assert.False(Round.Shown("newRecord"));
    }

    [Fact]
    public void RevivesCostDoublingHeartsOrAnAdAndRespawnOnASafeLane()
    {
        // Revive prices double each time: x1, then x2, then x4. Three hearts cover the first two
        // revives (3 to 2 to 0). The third cannot be paid, so the reborn panel stays, and if the
        // ad option is offered, it revives instead.
        Round.Begin(aa => aa.Heart = 3);
        Walk(3);
        Round.Die();
        Program.Run(1);
        Assert.Equal("x1", Round.Text("heartReborn"));
        Round.Click("reviveHearts", "revive");
        Assert.Equal(2, GameManager.AA.Heart);
        // The revived player is placed at x 2 or beyond and is again the Nino character.
        Assert.True(Round.Player.position.x >= 2 && Round.Player.name.StartsWith("Nino"));
        Program.Run(0.5f);
        Assert.False(GameManager.AA.IsDead);

        Round.Die();
        Program.Run(1);
        Assert.Equal("x2", Round.Text("heartReborn"));
        Round.Click("reviveHearts", "revive");
        Assert.Equal(0, GameManager.AA.Heart);

        Round.Die();
        Program.Run(1);
        Assert.Equal("x4", Round.Text("heartReborn"));
        Round.Click("reviveHearts", "revive");
        Assert.True(Round.Shown("reborn"));
        if (Round.Shown("reviveAd"))
        {
            Program.Click("reviveAd");
            Assert.False(Round.Shown("reborn"));
        }
    }

    [Fact]
    public void RestartHomeAndDoublerLeaveTheRound()
    {
        Round.Begin();
        Walk(2);
        Round.Die();
        // Eight seconds after death the game over screen is up. restart2 reloads Game with the
        // player back at the start and the record of 2 kept.
        Program.Run(8);
        Program.Click("restart2");
        Program.Run(0.1f);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.True(new Vector3(-1, 0, 0) == Round.Player.position);
        Assert.Equal(2, GameManager.AA.MaxDistance);

        AudioManager audio = Object.FindObjectOfType<AudioManager>();
        Program.Click("home");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Going home destroys the round's AudioManager.
        Assert.True(audio == null);

        Round.Begin();
        Round.Die();
        Program.Run(8);
        // doubler opens the store in MainMenu and saves ShowIAP as false.
        Program.Click("doubler");
        Program.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(Round.Shown("store"));
        DataManager.Load();
        Assert.False(GameManager.AA.ShowIAP);
    }

    [Fact]
    public void SettingsSwitchSoundShadowsAndControls()
    {
        Round.Begin(aa => aa.SupportsShadow = true);
        Walk(1);
        AudioManager audio = Object.FindObjectOfType<AudioManager>();
        Program.Click("pause");
        // sound mutes the music and shows the off sprite, shadow removes the light's shadows, and
        // controls swaps the swipe manager for the tap manager.
        Program.Click("sound");
        Program.Click("shadow");
        Program.Click("controls");
        Assert.True(audio.bgm.mute);
        Assert.Equal("off", Play.Find<UnityEngine.UI.Image>("sound").sprite.name);
        Assert.Equal(LightShadows.None, GameObject.FindGameObjectWithTag("Light").GetComponent<Light>().shadows);
        Assert.True(Round.Shown("TapManager") && !Round.Shown("SwipeManager"));
        // The shadowSupport notice appears only when SupportsShadow is false, and in that case the
        // shadow button shows the disable sprite.
        Assert.False(Round.Shown("shadowSupport"));

        Play.Begin("Game", aa => aa.SupportsShadow = false);
        Assert.True(Round.Shown("shadowSupport"));
        Assert.Equal("disable", Play.Find<UnityEngine.UI.Image>("shadow").sprite.name);
    }
}
