using UnityEngine;

/// <summary>
/// One lane prefab and its weight: it is picked laneChance times as often as a lane of weight one, and
/// itemChance is the chance of a zombie on it. laneWidth is how far the next lane starts.
/// </summary>
[System.Serializable]
public class Lane
{
    public GameObject laneObject;
    public int laneChance = 1;
    public float itemChance;
    public float laneWidth = 1;
}

/// <summary>
/// A coin prefab and its weight among the coin drops.
/// </summary>
[System.Serializable]
public class ObjectDrop
{
    public Transform droppedObject;
    public int dropChance = 1;
}

/// <summary>
/// The enemy prefab spawned for one zombie kind.
/// </summary>
[System.Serializable]
public class ZombieDrop
{
    public ZombieType zombieType;
    public Transform droppedObject;
}
