/*
 * Static helpers that turn short sound names into resource paths under fixed folders and pass them
 * to AudioManager. One-shot effects and looping sounds share one folder prefix and background
 * music uses another, so a stop call must get the same short name as its play call to build the
 * same path. PlayOnceMProtect uses a shared flag so only one protected sound plays at a time; it
 * is a coroutine and must be started with StartCoroutine on some MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicMgr : MonoBehaviour
{

    /// <summary>
    /// Shared by every PlayOnceMProtect call; true while a protected sound is playing.
    /// </summary>
    public static bool _isPlayOnceM = false;

    public static string[] randAudio = new string[] { "Great", "Nice", "Yummy", "Beautiful", "Fabulous", "Good", "Good job", "Oh yeah", "Emmmmm~~~ I know what I want", "Ah ha", "Uh-huh", "Yo Ho", "Wow! You are so talented", "Sweet, Delicious" };
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #region 播放音频

    /// <summary>
    /// 播放按钮音效
    /// </summary>
    public static void BtnOnclickAudio(string audioPath = "LANVORO1082/Sound/OnceM/Click button", float volume = 1, bool play = true)
    {

        // The default here is already a full path, unlike PlayOnceM, which adds the folder itself;
        // passing play as false makes the call do nothing.
        if(play)
        AudioManager.Instance.PlaySoundEffect(audioPath, volume);
    }

    public static void PlayBGM(string audioPath = "", float volume = 1)
    {

        AudioManager.Instance.PlayBgMusic("LANVORO1082/Sound/BGM/" + audioPath);
        // The volume is set after playback starts, on the background music as a whole.
        AudioManager.Instance.bgMusicVolume = volume;

    }

    public static void PlayOnceM(string audioPath = "", float delay = 0, float volume = 1)
    {

        AudioManager.Instance.PlaySoundEffect("LANVORO1082/Sound/OnceM/" + audioPath, volume, delay);



    }

    /// <summary>
    /// Example with duration 1: call A at time 0 plays and sets the flag, call B at 0.5 returns
    /// without playing, and at 1 A stops the sound and clears the flag.
    /// </summary>
    public static IEnumerator PlayOnceMProtect(string audioPath, float duration = 1f)
    {
        if (!_isPlayOnceM)
        {
            GameMgr.Log("正在播放");
            _isPlayOnceM = true;
            AudioManager.Instance.PlaySoundEffect("LANVORO1082/Sound/OnceM/" + audioPath);


        }
        // While another protected sound plays, this call leaves the stop and the flag to it.
        else yield break;
        yield return new WaitForSeconds(duration);
        // The sound is stopped after duration even if the clip is longer.
        StopOnceM(audioPath);
        _isPlayOnceM = false;
        GameMgr.Log("播放结束");
    }
    public static void StopOnceM(string audioPath)
    {
        AudioManager.Instance.StopSoundEffect("LANVORO1082/Sound/OnceM/" + audioPath);
    }
    public static IEnumerator OneMPlayOver(AudioClip clip)
    {
        // Only waits for the clip's length; it plays nothing itself.
        yield return new WaitForSeconds(clip.length);
    }


    /// <summary>
    /// 随机播放赞美英语
    /// </summary>
    public static void PlayRandM(string[] audioList, float delay = 0, float volume = 1)
    {
        // The integer form of Random.Range excludes its upper bound, so index runs from 0 to
        // Length - 1.
        int index = Random.Range(0, audioList.Length);
        GameMgr.Log("=====" + index);
        string audioPath = "LANVORO1082/Sound/OnceM/" + audioList[index];

        AudioManager.Instance.PlaySoundEffect(audioPath, volume, delay);
    }



    public static void PlayLoopM(string audioPath,bool loop = true)
    {
        AudioManager.Instance.PlayMusic("LANVORO1082/Sound/OnceM/" + audioPath, 1, loop);
    }
    public static void StopLoopM(string audioPath)
    {
        AudioManager.Instance.StopMusicByPath("LANVORO1082/Sound/OnceM/" + audioPath);
    }




    #endregion
}
