/*
 * Holds one challenge's definition and progress as plain properties. Each property is a direct get
 * and set on its own field with no checks, so any value, including a negative count, is stored as
 * given.
 */
using UnityEngine;

/// <summary>
/// One challenge of the round. Every threshold must be met for it to be reached, so the thresholds a
/// challenge does not use stay at zero.
/// </summary>
public class Challenge
{
    private int id;
    private string title;
    private bool unlocked;
    /// <summary>
    /// Reached is only stored here; nothing in the class sets it from the thresholds.
    /// </summary>
    private bool reached;
    private int reward;
    private ChallengeType challengeType;
    private int totalLane;
    private int safeLane;
    private int carLane;
    private int posLane;
    private int collectedCoins;
    private int killedZombies;
    /// <summary>
    /// The threshold counts start at zero, but the zombie kind starts at ZombieType.Any, not the
    /// enum's default member.
    /// </summary>
    private ZombieType zombieType = ZombieType.Any;

    public int Id { get { return this.id; } set { this.id = value; } }
    public string Title { get { return this.title; } set { this.title = value; } }
    public bool Unlocked { get { return this.unlocked; } set { this.unlocked = value; } }
    public bool Reached { get { return this.reached; } set { this.reached = value; } }
    public int Reward { get { return this.reward; } set { this.reward = value; } }
    public ChallengeType ChallengeType { get { return this.challengeType; } set { this.challengeType = value; } }
    public int TotalLane { get { return this.totalLane; } set { this.totalLane = value; } }
    public int SafeLane { get { return this.safeLane; } set { this.safeLane = value; } }
    public int CarLane { get { return this.carLane; } set { this.carLane = value; } }
    public int PosLane { get { return this.posLane; } set { this.posLane = value; } }
    public int CollectedCoins { get { return this.collectedCoins; } set { this.collectedCoins = value; } }
    public int KilledZombies { get { return this.killedZombies; } set { this.killedZombies = value; } }
    public ZombieType ZombieType { get { return this.zombieType; } set { this.zombieType = value; } }
}
