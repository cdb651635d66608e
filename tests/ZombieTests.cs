/*
 * Checks zombie enemies, spawned from the Enemies pool by Spawn(x, z), which returns the spawned
 * object's ZombieAI. Tests place zombies relative to the player's start at x -1 and advance time
 * to watch them warn, wait, chase, kill, get run over or be removed. The file also checks which
 * enemies appear during lane creation and how both control schemes step the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieTests
{
    static ZombieAI Spawn(float x, float z, string kind = "Zombie")
    {
        return PoolManager.Pools["Enemies"].Spawn(kind, new Vector3(x, 0, z), Quaternion.identity).GetComponent<ZombieAI>();
    }

    [Fact]
    public void ZombieUnderACarIsCountedAndPaidAtGameOver()
    {
        Round.Begin();
        // The car lane laid on row 0 kills the zombie within four seconds; the kill pays 10 coins
        // at game over and sets MaxKilledZombies to 1.
        Spawn(1, 0);
        Round.Lay("LaneCar", 0);
        Program.Run(4);
        Assert.Equal("1", Round.Text("zombies"));
        Round.Die();
        Program.Run(10);
        Assert.Equal("10", Round.Text("zombieBonus"));
        Assert.Equal(10, GameManager.AA.Coins);
        Assert.Equal(1, GameManager.AA.MaxKilledZombies);
    }

    [Fact]
    public void ZombieWarnsChasesAndKillsThePlayer()
    {
        Round.Begin();
        ZombieAI zombie = Spawn(-1, 3);
        Animator animator = zombie.GetComponent<Animator>();
        // After 1.5 seconds the warning icon shows while the zombie has not moved; one second
        // later it walks at animator speed 0.6, and within two more seconds the player is dead.
        Program.Run(1.5f);
        Assert.True(Round.Shown("WarningIcon"));
        Assert.Equal(new Vector3(-1, 0, 3), zombie.transform.position);
        Program.Run(1);
        Assert.Equal(0.6f, animator.GetFloat("Speed"));
        Program.Run(2);
        Assert.True(GameManager.AA.IsDead);
        Program.Run(1);
        Assert.True(Round.Shown("reborn"));
    }

    [Fact]
    public void WaitZombiePropDelaysTheChaseAndSpeedZombieSlowsIt()
    {
        // WaitZombie 2 keeps the zombie waiting past 2.5 seconds; SpeedZombie 0.5 gives a chase
        // speed of 0.75.
        Round.Begin(aa => { aa.Ninos[0].NinoProps["WaitZombie"] = 2; aa.Ninos[0].NinoProps["SpeedZombie"] = 0.5f; });
        ZombieAI zombie = Spawn(-1, 4);
        Program.Run(2.5f);
        Assert.Equal(EnemyState.Wait, zombie.State);
        Program.Run(2);
        Assert.Equal(EnemyState.Chase, zombie.State);
        Assert.Equal(0.75f, zombie.speed);
    }

    [Fact]
    public void ZombieLeftBehindIsRemovedAndKilledOnesDie()
    {
        Round.Begin();
        // The zombie at x -12 is far enough behind to be removed. Die is sent twice to the other
        // zombie but must count only one kill, and its body is gone 1.5 seconds later.
        ZombieAI behind = Spawn(-12, 0), hit = Spawn(5, 4);
        hit.SendMessage("Die", new Vector2(0, 1.5f), SendMessageOptions.RequireReceiver);
        hit.SendMessage("Die", new Vector2(0, 1.5f), SendMessageOptions.RequireReceiver);
        Program.Run(0.1f);
        Assert.True(behind == null);
        Assert.Equal("1", Round.Text("zombies"));
        Assert.True(hit.GetComponent<Animator>().GetBool("Die"));
        Program.Run(1.5f);
        Assert.True(hit == null);
    }

    [Fact]
    public void OnlyZombiesWhoseDistanceIsReachedAreSpawned()
    {
        List<string> errors = new List<string>();
        // Errors are collected so the test can require that creating the level logged none.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Play.Begin("Game", aa => aa.Challenges[0].Reached = true);
        Program.Run(1);
        Assert.Empty(errors);
        GameObject.Find("GameController").SendMessage("CreateLane", 300);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.NotEmpty(enemies);
        // With only the first challenge reached, every enemy created is the plain Zombie type.
        Assert.All(enemies, e => Assert.Equal(ZombieType.Zombie, e.GetComponent<ZombieAI>().zombieType));
    }

    [Fact]
    public void ReviveKillsNearZombiesAndRetargetsTheRest()
    {
        Round.Begin(aa => aa.Heart = 1);
        // Reviving with one heart kills the zombie at x -2, near the start, but not the one at x
        // 8, which still reaches the player within eight seconds.
        ZombieAI near = Spawn(-2, 4), far = Spawn(8, 4);
        Round.Die();
        Program.Run(1);
        Round.Click("reviveHearts", "revive");
        Program.Run(0.1f);
        Assert.Equal(EnemyState.Die, near.State);
        Assert.NotEqual(EnemyState.Die, far.State);
        Program.Run(8);
        Assert.True(GameManager.AA.IsDead);
    }

    [Fact]
    public void SwipesAndTapsStepThePlayerInTheirScheme()
    {
        Round.Begin();
        // In the default scheme, swipe up and swipe left step forward and to the side, and a tap
        // at 360, 640 steps forward again, ending at (1, 0, 1).
        Program.Command("swipe up");
        Program.Command("swipe left");
        Program.Command("tap 360 640");
        Assert.True(new Vector3(1, 0, 1) == Round.Player.position);
        Program.Click("pause");
        Program.Click("controls");
        Program.Click("play");
        Program.Run(1);
        // After the controls switch, these two taps give one step forward and one side step back
        // to z 0, ending at (2, 0, 0).
        Program.Command("tap 360 1200");
        Program.Command("tap 600 640");
        Assert.True(new Vector3(2, 0, 0) == Round.Player.position);
    }
}
