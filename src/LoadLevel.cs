/*
 * UI callbacks that open a URL, load a scene by name, or reload the scene currently loaded.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour
{

    public void LoadURL(string urlName)
    {

        Application.OpenURL(urlName);
    }

    public void Load(string levelName)
    {

        Application.LoadLevel(levelName);
    }

    public void RestartLevel()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }
}
