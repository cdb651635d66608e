/*
 * Checks which lanes a level generates and what happens when the player meets each hazard or
 * pickup. Lanes() gathers the spawned lane clones and sorts them by x, so neighbouring list
 * entries are neighbouring rows. Generation tests begin the Game scene with some challenges
 * already marked Reached, then send CreateLane with 300 to the GameController so that a long
 * stretch of lanes exists. Interaction tests instead place one lane prefab with Round.Lay and step
 * the player into it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests
{
    static List<Transform> Lanes()
    {
        // Keeps only transforms whose names start with Lane and end with (Clone), and sorts them
        // by x into row order.
        return Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Lane") && t.name.EndsWith("(Clone)")).OrderBy(t => t.position.x).ToList();
    }

    [Fact]
    public void LevelZeroLanesFollowTheChallengesReached()
    {
        Play.Begin("Game");
        // With no challenge reached, every lane is a safe lane.
        Assert.All(Lanes(), l => Assert.StartsWith("LaneSafe", l.name));

        // After the first challenge is reached, plain car lanes appear, but fast cars, trucks and
        // LanePos lanes do not, and two car lanes are never adjacent.
        Play.Begin("Game", aa => aa.Challenges[0].Reached = true);
        GameObject.Find("GameController").SendMessage("CreateLane", 300);
        List<string> names = Lanes().Select(l => l.name).ToList();
        Assert.Contains(names, n => n.StartsWith("LaneCar("));
        Assert.DoesNotContain(names, n => n.StartsWith("LaneCarFast") || n.StartsWith("LaneCarTruck") || n.StartsWith("LanePos"));
        for (int i = 1; i < names.Count; i++) Assert.False(names[i].StartsWith("LaneCar") && names[i - 1].StartsWith("LaneCar"));

        // With the first two challenges reached and the first nino's Trees prop set to 0, LanePos2
        // lanes appear, LanePos3 and LaneSafe0 do not, and every LanePos lane is followed by a
        // safe lane.
        Play.Begin("Game", aa => { aa.Challenges[0].Reached = aa.Challenges[1].Reached = true; aa.Ninos[0].NinoProps["Trees"] = 0; });
        GameObject.Find("GameController").SendMessage("CreateLane", 300);
        names = Lanes().Select(l => l.name).ToList();
        Assert.Contains(names, n => n.StartsWith("LanePos2"));
        Assert.DoesNotContain(names, n => n.StartsWith("LanePos3") || n.StartsWith("LaneSafe0"));
        for (int i = 1; i < names.Count; i++) if (names[i - 1].StartsWith("LanePos")) Assert.StartsWith("LaneSafe", names[i]);
    }

    [Fact]
    public void DropsStayOffObstacleCellsAndUnderTheLevelCap()
    {
        Play.Begin("Game", aa => aa.Challenges[0].Reached = true);
        GameObject.Find("GameController").SendMessage("CreateLane", 300);
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Kopek");
        // One to three coins, which carry the Kopek tag, are expected across the 300 created
        // lanes.
        Assert.InRange(coins.Length, 1, 3);
        foreach (GameObject drop in coins.Concat(GameObject.FindGameObjectsWithTag("Enemy")))
        {
            // The lane is matched by x and by having a LaneProps component; the test fails if a
            // coin or enemy shares a z with any BlockController in that lane.
            Transform lane = Lanes().Single(l => l.position.x == drop.transform.position.x && l.GetComponent<LaneProps>());
            Assert.DoesNotContain(lane.GetComponentsInChildren<BlockController>(), t => t.transform.position.z == drop.transform.position.z);
        }
    }

    [Fact]
    public void CoinsAndHeartsArePickedUp()
    {
        Round.Begin();
        // The coin at x 0 and the heart at x 1 lie on the first two rows ahead of the start at x
        // -1, so each up collects one of them.
        PoolManager.Pools["Extras"].Spawn("Coin", new Vector3(0, 0, 0), Quaternion.identity);
        PoolManager.Pools["Extras"].Spawn("Heart", new Vector3(1, 0, 0), Quaternion.identity);
        Program.Command("up");
        Assert.Equal(1, GameManager.AA.Coins);
        Assert.Equal("1", Round.Text("coins"));
        Assert.Equal("1", Round.Text("AmountText"));
        Program.Command("up");
        Assert.Equal(1, GameManager.AA.Heart);
        Assert.Equal("1", Round.Text("hearts"));
    }

    [Fact]
    public void CoinValueDoublesWithX2Coins()
    {
        // X2Coins makes the same single coin worth 2 instead of 1.
        Round.Begin(aa => aa.X2Coins = true);
        PoolManager.Pools["Extras"].Spawn("Coin", new Vector3(0, 0, 0), Quaternion.identity);
        Program.Command("up");
        Assert.Equal(2, GameManager.AA.Coins);
        Assert.Equal("2", Round.Text("AmountText"));
    }

    [Fact]
    public void TreeSendsThePlayerBack()
    {
        Round.Begin();
        // With LaneSafe0 laid on row 0, the up step is refused and the player stays at its start
        // (-1, 0, 0).
        Round.Lay("LaneSafe0", 0, -2);
        Program.Command("up");
        Assert.True(new Vector3(-1, 0, 0) == Round.Player.position);

        Round.Begin();
        Program.Command("up");
        Program.Command("up");
        Round.Lay("LaneSafe0", 0, -2);
        // After two ups the player is at x 1, and the LaneSafe0 laid on row 0 refuses the down
        // step.
        Program.Command("down");
        Assert.True(new Vector3(1, 0, 0) == Round.Player.position);
    }

    [Fact]
    public void CarSquishesAndTheRoundEndsOnTheGameOverScreen()
    {
        // MaxDistance 5 makes the game over screen show the stored record of 5 next to this
        // round's distance of 1.
        Round.Begin(aa => aa.MaxDistance = 5);
        Round.Lay("LaneCar", 0);
        Program.Command("up");
        Assert.True(GameManager.AA.IsDead);
        Program.Run(0.5f);
        Assert.True(Round.Shown("reborn"));
        // Eight more seconds move past the reborn offer to the game over panel.
        Program.Run(8);
        Assert.True(Round.Shown("gameOver"));
        Assert.Equal("1", Round.Text("distance"));
        Assert.Equal("MAX DISTANCE: 5", Round.Text("maxDistance"));
        Assert.True(Round.Shown("doubler"));
    }

    [Fact]
    public void HoleDropsThePlayer()
    {
        Round.Begin();
        Program.Command("up");
        // A faked OnCollisionExit with the grass at x -1, sent after the player has moved to x 0,
        // must not kill it; the LanePos2 lane laid in the second part does destroy the player and
        // brings up the revive panel.
        Collider left = Object.FindObjectsOfType<Collider>().First(c => c.name.Contains("GroundGrass") && c.transform.position.x == -1);
        Round.Player.gameObject.SendMessage("OnCollisionExit", new Collision(left));
        Program.Run(0.5f);
        Assert.False(GameManager.AA.IsDead);

        Round.Begin();
        Round.Lay("LanePos2", 0, 3);
        Program.Command("up");
        Program.Run(0.5f);
        Assert.True(Round.Player == null);
        Assert.True(Round.Shown("reborn"));
    }

    [Fact]
    public void TruckCarriesThePlayer()
    {
        Round.Begin();
        GameObject lane = Round.Lay("LaneCarTruck", 0);
        // The car is moved to z 5 and the truck animation is set to half its length, so the truck
        // is mid-move when the player steps onto row 0; passing means the player was carried along
        // z and kept x 0 to three decimals.
        lane.GetComponentsInChildren<Transform>().Single(t => t.name == "Car").localPosition = new Vector3(0, 0, 5);
        Program.Command("up");
        Animation truck = lane.GetComponentsInChildren<Animation>().Single(a => a.name == "Truck");
        truck.time = truck.length / 2;
        truck.enabled = true;
        Program.Run(0.5f);
        Assert.False(GameManager.AA.IsDead);
        Assert.NotEqual(0, Round.Player.position.z);
        Assert.Equal(0, Round.Player.position.x, 3);
    }

    [Fact]
    public void CarsAheadOfThePlayerTurnOnTheirLightsAndHorn()
    {
        Round.Begin();
        // Six car lanes are laid on row 0. Stepping onto it must turn on the headlights in at
        // least one of them and set LastClaxon above 2.
        GameObject[] lanes = Enumerable.Range(0, 6).Select(i => Round.Lay("LaneCar", 0, -4)).ToArray();
        Program.Command("up");
        Assert.Contains(lanes, l => l.GetComponentsInChildren<Transform>().Any(t => t.name == "Headlights" && t.gameObject.activeSelf));
        Assert.True(GameManager.AA.LastClaxon > 2);
    }
}
