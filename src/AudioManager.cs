using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds by clip name: one-shot effects and one ambient loop. The first object named
/// AudioManager is kept across scene loads and later copies remove themselves. Nothing plays, and the
/// loop is muted, while the sound is off.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public List<AudioClip> clips = new List<AudioClip>();
    public AudioSource sfx;
    public AudioSource bgm;

    private static AudioManager instance;

    void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        bgm.mute = !GameManager.AA.SfxOnOff;
    }

    public static void Play2D(string clipName)
    {
        if (!instance || !GameManager.AA.SfxOnOff)
            return;
        instance.sfx.PlayOneShot(instance.clips.Find(c => c.name == clipName));
    }

    /// <summary>
    /// A loop already playing is not restarted.
    /// </summary>
    public static void PlayLoop(string clipName)
    {
        if (!instance || !GameManager.AA.SfxOnOff)
            return;
        if (instance.bgm.isPlaying && instance.bgm.clip && instance.bgm.clip.name == clipName)
            return;
        instance.bgm.clip = instance.clips.Find(c => c.name == clipName);
        instance.bgm.loop = true;
        instance.bgm.Play();
    }

    void StopBGM()
    {
        bgm.Stop();
    }
}
