/*
 * Holds one playable character's state and its per-skill upgrade tables, each exposed through a
 * public read/write property. The four dictionaries share skill-name keys. For one skill, upgrades
 * and upgradesPrices are parallel lists indexed by nextUpgradeId, which counts how many upgrades
 * of that skill are already bought, and ninoProps holds the skill's current value. ApplyUpgrade is
 * the only method that changes these tables, moving one skill forward by one step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

public class Nino
{
    private int Id;
    private bool unlocked;
    private bool purchased;
    private string ninoName;
    private string description;
    private PlayerState playerState;
    private CarType carType;
    private int price;
    private int unlockPrice;
    private SerializableDictionary<string, float> ninoProps = new SerializableDictionary<string, float>();
    private SerializableDictionary<string, int> nextUpgradeId = new SerializableDictionary<string, int>();
    private SerializableDictionary<string, List<float>> upgrades = new SerializableDictionary<string, List<float>>();
    private SerializableDictionary<string, List<int>> upgradesPrices = new SerializableDictionary<string, List<int>>();

    public int ID { get{return Id;} set{Id=value;} }
    public bool Unlocked { get{return unlocked;} set{unlocked = value;} }
    public bool Purchased { get{return purchased;} set{purchased = value;} }
    public string NinoName { get{return ninoName;} set{ninoName = value;} }
    public SerializableDictionary<string, float> NinoProps { get{return ninoProps;} set{ninoProps = value;} }
    public string Description { get{return description;} set{description=value;} }
    public PlayerState PlayerState { get{return playerState;} set{playerState=value;} }
    public CarType CarType { get{return carType;} set{carType=value;} }
    public int Price { get{return price;} set{price=value;} }
    public int UnlockPrice { get{return unlockPrice;} set{unlockPrice=value;} }
    public SerializableDictionary<string, int> NextUpgradeId { get{return nextUpgradeId;} set{nextUpgradeId=value;} }
    public SerializableDictionary<string, List<float>> Upgrades { get{return upgrades;} set{upgrades=value;} }
    public SerializableDictionary<string, List<int>> UpgradesPrices { get{return upgradesPrices;} set{upgradesPrices=value;} }

    /// <summary>
    /// The skill must be a key in nextUpgradeId, upgrades, upgradesPrices and ninoProps, or a
    /// KeyNotFoundException is thrown. Example: nextUpgradeId 1, upgrades [0.5, 0.5, 1.0], prices
    /// [100, 250, 500] and 300 coins. The price is 250, the skill value grows by 0.5, coins drop to
    /// 50 and nextUpgradeId becomes 2.
    /// </summary>
    public void ApplyUpgrade(string _skill)
    {
        // Cleared on every call, including calls that fail for lack of coins or upgrades.
        GameManager.AA.FirstPlay = false;
        // Once nextUpgradeId equals the list count, the skill is fully upgraded and nothing
        // changes.
        if(nextUpgradeId[_skill] < upgrades[_skill].Count)
        {
            if(GameManager.AA.Coins >= upgradesPrices[_skill][nextUpgradeId[_skill]])
            {
                ninoProps[_skill] += upgrades[_skill][nextUpgradeId[_skill]];
                GameManager.AA.Coins -= upgradesPrices[_skill][nextUpgradeId[_skill]];
                nextUpgradeId[_skill] ++;

                if(_skill.Equals("Speed"))
                {
                    // This check runs after the increment. In the example, reaching 2 of 3 unlocks
                    // the normal speed achievement, and buying the last step (reaching 3) unlocks
                    // the max achievement.
                    if(nextUpgradeId[_skill] < upgrades[_skill].Count)
                    {
                        Prime31.PlayGameServices.unlockAchievement("ACHIEVEMENT_SPEED_UPGRADE_ID", true);
                    } else 
                    {
                        Prime31.PlayGameServices.unlockAchievement("ACHIEVEMENT_SPEED_MAX_ID", true);
                    }
                } else 
                {
                    Prime31.PlayGameServices.unlockAchievement("ACHIEVEMENT_UPGRADE_ID", true);
                }

                AudioManager.Play2D("PlayerUpgrade");
                DataManager.Save();
            } else {
                Debug.LogWarning("Insufficient Coins");
            }
        } else {
            Debug.LogWarning("No Upgrades Available");
        }
    }

}
