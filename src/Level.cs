/*
 * Plain data record for one level. The fields marked SerializeField (name, limits, rewards and id)
 * are kept by Unity serialization. Unlock state, completion state and completion time are unmarked
 * private fields, so Unity serialization does not keep them, and they are only changed through
 * their properties.
 */
using UnityEngine;
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

[System.Serializable]
public class Level  {
    [SerializeField]
    private string name = string.Empty;
    [SerializeField]
    private int maxZombies = -1;
    [SerializeField]
    private int maxCoins = -1;
    [SerializeField]
    private int coins;
    [SerializeField]
    private int gems;
    [SerializeField]
    private string id;
    /// <summary>
    /// No SerializeField here, so Unity serialization skips this field and the two after it.
    /// </summary>
    private bool levelUnlock;
    private bool levelComplete;
    private int completeTime;

    public string Name { get{return this.name;} set{this.name=value;} }
    public int MaxZombies { get{return this.maxZombies;} set{this.maxZombies = value;} }
    public int MaxCoins { get{return this.maxCoins;} set{this.maxCoins = value;} }
    public int Coins { get{return this.coins;} set{this.coins=value;} }
    public int Gems { get{return this.gems;} set{this.gems=value;} }
    public string Id { get{return this.id;} set{this.id=value;} }
    public bool LevelUnlock { get{return this.levelUnlock;} set{this.levelUnlock=value;} }
    public bool LevelComplete { get{return this.levelComplete;} set{this.levelComplete=value;} }
    public int CompleteTime { get{return this.completeTime;} set{this.completeTime=value;} }
}
