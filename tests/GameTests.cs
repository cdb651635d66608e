/*
 * End-to-end checks of a round in the Game scene, driven through the Play, Round and Program
 * helpers. A scene is begun with an optional change to GameManager.AA, time is advanced with
 * Program.Run, and input arrives as Program.Command strings or Program.Click button names. Each
 * test then reads the result back from GameManager.AA, from named UI texts and from transforms in
 * the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void RoundStartsPausedWithThePlayerLanesAndChallenge()
    {
        // Begun with Play.Begin, the round is still paused when the asserts run, while the
        // Round.Begin rounds below start unpaused.
        Play.Begin("Game", aa => aa.NinoType = NinoType.Nina);
        Program.Run(0.5f);
        Assert.Equal("Nina(Clone)", Round.Player.name);
        Assert.Equal(new Vector3(-1, 0, 0), Round.Player.position);
        Assert.True(Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("LaneSafe")) >= 15);
        Assert.True(GameManager.AA.IsPaused);
        Assert.True(Round.Shown("pausePanel"));
        Assert.Equal("First steps", Round.Text("challengeTitle"));
        Assert.Equal("0/10", Round.Text("challengeStats"));
        Assert.Equal("on", Play.Find<UnityEngine.UI.Image>("sound").sprite.name);
    }

    [Fact]
    public void EscapeFocusAndPauseButtonPauseAndResumeWithHelpTheFirstTime()
    {
        Round.Begin();
        Assert.False(GameManager.AA.IsPaused);
        Assert.True(GameManager.AA.ShowHelpSwipe);
        Program.Run(0.5f);
        Assert.True(Round.Shown("helpTap"));
        // One step before pausing makes the challenge counter read 1/10 instead of 0/10.
        Program.Command("up");
        Program.Click("pause");
        Assert.True(GameManager.AA.IsPaused);
        Assert.Equal("1/10", Round.Text("challengeStats"));
        Program.Click("play");
        Program.Run(1);
        Assert.False(GameManager.AA.IsPaused);
        // Losing application focus pauses the game just as the pause button does.
        GameObject.Find("GameController").SendMessage("OnApplicationFocus", false);
        Assert.True(GameManager.AA.IsPaused);
    }

    [Fact]
    public void KeyboardStepsCountForwardRowsOnly()
    {
        Round.Begin();
        Program.Command("up");
        Program.Command("up");
        // A left step changes z but not the row, so three ups give steps 3 and take x from -1 to
        // 2, ending at (2, 0, 1).
        Program.Command("left");
        Program.Command("up");
        Assert.Equal("3", Round.Text("steps"));
        Assert.True(new Vector3(2, 0, 1) == Round.Player.position, Round.Player.position.ToString());
        // A down followed by an up only revisits a row already passed, so the step count stays at
        // 3.
        Program.Command("down");
        Program.Command("up");
        Assert.Equal("3", Round.Text("steps"));
        Assert.True(Object.FindObjectOfType<AudioManager>().bgm.isPlaying);
        // A D key press leaves the player alive.
        Program.Command("key D");
        Assert.False(GameManager.AA.IsDead);
    }

    [Fact]
    public void BackwardStopsStepsBackwardRowsBehindTheRecord()
    {
        Round.Begin();
        // Four ups take x from -1 to 3, yet after four downs the player is at x 1, so only two of
        // the backward steps take effect.
        for (int i = 0; i < 4; i++) Program.Command("up");
        for (int i = 0; i < 4; i++) Program.Command("down");
        Assert.Equal(1, Round.Player.position.x);
    }

    [Fact]
    public void CameraFollowsAndLanesAreMadeAheadAndRemovedBehind()
    {
        Round.Begin();
        // Eight steps plus two seconds should bring the camera orbit past x 5, create lanes up to
        // at least x 15 and leave none at x -5 or below.
        for (int i = 0; i < 8; i++) Program.Command("up");
        Program.Run(2);
        Transform[] lanes = Object.FindObjectsOfType<LaneProps>().Select(l => l.transform).ToArray();
        Assert.True(GameObject.FindGameObjectWithTag("CameraOrbit").transform.position.x > 5);
        Assert.True(lanes.Max(l => l.position.x) >= 15);
        Assert.True(lanes.Min(l => l.position.x) > -5);
    }
}
