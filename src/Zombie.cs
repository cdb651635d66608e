/*
 * Holds one zombie's settings as a plain mutable record. Each public property reads and writes its
 * own private field with no checks, so callers build an instance with the empty constructor and
 * then set fields one by one.
 */
using UnityEngine;

public class Zombie

{
    /// <summary>
    /// Backs the ID property, whose name differs only in letter case.
    /// </summary>
    private int Id;
    private string name;
    private string description;
    private ZombieType zombieType;
    private int reward;
    private bool waitForCars;
    /// <summary>
    /// Neither distance has a range check, so zero or negative values are stored as given.
    /// </summary>
    private int requiredDistance;
    private int destroyDistance;

    //Empty Constructor
    public Zombie() { }

    public int ID
    {
        get { return this.Id; }
        set { this.Id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    public ZombieType ZombieType
    {
        get { return this.zombieType; }
        set { this.zombieType = value; }
    }

    public int Reward
    {
        get { return this.reward; }
        set { this.reward = value; }
    }

    public bool WaitForCars
    {
        get { return this.waitForCars; }
        set { this.waitForCars = value; }
    }

    public int RequiredDistance
    {
        get { return this.requiredDistance; }
        set { this.requiredDistance = value; }
    }

    public int DestroyDistance
    {
        get { return this.destroyDistance; }
        set { this.destroyDistance = value; }
    }
}
