// Plain stand-in for the sound device behind the SDK's AudioManager: it plays nothing and keeps
// what would be playing.
using System.Collections.Generic;

public class AudioManager
{
    static AudioManager _instance;
    public static AudioManager Instance { get { return _instance ?? (_instance = new AudioManager()); } }

    public struct Effect
    {
        public string path;
        public float volume, delay;
    }

    public string bgMusic;
    public float bgMusicVolume = 1;
    public float volume = 1;
    /// <summary>Every sound effect started, in order.</summary>
    public readonly List<Effect> effects = new List<Effect>();
    /// <summary>Sound effects started and not stopped.</summary>
    public readonly List<string> playingEffects = new List<string>();
    /// <summary>Music (looping sounds) playing, by path.</summary>
    public readonly List<string> music = new List<string>();

    public static void Reset() { _instance = null; }

    public void PlayBgMusic(string path) { bgMusic = path; }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        effects.Add(new Effect { path = path, volume = volume, delay = delay });
        playingEffects.Add(path);
    }

    public void StopSoundEffect(string path) { playingEffects.Remove(path); }

    public void PlayMusic(string path, float volume = 1, bool loop = true)
    {
        if (!music.Contains(path)) music.Add(path);
    }

    public void StopMusicByPath(string path) { music.Remove(path); }
}
