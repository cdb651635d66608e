/*
 * Runs the intro screen. Awake keeps the screen from sleeping and lowers quality on devices
 * without shadow support. Start clears GameManager.AA.Genuine when the build is not genuine or
 * Heart is 9999 or more, then starts a coroutine. The coroutine fades the background from black to
 * white, holds it, fades back, records shadow support, saves and loads nextScene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Show intro a defined time.
/// </summary>

public class Intro : MonoBehaviour
{

    public string nextScene;
    public Image background;
    public int timeShowingIntro = 5;

    private int processorCount = 1;
    private float systemMemorySize = 256;
    private float graphicsMemorySize = 0;
    private string deviceModel = string.Empty;

    private string[] names;

    private float fadeValue;

    void Awake()
    {
       
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        try
        {
            if (!SystemInfo.supportsShadows)
            {
                if (Screen.width < 800)
                {
                    // Level 0 for screens under 800 pixels wide, level 1 otherwise; quality is
                    // left alone when shadows are supported.
                    QualitySettings.SetQualityLevel(0);
                }
                else
                {
                    QualitySettings.SetQualityLevel(1);
                }
            }
        }
        catch { Debug.LogWarning("Can't set quality settings"); }
    }

   

	// Use this for initialization
	void Start () {
    	

        background.color = Color.black;
        if (GameManager.AA.Genuine)
           if (!Application.genuine || GameManager.AA.Heart >= 9999)
                GameManager.AA.Genuine = false;

        
		
		StartCoroutine(ShowNextScene());
	}
    

    private IEnumerator ShowNextScene()
    {
    	
        // fadeValue grows by frame time and serves as the grey level, so each fade takes about one
        // second.
        while (fadeValue < 1)
        {
            fadeValue += Time.deltaTime;
            background.color = new Color(fadeValue, fadeValue, fadeValue);
            yield return null;
        }

        // Holds the fully faded-in background for timeShowingIntro seconds, 5 by default.
        yield return new WaitForSeconds(timeShowingIntro);

        while (fadeValue > 0)
        {
            fadeValue -= Time.deltaTime;
            background.color = new Color(fadeValue, fadeValue, fadeValue);
            yield return null;
        }

        if (nextScene != null)
        {
            // Shadow support is stored and DataManager.Save runs before the scene change.
            GameManager.AA.SupportsShadow = SystemInfo.supportsShadows;
			DataManager.Save();
            Application.LoadLevel(nextScene);
        }
        else
            Debug.LogWarning("Don't have write Scene name to load.");


    }
}
