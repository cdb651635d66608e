/*
 * Runs the upgrade shop for the selected character, the entry of GameManager.AA.Ninos at NinoType.
 * Start binds six buttons to Upgrade, each with a fixed property key, and draws the shop. Upgrade
 * compares the next price with the coin balance: when coins fall short it sends ShowIAP to the
 * GUI-tagged object, otherwise it applies the upgrade and redraws. SetCurrentUpgrades repeats one
 * pattern per key, labelling the button with the next price or "Max" and lighting one icon per
 * bought level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesManager : MonoBehaviour
{

    /// <summary>
    /// Inspector groups: the six buttons, the panels that hold level icons, and the two icon
    /// sprites.
    /// </summary>
    public btn buttons = new btn();
    public pan panels = new pan();
    public icn icons = new icn();
    #region btn



    /// <summary>
    /// One button per upgrade key; Start binds each to its key string.
    /// </summary>
    [System.Serializable]

    public class btn{
        public Button speed, trees, speedZombie, waitZombie, coinsFreq, heartFreq;
    }

    /// <summary>
    /// Each panel's child Image components act as level markers for the matching button.
    /// </summary>
    [System.Serializable]

    public class pan
    {
        public GameObject speedUpgrades, treesUpgrades, speedZombieUpgrades, waitZombieUpgrades, coinsFreqUpgrades, heartFreqUpgrades;
    }

    [System.Serializable]

    public class icn
    {
        /// <summary>
        /// gndik marks a bought level and gndik_gris a level not yet bought.
        /// </summary>
        public Sprite gndik, gndik_gris;
    }


    #endregion
    void Start()
    {
        // Each lambda captures a constant key, and the six strings must match the keys of the
        // character's UpgradesPrices and NextUpgradeId tables.
        buttons.speed.onClick.AddListener(() => Upgrade("Speed"));
        buttons.trees.onClick.AddListener(() => Upgrade("Trees"));
        buttons.speedZombie.onClick.AddListener(() => Upgrade("SpeedZombie"));
        buttons.waitZombie.onClick.AddListener(() => Upgrade("WaitZombie"));
        buttons.coinsFreq.onClick.AddListener(() => Upgrade("CoinsFreq"));
        buttons.heartFreq.onClick.AddListener(() => Upgrade("HeartFreq"));
        // Draws the initial state only after all listeners are attached.
        SetCurrentUpgrades();
    }

    void Upgrade(string prop)
    {
        // The next price is UpgradesPrices[prop] at index NextUpgradeId[prop]; with prices 100,
        // 250, 500 and NextUpgradeId 1 the cost is 250. Equal coins are enough, because only a
        // higher price blocks. The index stays valid because SetCurrentUpgrades disables the
        // button once NextUpgradeId reaches the price count.
        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices[prop][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId[prop]] > GameManager.AA.Coins)
        {
            // Sends ShowIAP with false and returns without touching any upgrade state.
            GameObject.FindGameObjectWithTag("GUI").SendMessage("ShowIAP", false);
            return;
        }
        // ApplyUpgrade updates the character; only the Speed key also notifies the GUI object with
        // Upgraded.
        GameManager.AA.Ninos[(int)GameManager.AA.NinoType].ApplyUpgrade(prop);
        if (prop.Equals("Speed"))
            GameObject.FindGameObjectWithTag("GUI").SendMessage("Upgraded");

        // Redraws after each purchase so the prices and icons reflect the new NextUpgradeId.
        SetCurrentUpgrades();
    }

    void SetCurrentUpgrades()
    {
        // Bought counts per key equal the next level index, so 0 means nothing bought yet.
        int speedUpgrades = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["Speed"];
        int treesUpgrades = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["Trees"];
        int speedZombieUpgrades = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["SpeedZombie"];
        int waitZombieUpgrades = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["WaitZombie"];
        int coinsFreqUpgrades = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["CoinsFreq"];
        int heartFreqUpgrades = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["HeartFreq"];
        // speed 

        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["Speed"] < GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["Speed"].Count)
        {
            // While levels remain, the button is enabled and shows the next price. At the count it
            // reads "Max" and the Button component is disabled, so clicks stop before Upgrade
            // could index past the list.
            buttons.speed.enabled = true;
            buttons.speed.GetComponentInChildren<Text>().text = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["Speed"][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["Speed"]].ToString();
        }
        else
        {
            buttons.speed.GetComponentInChildren<Text>().text = "Max";
            buttons.speed.enabled = false;
        }
        // All Images under the panel are reset to gndik_gris, and then the first speedUpgrades of
        // them get gndik; with 2 bought and 5 icons, icons 0 and 1 are lit and 2 to 4 stay grey.
        // The list holds active Images only, including one on the panel itself, so the panel needs
        // at least as many as the highest count.
        Image[] speedIcons = panels.speedUpgrades.GetComponentsInChildren<Image>();
        for (int i = 0; i < speedIcons.Length; i++)
            speedIcons[i].sprite = icons.gndik_gris;
        if (speedUpgrades > 0)
            for (int i = 0; i < speedUpgrades; i++)
                speedIcons[i].sprite = icons.gndik;

        //trees 

        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["Trees"] < GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["Trees"].Count)
        {
            // Trees follows the same rule: the next price while below the price count, otherwise
            // "Max" and a disabled button.
            buttons.trees.enabled = true;
            buttons.trees.GetComponentInChildren<Text>().text = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["Trees"][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["Trees"]].ToString();
        }
        else
        {
            buttons.trees.GetComponentInChildren<Text>().text = "Max";
            buttons.trees.enabled = false;
        }
        // Lights one Trees icon per bought level after greying them all.
        Image[] treesIcons = panels.treesUpgrades.GetComponentsInChildren<Image>();
        for (int i = 0; i < treesIcons.Length; i++)
            treesIcons[i].sprite = icons.gndik_gris;
        if (treesUpgrades > 0)
            for (int i = 0; i < treesUpgrades; i++)
                treesIcons[i].sprite = icons.gndik;
        //speed zombie

        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["SpeedZombie"] < GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["SpeedZombie"].Count)
        {
            // SpeedZombie button uses the same price-or-Max rule.
            buttons.speedZombie.enabled = true;
            buttons.speedZombie.GetComponentInChildren<Text>().text = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["SpeedZombie"][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["SpeedZombie"]].ToString();
        }
        else
        {
            buttons.speedZombie.GetComponentInChildren<Text>().text = "Max";
            buttons.speedZombie.enabled = false;
        }
        // SpeedZombie icons: grey all, then light the bought count.
        Image[] speedZombieIcons = panels.speedZombieUpgrades.GetComponentsInChildren<Image>();
        for (int i = 0; i < speedZombieIcons.Length; i++)
            speedZombieIcons[i].sprite = icons.gndik_gris;
        if (speedZombieUpgrades > 0)
            for (int i = 0; i < speedZombieUpgrades; i++)
                speedZombieIcons[i].sprite = icons.gndik;


        //wait zombie
        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["WaitZombie"] < GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["WaitZombie"].Count)
        {
            // WaitZombie button uses the same price-or-Max rule.
            buttons.waitZombie.enabled = true;
            buttons.waitZombie.GetComponentInChildren<Text>().text = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["WaitZombie"][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["WaitZombie"]].ToString();
        }
        else
        {
            buttons.waitZombie.GetComponentInChildren<Text>().text = "Max";
            buttons.waitZombie.enabled = false;
        }
        // WaitZombie icons: grey all, then light the bought count.
        Image[] waitZombieIcons = panels.waitZombieUpgrades.GetComponentsInChildren<Image>();
        for (int i = 0; i < waitZombieIcons.Length; i++)
            waitZombieIcons[i].sprite = icons.gndik_gris;
        if (waitZombieUpgrades > 0)
            for (int i = 0; i < waitZombieUpgrades; i++)
                waitZombieIcons[i].sprite = icons.gndik;
        //coins 

        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["CoinsFreq"] < GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["CoinsFreq"].Count)
        {
            // CoinsFreq button uses the same price-or-Max rule.
            buttons.coinsFreq.enabled = true;
            buttons.coinsFreq.GetComponentInChildren<Text>().text = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["CoinsFreq"][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["CoinsFreq"]].ToString();
        }
        else
        {
            buttons.coinsFreq.GetComponentInChildren<Text>().text = "Max";
            buttons.coinsFreq.enabled = false;
        }
        // CoinsFreq icons: grey all, then light the bought count.
        Image[] coinFreqIcons = panels.coinsFreqUpgrades.GetComponentsInChildren<Image>();
        for (int i = 0; i < coinFreqIcons.Length; i++)
            coinFreqIcons[i].sprite = icons.gndik_gris;
        if (coinsFreqUpgrades > 0)
            for (int i = 0; i < coinsFreqUpgrades; i++)
                coinFreqIcons[i].sprite = icons.gndik;

        //heart
        if (GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["HeartFreq"] < GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["HeartFreq"].Count)
        {
            // HeartFreq button uses the same price-or-Max rule.
            buttons.heartFreq.enabled = true;
            buttons.heartFreq.GetComponentInChildren<Text>().text = GameManager.AA.Ninos[(int)GameManager.AA.NinoType].UpgradesPrices["HeartFreq"][GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NextUpgradeId["HeartFreq"]].ToString();
        }
        else
        {
            buttons.heartFreq.GetComponentInChildren<Text>().text = "Max";
            buttons.heartFreq.enabled = false;
        }
        // HeartFreq icons: grey all, then light the bought count, in child order.
        Image[] heartFreqIcons = panels.heartFreqUpgrades.GetComponentsInChildren<Image>();
        for (int i = 0; i < heartFreqIcons.Length; i++)
            heartFreqIcons[i].sprite = icons.gndik_gris;
        if (heartFreqUpgrades > 0)
            for (int i = 0; i < heartFreqUpgrades; i++)
                heartFreqIcons[i].sprite = icons.gndik;
    }

    // Update is called once per frame
    void Update()
    {


    }
}
