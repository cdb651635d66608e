using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu: choosing the character, the play button, the store panel and the upgrade feedback. It is
/// the object tagged GUI that UpgradesManager and IAPManager send their messages to.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public Button[] characterButtons;
    public GameObject playButton;
    public GameObject panelIAP;
    public GameObject upgradesManager;
    public Text upgradedText;

    void Start()
    {
        for (int i = 0; i < characterButtons.Length; i++)
        {
            NinoType ninoType = (NinoType)i;
            characterButtons[i].onClick.AddListener(() => ChooseCharacter(ninoType));
        }
        ShowPlayButton();

        // Set by the game's doubler button: the menu opens on the store.
        if (GameManager.AA.ShowIAP)
        {
            GameManager.AA.ShowIAP = false;
            DataManager.Save();
            ShowIAP(true);
        }
    }

    void ChooseCharacter(NinoType ninoType)
    {
        AudioManager.Play2D("Click");
        GameManager.AA.NinoType = ninoType;
        DataManager.Save();
        ShowPlayButton();
        upgradesManager.SendMessage("SetCurrentUpgrades");
    }

    /// <summary>
    /// The play button shows only for a character that is not Disabled.
    /// </summary>
    void ShowPlayButton()
    {
        playButton.SetActive(GameManager.AA.Ninos[(int)GameManager.AA.NinoType].PlayerState != PlayerState.Disabled);
    }

    void ShowIAP(bool flag)
    {
        panelIAP.SetActive(true);
    }

    void Upgraded()
    {
        upgradedText.text = "Speed " + GameManager.AA.Ninos[(int)GameManager.AA.NinoType].NinoProps["Speed"];
    }
}
