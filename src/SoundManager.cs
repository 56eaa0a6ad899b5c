/*
 * Creates a single sound manager on first use. Its GameObject survives scene loads and carries
 * both AudioSources. Clicks and the minigame win play as one-shots on the effects source. The game
 * win and lose clips replace the music clip and start it from the beginning. The five clips load
 * from Resources under Sounds when the instance is built, and Muted sets both sources but reads
 * only the effects one.
 */
using UnityEngine;

/// <summary>
/// One kept object with two sources: effects and music.
/// </summary>
public class SoundManager
{
    private static SoundManager sharedManager;
    public static SoundManager SharedManager
    {
        get
        {
            if (sharedManager == null)
            {
                sharedManager = new SoundManager();
            }
            return sharedManager;
        }
    }

    private AudioSource effects;
    private AudioSource music;

    /// <summary>
    /// A missing file gives a null clip.
    /// </summary>
    private AudioClip click = load("click");
    private AudioClip clickMan = load("clickMan");
    private AudioClip winMiniGame = load("winMiniGame");
    private AudioClip winGame = load("winGame");
    private AudioClip loseGame = load("loseGame");

    public bool Muted
    {
        get
        {
            return effects.mute;
        }
        set
        {
            effects.mute = value;
            music.mute = value;
        }
    }

    private SoundManager()
    {
        GameObject obj = new GameObject("SoundManager");
        Object.DontDestroyOnLoad(obj);
        effects = obj.AddComponent<AudioSource>();
        music = obj.AddComponent<AudioSource>();
    }

    private static AudioClip load(string name)
    {
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    public void playClick() { effects.PlayOneShot(click); }
    public void playClickMan() { effects.PlayOneShot(clickMan); }
    public void playWinMiniGame() { effects.PlayOneShot(winMiniGame); }
    public void playWinGame() { playMusic(winGame); }
    public void playLoseGame() { playMusic(loseGame); }
    public void stopWinGame() { stopMusic(winGame); }
    public void stopLoseGame() { stopMusic(loseGame); }

    private void playMusic(AudioClip clip)
    {
        music.clip = clip;
        music.Play();
    }

    private void stopMusic(AudioClip clip)
    {
        // Because of the clip check, stopWinGame leaves playing a lose clip that has since
        // replaced the win clip.
        if (music.clip == clip && music.isPlaying)
        {
            music.Stop();
        }
    }
}
