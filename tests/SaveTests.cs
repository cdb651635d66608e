/*
 * Checks how DataManager persists GameManager.AA. With no GameAA.xml in the data folder, Load
 * yields the shipped defaults, and a Save followed by a Load keeps nested progress but not the
 * PlayerObject reference.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void FirstStartGetsTheShippedDefaults()
    {
        // An empty temporary folder with GameAA.xml deleted makes Load fall back to the defaults.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "lanes-test-empty");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.Delete(Path.Combine(Application.persistentDataPath, "GameAA.xml"));
        DataManager.Load();
        GameAA aa = GameManager.AA;
        Assert.Equal(PlayerState.Disabled, aa.Ninos[1].PlayerState);
        Assert.NotEqual(PlayerState.Disabled, aa.Ninos[0].PlayerState);
        Assert.Equal(4f, aa.Ninos[0].NinoProps["Speed"]);
        Assert.Equal(3, aa.Ninos[1].UpgradesPrices["HeartFreq"].Count);
        Assert.True(aa.Challenges.Count >= 5 && aa.Challenges[0].Unlocked && !aa.Challenges[1].Unlocked);
        Assert.Equal(2, aa.Zombies.Count);
    }

    [Fact]
    public void ProgressSurvivesSaveAndLoad()
    {
        Play.Begin("Intro");
        GameAA aa = GameManager.AA;
        aa.Coins = 321;
        aa.Ninos[0].NinoProps["Speed"] = 5.5f;
        aa.Ninos[1].NextUpgradeId["Trees"] = 2;
        aa.Ninos[1].Upgrades["Trees"][0] = 7;
        aa.Ninos[0].UpgradesPrices["Speed"][2] = 999;
        aa.Challenges[3].Reached = true;
        aa.PlayerObject = new GameObject("Player").transform;
        DataManager.Save();

        // Replacing AA with a fresh GameAA before Load ensures that every asserted value comes
        // from the saved file.
        GameManager.AA = new GameAA();
        DataManager.Load();
        aa = GameManager.AA;
        Assert.Equal(321, aa.Coins);
        Assert.Equal(5.5f, aa.Ninos[0].NinoProps["Speed"]);
        Assert.Equal(2, aa.Ninos[1].NextUpgradeId["Trees"]);
        Assert.Equal(7f, aa.Ninos[1].Upgrades["Trees"][0]);
        Assert.Equal(999, aa.Ninos[0].UpgradesPrices["Speed"][2]);
        Assert.True(aa.Challenges[3].Reached);
        // PlayerObject is not restored and comes back null.
        Assert.Null(aa.PlayerObject);
    }
}
